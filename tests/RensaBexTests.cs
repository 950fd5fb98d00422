/*
 * Exercises the RensaBex terminal's user, template, log, backup, clock and connect calls,
 * asserting on the pipe- and comma-joined strings its read calls return. Each test but the last
 * starts from Terminal(). Connected is static and shared between instances, so the clock test sets
 * it itself and resets it through Disconnect in a finally block.
 */
using System;
using System.IO;
using Xunit;

public class RensaBexTests
{
    /// <summary>
    /// Clears users and log before handing out the terminal, so the expected strings hold whatever
    /// an earlier test left behind.
    /// </summary>
    static RensaBex Terminal()
    {
        RensaBex terminal = new RensaBex();
        terminal.ClearAllUser();
        terminal.ClearLog();
        return terminal;
    }

    [Fact]
    public void AUserIsWrittenAndReadBack()
    {
        RensaBex terminal = Terminal();

        Assert.True(terminal.SetUserInfo(7, "Ann", "1234", 3, true, 5566, string.Empty));
        Assert.True(terminal.SetUserInfo(3, "Bob", "", 0, false, 0, string.Empty));

        // Users come back ordered by id, so 3 comes before 7 though 7 was written first. Ann's
        // call (7,"Ann","1234",3,true,5566) reads as 7,Ann,1234,3,5566,1: the flag moves last as 1
        // or 0, and each record ends with a pipe.
        Assert.Equal("3,Bob,,0,0,0|7,Ann,1234,3,5566,1|", terminal.ReadAllUser());
    }

    [Fact]
    public void TemplatesAreWrittenReadBackJoinedAndDeleted()
    {
        RensaBex terminal = Terminal();
        terminal.SetUserInfo(7, "Ann", "", 0, true, 0, string.Empty);

        Assert.True(terminal.SetUserTemplate(7, 6, "TPL-SIX"));
        Assert.True(terminal.SetUserTemplate(7, 1, "TPL-ONE"));
        Assert.False(terminal.SetUserTemplate(8, 1, "NO-USER"));
        // Templates come back ordered by index, 1 before 6, joined by pipes with no closing pipe.
        Assert.Equal("TPL-ONE|TPL-SIX", terminal.ReadUserTemplate(7));

        Assert.True(terminal.DeleteUserTemplate(7, 1));
        Assert.Equal("TPL-SIX", terminal.ReadUserTemplate(7));

        Assert.True(terminal.ClearUser(7));
        Assert.Equal(string.Empty, terminal.ReadAllUser());
    }

    [Fact]
    public void LogsRestoredFromABackupComeBackWithTheWorkCodeRule()
    {
        RensaBex terminal = Terminal();
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, new[] {
            "L\t15\t1\t1\t2024-01-05 08:30:00\t0",
            "L\t16\t3\t0\t2024-01-05 17:02:09\t1203" });

        Assert.True(terminal.RestoreData(file));

        // Each log entry reads as id|year,month,day|hour,minute,second|value| with leading zeros
        // dropped, so 17:02:09 becomes 17,2,9.
        Assert.Equal("15|2024,1,5|8,30,0|1|16|2024,1,5|17,2,9|3|", terminal.ReadAllLog());
        File.Delete(file);
    }

    [Fact]
    public void BackupKeepsUsersTemplatesAndLogs()
    {
        RensaBex terminal = Terminal();
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, new[] { "U\t9\tCy\tpw\t0\t77\t1\t0\t", "T\t9\t2\tTPL", "L\t9\t1\t0\t2024-02-29 23:59:59\t0" });
        terminal.RestoreData(file);

        // The backup overwrites the file just restored, and clearing and restoring it again shows
        // that the round trip keeps each record.
        Assert.True(terminal.BackupData(file));
        terminal.ClearAllUser();
        terminal.ClearLog();
        Assert.True(terminal.RestoreData(file));

        Assert.Equal("9,Cy,pw,0,77,1|", terminal.ReadAllUser());
        Assert.Equal("TPL", terminal.ReadUserTemplate(9));
        Assert.Equal("9|2024,2,29|23,59,59|0|", terminal.ReadAllLog());
        File.Delete(file);
    }

    [Fact]
    public void DeviceTimeIsReadInItsFormAfterSettingIt()
    {
        RensaBex terminal = Terminal();
        // Only a terminal that passed the connect check answers; the test marks it so itself.
        RensaBex.Connected = true;
        try
        {
            Assert.True(terminal.SetDeviceTime("2024|1|5|8|30|0"));

            Assert.StartsWith("2024,1,5|8,30,", terminal.GetDeviceTime());
        }
        finally
        {
            // Disconnect runs even when an assert fails, so the static Connected flag is not left
            // true for later tests.
            terminal.Disconnect();
        }
        Assert.Equal(string.Empty, terminal.GetDeviceTime());
    }

    [Fact]
    public void ConnectToLoopbackEndsDisconnectedByTheVendorCheck()
    {
        RensaBex terminal = new RensaBex();

        Assert.False(terminal.Connect_TCPIP("127.0.0.1", 4370, 0));
        Assert.False(RensaBex.Connected);
        Assert.Equal(string.Empty, RensaBex.Vendor);
        Assert.Equal(0, RensaBex.Device_No);
    }
}
