/*
 * Checks the data strings, timeout and connection strings that ResourceData keeps; the first two
 * are stored in calriria.xml under AppRequest.Dir. FreshSettings deletes that file so each test
 * starts with nothing saved.
 */
using System.IO;
using System.Linq;
using Xunit;

public class ResourceDataSettingsTests
{
    /// <summary>
    /// ResourceData's fields are set when a method that uses it is compiled, so the request must
    /// be there before the test method runs.
    /// </summary>
    public ResourceDataSettingsTests()
    {
        AppRequest.Start();
    }

    static void FreshSettings()
    {
        AppRequest.Start();
        File.Delete(Path.Combine(AppRequest.Dir, "calriria.xml"));
    }

    static string[] Entries()
    {
        // Unused slots of the returned array are null, so reading stops at the first one. The
        // entries alternate between a name and a value.
        return ResourceData.ReadDataString(string.Empty).TakeWhile(x => x != null).ToArray();
    }

    [Fact]
    public void DataStringsAreWrittenRenumberedAfterADeleteAndReadBack()
    {
        FreshSettings();
        ResourceData.WriteDataString("VFP|VFPOLEDB.1|/srv/data/attendance/||||");
        ResourceData.WriteDataString("SQL|mysql|localhost|att|");

        Assert.Equal(new[] { "file1", "VFP|VFPOLEDB.1|/srv/data/attendance/||||", "file2", "SQL|mysql|localhost|att|" }, Entries());

        // Deletes by the value's first pipe field, and the SQL entry moves from file2 to file1.
        ResourceData.DeleteDataString("VFP");

        Assert.Equal(new[] { "file1", "SQL|mysql|localhost|att|" }, Entries());
        Assert.DoesNotContain("/srv/data", File.ReadAllText(Path.Combine(AppRequest.Dir, "calriria.xml")));

        ResourceData.DeleteDataString("SQL");

        Assert.Empty(Entries());
    }

    [Fact]
    public void TimeoutIsOneWhenUnsetThenTheSavedValueAndKeepsTheDataStrings()
    {
        FreshSettings();
        // With no settings file, the timeout reads as "1".
        Assert.Equal("1", ResourceData.ReadTimeout());

        ResourceData.WriteDataString("VFP|VFPOLEDB.1|/srv/data/|");
        ResourceData.WriteTimeout("15");

        Assert.Equal("15", ResourceData.ReadTimeout());
        Assert.Equal(new[] { "file1", "VFP|VFPOLEDB.1|/srv/data/|" }, Entries());
    }

    [Fact]
    public void ConnectionStringsAreAddedReadAndDeleted()
    {
        AppRequest.Start();
        // A second add under the same name replaces the first value, and after a delete the read
        // gives an empty string.
        ResourceData.AddDataSource("unitdb", "server=127.0.0.1;database=unit");
        ResourceData.AddDataSource("unitdb", "server=127.0.0.1;database=unit2");

        Assert.Equal("server=127.0.0.1;database=unit2", ResourceData.GetDataSource("unitdb"));

        ResourceData.DelDataSource("unitdb");

        Assert.Equal(string.Empty, ResourceData.GetDataSource("unitdb"));
    }
}
