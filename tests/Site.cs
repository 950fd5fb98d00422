using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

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

    /// <summary>
    /// How many open handles the processes of this machine hold on the data folder's tables file.
    /// </summary>
    public static int OpenTables()
    {
        string file = Path.GetFullPath(Path.Combine(Browser.Data, "tables.sqlite"));
        int count = 0;
        foreach (string process in Directory.GetDirectories("/proc"))
        {
            try
            {
                foreach (string fd in Directory.GetFiles(process + "/fd"))
                    if (Mono.Unix.UnixPath.TryReadLink(fd) == file) count++;
            }
            catch (System.Exception)
            {
            }
        }
        return count;
    }

    /// <summary>
    /// The first column of each row the query gives on the data folder's tables; dates as yyyy-MM-dd.
    /// </summary>
    public static List<string> Query(string sql)
    {
        List<string> values = new List<string>();
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Browser.Data, "tables.sqlite")))
        {
            connection.Open();
            using (SqliteDataReader reader = new SqliteCommand(sql, connection).ExecuteReader())
            {
                while (reader.Read())
                {
                    object value = reader.GetValue(0);
                    values.Add(value is System.DateTime ? ((System.DateTime)value).ToString("yyyy-MM-dd") : System.Convert.ToString(value));
                }
            }
        }
        return values;
    }
}
