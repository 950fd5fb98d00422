/*
 * Tests Authorisation and ResourceData against a request made outside a web server. SignIn issues
 * a ticket for user 7 with the given roles and sets it as the current user. Each test then calls
 * one Authorisation or ResourceData method on controls it builds, and checks the rights, a
 * sign-out redirect, the menu nodes, the attributes and visibility it leaves, or the SQL filter
 * text. Authentication.Rights is set directly where a test needs a given right. Attribute values
 * are compared as exact strings, so any change in their text breaks these tests.
 */
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Xunit;

public class AuthorisationTests
{
    /// <summary>
    /// ResourceData's fields are set when a method that uses it is compiled, so the request must
    /// be there before the test method runs.
    /// </summary>
    public AuthorisationTests()
    {
        AppRequest.Start();
    }

    static void SignIn(string roles)
    {
        // A new request each time gives a fresh response, so cookies and status codes from earlier
        // calls are not seen.
        AppRequest.Start();
        FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(new Authentication().AuthenticateCookie("7|Ann|||||", roles).Value);
        HttpContext.Current.User = new GenericPrincipal(new FormsIdentity(ticket), new string[0]);
    }

    static GridViewRowEventArgs Row(params string[] cells)
    {
        // Builds a data row at index 4 with one cell per text given.
        GridViewRow row = new GridViewRow(4, 4, DataControlRowType.DataRow, DataControlRowState.Normal);
        foreach (string text in cells) row.Cells.Add(new TableCell { Text = text });
        return new GridViewRowEventArgs(row);
    }

    [Fact]
    public void WithNoPrivilegeTheReadRightStays()
    {
        SignIn("User");

        // An empty control collection and no privilege leave Rights at Read, and the first ticket
        // field, 7, becomes the user name.
        new Authorisation().AuthoriseRequest(new Control().Controls, string.Empty);

        Assert.Equal(MellatroEncoder.Read(), Authentication.Rights);
        Assert.Equal("7", Authentication.UserName);
    }

    [Fact]
    public void ASupervisorWithoutAMappingRowIsSignedOut()
    {
        SignIn(MellatroEncoder.Supervisor());
        try
        {
            // The redirect to the login page aborts the thread; ResetAbort lets the test go on to
            // check the 302, the login URL and the emptied cookie.
            new Authorisation().AuthoriseRequest(new Control().Controls, MellatroEncoder.Supervisor());
        }
        catch (ThreadAbortException)
        {
            Thread.ResetAbort();
        }

        Assert.Equal(302, HttpContext.Current.Response.StatusCode);
        Assert.Equal(FormsAuthentication.LoginUrl, HttpContext.Current.Response.RedirectLocation);
        Assert.Equal(string.Empty, HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Value);
    }

    [Fact]
    public void WithoutAMappingTheMenuIsCleared()
    {
        SignIn("User");
        TreeView menu = new TreeView();
        menu.Nodes.Add(new TreeNode("Attendance", "Attendance"));

        new Authorisation().AuthoriseTreeView(menu);

        // With no mapping for the user, every menu node is removed, not just those without a
        // right.
        Assert.Empty(menu.Nodes);
    }

    [Fact]
    public void RowsAreDecoratedByTheRight()
    {
        SignIn("User");
        GridView grid = new GridView { ID = "gvUsers" };
        Authentication.Rights = MellatroEncoder.Read();
        GridViewRowEventArgs read = Row("A1", "x", "y");
        // Under Read the row gets its handler, the first cell gets none and the third cell gets
        // one naming the grid.
        new Authorisation().RowDataBoundClick1(grid, read);

        Assert.Equal("KeyRushiSend", read.Row.Attributes["Hcmd"]);
        Assert.Equal("CjerP_WcnDKP_U", read.Row.Attributes["Cjer_Kwcn"]);
        Assert.Null(read.Row.Cells[0].Attributes["Hcmd"]);
        Assert.Equal("AsychongfashuscjerorcabLawagvUsersCjerorcabs4Teqdicg____", read.Row.Cells[2].Attributes["Hcmd"]);

        // Under Unlock the same row gets a different handler, and the second cell of a two-cell
        // row gets none.
        Authentication.Rights = MellatroEncoder.Unlock();
        GridViewRowEventArgs other = Row("A1", "x");
        new Authorisation().RowDataBoundClick1(grid, other);
        Assert.Equal("KeyReserve", other.Row.Attributes["Hcmd"]);
        Assert.Null(other.Row.Cells[1].Attributes["Hcmd"]);
    }

