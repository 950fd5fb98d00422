/*
 * Signs in through the login page's fingerprint path, with the password left empty. Scan posts a
 * template in the hidden hidUserFP field together with either the scan or the first-time button.
 * The tests then read where the answer redirects, or the message it shows.
 */
using Xunit;

public class FingerprintLoginTests
{
    const string Finger3 = "TWF0Y2hUZW1wbGF0ZS1CZW4tZmluZ2VyLTMtcmlkZ2VzLTA5LTI3LTEzLTQ0LTE2";

    static Browser Scan(string template, string button)
    {
        Site.Configure();
        Browser browser = new Browser().Open("/aspx/Login.aspx");
        return browser.Post("ddlLoginAs", "User", "txtUserID", "2", "txtUserPW", "", "hidUserFP", template, button, "Scan");
    }

    [Fact]
    public void AScanOfAStoredFingerLogsIn()
    {
        Browser browser = Scan(Finger3, "btnScan");

        Assert.EndsWith("/aspx/Attendance.aspx", browser.Location);
        Assert.Equal("Ben Baker", browser.Open(browser.Location).Value("txtDescription"));
    }

    [Fact]
    public void AFirstTimeScanGoesToNewPassword()
    {
        // Keeps the first 60 characters of the stored template and replaces the last four, so the
        // scan is close to the stored one but not equal to it. The first-time button is still
        // expected to accept it and carry badge 2 to NewPassword.
        string closeScan = Finger3.Substring(0, 60) + "AAAA";

        Browser browser = Scan(closeScan, "btnFirstTime");

        Assert.EndsWith("/aspx/NewPassword.aspx", browser.Location);
        Assert.Equal("2", browser.Open(browser.Location).Value("txtUserID"));
    }

    [Fact]
    public void AScanThatMatchesNoFingerIsRefused()
    {
        Browser browser = Scan("c2NhbiBvZiBhbm90aGVyIHBlcnNvbidzIGZpbmdlciB3aXRoIG90aGVyIHJpZGdl", "btnScan");

        Assert.Equal(200, browser.Status);
        Assert.Contains("The fingerprint matches no badge.", browser.Shown());
    }
}
