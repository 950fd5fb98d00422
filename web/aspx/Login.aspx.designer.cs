//------------------------------------------------------------------------------
// Control fields of the page; the markup declares the same IDs with these types.
//------------------------------------------------------------------------------

public partial class aspx_Login {
    
    protected global::System.Web.UI.WebControls.Literal ltrException;
    
    protected global::System.Web.UI.WebControls.TextBox txtUserID;
    
    protected global::System.Web.UI.WebControls.TextBox txtUserPW;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlLoginAs;
    
    protected global::System.Web.UI.WebControls.Button btnFirstTime;
    
    protected global::System.Web.UI.WebControls.Button btnScan;
    
    protected global::System.Web.UI.WebControls.HiddenField hidUserFP;
    
    protected global::System.Web.UI.WebControls.HiddenField errNoLogin;
    
    protected global::System.Web.UI.WebControls.HiddenField errNoScan;
}