    [Fact]
    public void SelectAndListRowsGetTheirHandlers()
    {
        SignIn("User");
        GridView grid = new GridView { ID = "gvDocs" };
        Authentication.Rights = MellatroEncoder.Read();
        GridViewRowEventArgs document = Row("Doc", "x"), skipped = Row("-", "x"), list = Row("B7", "x");
        System.Data.DataTable table = new System.Data.DataTable();
        table.Columns.Add("Name");
        // Only the document row gets a data item, a new row of a table with a Name column; the row
        // whose first cell is a dash gets no handler.
        document.Row.DataItem = table.DefaultView.AddNew();

        new Authorisation().RowDataBoundSelect1(grid, document);
        new Authorisation().RowDataBoundSelect1(grid, skipped);
        new Authorisation().RowDataBoundDDL1(grid, list);

        Assert.Equal("Height_JwcnTmf___", document.Row.Attributes["Height_Hcmdh_____"]);
        Assert.Equal("KeyRushiSend", document.Row.Attributes["Hcmd"]);
        Assert.Equal("Frsp_Ngif_Tcn____DocCjer_Kgyr_Dlif_Md_", document.Row.Attributes["Cjer_Kwcn"]);
        Assert.Null(skipped.Row.Attributes["Hcmd"]);
        Assert.Equal("Onchange", list.Row.Attributes["Hcmd"]);
        Assert.Equal("NjOndhas_Qfcn____R_nctdes_Jc_lewagvDocsHjer_KbudTaif4Hjer_KbudTaifB7Hjer_KbudEndgvDocsCjerorcabs4Teqdicg____", list.Row.Attributes["Cjer_Kwcn"]);
    }

    [Fact]
    public void LinksGetTheirAttributesAndAreHiddenUnderLock()
    {
        SignIn("User");
        Panel cell = new Panel();
        LinkButton named = new LinkButton { ID = "lnkActivate" }, unnamed = new LinkButton();
        cell.Controls.Add(named);
        cell.Controls.Add(unnamed);
        Control grid = new Control();
        grid.Controls.Add(cell);

        Authentication.Rights = MellatroEncoder.Lock();
        // Under Lock the named link gets its attributes and is hidden, while the link with no ID
        // keeps no attributes and stays visible.
        new Authorisation().GridViewLinkButton1(grid.Controls);

        Assert.Equal("Activation", named.Attributes["Hcmd"]);
        Assert.Equal("Cjer_Ufdh____", named.Attributes["Cjer_Kwcn"]);
        Assert.False(named.Visible);
        Assert.True(unnamed.Visible);
        Assert.Null(unnamed.Attributes["Hcmd"]);
    }

    [Fact]
    public void FilterUserNamesTheScopesOfTheRequest()
    {
        AppRequest.Start();
        Authorisation.Branch = "3";
        Authorisation.Department = "5";
        Authorisation.Section = "7";

        // With prefix u all three scopes appear, each prefixed and padded with spaces; with
        // Department only that scope appears, unprefixed.
        Assert.Equal(" u.branch=3  u.department=5  u.section=7 ", ResourceData.FilterUser("u", string.Empty));
        Assert.Equal(" department=5 ", ResourceData.FilterUser(string.Empty, "Department"));
        // After a new request starts the filter is empty, so the scopes set above do not carry
        // into it.
        AppRequest.Start();
        Assert.Equal(string.Empty, ResourceData.FilterUser("u", string.Empty));
    }
}
