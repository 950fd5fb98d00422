//------------------------------------------------------------------------------
// Control fields of the page; the markup declares the same IDs with these types.
//------------------------------------------------------------------------------

public partial class dialog {
    
    protected global::System.Web.UI.WebControls.HiddenField src;
}
