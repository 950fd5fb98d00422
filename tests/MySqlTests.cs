/*
 * Tests ResourceData's MySQL access against a local database. This covers the *Ex calls that take
 * a data string, and a connection opened by OpenConn and kept until CloseConn. It also covers
 * UpdateChanges for the signed-in user, and Test.aspx's counter, encoding and UTF-8 round trip.
 * LoadFieldsOf loads ResourceData's connection fields through one ExecuteScalarEx call, with a
 * settings file that has no connection entries. The calls that take no data string, such as
 * OpenConn and ExecuteQuery, then use the same database.
 */
using System.Data;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

public class MySqlTests
{
    /// <summary>
    /// ResourceData's fields are set when a method that uses it is compiled, so the request must
    /// be there before the test method runs.
    /// </summary>
    public MySqlTests()
    {
        AppRequest.Start();
    }

    /// <summary>
    /// A pipe-separated data string, passed to every *Ex call as the database to use.
    /// </summary>
    const string Db = "x|mysql|127.0.0.1|tcmsv2|tcmsv2|tcmsv2|";

    static object[,] Params(params object[] pairs)
    {
        // Turns a flat name, value, name, value list into the n-by-2 array the ResourceData calls
        // take. For example, Params("@u", "x", "@p", "y") gives the rows {@u, x} and {@p, y}. The
        // list must have an even length, or the last index falls outside the array.
        object[,] param = new object[pairs.Length / 2, 2];
        for (int i = 0; i < pairs.Length; i++) param[i / 2, i % 2] = pairs[i];
        return param;
    }

    /// <summary>
    /// A settings file without connection entries keeps the fields the last *Ex call loaded.
    /// </summary>
    static void LoadFieldsOf(string datastring)
    {
        AppRequest.Start();
        File.WriteAllText(Path.Combine(AppRequest.Dir, "calriria.xml"), "<settings />");
        object any = null;
        Assert.True(ResourceData.ExecuteScalarEx("SELECT 1", null, ref any, datastring));
    }

    [Fact]
    public void TestPageCountsEncodesAndRoundTrips()
    {
        object stored;
        // Reads the stored count for one serial straight from its own database, to compare with
        // what Test.aspx reports.
        using (MySqlConnection connection = new MySqlConnection("server=127.0.0.1;user id=piduser;password=YOUR_PASSWORD;database=piddb"))
        {
            connection.Open();
            stored = new MySqlCommand("SELECT netcnt FROM pidtbl WHERE sn = '3454597'", connection).ExecuteScalar();
        }
        Site.Configure();
        Browser browser = Site.Login("1", "admin1").Open("/Test.aspx");
        const string text = "This string contains the unicode character Pi(\u03a0)";

        // Both Counter presses expect the value read before the page ran plus one.
        Assert.StartsWith("|" + ((int)stored + 1) + "|", browser.Post("Button1", "Counter").Html);
        Assert.StartsWith("|" + ((int)stored + 1) + "|", browser.Post("Button1", "Counter").Html);

        string encodings = browser.Post("Button2", "Encodings").Html;
        Assert.Contains("Western European (Windows)<br>", encodings);
        Assert.Contains("Original string: " + text, encodings);
        // Pi has no code in Windows-1252, so converting it gives a question mark.
        Assert.Contains("1252 converted string: This string contains the unicode character Pi(?)", encodings);

        string[] lines = browser.Post("Button3", "UTF-8").Html.Split(new[] { "<br>" }, System.StringSplitOptions.None);
        Assert.Equal(text, lines[0]);
        Assert.Equal(text, lines[2]);
    }

    [Fact]
    public void ExCallsInsertFillReadAndCatchAnError()
    {
        AppRequest.Start();
        Assert.True(ResourceData.ExecuteNonQueryEx("DELETE FROM user", null, Db));
        // The table name written as []user[] is expected to work like the plain name in the insert
        // below.
        Assert.True(ResourceData.ExecuteNonQueryEx("INSERT INTO []user[] (username, password) VALUES (@u, @p)", Params("@u", "ann", "@p", "pw1"), Db));
        Assert.True(ResourceData.ExecuteNonQueryEx("INSERT INTO user (username, password) VALUES (@u, @p)", Params("@u", "ben", "@p", "pw2"), Db));

        DataSet data = new DataSet();
        Assert.True(ResourceData.DataSetEx(data, "user", "SELECT * FROM user WHERE username = @u", Params("@u", "ben"), Db));
        Assert.Equal("pw2", data.Tables["user"].Rows[0]["password"]);
        Assert.Equal(1, data.Tables["user"].Rows.Count);

        object count = null;
        Assert.True(ResourceData.ExecuteScalarEx("SELECT COUNT(*) FROM user WHERE password LIKE @p", Params("@p", "pw%"), ref count, Db));
        // MySQL returns COUNT(*) as a 64-bit integer, hence 2L.
        Assert.Equal(2L, count);

        // A failing statement returns false, and Exception is expected to hold the error text,
        // which names the table.
        Assert.False(ResourceData.ExecuteNonQueryEx("INSERT INTO nosuch VALUES (1)", null, Db));
        Assert.Contains("nosuch", ResourceData.Exception);
    }

