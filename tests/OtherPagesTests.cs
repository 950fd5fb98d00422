/*
 * Drives the site's other pages as a signed-in user through Browser. This covers the new password
 * page, the switch-user grid and the audit list with its filters, sorting, paging and date check.
 * It also covers changing the data folder from the settings page. Page calls Site.Configure and
 * signs in before opening the path, so each test starts from fresh settings. Column turns one cell
 * of every grid row into plain text. Refresh posts the image button's click point with any other
 * fields.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

public class OtherPagesTests
{
    static Browser Page(string path, string badge, string password, string loginAs = "User")
    {
        Site.Configure();
        return Site.Login(badge, password, loginAs).Open(path);
    }

    static string[] Column(Browser browser, int index)
    {
        // The index counts a row's td cells from 0.
        return browser.Rows().Select(r => Browser.Cell(r[index])).ToArray();
    }

    static Browser Refresh(Browser browser, params string[] pairs)
    {
        string button = browser.Name("btnRefresh");
        // An image button posts its click point as name.x and name.y rather than a value; the
        // point 3,3 is simply a spot inside it.
        return browser.Post(pairs.Concat(new[] { button + ".x", "3", button + ".y", "3" }).ToArray());
    }

    [Fact]
    public void NewPasswordIsStoredAndTheOldOneNoLongerWorks()
    {
        Browser browser = Page("/aspx/NewPassword.aspx", "6", "fay6");
        Assert.Equal("Fay Ford", browser.Value("txtUserName"));

        browser.Post("txtUserPW", "fay-new", "btnSubmit", "Save");

        Assert.EndsWith("/aspx/Attendance.aspx", browser.Location);
        // Saving must leave no table open.
        Assert.Equal(0, Site.OpenTables());
        Assert.EndsWith("/aspx/Attendance.aspx", Site.Login("6", "fay-new").Location);
        // The old password now fails with the login page's message.
        Assert.Contains("Wrong badge number or password.", Site.Login("6", "fay6").Shown());
    }

    [Fact]
    public void SwitchUserListsValidBadgesPagesSortsAndPicksOne()
    {
        Browser browser = Page("/aspx/SwitchUser.aspx", "1", "admin1");
        Assert.Equal(new[] { "1", "2", "3", "6" }, Column(browser, 1));
        // The fourth badge's date column is expected to show 50 days before today, as dd/MM/yyyy.
        Assert.Equal(DateTime.Today.AddDays(-50).ToString("dd/MM/yyyy"), Column(browser, 5)[3]);

        // Sorting by Section puts badge 6 first, then the rest in badge order.
        browser.Click("Section");
        Assert.Equal(new[] { "6", "1", "2", "3" }, Column(browser, 1));

        // Two rows a page split the four sorted badges into 6, 1 and 2, 3.
        browser.PostBack("txtRowCount", "2");
        Assert.Equal(new[] { "6", "1" }, Column(browser, 1));
        browser.Click("Page$2");
        Assert.Equal(new[] { "2", "3" }, Column(browser, 1));

        // Select$1 picks the second row of the current page, badge 3. The next page is expected to
        // show that user and the Administrator header.
        browser.Click("Select$1");
        browser.Open(browser.Location);
        Assert.Equal("Cat Cole", browser.Value("txtDescription"));
        Assert.Equal("Administrator", browser.Text("txtHeader"));
    }

    [Fact]
    public void SwitchUserShowsADepartmentItsOwnAndSendsAnEmployeeToLogout()
    {
        // Signing in as the Sales department without a badge lists only badges 2 and 3.
        Assert.Equal(new[] { "2", "3" }, Column(Page("/aspx/SwitchUser.aspx", "", "cat3", "Sales"), 1));

        Site.Configure();
        Browser employee = Site.Login("2", "ben2").Get("/aspx/SwitchUser.aspx");
        // An employee asking for this page is redirected to Logout instead of being shown it.
        Assert.EndsWith("/Logout.aspx", employee.Location);
    }

    [Fact]
    public void AuditListShowsNamesTerminalsAndEventTexts()
    {
        Browser browser = Page("/aspx/AuditList.aspx", "1", "admin1");
        Assert.Contains("Terminal audit log", browser.Shown());

        // A hundred rows a page puts all 24 audit rows on one page.
        browser.PostBack("txtRowCount", "100");

        var rows = browser.Rows().Select(r => r.Select(Browser.Cell).ToArray()).ToList();
        string[] texts = { "Door opened", "Door closed", "Alarm", "Enrolment", "Setting changed" };
        Assert.Equal(24, rows.Count);
        // Cell 3 is the badge number, used as an index into the expected names. Badges 0, 4 and 5
        // are expected to show no name.
        Assert.All(rows, r => Assert.Equal(new[] { "", "Ann Admin", "Ben Baker", "Cat Cole", "", "", "Fay Ford" }[int.Parse(r[3])], r[4]));
        Assert.All(rows, r => Assert.Equal(r[1] == "1" ? "Front door" : "Back door", r[2]));
        // Cell 7 starts with a code from 1 to 5 and must read as that code, a colon and its text,
        // such as "2: Door closed".
        Assert.All(rows, r => Assert.Equal(r[7].Substring(0, 1) + ": " + texts[int.Parse(r[7].Substring(0, 1)) - 1], r[7]));
        Assert.Contains(rows, r => r[6] == "1:Meeting");
        Assert.Contains(rows, r => r[6] == "0");
    }

    [Fact]
    public void AuditListFiltersByTerminalBadgeAndDates()
    {
        string yesterday = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy");
        Browser browser = Page("/aspx/AuditList.aspx", "1", "admin1").PostBack("txtRowCount", "100");

        Refresh(browser, "txtClkID", "1", "txtUserID", "2");
        // The row count must equal the database's count for terminal 1 and badge 2, and every row
        // must show both.
        Assert.Equal(Site.Query("SELECT COUNT(*) FROM fptaudit WHERE ClkID = 1 AND BadgeNo = 2"), new[] { browser.Rows().Count.ToString() });
        Assert.All(browser.Rows(), r => Assert.Equal("1", Browser.Cell(r[1])));
        Assert.All(browser.Rows(), r => Assert.Equal("2", Browser.Cell(r[3])));

        // Empty fields clear the terminal and badge filters, and a From and To of yesterday keep
        // only yesterday's eight rows.
        Refresh(browser, "txtClkID", "", "txtUserID", "", "txtFrom", yesterday, "txtTo", yesterday);
        Assert.Equal(8, browser.Rows().Count);
        Assert.All(browser.Rows(), r => Assert.StartsWith(yesterday + " ", Browser.Cell(r[5])));

        browser = Page("/aspx/AuditList.aspx", "1", "admin1");
        // Changing the row count to 5 posts back with To set to three days ago. The first page is
        // then expected to hold only four rows, with first cells 6 to 9.
        browser.Post("__EVENTTARGET", browser.Name("txtRowCount"), "txtRowCount", "5", "txtTo", DateTime.Today.AddDays(-3).ToString("dd/MM/yyyy"));
        Assert.Equal(new[] { "6", "7", "8", "9" }, Column(browser, 0));
    }

    [Fact]
    public void AuditListAlertsAMalformedDate()
    {
        Browser browser = Page("/aspx/AuditList.aspx", "1", "admin1");

        // Month 31 does not exist, so the page is expected to set its hidden __ALERT field and
        // still leave no table open.
        Refresh(browser, "txtFrom", "31/31/2026");

        Assert.Equal("The date is not in the expected format.", browser.Value("__ALERT"));
        Assert.Equal(0, Site.OpenTables());
    }

    [Fact]
    public void AuditListSortsAndPages()
    {
        Browser browser = Page("/aspx/AuditList.aspx", "1", "admin1");

        browser.Click("Badge no.");
        string[] first = Column(browser, 3);
        browser.Click("Page$3");
        string[] third = Column(browser, 3);

        // With ten rows a page sorted by badge, page 1 holds six rows of badge 1 and four of badge
        // 2. Page 3 holds the last four of the 24, all badge 6.
        Assert.Equal(new[] { "1", "1", "1", "1", "1", "1", "2", "2", "2", "2" }, first);
        Assert.Equal(new[] { "6", "6", "6", "6" }, third);
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" }, Column(browser.Click("Page$1"), 0));
    }

    [Fact]
    public void AuditListSendsAnEmployeeToLogout()
    {
        Site.Configure();
        Assert.EndsWith("/Logout.aspx", Site.Login("2", "ben2").Get("/aspx/AuditList.aspx").Location);
    }

    [Fact]
    public void AnAdministratorChangesTheDataFolderFromTheMenu()
    {
        // Copies the two data files into a temporary folder so that the new data source holds
        // them.
        string copy = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tcmsv2-data-copy")).FullName + "/";
        foreach (string file in new[] { "ft.exe", "tables.sqlite" }) File.Copy(Path.Combine(Browser.Data, file), copy + file, true);
        Browser browser = Page("/aspx/Attendance.aspx", "1", "admin1").Post("btnSetting", "Setting");
        Assert.EndsWith("/aspx/Setting.aspx", browser.Location);

        browser.Open(browser.Location).Post("txtDataSource", copy, "txtTimeout", "4", "btnSubmit", "Save");

        // The saved folder is shown with a backslash added after the path that was typed.
        Assert.Equal(copy + "\\", browser.Open("/aspx/Setting.aspx").Value("txtDataSource"));
        Assert.Equal("4", browser.Value("txtTimeout"));
        // Configure runs again once the folder has been changed, as it does before each test's
        // sign-in.
        Site.Configure();
    }
}
