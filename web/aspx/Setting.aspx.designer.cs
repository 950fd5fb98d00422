//------------------------------------------------------------------------------
// Control fields of the page; the markup declares the same IDs with these types.
//------------------------------------------------------------------------------

public partial class aspx_Setting {
    
    protected global::System.Web.UI.WebControls.Literal ltrException;
    
    protected global::System.Web.UI.WebControls.TextBox txtDataSource;
    
    protected global::System.Web.UI.WebControls.TextBox txtTimeout;
    
    protected global::System.Web.UI.WebControls.HiddenField hidHTML;
    
    protected global::System.Web.UI.WebControls.HiddenField errNoData;
}
