/*
 * Exercises the licence checks in the running app's folder. These cover the processor line and
 * hash on Default2, and CheckCPU and WriteCPU with the key file under App_Code. They also cover
 * the activation web service client and a terminal's activation calls. Each check is expected to
 * refuse made-up or self-made keys and to leave the key file as it was.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class LicenceTests
{
    /// <summary>
    /// CheckCPU and WriteCPU are tested through this file, so the tests write, delete and reread it
    /// directly.
    /// </summary>
    static readonly string LicenceFile = Path.Combine(AppRequest.Dir, "App_Code", "file_key.txt");

    public LicenceTests()
    {
        AppRequest.Start();
        Directory.CreateDirectory(Path.GetDirectoryName(LicenceFile));
    }

    /// <summary>
    /// The client reads the service's URL from the program's web.config (AppRequest's).
    /// </summary>
    static TempTCMSv2Service.TCMSv2Service Client()
    {
        return new TempTCMSv2Service.TCMSv2Service();
    }

    [Fact]
    public void Default2ShowsTheProcessorAndAnEightCharacterHash()
    {
        string[] cpu = File.ReadAllLines("/proc/cpuinfo");
        // Takes the first model name line of cpuinfo, or the first CPU part line where there is
        // none. The page is expected to show the text after the colon, followed by a line break.
        string name = cpu.FirstOrDefault(l => l.StartsWith("model name")) ?? cpu.First(l => l.StartsWith("CPU part"));
        Site.Configure();

        string page = Site.Login("1", "admin1").Open("/Default2.aspx").Html.Trim();

        Assert.Contains(name.Substring(name.IndexOf(':') + 1).Trim() + "<br>", page);
        string[] lines = page.Split(new[] { "<br>" }, System.StringSplitOptions.None);
        int hash = 0, position = 0;
        // Recomputes the page's hash over a fixed prefix followed by every line but the last, with
        // the bars removed. Each character adds its code times its 1-based position, plus the
        // position. If the text were just "ab", that gives 97*1+1 + 98*2+2 = 296. The last line
        // holds the first eight digits at most, between bars.
        foreach (char c in "JalmeVex" + string.Concat(lines.Take(lines.Length - 1).Select(l => l.Replace("|", ""))))
        {
            position++;
            hash += c * position + position;
        }
        string expected = hash.ToString();
        Assert.Equal("|" + (expected.Length > 8 ? expected.Substring(0, 8) : expected) + "|", lines.Last());
    }

    [Fact]
    public void CheckCPURefusesWithoutALicenceFileAndWithMadeUpFields()
    {
        File.Delete(LicenceFile);
        Assert.False(Encryption.CheckCPU());

        foreach (string fields in new[] { "PID1|KEY1|12345678|", "PID1|KEY1||" })
        {
            File.WriteAllText(LicenceFile, fields);
            Assert.False(Encryption.CheckCPU());
            // A refused check must leave the file's text exactly as written.
            Assert.Equal(fields, File.ReadAllText(LicenceFile));
        }
    }

    [Fact]
    public void KeysMadeWithEncryptAreRefusedAndTheFileIsLeft()
    {
        File.WriteAllText(LicenceFile, "PID0|KEY0||");
        Encryption.CheckCPU();

        // Keys built with Encrypt are expected to be refused by both WriteCPU and CheckPID, and
        // the key file written above keeps its text.
        Assert.False(Encryption.WriteCPU("PID9", Encryption.Encrypt("LICENCE_KEY_PLACEHOLDER|" + Encryption.Serial_No + "|PID9")));
        Assert.False(Encryption.CheckPID("Viewer", "SN0001", "PK0001", Encryption.Encrypt("Viewer|SN0001|PK0001")));

        Assert.Equal("PID0|KEY0||", File.ReadAllText(LicenceFile));
    }

    [Fact]
    public void TheActivationServiceAnswersAndRefuses()
    {
        TempTCMSv2Service.TCMSv2Service client = Client();

        Assert.Equal("alive", client.IsAlive());
        Assert.Equal(string.Empty, client.GetActivationKey("nl110", "", "SN0001", "", "Company", "a@b.c"));
        Assert.False(client.SendActivationKey("nl110", "PID", "SN0001", "", "Company", "a@b.c"));

        // The async call reports through SendActivationKeyCompleted. The handler stores the result
        // and signals done, and the test waits up to 60 seconds before checking that the result is
        // false.
        bool? sent = null;
        ManualResetEvent done = new ManualResetEvent(false);
        client.SendActivationKeyCompleted += (sender, e) => { sent = e.Result; done.Set(); };
        client.SendActivationKeyAsync("nl110", "PID", "SN0001", "", "Company", "a@b.c");
        Assert.True(done.WaitOne(60000));
        Assert.False(sent);
    }

    [Fact]
    public void TerminalActivationRefuses()
    {
        RensaBex terminal = new RensaBex();

        Assert.False(terminal.WebActivation("SN0001", "Company", "a@b.c"));
        // A refused web activation leaves the static Activation_Key and Product_ID empty.
        Assert.Equal(string.Empty, RensaBex.Activation_Key);
        Assert.Equal(string.Empty, RensaBex.Product_ID);
        Assert.False(terminal.ActivateTerminal(0, "SN0001", "PID0001", "made-up-key"));
    }
}
