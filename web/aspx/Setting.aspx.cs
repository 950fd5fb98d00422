/*
 * Lets a user choose the data folder and timeout that the site's VFP connection entry and timeout
 * setting hold. Page_Load shows the current folder and timeout. Submit checks the folder, replaces
 * the stored VFP entry with one built from DataName and DataProvider, and saves the timeout. It
 * then redirects to Attendance.aspx only when Data.Config existed before the save.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

public partial class aspx_Setting : System.Web.UI.Page {
	/// <summary>
	/// Written as the first two '|' fields of the entry; DataName is also the key deleted before
	/// writing.
	/// </summary>
	private string DataName = "VFP";
	private string DataProvider = "VFPOLEDB.1";

    protected void Page_Load(object sender, EventArgs e) {
		ltrException.Text = string.Empty;

		if (!IsPostBack) {
			string[] ResourceDatas = ResourceData.ReadDataString(string.Empty);
			if (ResourceDatas[0] != null) {
				for (int i = 0; i < ResourceDatas.Length && ResourceDatas[i] != null; i++) {
					if (!ResourceDatas[i].StartsWith("connectionStrings")) {
						// Same pairing as the readers in NewPassword: field 2 of the VFP entry is
						// the data folder.
						string[] strConnection = ResourceDatas[++i].Split('|');
						if (strConnection[0].Equals("VFP"))
							txtDataSource.Text = strConnection[2];
					}
				}
			}

            txtTimeout.Text = ResourceData.ReadTimeout();
            ((HtmlTable)Form.FindControl("tblTitle")).Style["background-image"] = "url('../images/title-bg.jpg')";
        }

		new Authentication().AuthenticateRequest();
		if (!IsPostBack || Session["Culture"] == null || !Session["Culture"].Equals(((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue)) {
			ResourceText.ContentPlaceHolderString(((ContentPlaceHolder)Form.FindControl("ContentPlaceHolder1")).Controls, IsPostBack ? ((DropDownList)Form.FindControl("ddlLanguage")).SelectedValue : (Session["Culture"] != null ? Session["Culture"].ToString() : string.Empty));
            hidHTML.Value = new Common().TimeoutHtml();
		}
    }
	protected void btnSubmit_Click(object sender, EventArgs e) {
		SaveDataSource();
	}
    /// <summary>
    /// Appends a trailing backslash because readers join file names directly onto the folder, so
    /// C:\Data becomes C:\Data\.
    /// </summary>
    private void SaveDataSource() {
        //If not have \ directory 
        if (txtDataSource.Text.Length > 0 && !txtDataSource.Text.Substring(txtDataSource.Text.Length - 1, 1).Equals("\\"))
            txtDataSource.Text += "\\";

        //Check data folder
        if (!File.Exists((txtDataSource.Text + "ft.exe")) && !File.Exists((txtDataSource.Text + "dt.exe")) && !File.Exists((txtDataSource.Text + "ip.exe"))) {
            // The folder passes when at least one of ft.exe, dt.exe or ip.exe is in it; otherwise
            // nothing is saved.
            if (IsPostBack)
                ltrException.Text = errNoData.Value;
            return;
        }

        // Checked before the entry is written, so it shows whether Data.Config existed before this
        // save; if it did not, the user stays on this page.
        bool NavStart = File.Exists(Request.PhysicalApplicationPath + "\\Data.Config");

        string strDataSource = txtDataSource.Text;
        string strDataCatalog = string.Empty;
        string strDataPass = string.Empty;
        string strDataUser = string.Empty;
        string strProvider = DataProvider;

        // Six fields, each followed by '|', with catalog, password and user left empty, for
        // example "VFP|VFPOLEDB.1|C:\Data\||||".
        string Write = DataName + "|" + strProvider + "|" + strDataSource + "|" + strDataCatalog + "|" + strDataPass + "|" + strDataUser + "|";
        // Deleting first keeps a single VFP entry rather than adding a duplicate.
        ResourceData.DeleteDataString(DataName);
        ResourceData.WriteDataString(Write);

        /* Save Timeout */
        string timeout = string.Empty;
        try {
            // Round-trips through Int16, so only a whole number from -32768 to 32767 is kept. "30"
            // stays "30"; "abc" or "40000" throws, the error is swallowed, and an empty timeout is
            // written.
            timeout = Convert.ToInt16(txtTimeout.Text).ToString();
        } catch { }
        ResourceData.WriteTimeout(timeout);

        if (NavStart)
            Response.Redirect("~\\aspx\\Attendance.aspx");
    }
    protected void btnCancel_Click(object sender, EventArgs e) {
		if (User.Identity.IsAuthenticated)
			Response.Redirect("~\\aspx\\Attendance.aspx");
	}
}
