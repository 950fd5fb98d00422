/*
 * Drives the attendance page through a Browser after logging in, and checks what each view shows
 * against dates computed from today and against rows read back with Site.Query. Each test logs in
 * afresh and follows the returned Location. It reads table columns by their header text, so it
 * does not depend on column order. It then changes the period, date, filter or row count by
 * postback or post. It asserts the rows shown, their styling and the totals boxes. AssertTotals
 * recomputes every total from the visible cells, so it holds for any period or filter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

public class AttendancePageTests
{
    /// <summary>
    /// Login answers with a redirect; opening its Location gives the page the login leads to.
    /// </summary>
    static Browser LoggedIn(string badge, string password, string loginAs = "User")
    {
        Site.Configure();
        Browser browser = Site.Login(badge, password, loginAs);
        return browser.Open(browser.Location);
    }

    /// <summary>
    /// The day view of an administrator or a department head, as "Change date" opens it.
    /// </summary>
    static Browser DayView(string badge, string password, string loginAs = "User")
    {
        // The Change date post also answers with a redirect, followed the same way to reach the
        // day view.
        Browser browser = LoggedIn(badge, password, loginAs).Post("btnChangeDate", "Change date");
        return browser.Open(browser.Location);
    }

    static string[] Column(Browser browser, string header)
    {
        // IndexOf gives -1 for a header that is not shown, and then indexing a row throws, so a
        // missing column fails the test.
        int index = browser.Headers().IndexOf(header);
        return browser.Rows().Select(r => Browser.Cell(r[index])).ToArray();
    }

    static List<DateTime> Dates(Browser browser)
    {
        // Dates are shown day first, so the list compares directly with the DateTime lists built
        // by Range.
        return Column(browser, "Date").Select(d => DateTime.ParseExact(d, "dd/MM/yyyy", CultureInfo.InvariantCulture)).ToList();
    }

    static List<DateTime> Range(DateTime from, DateTime to)
    {
        List<DateTime> days = new List<DateTime>();
        // Both ends are included: from a Monday to a Wednesday gives three days, and from equal to
        // today gives one.
        for (DateTime d = from; d <= to; d = d.AddDays(1)) days.Add(d);
        return days;
    }

    static decimal Sum(IEnumerable<string> values)
    {
        // Blank cells are skipped and the rest parsed with the invariant culture, so "7.5" and
        // "0.5" sum to 8.0.
        return values.Where(v => v != "").Sum(v => decimal.Parse(v, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The totals boxes hold what the shown rows add up to.
    /// </summary>
    static void AssertTotals(Browser browser)
    {
        List<string> headers = browser.Headers();
        List<string[]> rows = browser.Rows().Select(r => r.Select(Browser.Cell).ToArray()).ToList();
        int inAt = headers.IndexOf("In"), leaveAt = headers.IndexOf("Leave"), typeAt = headers.IndexOf("Day type");
        // A row counts as present when any of the six cells starting at the In column holds a
        // time, not only In itself.
        Func<string[], bool> present = r => r.Skip(inAt).Take(6).Any(t => t != "");
        // Only rows whose day type is W can be absent or on leave; rows of other day types with no
        // times count in neither total.
        List<string[]> missing = rows.Where(r => !present(r) && r[typeAt] == "W").ToList();

        Assert.Equal(rows.Count(present).ToString(), browser.Value("txtPresent"));
        // A missing working day with no leave code, or the code AB, counts as absent; any other
        // code counts as on leave.
        Assert.Equal(missing.Count(r => r[leaveAt] == "" || r[leaveAt] == "AB").ToString(), browser.Value("txtAbsent"));
        Assert.Equal(missing.Count(r => r[leaveAt] != "" && r[leaveAt] != "AB").ToString(), browser.Value("txtOnLeave"));
        Assert.Equal(Sum(Column(browser, "Work")), decimal.Parse(browser.Value("txtWork"), CultureInfo.InvariantCulture));
        Assert.Equal(Sum(Column(browser, "Overtime")), decimal.Parse(browser.Value("txtOvertime"), CultureInfo.InvariantCulture));
    }

    [Fact]
    public void AnEmployeeSeesOwnRowsAndTheirTotalsForEachPeriod()
    {
        DateTime today = DateTime.Today;
        // DayOfWeek counts Sunday as 0, so a Wednesday (3) steps back three days, and a Sunday
        // stays on itself.
        DateTime sunday = today.AddDays(-(int)today.DayOfWeek);
        DateTime firstOfMonth = new DateTime(today.Year, today.Month, 1);
        Browser browser = LoggedIn("2", "ben2");

        Assert.Equal("Ben Baker", browser.Value("txtDescription"));
        // With no choice made, the employee view opens on TM, which runs from the first of the
        // month to today.
        Assert.Equal("TM", browser.Selected("ddlPeriod"));
        Assert.Equal(Range(firstOfMonth, today), Dates(browser));
        // The employee view must carry no markup with btnDate followed by an encoded quote.
        Assert.DoesNotContain("btnDate&#39;", browser.Html);
        AssertTotals(browser);

        browser.PostBack("ddlPeriod", "LM");
        // LM runs from the first of last month to the day before the first of this month.
        Assert.Equal(Range(firstOfMonth.AddMonths(-1), firstOfMonth.AddDays(-1)), Dates(browser));
        AssertTotals(browser);
        // Opening the page anew still selects LM, so the chosen period outlasts the postback.
        Assert.Equal("LM", browser.Open("/aspx/Attendance.aspx").Selected("ddlPeriod"));

        browser.PostBack("ddlPeriod", "TW");
        Assert.Equal(Range(sunday, today), Dates(browser));
        AssertTotals(browser);

        browser.PostBack("ddlPeriod", "LW");
        // LW is the Sunday-to-Saturday week before the current one.
        Assert.Equal(Range(sunday.AddDays(-7), sunday.AddDays(-1)), Dates(browser));
        AssertTotals(browser);
    }

    [Fact]
    public void SundaysAreRedAndEditedTimesYellowOrBold()
    {
        Browser browser = LoggedIn("2", "ben2").PostBack("ddlPeriod", "LM");
        List<string> headers = browser.Headers();
        // Rows flagged In_x are expected to show a yellow In cell, and rows flagged Out_c a bold
        // Out cell.
        List<string> altered = Site.Query("SELECT Date FROM attend WHERE BadgeNo = 2 AND In_x");
        List<string> changed = Site.Query("SELECT Date FROM attend WHERE BadgeNo = 2 AND Out_c");
        List<DateTime> dates = Dates(browser);
        List<string[]> rows = browser.Rows();

        // At least one flagged date must fall in the shown month, so the loop below cannot pass
        // without checking a yellow cell.
        Assert.Contains(altered, d => dates.Contains(DateTime.Parse(d)));
        for (int i = 0; i < rows.Count; i++)
        {
            string day = dates[i].ToString("yyyy-MM-dd");
            // The first cell is red exactly on Sundays, and on no other day.
            Assert.Equal(dates[i].DayOfWeek == DayOfWeek.Sunday, rows[i][0].Contains("color:Red"));
            Assert.Equal(altered.Contains(day), rows[i][headers.IndexOf("In")].Contains("background-color:Yellow"));
            Assert.Equal(changed.Contains(day), rows[i][headers.IndexOf("Out")].Contains("font-weight:bold"));
        }
    }

    [Fact]
    public void AFilterBoxKeepsOnlyTheRowsItNames()
    {
        Browser browser = LoggedIn("2", "ben2").PostBack("ddlPeriod", "LM");
        int all = browser.Rows().Count;

        // With the late-in box ticked, every remaining In time is the single late time in the
        // data, and some rows drop out.
        browser.PostBack("chkLateIn", "on");

        string[] late = Column(browser, "In");
        Assert.NotEmpty(late);
        Assert.True(late.Length < all);
        Assert.All(late, t => Assert.Equal("08:12", t));
        AssertTotals(browser);
    }

    [Fact]
    public void ChangeDateShowsTheDayOfEveryBadgeOrOfTheDepartment()
    {
        Browser admin = DayView("1", "admin1");
        // An administrator sees every badge; a department head who logs in with an empty badge and
        // Sales sees only that department's two.
        Assert.Equal(new[] { "1", "2", "3", "6" }, Column(admin, "Badge no."));
        Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), admin.Selected("ddlDate"));

        Browser head = DayView("", "cat3", "Sales");
        Assert.Equal(new[] { "2", "3" }, Column(head, "Badge no."));
        Assert.Equal("Sales", head.Text("txtHeader"));
    }

    [Fact]
    public void TheDateListSwitchesBetweenLastAndThisMonth()
    {
        DateTime firstOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        Browser browser = DayView("1", "admin1");

        browser.PostBack("ddlDate", "LM");
        Assert.Equal(firstOfMonth.AddMonths(-1).ToString("dd/MM/yyyy"), browser.Selected("ddlDate"));
        // The description shows the weekday of the chosen date, in British English.
        Assert.Equal(firstOfMonth.AddMonths(-1).ToString("dddd", new CultureInfo("en-GB")), browser.Value("txtDescription"));
        // After LM is chosen the list offers TM, and after TM it offers LM.
        Assert.Contains("value=\"TM\"", browser.Html);

        browser.PostBack("ddlDate", "TM");
        Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), browser.Selected("ddlDate"));
        Assert.Contains("value=\"LM\"", browser.Html);
    }

    [Fact]
    public void ABadgeLinkShowsThatPersonAndADateLinkOpensThatDay()
    {
        // The badge link for 2 opens that person's rows, ending on today.
        Browser browser = DayView("1", "admin1").Click("2");
        browser.Open(browser.Location);

        Assert.Equal("Ben Baker", browser.Value("txtDescription"));
        Assert.Equal(DateTime.Today, Dates(browser).Last());

        string day = Column(browser, "Date")[0];
        // A date link opens the day view for that date, listing all badges again.
        browser.Click(day);
        browser.Open(browser.Location);

        Assert.Equal(day, browser.Selected("ddlDate"));
        Assert.Equal(new[] { "1", "2", "3", "6" }, Column(browser, "Badge no."));
    }

    [Fact]
    public void ARemarkSavedOnARowIsStoredAndShownAgain()
    {
        Browser browser = DayView("1", "admin1");

        // Saving row 1 writes to the second listed badge, which is 2 in the order 1, 2, 3, 6; the
        // database row for badge 2 today must hold the remark.
        browser.Post("hidSave", "1", "hidRemark", "Site visit", "btnSave", "");

        Assert.Equal("Site visit", Column(browser, "Remark")[1]);
        Assert.Equal(new[] { "Site visit" }, Site.Query("SELECT Remark FROM attend WHERE BadgeNo = 2 AND Date = date('now', 'localtime')"));
        // A fresh day view reads the remark back from storage.
        Assert.Equal("Site visit", Column(DayView("1", "admin1"), "Remark")[1]);
    }

    [Fact]
    public void TheRowCountSetsThePageSizeAndIsKept()
    {
        Browser browser = DayView("1", "admin1");

        // A row count of 3 makes the grid show three rows with a pager link to page 2, and the
        // page keeps that size when opened again.
        browser.PostBack("txtRowCount", "3");

        Assert.Equal(3, browser.Rows().Count);
        Assert.Contains("Page$2", browser.Html);
        Assert.Equal("3", browser.Open("/aspx/Attendance.aspx").Value("txtRowCount"));
        Assert.Equal(3, browser.Rows().Count);
    }
}
