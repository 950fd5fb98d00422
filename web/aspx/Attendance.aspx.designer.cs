//------------------------------------------------------------------------------
// Control fields of the page; the markup declares the same IDs with these types.
//------------------------------------------------------------------------------

public partial class aspx_Attendance {
    
    protected global::System.Web.UI.WebControls.Literal ltrException;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlDate;
    
    protected global::System.Web.UI.WebControls.Label lblRowCount;
    
    protected global::System.Web.UI.WebControls.TextBox txtRowCount;
    
    protected global::System.Web.UI.WebControls.TextBox txtDescription;
    
    protected global::System.Web.UI.WebControls.CheckBox chkLateIn;
    
    protected global::System.Web.UI.WebControls.CheckBox chkEarlyOut;
    
    protected global::System.Web.UI.WebControls.CheckBox chkExtended;
    
    protected global::System.Web.UI.WebControls.CheckBox chkMissed;
    
    protected global::System.Web.UI.WebControls.CheckBox chkOvertime;
    
    protected global::System.Web.UI.WebControls.CheckBox chkDiffOT;
    
    protected global::System.Web.UI.WebControls.CheckBox chkSumHr;
    
    protected global::System.Web.UI.WebControls.CheckBox chkOnLeave;
    
    protected global::System.Web.UI.WebControls.CheckBox chkAbsent;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDiffOT;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTotalDiffOT;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSumHr;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTotalSum;
    
    protected global::System.Web.UI.WebControls.TextBox txtPresent;
    
    protected global::System.Web.UI.WebControls.TextBox txtAbsent;
    
    protected global::System.Web.UI.WebControls.TextBox txtOnLeave;
    
    protected global::System.Web.UI.WebControls.TextBox txtWork;
    
    protected global::System.Web.UI.WebControls.TextBox txtOvertime;
    
    protected global::System.Web.UI.WebControls.TextBox txtDiffOT;
    
    protected global::System.Web.UI.WebControls.TextBox txtShort;
    
    protected global::System.Web.UI.WebControls.TextBox txtLate;
    
    protected global::System.Web.UI.WebControls.TextBox txtTotalHr;
    
    protected global::System.Web.UI.WebControls.TextBox txtTotalOT;
    
    protected global::System.Web.UI.WebControls.TextBox txtTotalShort;
    
    protected global::System.Web.UI.WebControls.GridView GridView1;
    
    protected global::System.Web.UI.WebControls.HiddenField hidHTML;
    
    protected global::System.Web.UI.WebControls.HiddenField hidSave;
    
    protected global::System.Web.UI.WebControls.HiddenField hidRemark;
}
