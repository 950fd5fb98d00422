//------------------------------------------------------------------------------
// Control fields of the page; the markup declares the same IDs with these types.
//------------------------------------------------------------------------------

public partial class aspx_NewPassword {
    
    protected global::System.Web.UI.WebControls.Literal ltrException;
    
    protected global::System.Web.UI.WebControls.TextBox txtUserID;
    
    protected global::System.Web.UI.WebControls.TextBox txtUserName;
    
    protected global::System.Web.UI.WebControls.TextBox txtUserPW;
    
    protected global::System.Web.UI.WebControls.HiddenField hidHTML;
}
