using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Item template that ResourceText gives a DetailsView's template fields: one label an item.
/// </summary>
public class RolesContainer : ITemplate
{
    public void InstantiateIn(Control container)
    {
        Label roles = new Label();
        container.Controls.Add(roles);
    }
}
