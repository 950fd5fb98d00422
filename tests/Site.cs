using System.IO;

/// <summary>
/// Steps that many page tests take on the started viewer.
/// </summary>
static class Site
{
    /// <summary>
    /// Points the viewer at the sample data folder through the data-folder page.
    /// </summary>
    public static void Configure()
    {
        Browser browser = new Browser().Open("/aspx/Setting.aspx");
        browser.Post("txtDataSource", Browser.Data, "txtTimeout", "5", "btnSubmit", "Save");
    }

    public static void Unconfigure()
    {
        File.Delete(Path.Combine(Browser.Web, "calriria.xml"));
    }

    /// <summary>
    /// Logs in on the login page; loginAs is "User" or a department.
    /// </summary>
    public static Browser Login(string badge, string password, string loginAs = "User")
    {
        Browser browser = new Browser().Open("/aspx/Login.aspx");
        return browser.Post("ddlLoginAs", loginAs, "txtUserID", badge, "txtUserPW", password, "btnLogin", "Login");
    }
}
