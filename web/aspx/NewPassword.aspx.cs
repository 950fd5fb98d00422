/*
 * Lets the signed-in user set a new password on their row of badge.dbf. Page_Load fills the user
 * fields from the identity name and applies localized text. btnSubmit_Click and GetLanguage each
 * parse the stored VFP connection entry into an OLE DB connection string, then update the badge
 * table or read the sys table. A successful update, or Cancel for an authenticated user, redirects
 * to Attendance.aspx.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Globalization;

public partial class aspx_NewPassword : System.Web.UI.Page {
	protected void Page_Load(object sender, EventArgs e) {
		// Cleared on every request so an error from an earlier postback does not stay on screen.
		ltrException.Text = string.Empty;

		if (!IsPostBack) {
			// The identity name must hold at least two '|'-separated fields, id first and display
			// name second; "1042|Name" gives id "1042" and name "Name".
			string[] UserData = User.Identity.Name.Split('|');
			txtUserID.Text = UserData[0];
			txtUserName.Text = UserData[1];
			txtUserPW.Focus();

			// When the Language value read from the sys table equals this literal, the display
			// name is re-decoded through ThaiEncoding.
			if (this.GetLanguage().Equals("¤èÒàÃÔèÁµé¹"))
				txtUserName.Text = ThaiEncoding(txtUserName.Text);

			((HtmlTable)Form.FindControl("tblTitle")).Style["background-image"] = "url('../images/title-bg.jpg')";
		}

		new Authentication().AuthenticateRequest();
		// Localized text is applied on first load, when the session has no culture, or when the
		// drop-down differs from the session culture. A postback uses the drop-down value; a first
		// load uses the session culture, or an empty string if there is none.
		if (!IsPostBack || Session["Culture"] == null || !Session["Culture"].Equals(((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue)) {
			ResourceText.ContentPlaceHolderString(((ContentPlaceHolder)Form.FindControl("ContentPlaceHolder1")).Controls, IsPostBack ? ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue : (Session["Culture"] != null ? Session["Culture"].ToString() : string.Empty));

            hidHTML.Value = new Common().TimeoutHtml();
		}
	}
	protected void btnSubmit_Click(object sender, EventArgs e) {
		string provider = string.Empty;
		string dataSource = string.Empty;
		string connectionString = string.Empty;

		/* Create Connection */
	    string[] ResourceDatas = ResourceData.ReadDataString(connectionString);
		// Each entry not starting with "connectionStrings" makes the loop read the entry after it
		// and split it on '|'. For "VFP|VFPOLEDB.1|C:\Data\||||", provider becomes VFPOLEDB.1 and
		// dataSource becomes C:\Data\.
		if (ResourceDatas[0] != null) {
			for (int i = 0; i < ResourceDatas.Length && ResourceDatas[i] != null; i++) {
				if (!ResourceDatas[i].StartsWith("connectionStrings")) {
					string[] strConnection = ResourceDatas[++i].Split('|');

					if (strConnection[0].Equals("VFP")) {
						provider = strConnection[1];
						dataSource = strConnection[2];
					}
				}
			}
		}

		OleDbConnection oleDbConnection = null;
		OleDbCommand oleDbCommand = null;
		string strConnect = string.Empty;
		string strUpdate = string.Empty;
		string userId = txtUserID.Text;
		string userPass = txtUserPW.Text;
		string badgeNo = string.Empty;

		// dataSource is joined directly to badge.dbf, so it must end in a backslash: C:\Data\
		// gives Data Source=C:\Data\badge.dbf.
		strConnect = String.Format("Provider=" + provider + ";Data Source=" + dataSource + "badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");
		try {
			oleDbConnection = new OleDbConnection(strConnect);
			oleDbConnection.Open();
            // Session["DataVer"] must be set. "2.1" binds BadgeNo as text; any other value binds
            // it as a number.
            bool textBadgeNo = Session["DataVer"].ToString().Equals("2.1");
            badgeNo = userId;

			strUpdate = @"UPDATE badge SET
							Password=? WHERE BadgeNo=?;";
			oleDbCommand = new OleDbCommand(strUpdate, oleDbConnection);
			oleDbCommand.CommandType = CommandType.Text;
			// OLE DB binds '?' markers by position, so the password must be added before the badge
			// number.
			oleDbCommand.Parameters.AddWithValue("?", userPass);
			if (textBadgeNo)
				oleDbCommand.Parameters.AddWithValue("?", badgeNo);
			else
				oleDbCommand.Parameters.AddWithValue("?", decimal.Parse(badgeNo.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture));

			oleDbCommand.ExecuteNonQuery();

			// Redirect ends the response by throwing, which the OleDbException catch does not
			// intercept; the finally block still closes the connection.
			Response.Redirect("~\\aspx\\Attendance.aspx");
		} catch (OleDbException odbe) {
			ltrException.Text = odbe.Message;
		} finally {
			if (oleDbConnection != null)
				oleDbConnection.Close();
		}
	}
	protected void btnCancel_Click(object sender, EventArgs e) {
		if (User.Identity.IsAuthenticated)
			Response.Redirect("~\\aspx\\Attendance.aspx");
	}
	/// <summary>
	/// Reads Language from the first row of the sys table, trimmed, using the same VFP entry as
	/// btnSubmit_Click. On OleDbException it shows the message and returns an empty string.
	/// </summary>
	private string GetLanguage() {
		string language = string.Empty;
	    string provider = string.Empty;
	    string dataSource = string.Empty;
	    string connectionString = string.Empty;

	    string[] ResourceDatas = ResourceData.ReadDataString(connectionString);
		if (ResourceDatas[0] != null) {
			for (int i = 0; i < ResourceDatas.Length && ResourceDatas[i] != null; i++) {
				if (!ResourceDatas[i].StartsWith("connectionStrings")) {
					string[] strConnection = ResourceDatas[++i].Split('|');

					if (strConnection[0].Equals("VFP")) {
						provider = strConnection[1];
						dataSource = strConnection[2];
					}
				}
			}
		}

		OleDbConnection oleDbConnection = null;
		OleDbDataAdapter oleDbDataAdapter = null;
		string strConnect = string.Empty;
		string strSelect = string.Empty;

		strConnect = String.Format("Provider=" + provider + ";Data Source=" + dataSource + "badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252");
		try {
			oleDbConnection = new OleDbConnection(strConnect);
			oleDbConnection.Open();
			strSelect = @"SELECT * FROM sys;";

			DataTable dtable = new DataTable();
			oleDbDataAdapter = new OleDbDataAdapter(strSelect, oleDbConnection);
			oleDbDataAdapter.Fill(dtable);
			language = dtable.Rows[0]["Language"].ToString().Trim();
		} catch (OleDbException odbe) {
			ltrException.Text = odbe.Message;
		} finally {
			if (oleDbConnection != null)
				oleDbConnection.Close();
		}

		return language;
	}
	/// <summary>
	/// Encodes the text with the system default code page, then re-reads those bytes as code page
	/// 874. This recovers the intended characters when they were first decoded with the default
	/// code page.
	/// </summary>
	private string ThaiEncoding(string thai) {
		Encoding iso = Encoding.GetEncoding(Encoding.Default.CodePage);
		byte[] utfBytes = iso.GetBytes(thai);
		return Encoding.Unicode.GetString(Encoding.Convert(Encoding.GetEncoding(874), Encoding.Unicode, utfBytes));
	}
}
