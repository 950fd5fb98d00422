/*
 * Shows attendance records from DBF tables read through OleDb in a filterable grid. It covers
 * either the signed-in badge over a chosen week or month, or one day across badges. Page_Load
 * picks the mode from session, rebuilds the period or day list in the current language and calls
 * Bind_Attendance. That method loads settings from sys into session, queries attend, fills display
 * columns, applies checkbox filters, sums totals and styles rows. Other handlers change period,
 * day, filter, page or page size and rebind; btnDate_Click and btnUserID_Click set session or the
 * auth cookie and redirect back here.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Win32;
using System.Text;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;

public partial class aspx_Attendance : System.Web.UI.Page
{
    /// <summary>
    /// Set by Bind_Attendance before it calls DataBind and read by GridView1_RowDataBound during
    /// that bind, so the row handler knows whether the only row is the blank placeholder added for
    /// an empty result.
    /// </summary>
    private Boolean isNoRow;

    /// <summary>
    /// Runs on every request: the large block rebuilds the current mode's selector list and binds
    /// the grid, and the tail sets the weekday label and menu visibility.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Cleared first so an error from an earlier request does not stay on screen; any OleDb
        // failure during this request writes its message back here.
        ltrException.Text = String.Empty;
        // On postback the language comes from the ddlLanguage dropdown on the form, otherwise from
        // Session["Culture"], and an empty string is passed when neither is set.
        ResourceText.ContentPlaceHolderString(((ContentPlaceHolder)Form.FindControl("ContentPlaceHolder1")).Controls,
                                              (IsPostBack ? ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue : (Session["Culture"] != null ? Session["Culture"].ToString() : String.Empty)));

        // Period mode is used while any of DateFormat, DateNow or DataVer is missing from session;
        // day mode needs all three, and DateNow is set here by btnDate_Click and cleared by
        // btnUserID_Click.
        ddlPeriod.Visible = Session["DateFormat"] == null || Session["DateNow"] == null || Session["DataVer"] == null;
        ddlDate.Visible = !ddlPeriod.Visible;

        // The rebuild runs on the first request, on every postback while a culture is in session,
        // and when the dropdown's language differs from the stored one.
        if (!IsPostBack || Session["Culture"] != null || ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue != Convert.ToString(Session["Culture"]))
        {
            // Authenticates before the role checks below read User.
            new Authentication().AuthenticateRequest();

            // Saved ddlPeriod index from the cookie; 0 leaves the default choice in place.
            int period = 0;
            if (!IsPostBack)
            {
                // Only Admin and Dept users get the page-size box; for everyone else it is hidden
                // and the grid keeps its declared size.
                if (User.Identity.IsAuthenticated && (User.IsInRole("Admin") || User.IsInRole("Dept")))
                {
                    // Starts from the grid's declared page size, then a numeric ROWCOUNT value in
                    // the cookie replaces it.
                    txtRowCount.Text = GridView1.PageSize.ToString();

                    HttpCookie myCookie = Request.Cookies["TCMSv2View"];
                    if (myCookie != null && myCookie["ROWCOUNT"] != null)
                    {
                        // A non-numeric cookie value throws in Convert and is ignored, keeping the
                        // declared size.
                        try
                        {
                            int i = Convert.ToInt32(myCookie["ROWCOUNT"].ToString());
                            GridView1.PageSize = i;
                            txtRowCount.Text = i.ToString();
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    lblRowCount.Visible = txtRowCount.Visible = false;
                }

                // PERIOD is read for every user, not only Admin and Dept, and only on the first
                // request, so later postbacks keep the user's own selection.
                HttpCookie myPeriod = Request.Cookies["TCMSv2View"];
                if (myPeriod != null && myPeriod["PERIOD"] != null)
                {
                    try
                    {
                        period = Convert.ToInt32(myPeriod["PERIOD"].ToString());
                    }
                    catch
                    {
                    }
                }
            }

            if (ddlPeriod.Visible)
            {
                // Keeps the current choice across the rebuild; on the first request the list is
                // still empty, the index is -1 and index 3 is used, which is This Month after
                // Select, This Week and Last Week.
                int index = ddlPeriod.SelectedIndex;
                if (index < 0)
                {
                    index = 3;
                }

                // The list is rebuilt on each run so the item texts follow the current language.
                ddlPeriod.Items.Clear();
                ListItem item = null;

                item = new ListItem();
                item.Text = ResourceText.GetString("Select", "Select");
                // Empty value; Bind_Attendance sends it to its default case, a range on the date
                // of DateTime.MaxValue.
                item.Value = String.Empty;
                ddlPeriod.Items.Add(item);

                item = new ListItem();
                item.Text = ResourceText.GetString("ThisWeek", "This Week");
                item.Value = "TW";
                ddlPeriod.Items.Add(item);

                item = new ListItem();
                item.Text = ResourceText.GetString("LastWeek", "Last Week");
                item.Value = "LW";
                ddlPeriod.Items.Add(item);

                item = new ListItem();
                item.Text = ResourceText.GetString("ThisMonth", "This Month");
                item.Value = "TM";
                ddlPeriod.Items.Add(item);

                item = new ListItem();
                item.Text = ResourceText.GetString("LastMonth", "Last Month");
                item.Value = "LM";
                ddlPeriod.Items.Add(item);

                // Restores the kept index; a saved cookie index above 0 overrides it, e.g.
                // PERIOD=4 selects Last Month.
                ddlPeriod.SelectedIndex = index;
                if (period > 0)
                {
                    ddlPeriod.SelectedIndex = period;
                }


                // Binding comes after the selection is set because Bind_Attendance reads
                // ddlPeriod.SelectedValue to choose the date range.
                Bind_Attendance();
                ddlPeriod.Focus();

                // The identity name is pipe separated, as built in btnUserID_Click: field 0 badge
                // number, 1 name, 2 department. The name is shown, or the badge number when the
                // name field is empty.
                string[] description = User.Identity.Name.Split('|');
                txtDescription.Text = description[1].Equals(String.Empty) ? description[0] : description[1];
                // When the language stored in sys equals the fixed value here, text from the
                // tables is passed through ThaiEncoding before display; the same test is repeated
                // for grid fields and remark items.
                if (GetLanguage().Equals("¤èÒàÃÔèÁµé¹"))
                {
                    txtDescription.Text = ThaiEncoding(txtDescription.Text);
                }

                // Hidden in period mode, where paging is turned off in Bind_Attendance.
                lblRowCount.Visible = txtRowCount.Visible = false;
            }
            else
            {
                // Refreshes Session["DateFormat"] first, because the day items below are formatted
                // with it and Str2Date parses them back with it.
                DateFormat();


                // Day to show, stored by btnDate_Click; DateTime.Now is the fallback.
                DateTime dateNow = Session["DateNow"] != null ? (DateTime)Session["DateNow"] : DateTime.Now;
                // The day list is rebuilt on the first request or when the This Month entry was
                // picked; when a day is picked the list is left as view state restored it.
                if (!IsPostBack || ddlDate.SelectedValue.StartsWith("TM"))
                {
                    ddlDate.Items.Clear();
                    ListItem item = null;

                    // The first entry, LM, switches the list to the previous month on the next
                    // postback.
                    item = new ListItem();
                    item.Text = ResourceText.GetString("LastMonth", "Last Month");
                    item.Value = "LM";
                    ddlDate.Items.Add(item);

                    // Walks from the first of the month until the month changes, one item per day,
                    // e.g. 29 items for February 2024; each value is the date in the session
                    // format, so Str2Date can read it back.
                    for (DateTime i = new DateTime(dateNow.Year, dateNow.Month, 1); i.Month.Equals(dateNow.Month); i = i.AddDays(1))
                    {
                        item = new ListItem();
                        item.Text = item.Value = i.ToString(Session["DateFormat"].ToString());
                        ddlDate.Items.Add(item);

                        // Selects the item for dateNow's own day.
                        if (i.Day.Equals(dateNow.Day))
                        {
                            ddlDate.SelectedIndex = ddlDate.Items.Count - 1;
                        }
                    }

                    // Guard so the LM entry at index 0 is not left selected while day items exist.
                    if (ddlDate.SelectedIndex < 1 && ddlDate.Items.Count > 1)
                    {
                        ddlDate.SelectedIndex = 1;
                    }
                }
                else if (ddlDate.SelectedValue.StartsWith("LM"))
                {
                    // Picking LM lists the previous month's days followed by a TM entry that
                    // returns to the current month; dateNow moves to that month's first day, e.g.
                    // 15 March 2024 becomes 1 February 2024, so day 1 at index 0 ends up selected.
                    dateNow = new DateTime(dateNow.Year, dateNow.Month, 1).AddMonths(-1);

                    ddlDate.Items.Clear();
                    ListItem item = null;

                    for (DateTime i = new DateTime(dateNow.Year, dateNow.Month, 1); i.Month.Equals(dateNow.Month); i = i.AddDays(1))
                    {
                        item = new ListItem();
                        item.Text = item.Value = i.ToString(Session["DateFormat"].ToString());
                        ddlDate.Items.Add(item);

                        if (i.Day.Equals(dateNow.Day))
                        {
                            ddlDate.SelectedIndex = ddlDate.Items.Count - 1;
                        }
                    }

                    item = new ListItem();
                    item.Text = ResourceText.GetString("ThisMonth", "This Month");
                    item.Value = "TM";
                    ddlDate.Items.Add(item);

                    // Keeps the first day selected; in this list index 0 is a day, not a month
                    // entry.
                    if (ddlDate.SelectedIndex < 1 && ddlDate.Items.Count > 1)
                    {
                        ddlDate.SelectedIndex = 0;
                    }
                }

                Bind_Attendance();
                ddlDate.Focus();
            }
            ((HtmlTable)Form.FindControl("tblTitle")).Style["background-image"] = "url('../images/title-bg.jpg')";
        }

        // Formatted dates contain no M, while the TM and LM values do, so this runs only for a
        // chosen day and shows its weekday name, e.g. 15/03/2024 in an English culture gives
        // Friday.
        if (ddlDate.Visible && ddlDate.SelectedValue.IndexOf("M") < 0)
        {
            DateTime date = Str2Date(ddlDate.SelectedValue);
            CultureInfo ci = new CultureInfo(IsPostBack ? ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue : Session["Culture"].ToString());

            txtDescription.Text = date.ToString("dddd", ci);
        }

        // Menu items: change date and switch user for Admin and Dept, audit list and settings for
        // Admin only, and new password only in period mode.
        new Authentication().AuthenticateRequest();
        ((HtmlGenericControl)Form.FindControl("divChangeDate")).Visible = User.Identity.IsAuthenticated && (User.IsInRole("Admin") || User.IsInRole("Dept"));
        ((HtmlGenericControl)Form.FindControl("divSwitchUser")).Visible = User.Identity.IsAuthenticated && (User.IsInRole("Admin") || User.IsInRole("Dept"));
        ((HtmlGenericControl)Form.FindControl("divAuditList")).Visible = User.Identity.IsAuthenticated && User.IsInRole("Admin");
        ((HtmlGenericControl)Form.FindControl("divSetting")).Visible = User.Identity.IsAuthenticated && User.IsInRole("Admin");
        ((HtmlGenericControl)Form.FindControl("divNewPassword")).Visible = !ddlDate.Visible;

        // The timeout markup is rebuilt on the first request or when the chosen language differs
        // from Session["Culture"], so its text follows the language.
        if (!IsPostBack || Session["Culture"] == null || !Session["Culture"].Equals(((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue))
        {
            hidHTML.Value = new Common().TimeoutHtml();
        }
    }

    /// <summary>
    /// Does the whole data step: works out the date range and badge filter from the mode, reads
    /// settings from sys into session, queries attend with placeholder columns and fills them,
    /// flags schedule data for the filters, applies the checkbox RowFilter, sums totals from the
    /// filtered rows, binds GridView1 and styles each visible row.
    /// </summary>
    protected void Bind_Attendance()
    {
        // Field 0 of the pipe-separated identity name is the badge number.
        string badgeNo = User.Identity.Name.Split('|')[0];

        DateTime fromDate = DateTime.Now;
        DateTime toDate = DateTime.Now;
        string filter = String.Empty;

        // Records in session whether the current user is Admin or Dept.
        Session["LinkDate"] = (User.IsInRole("Admin") || User.IsInRole("Dept"));

        if (ddlPeriod.Visible)
        {
            switch (ddlPeriod.SelectedValue)
            {
                // Weeks run Sunday to Saturday here: from Wednesday 13 March 2024 the loop steps
                // back to Sunday 10 March and the range ends Saturday 16 March; Last Week gives 3
                // to 9 March.
                case "TW":
                case "LW":
                    while (fromDate.DayOfWeek != DayOfWeek.Sunday)
                    {
                        fromDate = fromDate.AddDays(-1);
                    }

                    if (ddlPeriod.SelectedValue.Equals("LW"))
                    {
                        fromDate = fromDate.AddDays(-7);
                    }

                    toDate = fromDate.AddDays(6);
                    break;
                // Steps back to day 1; Last Month steps one more day into the previous month's
                // last day and then back to that month's day 1.
                case "TM":
                case "LM":
                    while (fromDate.Day != 1)
                    {
                        fromDate = fromDate.AddDays(-1);
                    }

                    if (ddlPeriod.SelectedValue.Equals("LM"))
                    {
                        fromDate = fromDate.AddDays(-1);
                        while (fromDate.Day != 1)
                        {
                            fromDate = fromDate.AddDays(-1);
                        }
                    }

                    // Month end without month-length tables: day 1 plus 28 is still in the month
                    // or just past it, then it steps until the month changes and goes back one
                    // day. From 1 March 2024: 29 March, then 1 April, then 31 March. From 1
                    // February 2024: 29 February, 1 March, 29 February.
                    toDate = fromDate.AddDays(28);
                    while (toDate.Month == fromDate.Month)
                    {
                        toDate = toDate.AddDays(1);
                    }
                    toDate = toDate.AddDays(-1);
                    break;
                // The Select entry gives a range on the date of DateTime.MaxValue.
                default:
                    fromDate = toDate = DateTime.MaxValue;
                    break;
            }

            // Period mode always limits rows to the signed-in badge, quoted as a string for data
            // version 2.1 and written as a bare number otherwise.
            filter = " AND a.BadgeNo=" + (Session["DataVer"].ToString().Equals("2.1") ? "'" + badgeNo + "'" : badgeNo);
        }
        else
        {
            // Day mode uses the selected day as both ends; Dept users are limited to their own
            // department from identity field 2, and other users get no badge filter.
            fromDate = toDate = Str2Date(ddlDate.SelectedValue);
            if (User.IsInRole("Dept"))
            {
                filter = " AND b.Dept='" + User.Identity.Name.Split('|')[2] + "'";
            }
        }

        string provider = String.Empty;
        string path = String.Empty;
        string conn = String.Empty;

        // For each configuration line not starting with connectionStrings, the next line is
        // consumed through ++i and split on '|'; a VFP entry gives the provider in field 1 and the
        // folder in field 2. Lines are read in pairs and the last VFP pair wins. The other data
        // methods repeat this block.
        string[] line = ResourceData.ReadDataString(conn);
        if (line[0] != null)
        {
            for (int i = 0; i < line.Length && line[i] != null; i++)
            {
                if (!line[i].StartsWith("connectionStrings"))
                {
                    string[] param = line[++i].Split('|');
                    if (param[0].Equals("VFP"))
                    {
                        provider = param[1];
                        path = param[2];
                    }
                }
            }
        }

        OleDbConnection myConnection = null;
        OleDbDataAdapter myCommand = null;
        OleDbCommand cmd = null;
        DataSet dsAtt = new DataSet();
        DataView dvAtt = null;
        string strConnection = string.Empty;
        string strSQL = string.Empty;

        // The folder is joined to attend.dbf without a separator, so the configured folder must
        // end with one.
        strConnection = string.Format("Provider=" + provider + ";Data Source=" + path + "attend.dbf;" +
                                      "Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");
        try
        {
            myConnection = new OleDbConnection(strConnection);
            myConnection.Open();

            // Date Format
            strSQL = @"SELECT DateFormat
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            // ExecuteScalar returns the first column of the first sys row. Code 1 gives
            // MM/dd/yyyy, 3 gives yyyy/MM/dd and any other value dd/MM/yyyy; Str2Date parses
            // exactly these three.
            object objResult = cmd.ExecuteScalar();

            switch (objResult.ToString())
            {
                case "1":
                    Session["DateFormat"] = "MM/dd/yyyy";
                    break;
                case "3":
                    Session["DateFormat"] = "yyyy/MM/dd";
                    break;
                default:
                    Session["DateFormat"] = "dd/MM/yyyy";
                    break;
            }

            // Hour Format
            strSQL = @"SELECT HourFormat
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            objResult = cmd.ExecuteScalar();

            // HourFormat 2 means hours.minutes values, which the totals add with AddHrMin; any
            // other value is treated as plain decimal hours.
            switch (objResult.ToString())
            {
                case "2":
                    Session["HourFormat"] = "2";
                    break;
                default:
                    Session["HourFormat"] = "1";
                    break;
            }

            // Time Format
            strSQL = @"SELECT TimeFormat
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            objResult = null;
            // Any failure reading TimeFormat, such as the column not existing, falls back to 1,
            // which gives 24-hour display.
            try
            {
                objResult = cmd.ExecuteScalar();
            }
            catch
            {
                objResult = "1";
            }

            // AMPM switches the time columns to their alternate data fields and wider cells below.
            switch (objResult.ToString())
            {
                case "2":
                    Session["TimeFormat"] = "AMPM";
                    break;
                default:
                    Session["TimeFormat"] = "2400";
                    break;
            }

            // Absent
            strSQL = @"SELECT Absent
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            objResult = cmd.ExecuteScalar();

            // Leave code that counts as absence in the filters and totals.
            Session["Absent"] = objResult.ToString();

            // Work Day
            strSQL = @"SELECT Workday
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            objResult = cmd.ExecuteScalar();

            // Day type code for a working day; other day types count as non-working in the
            // overtime filters and are skipped by the absence and leave totals.
            Session["Workday"] = objResult.ToString();

            // Begin of This Week
            if (ddlPeriod.SelectedValue.Equals("TW"))
            {
                // This Week is recomputed from sys.WeekOn: WeekOn minus 1 is compared with
                // DayOfWeek, where Sunday is 0. With WeekOn 2 and today Wednesday 13 March 2024
                // the week is Monday 11 to Sunday 17 March. Last Week keeps the Sunday start from
                // above.
                strSQL = @"SELECT WeekOn
                            FROM sys;";
                cmd = new OleDbCommand(strSQL, myConnection);
                cmd.CommandType = System.Data.CommandType.Text;
                objResult = cmd.ExecuteScalar();

                Session["WeekOn"] = objResult.ToString();

                int weekOn = Convert.ToInt32(Session["WeekOn"].ToString()) - 1;

                fromDate = toDate = DateTime.Now;
                while ((int)fromDate.DayOfWeek != weekOn)
                {
                    fromDate = fromDate.AddDays(-1);
                }
                toDate = fromDate.AddDays(6);
            }

            // DiffOt
            strSQL = @"SELECT COUNT(*)
                        FROM " + (Session["DataVer"].ToString().Equals("2.1") ? "scheweek" : "schedule") + " WHERE !EMPTY(DiffOtFrom) OR !EMPTY(DiffOtTo);";
            // Counts schedule rows with a DiffOt window; the first count uses scheweek for 2.1
            // data, the second always uses schedule. Either above zero shows the DiffOT panels and
            // column 12. Both are unboxed as decimal later, so the provider must return COUNT(*)
            // as decimal.
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            object objResult0 = cmd.ExecuteScalar();

            strSQL = @"SELECT COUNT(*)
                        FROM schedule
                        WHERE !EMPTY(DiffOtFrom) OR !EMPTY(DiffOtTo);";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            object objResult1 = cmd.ExecuteScalar();

            // Sum Hour
            object objResult2 = 0;
            // The group count runs only outside 2.1 data; above zero it shows the sum panels and
            // columns 15 to 17.
            if (!Session["DataVer"].ToString().Equals("2.1"))
            {
                strSQL = @"SELECT COUNT(*)
                            FROM group
                            WHERE !EMPTY(SumOn) AND !EMPTY(MinWork);";
                cmd = new OleDbCommand(strSQL, myConnection);
                cmd.CommandType = System.Data.CommandType.Text;
                objResult2 = cmd.ExecuteScalar();
            }

            // Viewer
            strSQL = @"SELECT *
                        FROM finger
                        WHERE EMPTY(Disabled) AND !EMPTY(ClkID) AND !EMPTY(Model) AND !EMPTY(Connection) AND !EMPTY(ProductKey) AND !EMPTY(SerialNo) AND !EMPTY(Viewer)
                        ORDER BY ClkID;";
            // Loads enabled clocks with every listed field filled, ordered by ClkID.
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            myCommand.Fill(dsAtt, "finger");

            // Marks each clock whose product check passes by its ClkID: 1 for the first passing
            // row with that ID, -1 when another passing row repeats it. ClkID must lie in 0 to 99
            // to index the array.
            int[] bViewer = new int[100];
            foreach (DataRow dr in dsAtt.Tables["finger"].Rows)
            {
                if (Encryption.CheckPID("Viewer", dr["SerialNo"].ToString(), dr["ProductKey"].ToString(), dr["Viewer"].ToString()))
                {
                    Int16 index = Convert.ToInt16(dr["ClkID"].ToString());

                    if (bViewer[index].Equals(0))
                    {
                        bViewer[index] = 1;
                    }
                    else
                    {
                        bViewer[index] = -1;
                    }
                }
            }

            // Remark
            strSQL = @"SELECT *
                        FROM rmk_tbl
                        ORDER BY Remark;";
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            // Remark choices for each row's dropdown.
            myCommand.Fill(dsAtt, "remark");

            // Portion
            strSQL = @"SELECT *
                        FROM " + (Session["DataVer"].ToString().Equals("2.1") ? "scheweek" : "schedule") + " ORDER BY TextID;";
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            // Schedule rows, matched by ScheNo for the WorkExt, HasBreak and HasExtend flags.
            myCommand.Fill(dsAtt, "schedule");

            // Attend
            if (Session["DataVer"].ToString().Equals("2.1"))
            {
                // Joins attend with badge and adds placeholder columns filled in C# below: 0000000
                // yields numeric columns and SPACE(n) string columns n wide. DATE(y,m,d) is built
                // from parts, so no locale date format enters the SQL and only the date part of
                // fromDate and toDate counts. The non-2.1 query also adds ScheCode and Name and
                // skips rows with Suspend set.
                strSQL = @"SELECT a.*,b.BadgeName,0000000 AS 'No',0000000 AS 'Auto_ID',SPACE(10) AS 'Attend_Date',SPACE(50) AS 'Weekday',SPACE(5) AS 'WorkHr',SPACE(5) AS 'OtHr',SPACE(5) AS 'DiffHr',SPACE(5) AS 'ShortHr',SPACE(5) AS 'LateHr',0 AS 'HasBreak',0 AS 'WorkExt',0 AS 'HasExtend',SPACE(8) AS 'TotalHr',SPACE(8) AS 'TotalOt',SPACE(8) AS 'TotalShort'
                        FROM attend a, badge b
                        WHERE a.BadgeNo=b.BadgeNo " + filter +
                                        " AND Date>=DATE(" + fromDate.Year + "," + fromDate.Month + "," + fromDate.Day +
                                        ") AND Date<=DATE(" + toDate.Year + "," + toDate.Month + "," + toDate.Day + ")  ORDER BY a.BadgeNo,Date;";
            }
            else
            {
                strSQL = @"SELECT a.*,b.BadgeName,0000000 AS 'No',0000000 AS 'Auto_ID',SPACE(10) AS 'Attend_Date',SPACE(50) AS 'Weekday',SPACE(5) AS 'WorkHr',SPACE(5) AS 'OtHr',SPACE(5) AS 'DiffHr',SPACE(5) AS 'ShortHr',SPACE(5) AS 'LateHr',STR(ScheNo,3) AS 'ScheCode',0 AS 'HasBreak',0 AS 'WorkExt',0 AS 'HasExtend',SPACE(8) AS 'TotalHr',SPACE(8) AS 'TotalOt',SPACE(8) AS 'TotalShort',b.BadgeName AS 'Name'
                        FROM attend a, badge b
                        WHERE a.BadgeNo=b.BadgeNo " + filter +
                                        " AND Date>=DATE(" + fromDate.Year + "," + fromDate.Month + "," + fromDate.Day +
                                        ") AND Date<=DATE(" + toDate.Year + "," + toDate.Month + "," + toDate.Day + ") AND EMPTY(Suspend) ORDER BY a.BadgeNo,Date;";
            }
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            myCommand.Fill(dsAtt, "attend");

            // Culture for weekday names, from the language dropdown on postback and from
            // Session["Culture"] otherwise.
            CultureInfo ci = new CultureInfo(IsPostBack ? ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue : Session["Culture"].ToString());

            // Fills the display columns: the date in the session format, the weekday name, and
            // hour values only when above zero, so zero hours show as empty cells.
            foreach (DataRow dr in dsAtt.Tables["attend"].Rows)
            {
                dr["Attend_Date"] = ((DateTime)dr["Date"]).ToString(Session["DateFormat"].ToString());
                dr["Weekday"] = ((DateTime)dr["Date"]).ToString("dddd", ci);
                dr["WorkHr"] = Convert.ToDecimal(dr["Work"].ToString()) > 0 ? dr["Work"].ToString() : String.Empty;
                dr["OtHr"] = Convert.ToDecimal(dr["Overtime"].ToString()) > 0 ? dr["Overtime"].ToString() : String.Empty;
                dr["DiffHr"] = Convert.ToDecimal(dr["DiffOt"].ToString()) > 0 ? dr["DiffOt"].ToString() : String.Empty;
                dr["ShortHr"] = Convert.ToDecimal(dr["Short"].ToString()) > 0 ? dr["Short"].ToString() : String.Empty;
                dr["LateHr"] = Convert.ToDecimal(dr["In_s"].ToString()) > 0 ? dr["In_s"].ToString() : String.Empty;

                // SumHr, SumOt and SumShort are read only outside data version 2.1.
                if (!Session["DataVer"].ToString().Equals("2.1"))
                {
                    dr["TotalHr"] = Convert.ToDecimal(dr["SumHr"].ToString()) > 0 ? dr["SumHr"].ToString() : String.Empty;
                    dr["TotalOt"] = Convert.ToDecimal(dr["SumOt"].ToString()) > 0 ? dr["SumOt"].ToString() : String.Empty;
                    dr["TotalShort"] = Convert.ToDecimal(dr["SumShort"].ToString()) > 0 ? dr["SumShort"].ToString() : String.Empty;
                }
            }

            // An empty result gets one blank row so the grid still renders a row; isNoRow marks it
            // so totals, the edit button and row styling skip it.
            if (dsAtt.Tables["attend"].Rows.Count.Equals(0))
            {
                dsAtt.Tables["attend"].Rows.Add(dsAtt.Tables["attend"].NewRow());

                isNoRow = true;
            }
            else
            {
                isNoRow = false;
            }

            // Stored before the re-encoding below, which still changes this same data set object.
            Session["DataSet"] = dsAtt;

            dvAtt = dsAtt.Tables["attend"].DefaultView;

            // Flags are computed only when Extended or Missed is checked and only outside 2.1
            // data; the filter expressions below read them.
            if (!isNoRow)
            {
                if (chkExtended.Checked || chkMissed.Checked)
                {
                    if (!Session["DataVer"].ToString().Equals("2.1"))
                    {
                        foreach (DataRow offdr in dsAtt.Tables["attend"].Rows)
                        {
                            Convert.ToInt32(offdr["ScheNo"]);
                            // WorkExt becomes 1 when any schedule row with the same ScheNo has
                            // WorkExt set.
                            foreach (DataRow ondr in dsAtt.Tables["schedule"].Rows)
                            {
                                if (offdr["ScheNo"].ToString().Equals(ondr["ScheNo"].ToString()) && (Boolean)ondr["WorkExt"])
                                {
                                    offdr["WorkExt"] = 1;
                                }
                            }

                            if (chkMissed.Checked)
                            {
                                // For Missed, only schedule rows with TextID 0 or 41 plus the
                                // weekday count, e.g. 43 for a Tuesday (DayOfWeek 2). A Break or
                                // Resume entry sets HasBreak, and Ot or Done on a WorkExt row sets
                                // HasExtend, so those slots become expected.
                                int dowIndex = (int)((DateTime)offdr["Date"]).DayOfWeek;
                                foreach (DataRow dr in dsAtt.Tables["schedule"].Rows)
                                {
                                    if (offdr["ScheNo"].ToString().Equals(dr["ScheNo"].ToString()))
                                    {
                                        if (!Convert.ToInt32(dr["TextID"]).Equals(0) && !Convert.ToInt32(dr["TextID"]).Equals(41 + dowIndex))
                                        {
                                            continue;
                                        }

                                        if (!String.IsNullOrEmpty(dr["Break"].ToString().Trim()) || !String.IsNullOrEmpty(dr["Resume"].ToString().Trim()))
                                        {
                                            offdr["HasBreak"] = 1;
                                        }
                                        if (offdr["WorkExt"].ToString().Equals("1"))
                                        {
                                            if (!String.IsNullOrEmpty(dr["Ot"].ToString()) || !String.IsNullOrEmpty(dr["Done"].ToString()))
                                            {
                                                offdr["HasExtend"] = 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Each checked box adds a condition ending in " OR " and the trailing four characters
            // are cut at the end, e.g. only Late In gives "In_s>0 OR " and then "In_s>0". With no
            // box checked the filter stays empty and every row shows.
            string filteredStr = String.Empty;

            if (chkLateIn.Checked)
            {
                filteredStr += "In_s>0 OR ";
            }

            if (chkEarlyOut.Checked)
            {
                filteredStr += "Out_s>0 OR Done_s>0 OR ";
            }

            if (chkExtended.Checked)
            {
                filteredStr += "Break_s>0 OR Resume_s>0 OR (WorkExt>0 AND (Out_s>0 OR Ot_s>0)) OR ";
            }

            // A row is missed when an expected slot is blank and not marked _x (In and Out always,
            // Break and Resume with HasBreak, Ot and Done with HasExtend), the day is not wholly
            // blank unless some slot is marked _x, and no leave type is set. [In] is bracketed
            // because IN is an operator in DataColumn expressions.
            if (chkMissed.Checked)
            {
                filteredStr += "(((NOT In_x AND [In]='') OR (HasBreak>0 AND NOT Break_x AND Break='') OR (HasBreak>0 AND NOT Resume_x AND Resume='') OR (NOT Out_x AND Out='') OR (HasExtend>0 AND NOT Ot_x AND Ot='') OR (HasExtend>0 AND NOT Done_x AND Done='')) AND (NOT ([In]='' AND Break='' AND Resume='' AND Out='' AND Ot='' AND Done='') OR In_x OR Break_x OR Resume_x OR Out_x OR Ot_x OR Done_x) AND LeaveType='') OR ";
            }

            if (chkOvertime.Checked)
            {
                filteredStr += "Overtime>0 OR ";
            }

            if (chkDiffOT.Checked)
            {
                filteredStr += "DiffOT>0 OR ";
            }

            if (chkSumHr.Checked)
            {
                filteredStr += "SumHr>0 OR SumOT>0 OR SumShort>0 OR ";
            }

            // On leave: any leave type other than the absent code; > '' excludes the empty string.
            if (chkOnLeave.Checked)
            {
                filteredStr += "(LeaveType>'' AND LeaveType<>'" + Session["Absent"].ToString() + "') OR ";
            }

            // Absent: all six slots blank and unmarked, with no leave or the absent code.
            if (chkAbsent.Checked)
            {
                filteredStr += "([In]='' AND NOT In_x AND Break='' AND NOT Break_x AND Resume='' AND NOT Resume_x AND Out='' AND NOT Out_x AND Ot='' AND NOT Ot_x AND Done='' AND NOT Done_x AND (LeaveType='' OR LeaveType='" + Session["Absent"].ToString() + "')) OR ";
            }

            // Overtime and DiffOT also take any non-working day with worked or DiffOt hours.
            if (chkOvertime.Checked)
            {
                filteredStr += "(DayType<>'" + Session["Workday"].ToString() + "' AND (Work>0 OR Overtime>0)) OR ";
            }

            if (chkDiffOT.Checked)
            {
                filteredStr += "(DayType<>'" + Session["Workday"].ToString() + "' AND DiffOt>0) OR ";
            }

            if (filteredStr.Length > 0)
            {
                // Removes the last " OR ".
                filteredStr = filteredStr.Substring(0, filteredStr.Length - 4);
            }

            dvAtt.RowFilter = filteredStr;

            // Copy of the filtered rows taken before the text re-encoding below, so the totals
            // compare DayType against the raw Workday code.
            DataTable dtAtt = dvAtt.ToTable();

            // Re-encodes text in the table itself, which the bound view then shows.
            if (GetLanguage().Equals("¤èÒàÃÔèÁµé¹"))
            {
                foreach (DataRow dr in dsAtt.Tables["attend"].Rows)
                {
                    dr["DayType"] = ThaiEncoding(dr["DayType"].ToString());
                    dr["Name"] = ThaiEncoding(dr["Name"].ToString());
                    dr["Remark"] = ThaiEncoding(dr["Remark"].ToString());
                }
            }

            // Panel visibility uses the DiffOt and group counts read above.
            divDiffOT.Visible = divTotalDiffOT.Visible = (decimal)objResult0 > 0 || (decimal)objResult1 > 0;
            divSumHr.Visible = divTotalSum.Visible = (decimal)objResult2 > 0;

            ((BoundField)GridView1.Columns[4]).DataField = "N_";
            // Columns 4 to 9 are the six time slots; in AMPM mode each binds to its alternate
            // field and is 68 pixels wide, otherwise to the plain slot column at 36 pixels.
            for (int i = 4; i < 10; i++)
            {
                BoundField bf = (BoundField)GridView1.Columns[i];
                bf.ItemStyle.Width = Unit.Pixel(Session["TimeFormat"].ToString().Equals("AMPM") ? 68 : 36);

                switch (i)
                {
                    case 4:
                        bf.DataField = Session["TimeFormat"].ToString().Equals("AMPM") ? "N_" : "In";
                        break;
                    case 5:
                        bf.DataField = Session["TimeFormat"].ToString().Equals("AMPM") ? "REAK_" : "Break";
                        break;
                    case 6:
                        bf.DataField = Session["TimeFormat"].ToString().Equals("AMPM") ? "Esume_" : "Resume";
                        break;
                    case 7:
                        bf.DataField = Session["TimeFormat"].ToString().Equals("AMPM") ? "Ut_" : "Out";
                        break;
                    case 8:
                        bf.DataField = Session["TimeFormat"].ToString().Equals("AMPM") ? "T_" : "Ot";
                        break;
                    case 9:
                        bf.DataField = Session["TimeFormat"].ToString().Equals("AMPM") ? "One_" : "Done";
                        break;
                }
            }

            // Sum Present
            int totalPresent = 0;
            // Totals run over the filtered rows only, so they follow the checked boxes.
            int totalLeave = 0;
            int totalAbsent = 0;
            decimal totalWork = 0;
            decimal totalOvertime = 0;
            decimal totalDiffOT = 0;
            decimal totalShort = 0;
            decimal totalLate = 0;
            decimal totalSumHr = 0;
            decimal totalSumOT = 0;
            decimal totalSumShort = 0;

            if (!isNoRow)
            {
                // Present counts any row with a time in any slot. Absent and leave both need a
                // working day with all six slots blank: no leave or the absent code counts as
                // absent, any other leave code as leave.
                foreach (DataRow dr in dtAtt.Rows)
                {
                    if (!String.IsNullOrEmpty(dr["In"].ToString().Trim()) ||
                        !String.IsNullOrEmpty(dr["Break"].ToString().Trim()) ||
                        !String.IsNullOrEmpty(dr["Resume"].ToString().Trim()) ||
                        !String.IsNullOrEmpty(dr["Out"].ToString().Trim()) ||
                        !String.IsNullOrEmpty(dr["Ot"].ToString().Trim()) ||
                        !String.IsNullOrEmpty(dr["Done"].ToString().Trim()))
                    {
                        totalPresent++;
                    }

                    if (!String.IsNullOrEmpty(dr["DayType"].ToString().Trim()) &&
                        dr["DayType"].ToString().Trim().Equals(Session["Workday"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["In"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Break"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Resume"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Out"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Ot"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Done"].ToString().Trim()))
                    {
                        if (String.IsNullOrEmpty(dr["LeaveType"].ToString().Trim()) || dr["LeaveType"].ToString().Trim().Equals(Session["Absent"].ToString().Trim()))
                        {
                            totalAbsent++;
                        }
                    }

                    if (!String.IsNullOrEmpty(dr["DayType"].ToString().Trim()) &&
                        dr["DayType"].ToString().Trim().Equals(Session["Workday"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["In"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Break"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Resume"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Out"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Ot"].ToString().Trim()) &&
                        String.IsNullOrEmpty(dr["Done"].ToString().Trim()) &&
                        !String.IsNullOrEmpty(dr["LeaveType"].ToString().Trim()) &&
                        !dr["LeaveType"].ToString().Trim().Equals(Session["Absent"].ToString().Trim()))
                    {
                        totalLeave++;
                    }

                    // For hours.minutes data, e.g. 7.45 plus 1.30: AddHrMin turns them into 7.75
                    // and 1.5, adds to 9.25 and returns 9.15, where plain addition would give
                    // 8.75.
                    if (Session["HourFormat"].ToString().Equals("2"))
                    {
                        totalWork = AddHrMin(totalWork, Convert.ToDecimal(dr["Work"].ToString()));
                        totalOvertime = AddHrMin(totalOvertime, Convert.ToDecimal(dr["Overtime"].ToString()));
                        totalDiffOT = AddHrMin(totalDiffOT, Convert.ToDecimal(dr["DiffOT"].ToString()));
                        totalShort = AddHrMin(totalShort, Convert.ToDecimal(dr["Short"].ToString()));
                        totalLate = AddHrMin(totalLate, Convert.ToDecimal(dr["In_s"].ToString()));
                        totalSumHr = AddHrMin(totalSumHr, Convert.ToDecimal(dr["SumHr"].ToString()));
                        totalSumOT = AddHrMin(totalSumOT, Convert.ToDecimal(dr["SumOt"].ToString()));
                        totalSumShort = AddHrMin(totalSumShort, Convert.ToDecimal(dr["SumShort"].ToString()));
                    }
                    else
                    {
                        totalWork += Convert.ToDecimal(dr["Work"].ToString());
                        totalOvertime += Convert.ToDecimal(dr["Overtime"].ToString());
                        totalDiffOT += Convert.ToDecimal(dr["DiffOT"].ToString());
                        totalShort += Convert.ToDecimal(dr["Short"].ToString());
                        totalLate += Convert.ToDecimal(dr["In_s"].ToString());
                        totalSumHr += Convert.ToDecimal(dr["SumHr"].ToString());
                        totalSumOT += Convert.ToDecimal(dr["SumOt"].ToString());
                        totalSumShort += Convert.ToDecimal(dr["SumShort"].ToString());
                    }
                }
            }

            txtPresent.Text = totalPresent.ToString();
            txtAbsent.Text = totalAbsent.ToString();
            txtOnLeave.Text = totalLeave.ToString();
            txtWork.Text = totalWork.ToString();
            txtOvertime.Text = totalOvertime.ToString();
            txtDiffOT.Text = totalDiffOT.ToString();
            txtShort.Text = totalShort.ToString();
            txtLate.Text = totalLate.ToString();
            txtTotalHr.Text = totalSumHr.ToString();
            txtTotalOT.Text = totalSumOT.ToString();
            txtTotalShort.Text = totalSumShort.ToString();

            // The view carries the RowFilter and the re-encoded text; paging is on only in day
            // mode.
            GridView1.DataSource = dvAtt;
            GridView1.AllowPaging = ddlDate.Visible;
            GridView1.DataBind();

            // Column 0 shows in period mode and column 1 in day mode; column 20 shows only for
            // Admin and Dept.
            GridView1.Columns[0].Visible = ddlPeriod.Visible;
            GridView1.Columns[1].Visible = !ddlPeriod.Visible;
            GridView1.Columns[12].Visible = (decimal)objResult0 > 0 || (decimal)objResult1 > 0;
            GridView1.Columns[15].Visible = GridView1.Columns[16].Visible = GridView1.Columns[17].Visible = (decimal)objResult2 > 0;

            GridView1.Columns[20].Visible = User.IsInRole("Admin") || User.IsInRole("Dept");

            // Row Design
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                // Maps each grid row to its view row by page, e.g. page index 2 with 10 rows per
                // page puts grid row 3 at view row 23.
                DataRow dr = dvAtt[GridView1.PageIndex * GridView1.PageSize + i].Row;       // 要變亮色的列
                GridViewRow gvr = GridView1.Rows[i];

                if (dr != null)
                {
                    // The blank placeholder row has no BadgeNo and gets no styling or remark list.
                    if (!dr["BadgeNo"].ToString().Equals(String.Empty))
                    {
                        // Highlight Sunday's text
                        gvr.Cells[0].ForeColor = ((DateTime)dr["Date"]).DayOfWeek.Equals(DayOfWeek.Sunday) ? System.Drawing.Color.Red : System.Drawing.Color.Black;

                        // Error color
                        gvr.Cells[4].ForeColor = Convert.ToDouble(dr["In_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                        gvr.Cells[5].ForeColor = Convert.ToDouble(dr["Break_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                        gvr.Cells[6].ForeColor = Convert.ToDouble(dr["Resume_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                        gvr.Cells[7].ForeColor = Convert.ToDouble(dr["Out_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                        gvr.Cells[8].ForeColor = Convert.ToDouble(dr["Ot_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                        gvr.Cells[9].ForeColor = Convert.ToDouble(dr["Done_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;

                        // Copy/Altered color
                        gvr.Cells[4].BackColor = (Boolean)dr["In_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.Empty;
                        gvr.Cells[5].BackColor = (Boolean)dr["Break_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.Empty;
                        gvr.Cells[6].BackColor = (Boolean)dr["Resume_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.Empty;
                        gvr.Cells[7].BackColor = (Boolean)dr["Out_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.Empty;
                        gvr.Cells[8].BackColor = (Boolean)dr["Ot_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.Empty;
                        gvr.Cells[9].BackColor = (Boolean)dr["Done_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.Empty;

                        // Changed color
                        gvr.Cells[4].Font.Bold = (Boolean)dr["In_c"];
                        gvr.Cells[5].Font.Bold = (Boolean)dr["Break_c"];
                        gvr.Cells[6].Font.Bold = (Boolean)dr["Resume_c"];
                        gvr.Cells[7].Font.Bold = (Boolean)dr["Out_c"];
                        gvr.Cells[8].Font.Bold = (Boolean)dr["Ot_c"];
                        gvr.Cells[9].Font.Bold = (Boolean)dr["Done_c"];

                        // Remark Dropdown
                        DropDownList ddlRemark = (DropDownList)gvr.FindControl("ddlRemark");
                        // An empty first item lets a remark be cleared; the other items take the
                        // trimmed remark as value, and as text only when re-encoded, since an item
                        // with no text shows its value.
                        ListItem remarkA = new ListItem();
                        ddlRemark.Items.Add(remarkA);

                        foreach (DataRow dr2 in dsAtt.Tables["remark"].Rows)
                        {
                            remarkA = new ListItem();
                            remarkA.Value = dr2["Remark"].ToString().Trim();
                            if (GetLanguage().Equals("¤èÒàÃÔèÁµé¹"))
                            {
                                remarkA.Text = ThaiEncoding(remarkA.Value);
                            }
                            ddlRemark.Items.Add(remarkA);
                        }

                        ImageButton imgBtnSave = (ImageButton)gvr.FindControl("imgSave");
                        // Row index, badge, date and shift are kept on the save button for
                        // btnSave_Click, which finds the row through hidSave; the date is written
                        // year first for the parse there.
                        imgBtnSave.Attributes.Add("row", gvr.RowIndex.ToString());
                        imgBtnSave.Attributes.Add("badge", dr["BadgeNo"].ToString());
                        imgBtnSave.Attributes.Add("date", ((DateTime)dr["Date"]).ToString("yyyy/MM/dd"));
                        imgBtnSave.Attributes.Add("shift", dr["ShiftNo"].ToString());
                    }
                }
            }
        }
        catch (OleDbException ex)
        {
            // Only OleDb errors are shown; other exceptions leave the method.
            ltrException.Text = ex.Message;
        }
        finally
        {
            // Closed on every path, including after an OleDb error.
            if (myConnection != null)
            {
                myConnection.Close();
            }
        }
    }

    /// <summary>
    /// Turns decimal hours into hours.minutes: the fraction times 60 becomes minutes written after
    /// the point, e.g. 1.5 gives 1.30 and -2.25 gives -2.15. The sign is taken off first and put
    /// back, and the result is rounded to two places.
    /// </summary>
    public decimal Hr2HrMin(decimal hour)
    {
        int negative = hour < 0 ? -1 : 1;
        hour = Math.Abs(hour);

        return Math.Round(((hour - hour % 1) + hour % 1 * 60 / 100) * (decimal)negative, 2);
    }

    /// <summary>
    /// Inverse of Hr2HrMin: the part after the point is read as minutes, e.g. 1.30 gives 1.5 and
    /// 0.45 gives 0.75; a part of .60 or more gives a whole hour or more.
    /// </summary>
    public decimal HrMin2Hr(decimal hour)
    {
        int negative = hour < 0 ? -1 : 1;
        hour = Math.Abs(hour);

        return Math.Round(((hour - hour % 1) + hour % 1 / 60 * 100) * (decimal)negative, 2);
    }

    /// <summary>
    /// Adds two hours.minutes values through decimal hours so minutes carry into hours, e.g. 0.45
    /// plus 0.30 gives 1.15.
    /// </summary>
    public decimal AddHrMin(decimal hour1, decimal hour2)
    {
        return Math.Round(Hr2HrMin(HrMin2Hr(hour1) + HrMin2Hr(hour2)), 2);
    }

    /// <summary>
    /// A second binder for the signed-in badge that also masks times: a slot holding an HH:MM time
    /// not marked _c keeps it only when its _v value matches ViewerCtrl, or matches AuditCtrl while
    /// the clock found by GetClk is marked 1 in bViewer; otherwise it becomes ??:??. Without an
    /// In_v column every such time is masked.
    /// </summary>
    protected void Bind_Attendance0()
    {
        DateTime fromDate = DateTime.Now;
        DateTime toDate = DateTime.Now;

        // Same ranges as Bind_Attendance, except Last Week has no case here and falls to the
        // MaxValue default.
        switch (ddlPeriod.SelectedValue)
        {
            case "TW":
                while (fromDate.DayOfWeek != DayOfWeek.Sunday)
                {
                    fromDate = fromDate.AddDays(-1);
                }
                toDate = fromDate.AddDays(6);
                break;
            case "TM":
            case "LM":
                while (fromDate.Day != 1)
                {
                    fromDate = fromDate.AddDays(-1);
                }

                if (ddlPeriod.SelectedValue.Equals("LM"))
                {
                    fromDate = fromDate.AddDays(-1);
                    while (fromDate.Day != 1)
                    {
                        fromDate = fromDate.AddDays(-1);
                    }
                }

                toDate = fromDate.AddDays(28);
                while (toDate.Month == fromDate.Month)
                {
                    toDate = toDate.AddDays(1);
                }
                toDate = toDate.AddDays(-1);
                break;
            default:
                fromDate = toDate = DateTime.MaxValue;
                break;
        }

        string provider = String.Empty;
        string path = String.Empty;
        string conn = String.Empty;

        string[] line = ResourceData.ReadDataString(conn);
        if (line[0] != null)
        {
            for (int i = 0; i < line.Length && line[i] != null; i++)
            {
                if (!line[i].StartsWith("connectionStrings"))
                {
                    string[] param = line[++i].Split('|');
                    if (param[0].Equals("VFP"))
                    {
                        provider = param[1];
                        path = param[2];
                    }
                }
            }
        }

        OleDbConnection myConnection = null;
        OleDbDataAdapter myCommand = null;
        OleDbCommand cmd = null;
        DataSet dsAtt = new DataSet();
        DataView dvAtt = null;
        string strConnection = string.Empty;
        string strSQL = string.Empty;

        string badgeNo = User.Identity.Name.Split('|')[0];

        strConnection = string.Format("Provider=" + provider + ";Data Source=" + path + "attend.dbf;" +
                                              "Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");
        try
        {
            myConnection = new OleDbConnection(strConnection);
            myConnection.Open();

            // Date Format
            strSQL = @"SELECT DateFormat
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            object objResult = cmd.ExecuteScalar();

            switch (objResult.ToString())
            {
                case "1":
                    Session["DateFormat"] = "MM/dd/yyyy";
                    break;
                case "3":
                    Session["DateFormat"] = "yyyy/MM/dd";
                    break;
                default:
                    Session["DateFormat"] = "dd/MM/yyyy";
                    break;
            }

            // DiffOt
            strSQL = @"SELECT COUNT(*)
                        FROM " + (Session["DataVer"].ToString().Equals("2.1") ? "scheweek" : "schedule") + " WHERE !EMPTY(DiffOtFrom) OR !EMPTY(DiffOtTo);";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            object objResult0 = cmd.ExecuteScalar();

            strSQL = @"SELECT COUNT(*)
                        FROM schedule
                        WHERE !EMPTY(DiffOtFrom) OR !EMPTY(DiffOtTo);";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            object objResult1 = cmd.ExecuteScalar();

            // Viewer
            strSQL = @"SELECT *
                        FROM finger
                        WHERE EMPTY(Disabled) AND !EMPTY(ClkID) AND !EMPTY(Model) AND !EMPTY(Connection) AND !EMPTY(ProductKey) AND !EMPTY(SerialNo) AND !EMPTY(Viewer)
                        ORDER BY ClkID;";
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            myCommand.Fill(dsAtt, "finger");

            int[] bViewer = new int[100];
            foreach (DataRow dr in dsAtt.Tables["finger"].Rows)
            {
                if (Encryption.CheckPID("Viewer", dr["SerialNo"].ToString(), dr["ProductKey"].ToString(), dr["Viewer"].ToString()))
                {
                    Int16 index = Convert.ToInt16(dr["ClkID"].ToString());

                    if (bViewer[index].Equals(0))
                    {
                        bViewer[index] = 1;
                    }
                    else
                    {
                        bViewer[index] = -1;
                    }
                }
            }

            string filter = Session["DataVer"].ToString().Equals("2.1") ? "'" + badgeNo + "'" : badgeNo;

            // Attend
            strSQL = @"SELECT *,0000000 AS 'No',0000000 AS 'Auto_ID',SPACE(10) AS 'Attend_Date',SPACE(50) AS 'Weekday',SPACE(5) AS 'WorkHr',SPACE(5) AS 'OtHr',SPACE(5) AS 'DiffHr',SPACE(5) AS 'ShortHr'
                        FROM attend a
                        WHERE a.BadgeNo=" + filter + " AND Date>=DATE(" + fromDate.Year + "," + fromDate.Month + "," + fromDate.Day +
                                                  ") AND Date<=DATE(" + toDate.Year + "," + toDate.Month + "," + toDate.Day + ")  ORDER BY BadgeNo,Date;";
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            myCommand.Fill(dsAtt, "attend");

            // Culture is read straight from the dropdown, on the first request too.
            CultureInfo ci = new CultureInfo(((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue);

            // Check ViewerCtrl Column in table
            Boolean hasColumn = false;
            // Looks for any column whose lowercase name contains in_v; finding one is taken to
            // mean the _v column of every slot exists.
            foreach (System.Data.DataColumn cn in dsAtt.Tables["attend"].Columns)
            {
                if (cn.ColumnName.ToLower().IndexOf("in_v") >= 0)
                {
                    hasColumn = true;
                    break;
                }
            }

            foreach (DataRow dr in dsAtt.Tables["attend"].Rows)
            {
                dr["Attend_Date"] = ((DateTime)dr["Date"]).ToString(Session["DateFormat"].ToString());
                dr["Weekday"] = ((DateTime)dr["Date"]).ToString("dddd", ci);
                dr["WorkHr"] = Convert.ToDecimal(dr["Work"].ToString()) > 0 ? dr["Work"].ToString() : String.Empty;
                dr["OtHr"] = Convert.ToDecimal(dr["Overtime"].ToString()) > 0 ? dr["Overtime"].ToString() : String.Empty;
                dr["DiffHr"] = Convert.ToDecimal(dr["DiffOt"].ToString()) > 0 ? dr["DiffOt"].ToString() : String.Empty;
                dr["ShortHr"] = Convert.ToDecimal(dr["Short"].ToString()) > 0 ? dr["Short"].ToString() : String.Empty;

                // IndexOf(":") equal to 2 picks values shaped like HH:MM; both check helpers get
                // an empty clock ID, which they pad to 000.
                if (dr["In"].ToString().IndexOf(":").Equals(2) && !(Boolean)dr["In_c"])
                {
                    // Because of short-circuiting, GetClk runs its query only for slots whose _v
                    // value matches the AuditCtrl code.
                    if (!hasColumn || !dr["In_v"].ToString().Equals(ViewerCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.INN, dr["In"].ToString())))
                    {
                        if (!hasColumn || !dr["In_v"].ToString().Equals(AuditCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.INN, dr["In"].ToString())) ||
                            bViewer[GetClk(strConnection, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], dr["In"].ToString(), (int)AttendSlot.INN)] != 1)
                        {
                            dr["In"] = "??:??";
                        }
                    }
                }

                if (dr["Break"].ToString().IndexOf(":").Equals(2) && !(Boolean)dr["Break_c"])
                {
                    if (!hasColumn || !dr["Break_v"].ToString().Equals(ViewerCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.Break, dr["Break"].ToString())))
                    {
                        if (!hasColumn || !dr["Break_v"].ToString().Equals(AuditCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.Break, dr["Break"].ToString())) ||
                            bViewer[GetClk(strConnection, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], dr["Break"].ToString(), (int)AttendSlot.Break)] != 1)
                        {
                            dr["Break"] = "??:??";
                        }
                    }
                }

                if (dr["Resume"].ToString().IndexOf(":").Equals(2) && !(Boolean)dr["Resume_c"])
                {
                    if (!hasColumn || !dr["Resume_v"].ToString().Equals(ViewerCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.Resume, dr["Resume"].ToString())))
                    {
                        if (!hasColumn || !dr["Resume_v"].ToString().Equals(AuditCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.Resume, dr["Resume"].ToString())) ||
                            bViewer[GetClk(strConnection, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], dr["Resume"].ToString(), (int)AttendSlot.Resume)] != 1)
                        {
                            dr["Resume"] = "??:??";
                        }
                    }
                }

                if (dr["Out"].ToString().IndexOf(":").Equals(2) && !(Boolean)dr["Out_c"])
                {
                    if (!hasColumn || !dr["Out_v"].ToString().Equals(ViewerCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.OUT, dr["Out"].ToString())))
                    {
                        if (!hasColumn || !dr["Out_v"].ToString().Equals(AuditCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.OUT, dr["Out"].ToString())) ||
                            bViewer[GetClk(strConnection, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], dr["Out"].ToString(), (int)AttendSlot.OUT)] != 1)
                        {
                            dr["Out"] = "??:??";
                        }
                    }
                }

                if (dr["Ot"].ToString().IndexOf(":").Equals(2) && !(Boolean)dr["Ot_c"])
                {
                    if (!hasColumn || !dr["Ot_v"].ToString().Equals(ViewerCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.OT, dr["Ot"].ToString())))
                    {
                        if (!hasColumn || !dr["Ot_v"].ToString().Equals(AuditCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.OT, dr["Ot"].ToString())) ||
                            bViewer[GetClk(strConnection, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], dr["Ot"].ToString(), (int)AttendSlot.OT)] != 1)
                        {
                            dr["Ot"] = "??:??";
                        }
                    }
                }

                if (dr["Done"].ToString().IndexOf(":").Equals(2) && !(Boolean)dr["Done_c"])
                {
                    if (!hasColumn || !dr["Done_v"].ToString().Equals(ViewerCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.OUT2, dr["Done"].ToString())))
                    {
                        if (!hasColumn || !dr["Done_v"].ToString().Equals(AuditCtrl(String.Empty, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], (int)AttendSlot.OUT2, dr["Done"].ToString())) ||
                            bViewer[GetClk(strConnection, dr["BadgeNo"].ToString(), (DateTime)dr["Date"], dr["Done"].ToString(), (int)AttendSlot.OUT2)] != 1)

                        {
                            dr["Done"] = "??:??";
                        }
                    }
                }
            }

            // Blank row for an empty result, as in Bind_Attendance, but without updating isNoRow.
            if (dsAtt.Tables["attend"].Rows.Count.Equals(0))
            {
                dsAtt.Tables["attend"].Rows.Add(dsAtt.Tables["attend"].NewRow());
            }

            Session["DataSet"] = dsAtt;

            dvAtt = dsAtt.Tables["attend"].DefaultView;

            GridView1.DataSource = dvAtt;
            GridView1.DataBind();
            // In this layout the DiffOT column is 11 and the time cells are 3 to 8, one less than
            // in Bind_Attendance.
            GridView1.Columns[11].Visible = (decimal)objResult0 > 0 || (decimal)objResult1 > 0;

            // Row Design
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                // Rows are taken from the table by grid row index, with no page offset.
                DataRow dr = dsAtt.Tables["attend"].Rows[i];       // 要變亮色的列
                GridViewRow gvr = GridView1.Rows[i];

                if (!dr["BadgeNo"].ToString().Equals(String.Empty))
                {
                    // Highlight Sunday's text
                    gvr.Cells[0].ForeColor = ((DateTime)dr["Date"]).DayOfWeek.Equals(DayOfWeek.Sunday) ? System.Drawing.Color.Red : System.Drawing.Color.Black;

                    // Error color
                    gvr.Cells[3].ForeColor = Convert.ToDouble(dr["In_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                    gvr.Cells[4].ForeColor = Convert.ToDouble(dr["Break_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                    gvr.Cells[5].ForeColor = Convert.ToDouble(dr["Resume_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                    gvr.Cells[6].ForeColor = Convert.ToDouble(dr["Out_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                    gvr.Cells[7].ForeColor = Convert.ToDouble(dr["Ot_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                    gvr.Cells[8].ForeColor = Convert.ToDouble(dr["Done_s"]) > 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;

                    // Copy/Altered color
                    gvr.Cells[3].BackColor = (Boolean)dr["In_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
                    gvr.Cells[4].BackColor = (Boolean)dr["Break_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
                    gvr.Cells[5].BackColor = (Boolean)dr["Resume_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
                    gvr.Cells[6].BackColor = (Boolean)dr["Out_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
                    gvr.Cells[7].BackColor = (Boolean)dr["Ot_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
                    gvr.Cells[8].BackColor = (Boolean)dr["Done_x"] ? System.Drawing.Color.Yellow : System.Drawing.Color.White;

                    // Changed color
                    gvr.Cells[3].Font.Bold = (Boolean)dr["In_c"];
                    gvr.Cells[4].Font.Bold = (Boolean)dr["Break_c"];
                    gvr.Cells[5].Font.Bold = (Boolean)dr["Resume_c"];
                    gvr.Cells[6].Font.Bold = (Boolean)dr["Out_c"];
                    gvr.Cells[7].Font.Bold = (Boolean)dr["Ot_c"];
                    gvr.Cells[8].Font.Bold = (Boolean)dr["Done_c"];
                }
            }
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (myConnection != null)
            {
                myConnection.Close();
            }
        }
    }

    /// <summary>
    /// 轉換日期
    /// </summary>
    private DateTime Str2Date(string date)
    {
        // Values shorter than ten characters, such as TM or LM, give today. Otherwise digits are
        // cut at fixed places for the session format: 15/03/2024 under dd/MM/yyyy gives day 15
        // from index 0, month 03 from 3 and year 2024 from 6.
        if (date.Length < 10)
        {
            return DateTime.Now;
        }

        int year, month, day;

        switch (Session["DateFormat"].ToString())
        {
            case "MM/dd/yyyy":
                year = Convert.ToInt16(date.Substring(6, 4));
                month = Convert.ToInt16(date.Substring(0, 2));
                day = Convert.ToInt16(date.Substring(3, 2));
                break;
            case "yyyy/MM/dd":
                year = Convert.ToInt16(date.Substring(0, 4));
                month = Convert.ToInt16(date.Substring(5, 2));
                day = Convert.ToInt16(date.Substring(8, 2));
                break;
            default:
                year = Convert.ToInt16(date.Substring(6, 4));
                month = Convert.ToInt16(date.Substring(3, 2));
                day = Convert.ToInt16(date.Substring(0, 2));
                break;
        }

        // An impossible combination such as day 31 in April throws ArgumentOutOfRangeException
        // here, and non-digits throw earlier in Convert.
        DateTime result = new DateTime(year, month, day);

        return result;
    }

    /// <summary>
    /// Registers each row's Select$i argument for event validation during rendering, so postbacks
    /// carrying those arguments are accepted.
    /// </summary>
    protected override void Render(HtmlTextWriter writer)
    {
        for (int i = 0; i < GridView1.Rows.Count; i++)
        {
            ClientScript.RegisterForEventValidation(GridView1.UniqueID, "Select$" + i);
        }

        base.Render(writer);
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Hover colouring and the edit button apply only to real data rows; the placeholder row
        // has its edit button hidden.
        if (e.Row.RowType.Equals(DataControlRowType.DataRow))
        {
            if (!isNoRow)
            {
                // Highlight line when moving mouse
                e.Row.Attributes["onmouseover"] = "this.style.color='#FFFFFF';this.style.backgroundColor='#D7E6F4';";
                e.Row.Attributes["onmouseout"] = "this.style.color='#000000';this.style.backgroundColor='#FFFFFF';";
                // Appended rather than assigned, so the colour change set just above is kept.
                e.Row.Attributes["onmouseover"] += "this.style.cursor='default';";

                ((ImageButton)e.Row.FindControl("imgEdit")).Attributes["onmouseover"] = "this.style.cursor='pointer';";
                ((ImageButton)e.Row.FindControl("imgEdit")).AlternateText = ResourceText.GetString("imgEdit", String.Empty);
            }
            ((ImageButton)e.Row.FindControl("imgEdit")).Visible = !isNoRow;
        }
    }

    /// <summary>
    /// The grid's data is not kept between requests, so a page change queries again through
    /// Bind_Attendance.
    /// </summary>
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        Bind_Attendance();
    }

    /// <summary>
    /// Rebinds and stores the chosen index as PERIOD, which Page_Load reapplies on a later first
    /// request; the cookie is updated only when the browser sent it, and then kept for a year.
    /// </summary>
    protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
    {
        Bind_Attendance();

        HttpCookie myCookie = Request.Cookies["TCMSv2View"];
        if (myCookie != null)
        {
            myCookie["PERIOD"] = ddlPeriod.SelectedIndex.ToString();
            myCookie.Expires = DateTime.Now.AddYears(1);
            Response.Cookies.Add(myCookie);
        }
    }

    protected void ddlDate_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Back to page 0 so a new result does not leave the grid on a page past its end.
        GridView1.PageIndex = 0;
        Bind_Attendance();
    }

    protected void Tardy_CheckedChanged(object sender, EventArgs e)
    {
        // Same reset to the first page before the filters are reapplied.
        GridView1.PageIndex = 0;
        Bind_Attendance();
    }

    protected void txtRowCound_TextChanged(object sender, EventArgs e)
    {
        // The current size is the fallback: a parse failure or a value below 1 lands in the catch
        // and the box is reset to the grid's size.
        int i = GridView1.PageSize;

        try
        {
            i = Convert.ToInt32(txtRowCount.Text.ToString());
            // A page size below 1 is refused here, as .NET's GridView refuses it and Mono's does not.
            if (i < 1) throw new ArgumentOutOfRangeException("PageSize");
            GridView1.PageSize = i;
            GridView1.PageIndex = 0;

            Bind_Attendance();

            // ROWCOUNT is written only when the browser sent the cookie, and the new value lasts a
            // year.
            HttpCookie myCookie = Request.Cookies["TCMSv2View"];
            if (myCookie != null)
            {
                myCookie["ROWCOUNT"] = i.ToString();
                myCookie.Expires = DateTime.Now.AddYears(1);
                Response.Cookies.Add(myCookie);
            }
        }
        catch
        {
            i = GridView1.PageSize;
        }
        txtRowCount.Text = i.ToString();
    }

    /// <summary>
    /// Returns the ClkID of the single clkdata record for this badge, date, time and slot; no
    /// match, several matches, a blank ClkID or an OleDb error all give 0. OleDb parameters are
    /// positional, so BadgeNo and Time must be added in the order of the two ? marks.
    /// </summary>
    protected int GetClk(string connStr, string badgeno, DateTime date, string time, int slot)
    {
        OleDbConnection cn = null;
        OleDbDataAdapter cmd = null;
        DataSet ds = new DataSet();
        string strSQL = String.Empty;
        int clkid = 0;

        try
        {
            cn = new OleDbConnection(connStr);
            cn.Open();

            strSQL = @"SELECT * FROM clkdata
                        WHERE BadgeNo=? AND Date=DATE(" + date.Year + "," + date.Month + "," + date.Day + ")  AND Time=? AND Slot=" + slot;
            cmd = new OleDbDataAdapter(strSQL, cn);
            cmd.SelectCommand.Parameters.AddWithValue("BadgeNo", badgeno);
            cmd.SelectCommand.Parameters.AddWithValue("Time", time);
            cmd.Fill(ds, "clkdata");

            if (ds.Tables["clkdata"].Rows.Count.Equals(1) && !ds.Tables["clkdata"].Rows[0]["ClkID"].ToString().Trim().Equals(String.Empty))
            {
                // A ClkID outside the Int16 range throws OverflowException, which the catch does
                // not handle.
                clkid = Convert.ToInt16(ds.Tables["clkdata"].Rows[0]["ClkID"].ToString());
            }
        }
        catch (OleDbException ole)
        {
            ltrException.Text = ole.Message;
        }
        finally
        {
            if (cn != null)
            {
                cn.Close();
            }
        }

        return clkid;
    }

    /// <summary>
    /// Builds a check code from clock ID padded to 3 digits, badge padded to 6, yyyyMMddHHmmss,
    /// slot and the time without colon padded to 4. For clock "", badge 123, 13 March 2024 at
    /// midnight, slot 1 and 08:05 the string is 0000001232024031300000010805, 28 characters.
    /// </summary>
    protected String ViewerCtrl(string cClkID, string cBadgeNo, DateTime tDateTime, int nSlot, string cTime)
    {
        string strResult = String.Empty;
        cClkID = cClkID.PadLeft(3, '0');
        cBadgeNo = cBadgeNo.PadLeft(6, '0');
        cTime = cTime.Replace(":", "").PadLeft(4, '0');

        strResult = cClkID + cBadgeNo + tDateTime.ToString("yyyyMMddHHmmss") + nSlot + cTime;

        int nChkSum = 0;
        int iTemp;
        int iLenResult = strResult.Length;
        // For each 1-based position i with character code c: an odd c becomes 256 minus c, then c
        // + (c even ? i + c : c) times (i divisible by 3 ? i : 3) + (length minus i) is added. The
        // first character '0' (48) at position 1 of 28 adds 48 + 49 × 3 + 27 = 222.
        for (int i = 1; i <= iLenResult; i++)
        {
            iTemp = (int)strResult[i - 1];
            iTemp = iTemp % 2 == 1 ? 256 - iTemp : iTemp;
            nChkSum += iTemp + (iTemp % 2 == 0 ? i + iTemp : iTemp) * (i % 3 == 0 ? i : 3) + (iLenResult - i);
        }
        // Sums above 65536 are reflected below it, e.g. 70000 becomes 61072.
        if (nChkSum > 65536)
        {
            nChkSum = 65536 - (nChkSum - 65536);
        }

        strResult = String.Empty;

        // A sum under 256 gives an empty code. Otherwise the high and low bytes each go through
        // change, e.g. 61072 gives 238 and 144, and the second character repeats the first when
        // the low byte is 0.
        if (!(nChkSum / 256).Equals(0))
        {
            char cTemp1 = (char)change(nChkSum / 256);
            char cTemp2 = (char)change(nChkSum % 256);

            strResult = cTemp1.ToString() + (nChkSum % 256 == 0 ? cTemp1.ToString() : cTemp2.ToString());
        }

        return DefaultEncoding(strResult);
    }

    /// <summary>
    /// Same layout, folding and output as ViewerCtrl with a different sum: even codes become 256
    /// minus c, odd values take i + c in the product, and the last term is length squared minus i.
    /// '0' at position 1 of 28 becomes 208 and adds 208 + 208 × 3 + 783 = 1615.
    /// </summary>
    protected String AuditCtrl(string cClkID, string cBadgeNo, DateTime tDateTime, int nSlot, string cTime)
    {
        string strResult = String.Empty;
        cClkID = cClkID.PadLeft(3, '0');
        cBadgeNo = cBadgeNo.PadLeft(6, '0');
        cTime = cTime.Replace(":", "").PadLeft(4, '0');

        strResult = cClkID + cBadgeNo + tDateTime.ToString("yyyyMMddHHmmss") + nSlot + cTime;

        int nChkSum = 0;
        int iTemp;
        int iLenResult = strResult.Length;
        for (int i = 1; i <= iLenResult; i++)
        {
            iTemp = (int)strResult[i - 1];
            iTemp = iTemp % 2 == 0 ? 256 - iTemp : iTemp;
            nChkSum += iTemp + (iTemp % 2 == 1 ? i + iTemp : iTemp) * (i % 3 == 0 ? i : 3) + (iLenResult * iLenResult - i);
        }
        if (nChkSum > 65536)
        {
            nChkSum = 65536 - (nChkSum - 65536);
        }

        strResult = String.Empty;

        if (!(nChkSum / 256).Equals(0))
        {
            char cTemp1 = (char)change(nChkSum / 256);
            char cTemp2 = (char)change(nChkSum % 256);

            strResult = cTemp1.ToString() + (nChkSum % 256 == 0 ? cTemp1.ToString() : cTemp2.ToString());
        }

        return DefaultEncoding(strResult);
    }

    /// <summary>
    /// Replaces a fixed set of values between 128 and 159 with other integers and returns every
    /// other value unchanged; the check helpers apply it to both bytes of their code.
    /// </summary>
    protected int change(int i)
    {
        if (i.Equals(128))
        {
            i = 8364;
        }
        else if (i.Equals(130))
        {
            i = 8218;
        }
        else if (i.Equals(131))
        {
            i = 402;
        }
        else if (i.Equals(132))
        {
            i = 8222;
        }
        else if (i.Equals(133))
        {
            i = 8230;
        }
        else if (i.Equals(134))
        {
            i = 8224;
        }
        else if (i.Equals(135))
        {
            i = 8225;
        }
        else if (i.Equals(136))
        {
            i = 710;
        }
        else if (i.Equals(137))
        {
            i = 8240;
        }
        else if (i.Equals(138))
        {
            i = 352;
        }
        else if (i.Equals(139))
        {
            i = 8249;
        }
        else if (i.Equals(140))
        {
            i = 338;
        }
        else if (i.Equals(142))
        {
            i = 381;
        }
        else if (i.Equals(145))
        {
            i = 8216;
        }
        else if (i.Equals(146))
        {
            i = 8217;
        }
        else if (i.Equals(147))
        {
            i = 8220;
        }
        else if (i.Equals(148))
        {
            i = 8221;
        }
        else if (i.Equals(149))
        {
            i = 8226;
        }
        else if (i.Equals(150))
        {
            i = 8211;
        }
        else if (i.Equals(151))
        {
            i = 8212;
        }
        else if (i.Equals(152))
        {
            i = 732;
        }
        else if (i.Equals(153))
        {
            i = 8482;
        }
        else if (i.Equals(154))
        {
            i = 353;
        }
        else if (i.Equals(155))
        {
            i = 8250;
        }
        else if (i.Equals(156))
        {
            i = 339;
        }
        else if (i.Equals(158))
        {
            i = 382;
        }
        else if (i.Equals(159))
        {
            i = 376;
        }
        return i;
    }

    /// <summary>
    /// Writes the string as code page 1252 bytes and reads those bytes back in the system default
    /// encoding, so the result depends on that setting and equals the input where the default is
    /// 1252.
    /// </summary>
    protected string DefaultEncoding(string str)
    {
        Encoding encoding = Encoding.GetEncoding(1252);
        byte[] bEncoded = encoding.GetBytes(str);
        return Encoding.Default.GetString(bEncoded);
    }

    /// <summary>
    /// Switches the viewed badge: the link's text is the badge number and its CommandArgument the
    /// name, while the department is kept from the current identity and an empty department means
    /// Admin. The new identity keeps the pipe layout whose fields 0 to 2 the rest of the page
    /// splits out.
    /// </summary>
    protected void btnUserID_Click(object sender, EventArgs e)
    {
        string badgeNo = ((LinkButton)sender).Text;
        string badgeName = ((LinkButton)sender).CommandArgument;

        string dept = User.Identity.Name.Split('|')[2];

        string role = dept.Equals(String.Empty) ? "Admin" : "Dept";

        string userInfo = badgeNo + "|" + badgeName + "|" + dept + "||||";

        Response.Cookies.Add(new Authentication().AuthenticateCookie(userInfo, role));
        // Clearing DateNow sends the redirected page back to period mode.
        Session.Remove("DateNow");
        Response.Redirect(@"~\aspx\Attendance.aspx");
    }

    protected void btnDate_Click(object sender, EventArgs e)
    {
        // Parses the link text with the session date format as short date pattern, so day and
        // month order follows the sys setting; Session["DateFormat"] must already be set by an
        // earlier bind. Storing DateNow switches the redirected page to day mode.
        System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
        dtFormat.ShortDatePattern = Session["DateFormat"].ToString();
        DateTime dateNow = Convert.ToDateTime(((LinkButton)sender).Text, dtFormat);

        Session["DateNow"] = dateNow;
        Response.Redirect(@"~\aspx\Attendance.aspx");
    }

    /// <summary>
    /// Reads only the sys DateFormat code into session, with the same mapping as Bind_Attendance;
    /// Page_Load calls it before building the day list.
    /// </summary>
    protected void DateFormat()
    {
        string provider = String.Empty;
        string path = String.Empty;
        string conn = String.Empty;

        string[] line = ResourceData.ReadDataString(conn);
        if (line[0] != null)
        {
            for (int i = 0; i < line.Length && line[i] != null; i++)
            {
                if (!line[i].StartsWith("connectionStrings"))
                {
                    string[] param = line[++i].Split('|');
                    if (param[0].Equals("VFP"))
                    {
                        provider = param[1];
                        path = param[2];
                    }
                }
            }
        }

        OleDbConnection myConnection = null;
        OleDbCommand cmd = null;
        DataSet dsAtt = new DataSet();

        string strConnection = string.Empty;
        string strSQL = string.Empty;

        strConnection = string.Format("Provider=" + provider + ";Data Source=" + path + "attend.dbf;" +
                                      "Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");
        try
        {
            myConnection = new OleDbConnection(strConnection);
            myConnection.Open();

            // Date Format
            strSQL = @"SELECT DateFormat
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            object objResult = cmd.ExecuteScalar();

            switch (objResult.ToString())
            {
                case "1":
                    Session["DateFormat"] = "MM/dd/yyyy";
                    break;
                case "3":
                    Session["DateFormat"] = "yyyy/MM/dd";
                    break;
                default:
                    Session["DateFormat"] = "dd/MM/yyyy";
                    break;
            }
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (myConnection != null)
            {
                myConnection.Close();
            }
        }
    }

    /// <summary>
    /// Saves the remark chosen for one grid row: hidSave gives the row index and hidRemark the
    /// remark, and any failure reading them ends the handler silently. It then updates attend for
    /// that badge, date and shift and rebinds so the grid shows the change.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        int i = 0;
        DateTime d = DateTime.MaxValue;
        string b = String.Empty;
        string s = String.Empty;
        string r = String.Empty;
        ImageButton imgBtnSave;

        try
        {
            i = Convert.ToInt32(hidSave.Value);
            imgBtnSave = (ImageButton)GridView1.Rows[i].FindControl("imgSave");
            // The attribute holds yyyy/MM/dd from row design, parsed with the zh-CN culture so the
            // year-first text reads as year, month, day.
            d = DateTime.Parse(imgBtnSave.Attributes["Date"].ToString(), new CultureInfo("zh-CN"));
            b = imgBtnSave.Attributes["badge"].ToString().Trim();
            s = imgBtnSave.Attributes["shift"].ToString().Trim();
            r = hidRemark.Value.Trim();
        }
        catch
        {
            i = -1;
        }

        if (i < 0)
        {
            return;
        }

        string provider = String.Empty;
        string path = String.Empty;
        string conn = String.Empty;

        string[] line = ResourceData.ReadDataString(conn);
        if (line[0] != null)
        {
            for (int j = 0; j < line.Length && line[j] != null; j++)
            {
                if (!line[j].StartsWith("connectionStrings"))
                {
                    string[] param = line[++j].Split('|');
                    if (param[0].Equals("VFP"))
                    {
                        provider = param[1];
                        path = param[2];
                    }
                }
            }
        }

        OleDbConnection myConnection = null;
        OleDbCommand cmd = null;
        string strConnection = string.Empty;
        string strSQL = string.Empty;
        string filter = string.Empty;

        strConnection = string.Format("Provider=" + provider + ";Data Source=" + path + "attend.dbf;" +
                                      "Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");

        try
        {
            myConnection = new OleDbConnection(strConnection);
            myConnection.Open();

            // The badge is quoted for 2.1 data; Remark and ShiftNo are positional parameters,
            // added in the order of their ? marks.
            filter = " BadgeNo=" + (Session["DataVer"].ToString().Equals("2.1") ? "'" + b + "'" : b);
            strSQL = @"UPDATE attend SET Remark=?" +
                        " WHERE " + filter + " AND Date=DATE(" + d.Year + "," + d.Month + "," + d.Day + ") AND ShiftNo=?;";
            cmd = new OleDbCommand(strSQL, myConnection);
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.AddWithValue("Remark", r);
            cmd.Parameters.AddWithValue("ShiftNo", s);
            cmd.ExecuteNonQuery();
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (myConnection != null)
            {
                myConnection.Close();
            }
        }

        // Rebinds even after a failed update, so the error text shows above the current data.
        Bind_Attendance();
    }

    /// <summary>
    /// Reads the trimmed Language column of the first sys row through a connection on badge.dbf; an
    /// OleDb error leaves it empty. Each call opens its own connection and runs a query, and it is
    /// also called for every remark in every styled row.
    /// </summary>
    private string GetLanguage()
    {
        string result = string.Empty;
        string provider = string.Empty;
        string path = string.Empty;
        string conn = string.Empty;

        string[] line = ResourceData.ReadDataString(conn);
        if (line[0] != null)
        {
            for (int i = 0; i < line.Length && line[i] != null; i++)
            {
                if (!line[i].StartsWith("connectionStrings"))
                {
                    string[] param = line[++i].Split('|');
                    if (param[0].Equals("VFP"))
                    {
                        provider = param[1];
                        path = param[2];
                    }
                }
            }
        }

        OleDbConnection myConnection = null;
        OleDbDataAdapter myCommand = null;
        string strConnection = string.Empty;
        string strSQL = string.Empty;

        strConnection = string.Format("Provider=" + provider + ";Data Source=" + path + "badge.dbf;" +
                                              "Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");

        try
        {
            myConnection = new OleDbConnection(strConnection);
            myConnection.Open();

            strSQL = @"SELECT * FROM sys;";
            DataTable dtSys = new DataTable();
            myCommand = new OleDbDataAdapter(strSQL, myConnection);
            myCommand.Fill(dtSys);
            result = dtSys.Rows[0]["Language"].ToString().Trim();
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (myConnection != null)
            {
                myConnection.Close();
            }
        }
        return result;
    }

    /// <summary>
    /// Takes the text's bytes in the system default code page and converts them from code page 874
    /// to Unicode, so the same bytes are read as code page 874 characters.
    /// </summary>
    private string ThaiEncoding(string thai)
    {
        byte[] bTemp = System.Text.Encoding.GetEncoding(System.Text.Encoding.Default.CodePage).GetBytes(thai);
        return System.Text.Encoding.Unicode.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(874), System.Text.Encoding.Unicode, bTemp));
    }
}
