/*
 * Drives the shared page frame: it chooses the UI culture, shows the header and logout area for
 * signed-in users, and registers the client-side date arrays and date format used by the calendar
 * script. The culture flows from a cookie or from the session into Session["Culture"], then into
 * the language dropdown, the page direction and a hidden language code. Page_Load reads
 * Session["Culture"] after SetCulture or the postback branch has set it. Each button handler
 * redirects to another page, and logout also signs the user out.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using System.Text; // encoding
using System.Data.OleDb;
using System.Data.Common;
using System.IO;
using System.Globalization;

public partial class MasterPage : System.Web.UI.MasterPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // On the first request SetCulture takes the culture from the session or the cookie. On a
        // postback the dropdown's current value becomes the session culture.
        if (!this.IsPostBack)
            SetCulture(string.Empty);
        else
        {
            this.Session["Culture"] = ddlLanguage.SelectedValue;
        }

        // The header and logout areas are shown together, and only for an authenticated user.
        divHeader.Visible = (divLogout.Visible = System.Web.HttpContext.Current.User.Identity.IsAuthenticated);

        if ( divHeader.Visible )
        {
            Authentication a = new Authentication();
            a.AuthenticateRequest();

            if (System.Web.HttpContext.Current.User.IsInRole("Admin"))
                txtHeader.Text = ResourceText.GetString("lblAdmin", "Administrator");
            else
            {
                // The identity name is split on '|' and its third field is shown, so the name must
                // hold at least three fields or indexing throws.
                txtHeader.Text = System.Web.HttpContext.Current.User.Identity.Name.Split('|')[2];
                // When the language stored in the sys table equals this literal, the header text
                // is re-decoded through ThaiEncoding.
                if (this.GetLanguage().Equals("¤èÒàÃÔèÁµé¹"))
                    txtHeader.Text = this.ThaiEncoding(txtHeader.Text);
            } 
        }       

        hidTimeout.Value = ResourceData.ReadTimeout();
        
        this.Page.Title = "RensaBex TCMSv2 Viewer";
        SetDateTime();

        // set date for javascript
        //
        CultureInfo culture = new CultureInfo(this.Session["Culture"].ToString());
        DateTime nextDay = DateTime.Now;

        string days, months;
        days = months = string.Empty;

        // Moves forward to the next Saturday, or stays put when today is Saturday. The loop below
        // then adds one day before each of its seven steps, yielding day names from Sunday through
        // Saturday.
        while (!nextDay.DayOfWeek.Equals(DayOfWeek.Saturday))
            nextDay = nextDay.AddDays(1);

        for (int i = 1; i < 8; i++)
        {
            nextDay = nextDay.AddDays(1);
            days = days + (days.Equals(string.Empty) ? "'" : ",'") + nextDay.Date.ToString("ddd", culture) + "'";
        }

        for (int i = 1; i < 13; i++)
        {
            // Year 2000 serves only as a carrier for each month, since only the month name in MMMM
            // format is used.
            nextDay = new DateTime(2000, i, 1);
            months = months + (months.Equals(string.Empty) ? "'" : ",'") + nextDay.Date.ToString("MMMM", culture) + "'";
        }

        // Each declaration emits a client-side array of the quoted names built above, in the
        // session culture.
        this.Page.ClientScript.RegisterArrayDeclaration("months", months);
        this.Page.ClientScript.RegisterArrayDeclaration("days", days);
        this.Page.ClientScript.RegisterArrayDeclaration("daysInMonth", "31,28,31,30,31,30,31,31,30,31,30,31");
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "calendar", "today = new getToday();var element_id;", true);
        // The client date format comes from Session["DateFormat"] when set, otherwise dd/MM/yyyy.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "dateformat", "var date_format = '" + (this.Session["DateFormat"] != null ? this.Session["DateFormat"].ToString() : "dd/MM/yyyy") + "';", true);
        
    }

    /// <summary>
    /// Resolves the culture and applies it: it fills the language dropdown from the resource files
    /// and translates each entry, sets text direction and the menu alignment, and maps the culture
    /// to a short code in hidLanguage.
    /// </summary>
    private void SetCulture(string culture)
    {
        // set language for the first time
        //
        if (!culture.Equals(string.Empty) || this.Session["Culture"] == null)
        {
            string version = "2.0.0";
            HttpCookie userInfo = Request.Cookies["TCMSv2View"];

            if (userInfo != null)
            {
                // A cookie without VERSION, or with a different VERSION, is discarded and replaced
                // by a fresh one defaulting to en-GB.
                if (userInfo["VERSION"] == null)
                    userInfo = null;
                else if (!userInfo["VERSION"].Equals(version))
                    userInfo = null;
            }

            if (userInfo == null)
            {
                userInfo = new HttpCookie("TCMSv2View");
                userInfo["CULTURE"] = "en-GB";
                userInfo["VERSION"] = version;
            }

            // An explicit culture overrides the cookie's stored one. The cookie's lifetime is then
            // extended by a year on every pass through this branch.
            if (!culture.Equals(string.Empty) || userInfo["CULTURE"] == null)
                userInfo["CULTURE"] = culture;

            userInfo.Expires = DateTime.Now.AddYears(1);
            Response.Cookies.Add(userInfo);

            culture = userInfo["CULTURE"];
        }
        else
            culture = this.Session["Culture"].ToString();

        this.Session["Culture"] = culture;
        ddlLanguage.SelectedValue = this.Session["Culture"].ToString();

        // get language from resources
        //
        DirectoryInfo di = new DirectoryInfo(this.Request.PhysicalApplicationPath + "\\TextRes");
        FileInfo[] fi = di.GetFiles("*.resources");

        string strLanguage = string.Empty;
        ListItem item = null;

        ddlLanguage.Items.Clear();

        foreach (FileInfo file in fi)
        {
            item = new ListItem();
            // The five characters at positions 8 to 12 of each file name are taken as the culture.
            // A name shorter than 13 characters makes Substring throw.
            strLanguage = file.Name.Substring(8, 5);
            
            // Five characters without a dash are treated as the neutral resource file and listed
            // as en-GB.
            if (strLanguage.IndexOf('-') < 0)
                item.Value = "en-GB";
            else
                item.Value = strLanguage;

            ddlLanguage.Items.Add(item);
           
        }

        // The list was cleared and rebuilt above, so the selection is applied again to the new
        // items.
        ddlLanguage.SelectedValue = this.Session["Culture"].ToString();

        // set language
        //
        for (int i = 0; i < ddlLanguage.Items.Count; i++)
        {
            item = ddlLanguage.Items[i];
            // Each item's caption is read under the Language key in that item's own culture, so
            // every language is named in itself.
            ResourceText.InitializeCulture(null, item.Value);
            item.Text = ResourceText.GetString("Language", item.Value);
        }
        
        // set layout
        //
         if (ddlLanguage.SelectedValue.StartsWith("ar"))
         {
            this.form1.Attributes["dir"] = "rtl";

            menu_button.Align = "left";
         }
         else
         {
            this.form1.Attributes["dir"] = "ltr";

            menu_button.Align = "right";
         }

        // The value is lowercased first, so zh-CN and zh-cn both give chs. Any culture not listed
        // gets en.
        switch (ddlLanguage.SelectedValue.ToLower())
        {
            case "ar-ae":
                hidLanguage.Value = "arb";
                break;
            case "zh-cn":
                hidLanguage.Value = "chs";
                break;
            case "zh-tw":
                hidLanguage.Value = "cht";
                break;
            case "es-es":
                hidLanguage.Value = "spa";
                break;
            case "fr-fr":
                hidLanguage.Value = "fra";
                break;
            case "ms-my":
                hidLanguage.Value = "my";
                break;
            case "th-th":
                hidLanguage.Value = "th";
                break;
            default:
                hidLanguage.Value = "en";
                break;
        }

        // Text across the master page's controls is then localized to the selected culture.
        ResourceText.ControlsString(this.Controls, ((DropDownList)this.FindControl("ddlLanguage")).SelectedValue);
    }

    protected void SetDateTime()
    {
        CultureInfo culture = new CultureInfo(this.Session["Culture"].ToString());

        // The day name is prefixed to the date and time, both written in the session culture's
        // format.
        txtDateTime.Text = DateTime.Now.ToString("dddd", culture) + ", " + DateTime.Now.ToString(culture.DateTimeFormat);

        if (this.Session["Culture"].ToString().Equals("th-th"))
        {
            // For th-th the day name stays Thai, but the date and time use en-GB formatting.
            txtDateTime.Text = DateTime.Now.ToString("dddd", culture) + ", " + DateTime.Now.ToString(new CultureInfo("en-GB").DateTimeFormat);
        }

        // Sundays are shown in red and every other day in black.
        txtDateTime.ForeColor = (DateTime.Now.DayOfWeek.Equals(DayOfWeek.Sunday) ? System.Drawing.Color.Red : System.Drawing.Color.Black);
    }

    protected void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        // set new language
        //
        if (!ddlLanguage.SelectedValue.Equals(""))
            this.Session["Culture"] = ddlLanguage.SelectedValue;

        SetCulture(ddlLanguage.SelectedValue);
    }

    protected void btnLogout_Click(object sender, EventArgs e)
    {
        // Clearing DateNow before sign-out drops any date chosen through btnChangeDate.
        this.Session.Remove("DateNow");

        Authentication a = new Authentication();
        a.AuthenticateSignOut();
        
        this.Response.Redirect("~\\aspx\\Login.aspx");
    }

    protected void btnNewPassword_Click(object sender, EventArgs e)
    {
        this.Response.Redirect("~\\aspx\\NewPassword.aspx");
    }

    protected void btnSwitchUser_Click(object sender, EventArgs e)
    {
        this.Response.Redirect("~\\aspx\\SwitchUser.aspx");
    }

    protected void btnAuditList_Click(object sender, EventArgs e)
    {
        this.Response.Redirect("~\\aspx\\AuditList.aspx");
    }

    protected void btnSetting_Click(object sender, EventArgs e)
    {
        this.Response.Redirect("~\\aspx\\Setting.aspx");
    }

    protected void btnChangeDate_Click(object sender, EventArgs e)
    {
        // Today's date is stored so the attendance page can start from it.
        this.Session["DateNow"] = DateTime.Now.Date;
        this.Response.Redirect("~\\aspx\\Attendance.aspx");
    }

    /// <summary>
    /// Reads the language setting from the first row of the sys table in a database reached over
    /// OLE DB. It returns an empty string when an OleDbException occurs.
    /// </summary>
    private string GetLanguage()
    {
        //Language
        string strLanguage = string.Empty;

        string provider, source, strFile;
        provider = source = strFile = string.Empty;

        // Setting
        string[] read = ResourceData.ReadDataString(strFile);
        if (read[0] != null)
        {
            // For each line that does not start with connectionStrings, the index advances and the
            // following line is split on '|'. A first field of VFP supplies the provider and the
            // source folder.
            for (int i = 0; i < read.Length && read[i] != null; i++)
            {
                if (!read[i].StartsWith("connectionStrings"))
                {
                    i = i + 1;
                    string[] arrData = read[i].Split('|');
                    if (arrData[0].Equals("VFP")) { provider = arrData[1]; source = arrData[2]; }
                }
            }
        }

        OleDbConnection conn = null;
        OleDbDataAdapter dAdapter = null;

        string connectionString = string.Empty;
        string queryStr = string.Empty;

        // The source is joined directly to badge.dbf, so it must end with a path separator.
        connectionString = string.Format("Provider=" + provider + ";Data Source=" + source + "badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");

        // An OleDbException is swallowed and leaves strLanguage empty, while the finally block
        // closes any opened connection.
        try
        {
            conn = new OleDbConnection(connectionString);
            conn.Open();

            queryStr = "SELECT * FROM sys;";

            DataTable dt = new DataTable();
            dAdapter = new OleDbDataAdapter(queryStr, conn);
            dAdapter.Fill(dt);

            strLanguage = dt.Rows[0]["Language"].ToString().Trim();
        }
        catch (OleDbException ex)
        {

        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

        return strLanguage;
    }

    /// <summary>
    /// Undoes text that was decoded with the system default code page when its bytes were really
    /// Thai. It re-encodes the text to the original bytes and decodes them as code page 874. For
    /// example, a byte 0xA1 shown under code page 1252 as ¡ becomes the Thai character U+0E01.
    /// </summary>
    private string ThaiEncoding(string thai)
    {
        Encoding defaultEncoding = Encoding.GetEncoding(Encoding.Default.CodePage);
        Encoding thaiEncoding = Encoding.GetEncoding(874);

        byte[] bytes = defaultEncoding.GetBytes(thai);



        byte[] unicodeBytes = System.Text.Encoding.Convert(thaiEncoding, System.Text.Encoding.Unicode, bytes);

        return System.Text.Encoding.Unicode.GetString(unicodeBytes);
    }
}
