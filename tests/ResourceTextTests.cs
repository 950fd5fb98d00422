/*
 * Checks that ContentPlaceHolderString passes over an HtmlTable with no ID, a GridView whose edit
 * column has no binding, and the label lblNone, leaving the label's text and the column header
 * unchanged.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;

public class ResourceTextTests
{
    [Fact]
    public void TablesWithoutAnIdAndAnUnboundEditColumnAreLeftAsTheyAre()
    {
        AppRequest.Start();
        Control content = new Control();
        content.Controls.Add(new HtmlTable());
        GridView grid = new GridView();
        grid.Columns.Add(new CommandField { ShowEditButton = true, HeaderText = "Edit" });
        content.Controls.Add(grid);
        Label label = new Label { ID = "lblNone", Text = "kept" };
        content.Controls.Add(label);

        ResourceText.ContentPlaceHolderString(content.Controls, "en-GB");

        Assert.Equal("kept", label.Text);
        Assert.Equal("Edit", grid.Columns[0].HeaderText);
    }
}
