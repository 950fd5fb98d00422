/*
 * Lets an admin or department login pick a current badge holder from a paged, sortable grid and
 * re-issue the authentication cookie as that holder. Page_Load admits only the Admin and Dept
 * roles, takes the page size from the TCMSv2View cookie, and calls Bind_User on first load or when
 * the language changes. Bind_User queries unexpired, unsuspended badges, keeps the DataSet in
 * Session and binds the grid; paging, sorting and row-count changes all rebind through it, with
 * the sort order kept in ViewState. GridView1_RowCommand uses the chosen row and the session
 * DataSet to build the new identity, then redirects to the attendance page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

public partial class aspx_SwitchUser : System.Web.UI.Page
{
    /// <summary>
    /// Set by Bind_User before DataBind and read by GridView1_RowDataBound during that same bind;
    /// it is true when the grid shows only the blank placeholder row.
    /// </summary>
    bool isNoRow;

    #region "Event"

    protected void Page_Load(object sender, EventArgs e)
    {
        ltrException.Text = string.Empty;
        if (!IsPostBack)
        {
            new Authentication().AuthenticateRequest();

            // Only admins and department logins may switch; everyone else is sent to the logout
            // page.
            if (!User.IsInRole("Admin") && !User.IsInRole("Dept"))
                Response.Redirect("~\\Logout.aspx");

            ((HtmlTable)(Form.FindControl("tblTitle"))).Style["background-image"] = "url('../images/title-bg.jpg')";

            #region "Row Count"

            txtRowCount.Text = GridView1.PageSize.ToString();
            HttpCookie Cookie_Setting = Request.Cookies["TCMSv2View"];
            int record;

            // A ROWCOUNT value that does not parse, or a page size the grid refuses, is ignored
            // and the grid keeps its default page size.
            if (Cookie_Setting != null && Cookie_Setting["ROWCOUNT"] != null)
            {
                try
                {
                    record = Convert.ToInt32(Cookie_Setting["ROWCOUNT"].ToString());
                    GridView1.PageSize = record;
                    txtRowCount.Text = record.ToString();
                }
                catch { }
            }

            #endregion "Row Count"
        }

        // Rebinds and reapplies texts on first load, when no culture is stored, or when the
        // language list differs from the stored culture. On postback the list's value is used; on
        // first load the session culture or an empty string is used.
        if (!IsPostBack ||
            Session["Culture"] == null ||
            !Session["Culture"].Equals(((DropDownList)(Form.FindControl("ddlLanguage"))).SelectedValue))
        {
            ResourceText.ContentPlaceHolderString(((ContentPlaceHolder)(Form.FindControl("ContentPlaceHolder1"))).Controls,
                (IsPostBack ? ((DropDownList)(Form.FindControl("ddlLanguage"))).SelectedValue : (Session["Culture"] != null ? Session["Culture"].ToString() : string.Empty)));
            Bind_User();
            hidHTML.Value = new Common().TimeoutHtml();
        }
    }

    #endregion "Event"

    #region "Method"

    /// <summary>
    /// Loads the badge list for the grid and binds the page set by GridView1.PageIndex, ordering by
    /// ViewState["Sort"]. It also stores the date format and the whole DataSet in Session for
    /// GridView1_Sorting and GridView1_RowCommand.
    /// </summary>
    protected void Bind_User()
    {
        #region "Connection Ms.Access"

        string theDataProvider = string.Empty;
        string theDataServer = string.Empty;
        string theDBPassword = string.Empty;

        string[] lines = ResourceData.ReadDataString(theDBPassword);

        if (lines[0] != null)
        {
            for (int i = 0; i < lines.Length && lines[i] != null; i++)
            {
                if (!lines[i].StartsWith("connectionStrings"))
                {
                    string[] arrConnection = lines[++i].Split(new Char[] { '|' });
                    if (arrConnection[0].Equals(@"VFP"))
                    {
                        theDataProvider = arrConnection[1];
                        theDataServer = arrConnection[2];
                    }
                }
            }
        }

        #endregion "Connection Ms.Access"

        OleDbConnection conn = null;
        OleDbDataAdapter adapter = null;
        OleDbCommand command = null;

        DataSet theData = new DataSet();
        DataView theView = null;
        DataRow theRow = null;

        string connString = string.Empty;
        string query = string.Empty;

        string theDeptFilter = string.Empty;
        string theDept = string.Empty;
        if (User.IsInRole("Dept"))
        {
            // Login puts the department in the third '|' field of the cookie name, so a department
            // login sees only its own badges.
            theDept = User.Identity.Name.Split(new Char[] { '|' })[2];
            theDeptFilter = " AND b.Dept=?";
        }

        try
        {
            connString = string.Format("Provider={0};Data Source={1}badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252"
                , theDataProvider, theDataServer);

            conn = new OleDbConnection(connString);
            conn.Open();

            #region "Get Data"

            #region "Date Format"

            query = @"SELECT DateFormat
                        FROM sys;";
            command = new OleDbCommand(query, conn);
            command.CommandType = CommandType.Text;
            object obj = command.ExecuteScalar();

            // "1" gives month first, "3" gives year first, and any other value gives day first.
            switch (obj.ToString())
            {
                case @"1": Session["DateFormat"] = @"MM/dd/yyyy"; break;
                case @"3": Session["DateFormat"] = @"yyyy/MM/dd"; break;
                default: Session["DateFormat"] = @"dd/MM/yyyy"; break;
            }

            DateTime theDateTime = DateTime.Now;

            #endregion "Date Format"

            // Only BadgeNo or an expression accepted by IsSortOfTable is ever stored here, and it
            // is written into the ORDER BY clause as is.
            if (this.ViewState["Sort"] == null) this.ViewState["Sort"] = "BadgeNo";

            // The placeholder columns are filled in code below. Name copies BadgeName in the
            // query, so it keeps the stored value after BadgeName is re-encoded.
            query = @"SELECT *,0000000 AS 'No',0000000 AS 'Auto_ID',SPACE(10) AS 'Issued_Date',b.BadgeName AS 'Name'
                        FROM badge b
                        WHERE (EMPTY(Expired) OR Expired>DATE(" + theDateTime.Year.ToString() + "," + theDateTime.Month.ToString() + "," + theDateTime.Day.ToString()
                + ")) " + theDeptFilter + " AND EMPTY(Suspend) ORDER by " + this.ViewState["Sort"].ToString();

            adapter = new OleDbDataAdapter(query, conn);
            if (!theDeptFilter.Equals(string.Empty)) adapter.SelectCommand.Parameters.AddWithValue("Dept", theDept);
            adapter.Fill(theData, "badge");

            int i = 0;
            for (int j = 0; j < GridView1.PageSize; j++)
            {
                // Only rows on the current page get a number and a formatted date; with page index
                // 2 and page size 10, rows 20 to 29 are numbered 21 to 30.
                i = GridView1.PageIndex * GridView1.PageSize + j;

                if (i < theData.Tables["badge"].Rows.Count)
                {
                    theRow = theData.Tables["badge"].Rows[i];
                    theRow["No"] = (i + 1);
                    theRow["Issued_Date"] = ((DateTime)theRow["Issued"]).ToString((string)Session["DateFormat"]);
                }
            }
            // An empty result gets one blank row so the grid still renders a row; isNoRow then
            // stops hover styling on it.
            if (theData.Tables["badge"].Rows.Count.Equals(0))
            {
                theData.Tables["badge"].Rows.Add(theData.Tables["badge"].NewRow());
                isNoRow = true;
            }
            else isNoRow = false;

            // The DataSet is stored before re-encoding, but the loop below changes this same
            // object.
            Session["DataSet"] = theData;

            if (GetLanguage().Equals("¤èÒàÃÔèÁµé¹"))
            {
                foreach (DataRow row in theData.Tables["badge"].Rows)
                {
                    row["BadgeName"] = ThaiEncoding(row["BadgeName"].ToString());
                    row["Dept"] = ThaiEncoding(row["Dept"].ToString());
                    row["Section"] = ThaiEncoding(row["Section"].ToString());
                }
            }

            theView = theData.Tables["badge"].DefaultView;
            GridView1.DataSource = theView;
            GridView1.DataBind();

            #endregion "Get Data"
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (conn != null) conn.Close();
        }
    }

    /// <summary>
    /// Registers a "Select$" argument for each rendered row so a postback carrying it passes event
    /// validation; registration is accepted only during rendering.
    /// </summary>
    protected override void Render(HtmlTextWriter writer)
    {
        for (int rowIndex = 0; rowIndex < GridView1.Rows.Count; rowIndex++)
        {
            ClientScript.RegisterForEventValidation(GridView1.UniqueID, "Select$" + rowIndex);
        }
        base.Render(writer);
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow && !isNoRow)
        {
            e.Row.Attributes["onmouseover"] = "this.style.color='#FFFFFF';this.style.backgroundColor='#D7E6F4';";
            e.Row.Attributes["onmouseout"] = "this.style.color='#000000';this.style.backgroundColor='#FFFFFF';";

            e.Row.Attributes["onmouseover"] += "this.style.cursor='default';";
        }
    }

    protected void GridView1_PageIndexChanging(object sender, System.Web.UI.WebControls.GridViewPageEventArgs e)
    {
        // The data is not kept between requests, so changing the page reloads it from the
        // database.
        GridView1.PageIndex = e.NewPageIndex;
        Bind_User();
    }

    protected void GridView1_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e)
    {
        DataSet theData = (DataSet)Session["DataSet"];
        DataView theView = theData.Tables["badge"].DefaultView;

        // An invalid sort expression is ignored, but the grid still returns to the first page and
        // rebinds with the previous order.
        if (IsSortOfTable(e.SortExpression, theData.Tables["badge"]))
        {
            theView.Sort = e.SortExpression;
            this.ViewState["Sort"] = theView.Sort;
        }
        GridView1.PageIndex = 0;

        GridView1.DataSource = theView;

        Bind_User();
    }

    /// <summary>
    /// Accepts a comma-separated list of column names, each optionally followed by ASC or DESC in
    /// any case; "BadgeNo DESC, Dept" passes when both columns exist, while an empty expression, an
    /// unknown column or a third word fails.
    /// </summary>
    private static bool IsSortOfTable(string sort, DataTable table)
    {
        if (string.IsNullOrEmpty(sort)) return false;
        foreach (string part in sort.Split(new Char[] { ',' }))
        {
            string[] words = part.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 1 || words.Length > 2 || !table.Columns.Contains(words[0])) return false;
            if (words.Length == 2
                && !words[1].Equals("ASC", StringComparison.OrdinalIgnoreCase)
                && !words[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)) return false;
        }
        return true;
    }

    protected void GridView1_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
    {
        // If multiple ButtonField column fields are used, use the
        // CommandName property to determine which button was clicked.
        if (e.CommandName.Equals("Select"))
        {
            // Convert the row index stored in the CommandArgument
            // property to an Integer.
            int index = Convert.ToInt32(e.CommandArgument.ToString());

            // Get the GridViewRow using the inded above
            string theBadgeNo = ((LinkButton)(GridView1.Rows[index].Cells[1].Controls[0])).Text;
            // Starts with the grid cell text, then replaces it with the Name column of the
            // matching row in the session DataSet, if one exists.
            string theBadgeName = GridView1.Rows[index].Cells[2].Text.Trim();

            #region "Find name"

            string theUserID = User.Identity.Name.Split(new Char[] { '|' })[2];     // Dept User Name or None
            // An empty third field means the current login is an admin; otherwise the department
            // login keeps its department and Dept role for the chosen badge holder.
            string theUserRole = (theUserID.Equals(string.Empty) ? "Admin" : "Dept");

            DataSet theData = (DataSet)Session["DataSet"];
            foreach (DataRow theRow in theData.Tables["badge"].Rows)
            {
                if (theRow["BadgeNo"].ToString().Equals(theBadgeNo))
                {
                    theBadgeName = theRow["Name"].ToString();
                    break;
                }
            }

            string theEmptyFields = "||||";

            #endregion "Find name"

            // Keeps the same seven-field layout that Login writes, so later pages can read it the
            // same way.
            string theUserName = theBadgeNo + "|" + theBadgeName + "|" + theUserID + theEmptyFields;
            string theRoles = theUserRole;

            Response.Cookies.Add(new Authentication().AuthenticateCookie(theUserName, theRoles));
            // Drops the date that Login stores for department logins.
            Session.Remove("DateNow");
            Response.Redirect("~\\aspx\\Attendance.aspx");
        }
    }

    /// <summary>
    /// Applies a new page size and goes back to the first page. The size is saved in the TCMSv2View
    /// cookie for a year, but only when the browser already sent that cookie.
    /// </summary>
    protected void txtRowCound_TextChanged(object sender, EventArgs e)
    {
        int record = GridView1.PageSize;
        try
        {
            record = Convert.ToInt32(txtRowCount.Text.ToString());
            // A page size below 1 is refused here, as .NET's GridView refuses it and Mono's does not.
            if (record < 1) throw new ArgumentOutOfRangeException("PageSize");
            GridView1.PageSize = record;
            GridView1.PageIndex = 0;
            Bind_User();

            HttpCookie optCookie = Request.Cookies["TCMSv2View"];
            if (optCookie != null)
            {
                optCookie["ROWCOUNT"] = record.ToString();
                optCookie.Expires = DateTime.Now.AddYears(1);
                Response.Cookies.Add(optCookie);
            }
        }
        catch
        {
            // On any failure, including text such as "abc", the box is reset to the page size
            // currently in force.
            record = GridView1.PageSize;
        }
        txtRowCount.Text = record.ToString();
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("~\\aspx\\attendance.aspx");
    }

    /// <summary>
    /// Returns the trimmed Language value of the first sys row; on a database error it returns an
    /// empty string and shows the message.
    /// </summary>
    private string GetLanguage()
    {
        string theLanguage = string.Empty;

        #region "Connection Ms.Access"

        string theDataProvider = string.Empty;
        string theDataServer = string.Empty;
        string theDBPassword = string.Empty;

        string[] lines = ResourceData.ReadDataString(theDBPassword);

        if (lines[0] != null)
        {
            for (int i = 0; i < lines.Length && lines[i] != null; i++)
            {
                if (!lines[i].StartsWith("connectionStrings"))
                {
                    string[] arrConnection = lines[++i].Split(new Char[] { '|' });
                    if (arrConnection[0].Equals(@"VFP"))
                    {
                        theDataProvider = arrConnection[1];
                        theDataServer = arrConnection[2];
                    }
                }
            }
        }

        #endregion "Connection Ms.Access"

        OleDbConnection conn = null;
        OleDbDataAdapter adapter = null;

        string connString = string.Empty;
        string query = string.Empty;

        try
        {
            connString = string.Format("Provider={0};Data Source={1}badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252"
                , theDataProvider, theDataServer);

            conn = new OleDbConnection(connString);
            conn.Open();

            #region "Get Data"

            query = "SELECT * FROM sys;";
            DataTable theTable = new DataTable();
            adapter = new OleDbDataAdapter(query, conn);
            adapter.Fill(theTable);

            theLanguage = theTable.Rows[0]["Language"].ToString().Trim();

            #endregion "Get Data"
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (conn != null) conn.Close();
        }

        return theLanguage;
    }

    /// <summary>
    /// Reads the string's bytes in the system default code page as code page 874; Bind_User applies
    /// it to BadgeName, Dept and Section when the language matches.
    /// </summary>
    private string ThaiEncoding(string thai)
    {
        return System.Text.Encoding.Unicode.GetString(System.Text.Encoding.Convert(
            System.Text.Encoding.GetEncoding(874), System.Text.Encoding.Unicode, System.Text.Encoding.GetEncoding(
                 System.Text.Encoding.Default.CodePage).GetBytes(thai)));
    }

    #endregion "Method"
}