    [Fact]
    public void OpenConnRunsQueriesOnOneConnectionUntilCloseConn()
    {
        LoadFieldsOf(Db);
        ResourceData.ExecuteNonQueryEx("DELETE FROM user WHERE username = 'session'", null, Db);
        LoadFieldsOf(Db);

        Assert.True(ResourceData.OpenConn());
        // A temporary table exists only on the connection that created it. The insert into user
        // can count its two rows only if all three ExecuteQuery calls share the connection opened
        // by OpenConn.
        Assert.True(ResourceData.ExecuteQuery("CREATE TEMPORARY TABLE mark (n INT)", null));
        Assert.True(ResourceData.ExecuteQuery("INSERT INTO mark VALUES (@n), (@n)", Params("@n", 1)));
        Assert.True(ResourceData.ExecuteQuery("INSERT INTO user (username, password) SELECT @u, COUNT(*) FROM mark", Params("@u", "session")));
        Assert.True(ResourceData.CloseConn());

        object marks = null;
        ResourceData.ExecuteScalarEx("SELECT password FROM user WHERE username = 'session'", null, ref marks, Db);
        // The password column receives the count, which is read back as the string "2".
        Assert.Equal("2", marks);
    }

    [Fact]
    public void AnotherThreadsCloseConnLeavesThisThreadsConnectionOpen()
    {
        LoadFieldsOf(Db);
        Assert.True(ResourceData.OpenConn());
        // The other thread opens and closes a connection of its own. This thread's ExecuteQuery
        // and CloseConn must still succeed afterwards, so an open connection is expected to be
        // kept per thread.
        System.Threading.Thread other = new System.Threading.Thread(() =>
        {
            LoadFieldsOf(Db);
            ResourceData.OpenConn();
            ResourceData.CloseConn();
        });
        other.Start();
        other.Join();

        Assert.True(ResourceData.ExecuteQuery("DO 1", null));
        Assert.True(ResourceData.CloseConn());
    }

    [Fact]
    public void UpdateChangesChangesTheSignedInUsersPasswordAndAUserName()
    {
        LoadFieldsOf(Db);
        ResourceData.ExecuteNonQueryEx("DELETE FROM user", null, Db);
        ResourceData.ExecuteNonQueryEx("INSERT INTO user VALUES ('ann', 'pw1'), ('ben', 'pw1')", null, Db);
        LoadFieldsOf(Db);
        // UpdateChanges is expected to change only this user's password, even though the other
        // user has the same old one. It then renames the other user through the u.userName column.
        Authentication.UserName = "ann";

        Assert.True(ResourceData.UpdateChanges("password", "pw1", "pw9"));
        Assert.True(ResourceData.UpdateChanges("u.userName", "ben", "bob"));

        DataSet data = new DataSet();
        ResourceData.DataSetEx(data, "user", "SELECT * FROM user ORDER BY username", null, Db);
        // Rows are ordered by username, so the signed-in user comes first with the new password,
        // then the renamed user with the old one.
        Assert.Equal(new object[] { "ann", "pw9", "bob", "pw1" }, new[] { data.Tables["user"].Rows[0].ItemArray, data.Tables["user"].Rows[1].ItemArray }.SelectMany(r => r));
    }

    [Fact]
    public void NoActivationRecordIsFoundForASerial()
    {
        LoadFieldsOf(Db);
        // Exception is cleared first, so the later check shows that the lookup itself raised no
        // error.
        ResourceData.Exception = string.Empty;

        Assert.False(new SerialNumbers().AnyActivationRecord("SN0001", string.Empty, string.Empty));
        Assert.Equal(string.Empty, ResourceData.Exception);
    }
}
