/*
 * Lists audit records from an OLE DB data source in a paged, sortable GridView, with filters for
 * clock ID, user ID and a date range. On the first request Page_Load checks the user's role,
 * restores the page size from a cookie, localizes the page and calls Bind_Audit. Bind_Audit reads
 * the provider and source from resource data, reads the date format, builds a parameterized query,
 * chooses the page, numbers the visible rows, stores the DataSet in session and binds the grid.
 * The paging, sorting, refresh and row-count handlers each change grid state and then call
 * Bind_Audit again. GridView1_RowDataBound formats each row unless isNoRow marks the blank
 * placeholder row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Data.OleDb;
using System.Resources;
using System.Drawing.Drawing2D;

public partial class aspx_AuditList : System.Web.UI.Page
{
    /// <summary>
    /// Holds the result of this request's bind.
    /// </summary>
    private bool isNoRow = false;

    /// <summary>
    /// Controls from the markup; lblEvent1 to lblEvent5 give the event text added in
    /// GridView1_RowDataBound, and errFormat gives the alert text used when a filter value cannot
    /// be parsed.
    /// </summary>
    protected Literal ltrSelectAudit;
    protected Label lblRowCount;
    protected TextBox txtRowCount;
    protected Label ClkID;
    protected TextBox txtClkID;
    protected Label lblUserID;
    protected TextBox txtUserID;
    protected Label Date;
    protected TextBox txtFrom;
    protected ImageButton imgFrom;
    protected Label lblTo;
    protected TextBox txtTo;
    protected ImageButton imgTo;
    protected Label lblRefresh;
    protected TextBox txtSecond;
    protected ImageButton btnRefresh;
    protected GridView GridView1;
    protected Button btnCancel;
    protected Literal ltrException;
    protected Label lblEvent1;
    protected Label lblEvent2;
    protected Label lblEvent3;
    protected Label lblEvent4;
    protected Label lblEvent5;
    protected Label errFormat;
    protected HiddenField hidHTML;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The literal keeps its text between postbacks, so it is cleared here; otherwise an OLE DB
        // message from an earlier bind would show again.
        ltrException.Text = String.Empty;

        if (!IsPostBack)
        {
            // Authentication runs only on the first request; a user in neither the Admin nor the
            // Dept role is redirected to the logout page.
            Authentication authentication = new Authentication();
            authentication.AuthenticateRequest();
            if (!User.IsInRole("Admin") && !User.IsInRole("Dept"))
            {
                Response.Redirect("~\\Logout.aspx");
            }

            ((HtmlTable)Form.FindControl("tblTitle")).Style["background-image"] = "url('../images/title-bg.jpg')";
            // The grid stores the row count of its last bind in this attribute; -1 means no bind
            // yet and makes Bind_Audit move to the last page.
            GridView1.Attributes.Add("TotalRows", "-1");
            // The page size from the markup is the default; a valid ROWCOUNT value in the cookie
            // replaces it below.
            txtRowCount.Text = GridView1.PageSize.ToString();
            HttpCookie myGridCookie = Request.Cookies["TCMSv2View"];
            if (myGridCookie != null)
            {
                if (myGridCookie["ROWCOUNT"] != null)
                {
                    int rowCount;
                    try
                    {
                        // If the value fails to convert, or PageSize refuses it, the exception is
                        // swallowed and the default size stays in both the grid and the textbox.
                        rowCount = Convert.ToInt32(myGridCookie["ROWCOUNT"].ToString());
                        GridView1.PageSize = rowCount;
                        txtRowCount.Text = rowCount.ToString();
                    }
                    catch
                    {

                    }
                }
            }
        }
        txtSecond.Focus();

        // Assign Localize String
        if (!this.IsPostBack || Session["Culture"] == null || !Session["Culture"].Equals(((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue))
        {
            // The page is localized and rebound only on the first request or when the language
            // list no longer matches the session culture. On a postback the list's value is used;
            // otherwise it is the session culture, or empty if none is set. Other postbacks are
            // rebound by their event handlers.
            ResourceText.ContentPlaceHolderString(((ContentPlaceHolder)Form.FindControl("ContentPlaceHolder1")).Controls, IsPostBack ? ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue : (Session["Culture"] != null ? Session["Culture"].ToString() : String.Empty));
            Bind_Audit();
            hidHTML.Value = new Common().TimeoutHtml();  //2014-08-18
        }


    }

    /// <summary>
    /// Every handler rebinds through this method, so it rebuilds the whole query from the current
    /// filter boxes, the sort in ViewState and the grid's page state.
    /// </summary>
    protected void Bind_Audit()
    {
        string dbProvider = String.Empty;
        string dbDataSource = String.Empty;
        string connect = String.Empty;
        // Lines are read in pairs. A line that does not start with connectionStrings is skipped,
        // and the line after it is split on '|' as name, provider and source. A pair whose second
        // line is VFP|P|C:\db\ gives provider P and source C:\db\. If several VFP lines appear,
        // the last one wins.
        string[] m_strArray = ResourceData.ReadDataString(connect);

        if (m_strArray[0] != null)
        {
            for (int intCount = 0; intCount < m_strArray.Length && m_strArray[intCount] != null; intCount++)
            {
                if (!m_strArray[intCount].StartsWith("connectionStrings"))
                {
                    intCount++;
                    string[] strResource = m_strArray[intCount].Split('|');
                    if (strResource[0].Equals("VFP"))
                    {
                        dbProvider = strResource[1];
                        dbDataSource = strResource[2];
                    }
                }
            }
        }

        OleDbConnection conn = null;
        OleDbDataAdapter adapter = null;
        OleDbCommand cmd = null;
        DataSet ds = new DataSet();
        DataView dv = null;
        DataRow dr = null;
        string connectionString = string.Empty;
        string strSQL = String.Empty;
        string dateformat = String.Empty;
        object obj = null;

        // The source is used as a folder prefix: C:\db\ becomes C:\db\badge.dbf, so it must end
        // with a path separator.
        connectionString = string.Format("Provider=" + dbProvider + ";Data Source=" + dbDataSource + "badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");
        try
        {
            // step. 1 create connection
            conn = new OleDbConnection(connectionString);
            conn.Open();

            strSQL = @"SELECT DateFormat
                        FROM sys;";
            cmd = new OleDbCommand(strSQL, conn);
            cmd.CommandType = CommandType.Text;
            // The DateFormat value in sys picks both the display format kept in session and the
            // culture used to parse From and To: 1 gives month first, 3 gives year first, and any
            // other value gives day first.
            obj = cmd.ExecuteScalar();
            switch (obj.ToString())
            {
                case "1":
                    Session["DateFormat"] = "MM/dd/yyyy";
                    dateformat = "en-US";
                    break;
                case "3":
                    Session["DateFormat"] = "yyyy/MM/dd";
                    dateformat = "zh-CN";
                    break;
                default:
                    Session["DateFormat"] = "dd/MM/yyyy";
                    dateformat = "en-GB";
                    break;
            }
            // The raw format code and today's date, written in the session format, are passed to
            // client script as hidden fields.
            this.Page.ClientScript.RegisterHiddenField("__DATEFORMAT", obj.ToString());
            this.Page.ClientScript.RegisterHiddenField("__TODAY", DateTime.Now.ToString(Session["DateFormat"].ToString()));
            // A sort on the computed No column is dropped, so no ORDER BY is added for it.
            if (ViewState["Sort"] != null && ViewState["Sort"].Equals("No"))
            {
                ViewState["Sort"] = null;
            }
            // step 2 : fill in data
            int clkid = 0;
            int badgeno = 0;
            DateTime txt_from = DateTime.MinValue;
            DateTime txt_to = DateTime.MinValue;

            String conditions = String.Empty;
            try
            {
                if (!txtClkID.Text.Trim().Equals(String.Empty))
                {
                    clkid = Convert.ToInt32(txtClkID.Text);
                    // Each filter adds a positional placeholder. The first one opens the WHERE
                    // clause and later ones are joined with AND.
                    conditions = conditions + (conditions.Equals(String.Empty) ? " WHERE " : " AND ") + "a.ClkID=?";
                }
                if (!txtUserID.Text.Trim().Equals(String.Empty))
                {
                    badgeno = Convert.ToInt32(txtUserID.Text);
                    conditions = conditions + (conditions.Equals(String.Empty) ? " WHERE " : " AND ") + "a.BadgeNo=?";
                }
                if (!txtFrom.Text.Trim().Equals(String.Empty))
                {
                    txt_from = DateTime.Parse(txtFrom.Text, new CultureInfo(dateformat));
                    conditions = conditions + (conditions.Equals(String.Empty) ? " WHERE " : " AND ") + "a.DateTime>=?";
                }
                if (!txtTo.Text.Trim().Equals(String.Empty))
                {
                    txt_to = DateTime.Parse(txtTo.Text, new CultureInfo(dateformat)).AddDays(1);
                    conditions = conditions + (conditions.Equals(String.Empty) ? " WHERE " : " AND ") + "a.DateTime<=?";
                }
            }
            catch(Exception)
            {
                // Bad input in any filter box shows the errFormat alert and leaves without
                // binding; the finally block still closes the connection.
                this.Page.ClientScript.RegisterHiddenField("__ALERT", errFormat.Text);
                return;
            }

            // No and Auto_ID are numeric placeholders filled in below, and Event is a 30-space
            // placeholder. The sort expression from ViewState is appended as an ORDER BY on table
            // a.
            strSQL = @"SELECT a.*,0000000 AS 'No',0000000 AS 'Auto_ID',b.BadgeName,f.ClkDesc,r.Remark,SPACE(30) AS 'Event'
                        FROM fptaudit a
                        LEFT OUTER JOIN badge b ON a.BadgeNo=b.BadgeNo
                        LEFT OUTER JOIN finger f ON a.ClkID=f.ClkID
                        LEFT OUTER JOIN rmk_tbl r ON a.Activity=r.RemarkCode" + conditions + (ViewState["Sort"] == null ? "" : " ORDER by a." + ViewState["Sort"].ToString());
            adapter = new OleDbDataAdapter(strSQL, conn);


            // OLE DB binds parameters by position, so they must be added in the same order as the
            // placeholders were added to conditions above.
            if (!txtClkID.Text.Trim().Equals(String.Empty))
            {
                adapter.SelectCommand.Parameters.AddWithValue("ClkID", clkid);
            }
            if (!txtUserID.Text.Trim().Equals(String.Empty))
            {
                adapter.SelectCommand.Parameters.AddWithValue("BadgeNo", badgeno);
            }
            if (!txt_from.Equals(DateTime.MinValue))
            {
                adapter.SelectCommand.Parameters.AddWithValue("DateTime", txt_from);
            }
            if (!txt_to.Equals(DateTime.MinValue))
            {
                adapter.SelectCommand.Parameters.AddWithValue("DateTime", txt_to);
            }

            adapter.Fill(ds, "audit");
            // if total count of query is changed, move the page index to the last page.     2014-07-16
            // if total count less than one record/page, total page number is zero.     2014-07-20
            // Total row count has changed or Total row count is zero or refresh by call button. move to last page
            if (ds.Tables["audit"].Rows.Count.ToString() != GridView1.Attributes["TotalRows"].ToString())
            {
                // The page index is recalculated only when the row count has changed and the grid
                // had no pages, or this is the first bind, or the refresh box holds a value. With
                // 25 rows and a page size of 10, 25/10 gives index 2, which holds rows 21 to 25.
                // With 20 rows the remainder is 0, so the index drops from 2 to 1.
                if (GridView1.PageCount.Equals(0) || GridView1.Attributes["TotalRows"].ToString().Equals("-1") || !txtSecond.Text.Equals(string.Empty))
                {
                    GridView1.PageIndex = ds.Tables["audit"].Rows.Count / GridView1.PageSize;
                    if (GridView1.PageIndex > 0 && ds.Tables["audit"].Rows.Count % GridView1.PageSize == 0) GridView1.PageIndex -= 1;
                }
            }

            GridView1.Attributes["TotalRows"] = ds.Tables["audit"].Rows.Count.ToString();

            // fill the sequence number of each row.
            int rowindex = 0;
            // Only the rows on the current page are numbered: on index 2 with size 10, rows 20 to
            // 29 get No 21 to 30, and all other rows keep 0.
            for (int i = 0; i < GridView1.PageSize; i++)
            {
                rowindex = (GridView1.PageIndex) * GridView1.PageSize + i;
                if (rowindex < ds.Tables["audit"].Rows.Count)
                {
                    dr = ds.Tables["audit"].Rows[rowindex];
                    dr["No"] = rowindex + 1;
                }
            }

            // An empty result gets one blank row so the grid still binds a row. isNoRow tells
            // GridView1_RowDataBound to skip formatting it.
            if (ds.Tables["audit"].Rows.Count.Equals(0))
            {
                ds.Tables["audit"].Rows.Add(ds.Tables["audit"].NewRow());
                isNoRow = true;
            }
            else
            {
                isNoRow = false;
            }
            // GridView1_Sorting reads this DataSet back from session.
            Session["DataSet"] = ds;
            dv = ds.Tables["audit"].DefaultView;
            // The To date is applied in the SQL WHERE clause, so the numbering and the last page
            // count only the rows it keeps; the view keeps the same rows. It was moved forward one
            // day, so a To date of 05/03 keeps rows up to and including 06/03 00:00:00.
            if (!txt_to.Equals(DateTime.MinValue)) dv.RowFilter = string.Format(CultureInfo.InvariantCulture.DateTimeFormat, "DateTime <= #{0}#", txt_to);
            // If the view keeps no row, a blank row is added for the same reason.
            if (dv.Count.Equals(0))
            {
                dv.AddNew();
            }

            ((BoundField)GridView1.Columns[5]).DataFormatString = "{0:" + Session["DateFormat"].ToString() + " HH:mm:ss}";
            ((BoundField)GridView1.Columns[8]).DataFormatString = "{0:" + Session["DateFormat"].ToString() + "}";
            GridView1.DataSource = dv;
            GridView1.DataBind();
        }
        catch (OleDbException oleDbException)
        {
            // Only OLE DB errors are caught and shown here; any other exception goes to the
            // caller.
            ltrException.Text = oleDbException.Message;
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

    }
    /// <summary>
    /// Adds hover colours, puts a colon after the activity when a remark is present, and turns
    /// event codes 1 to 5 into text. For example, a cell reading 3 becomes "3: " plus lblEvent3's
    /// text, and any other code is blanked.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType.Equals(DataControlRowType.DataRow) && !isNoRow)
        {
            e.Row.Attributes["onmouseover"] =
                "this.style.color='#FFFFFF';this.style.backgroundColor='#D7E6F4';";
            e.Row.Attributes["onmouseout"] =
                "this.style.color='#000000';this.style.backgroundColor='#FFFFFF';";
            // The cursor style is appended to the mouseover script set above.
            e.Row.Attributes["onmouseover"] += "this.style.cursor='default';";

            if (!((Label)e.Row.Cells[6].FindControl("lblRemark")).Text.Equals(String.Empty))
            {
                ((Label)e.Row.Cells[6].FindControl("lblActivity")).Text += ":";
            }
            switch (e.Row.Cells[7].Text)
            {
                case "1":
                    e.Row.Cells[7].Text += ": " + lblEvent1.Text;
                    break;
                case "2":
                    e.Row.Cells[7].Text += ": " + lblEvent2.Text;
                    break;
                case "3":
                    e.Row.Cells[7].Text += ": " + lblEvent3.Text;
                    break;
                case "4":
                    e.Row.Cells[7].Text += ": " + lblEvent4.Text;
                    break;
                case "5":
                    e.Row.Cells[7].Text += ": " + lblEvent5.Text;
                    break;
                default:
                    e.Row.Cells[7].Text = "";
                    break;
            }

            // Column 8's date text is shown empty when it contains 1899.
            if (e.Row.Cells[8].Text.Contains("1899"))
                e.Row.Cells[8].Text = "";

        }
    }
    /// <summary>
    /// The chosen page stands unless the row count has changed while the refresh box holds a value;
    /// in that case Bind_Audit moves to the last page.
    /// </summary>
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        Bind_Audit();
    }
    /// <summary>
    /// The sort expression is kept in ViewState, and Bind_Audit turns it into an ORDER BY clause
    /// and replaces the DataSource set here. It relies on a DataSet stored in session by an earlier
    /// bind.
    /// </summary>
    protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
    {
        DataSet ds = (DataSet)Session["DataSet"];
        DataView dv = ds.Tables["audit"].DefaultView;
        dv.Sort = e.SortExpression;
        ViewState["Sort"] = dv.Sort;
        GridView1.PageIndex = 0;
        GridView1.DataSource = dv;
        Bind_Audit();
    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("~\\aspx\\attendance.aspx");
    }
    /// <summary>
    /// A non-numeric value in the refresh box is replaced with 0. Any non-empty value also lets
    /// Bind_Audit jump to the last page when the row count has changed.
    /// </summary>
    protected void btnRefresh_Click(object sender, ImageClickEventArgs e)
    {
        // Check for empty value and pervent form refresh.
        if (!txtSecond.Text.Equals(String.Empty))
        {
            try
            {
                Convert.ToInt32(txtSecond.Text);
            }
            catch (Exception)
            {
                txtSecond.Text = "0";
            }
        }
        Bind_Audit();
    }
    protected void txtRowCound_TextChanged(object sender, EventArgs e)
    {
        // If the textbox value cannot be used, the catch falls back to the current page size, and
        // that value is written back to the textbox.
        int iRow = GridView1.PageSize;
        try
        {
            iRow = Convert.ToInt32(txtRowCount.Text.ToString());
            // A page size below 1 is refused here, as .NET's GridView refuses it and Mono's does not.
            if (iRow < 1) throw new ArgumentOutOfRangeException("PageSize");

            GridView1.PageSize = iRow;
            GridView1.PageIndex = 0;
            // Reset total rows condition to reset total page counter.
            GridView1.Attributes["TotalRows"] = "-1";
            Bind_Audit();

            // The size is saved only if the browser already sent the TCMSv2View cookie; no new
            // cookie is created here. The saved cookie is set to expire in one year.
            HttpCookie myGridCookie = Request.Cookies["TCMSv2View"];
            if (myGridCookie != null)
            {
                myGridCookie["ROWCOUNT"] = iRow.ToString();
                myGridCookie.Expires = DateTime.Now.AddYears(1);
                Response.Cookies.Add(myGridCookie);
            }
        }
        catch
        {
            iRow = GridView1.PageSize;
        }
        txtRowCount.Text = iRow.ToString();
    }
}
