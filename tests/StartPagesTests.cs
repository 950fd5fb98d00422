/*
 * Drives the site's pages through Browser: the first-run redirect to the data-folder page, folder
 * checks, login by badge or department, language switching, logout and the session warning. Most
 * tests first call Site.Configure, because the saved folder lives in calriria.xml beside the site
 * and the first test deletes that file.
 */
using Xunit;

public class StartPagesTests
{
    [Fact]
    public void FirstRunGoesToTheDataFolderPageAndAGoodFolderIsSaved()
    {
        Site.Unconfigure();
        Browser browser = new Browser().Get("/aspx/Login.aspx");
        // With no settings file, Login answers with a 302 to the data-folder page.
        Assert.Equal(302, browser.Status);
        Assert.EndsWith("/aspx/Setting.aspx", browser.Location);

        browser.Open(browser.Location).Post("txtDataSource", Browser.Data, "txtTimeout", "7", "btnSubmit", "Save");
        browser.Open("/aspx/Setting.aspx");

        // The saved folder comes back with a backslash appended, and the timeout shows in both
        // txtTimeout and hidTimeout.
        Assert.Equal(Browser.Data + "\\", browser.Value("txtDataSource"));
        Assert.Equal("7", browser.Value("txtTimeout"));
        Assert.Equal("7", browser.Value("hidTimeout"));
        Assert.Equal(200, new Browser().Get("/aspx/Login.aspx").Status);
    }

    [Fact]
    public void AFolderWithoutTheAttendanceProgramIsRefused()
    {
        Site.Configure();
        Browser browser = new Browser().Open("/aspx/Setting.aspx");

        string empty = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tcmsv2-no-data")).FullName;

        browser.Post("txtDataSource", empty, "txtTimeout", "3", "btnSubmit", "Save");

        Assert.Contains("The folder holds no attendance data.", browser.Shown());
        // The refused folder is not saved, so a fresh browser still sees the folder Configure
        // stored.
        Assert.Equal(Browser.Data + "\\", new Browser().Open("/aspx/Setting.aspx").Value("txtDataSource"));
    }

    [Fact]
    public void LoginListsTheDepartmentsWithAHead()
    {
        Site.Configure();
        Browser browser = new Browser().Open("/aspx/Login.aspx");

        Assert.Contains("<option value=\"Sales\">Sales</option>", browser.Html);
        Assert.Contains("<option value=\"Support\">Support</option>", browser.Html);
        Assert.DoesNotContain("value=\"Office\"", browser.Html);
    }

    /// <summary>
    /// Badge 2 logs in as a plain user with an empty header, badge 1 as Administrator, and a
    /// department login with no badge shows the department name in txtHeader.
    /// </summary>
    [Theory]
    [InlineData("2", "ben2", "User", "")]
    [InlineData("1", "admin1", "User", "Administrator")]
    [InlineData("", "cat3", "Sales", "Sales")]
    public void ALoginGoesToAttendanceWithItsRole(string badge, string password, string loginAs, string header)
    {
        Site.Configure();
        Browser browser = Site.Login(badge, password, loginAs);

        Assert.Equal(302, browser.Status);
        Assert.EndsWith("/aspx/Attendance.aspx", browser.Location);
        Assert.Equal(header, browser.Open("/aspx/Setting.aspx").Text("txtHeader"));
    }

    [Theory]
    [InlineData("2", "wrong")]
    [InlineData("4", "dan4")]
    [InlineData("5", "eve5")]
    [InlineData("abc", "x")]
    public void AWrongPasswordAnExpiredOrASuspendedBadgeIsRefused(string badge, string password)
    {
        Site.Configure();
        Browser browser = Site.Login(badge, password);

        // Every refused case stays on the page with status 200 and the same message, so a wrong
        // password and a non-numeric badge look alike.
        Assert.Equal(200, browser.Status);
        Assert.Contains("Wrong badge number or password.", browser.Shown());
    }

    [Fact]
    public void SwitchingTheLanguageChangesThePageTexts()
    {
        Site.Configure();
        Browser browser = new Browser().Open("/aspx/Login.aspx");

        browser.PostBack("ddlLanguage", "fr-FR");

        Assert.Equal("Connexion en tant que", browser.Text("lblLoginAs"));
        Assert.Equal("Connexion", browser.Value("btnLogin"));
        // The hidden field holds a three-letter code, fra, not the fr-FR culture name; reopening
        // Login with the same browser still shows French.
        Assert.Equal("fra", browser.Value("hidLanguage"));
        Assert.Equal("Connexion", browser.Open("/aspx/Login.aspx").Value("btnLogin"));
    }

    [Fact]
    public void LogoutEndsTheSession()
    {
        Site.Configure();
        Browser browser = Site.Login("2", "ben2");
        browser.Open("/aspx/Setting.aspx");
        Assert.NotNull(browser.Value("btnLogout"));

        browser.Post("btnLogout", "Logout");

        Assert.EndsWith("/aspx/Login.aspx", browser.Location);
        browser.Get("/aspx/Attendance.aspx");
        Assert.Contains("/aspx/Login.aspx", browser.Location);

        browser = Site.Login("2", "ben2");
        // Logout works both through the button and by requesting /Logout.aspx, and after either
        // one, Attendance sends the browser back to Login.
        browser.Get("/Logout.aspx");
        Assert.EndsWith("/aspx/Login.aspx", browser.Location);
        browser.Get("/aspx/Attendance.aspx");
        Assert.Contains("/aspx/Login.aspx", browser.Location);
    }

    [Fact]
    public void TheSessionWarningOffersContinueAndLogout()
    {
        // The warning page answers without a login. Its src field carries markup whose buttons
        // call back into the parent page's timeout functions.
        Browser browser = new Browser().Get("/dialog.aspx");

        Assert.Equal(200, browser.Status);
        string warning = browser.Value("src");
        Assert.Contains("id='btnContinue'", warning);
        Assert.Contains("id='btnLogout'", warning);
        Assert.Contains("parent.clrTimeout()", warning);
        Assert.Contains("parent.Timeout()", warning);
    }
}
