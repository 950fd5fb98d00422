//------------------------------------------------------------------------------
// Control fields of the page; the markup declares the same IDs with these types.
//------------------------------------------------------------------------------

public partial class MasterPage {
    
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    protected global::System.Web.UI.WebControls.DropDownList ddlLanguage;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHeader;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLogout;
    
    protected global::System.Web.UI.WebControls.Label txtHeader;
    
    protected global::System.Web.UI.WebControls.Label txtDateTime;
    
    protected global::System.Web.UI.WebControls.HiddenField hidTimeout;
    
    protected global::System.Web.UI.WebControls.HiddenField hidLanguage;
    
    protected global::System.Web.UI.HtmlControls.HtmlTableCell menu_button;
}
