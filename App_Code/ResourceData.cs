/*
 * Keeps a small XML settings file beside the web application and runs SQL against MySQL or SQL
 * Server, resolving the connection details again on every call. Values in the file are scrambled
 * by ReverseString. The readers decode the first matching element, while Write reads everything
 * first and then rewrites the whole file. Each query method calls GetParam, which takes a one-shot
 * override left by the Ex wrappers or else the settings file, then opens, runs and closes a
 * connection of the named type. OpenConn, ExecuteQuery and CloseConn instead share one open
 * connection per thread.
 */
using System.Data.OleDb;
using System.Xml;
using System.Data;
using System.Configuration;
using System;
using System.Resources;
using System.Management;
using System.IO;
using System.Text;
using System.Web;
using MySql.Data;

using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using zkemkeeper;

public class ResourceData
{
    /// <summary>
    /// Holds the text of the latest MySqlException or SqlException caught by any method here. It is
    /// not per-thread, so concurrent requests overwrite each other's message, and a successful call
    /// does not clear it.
    /// </summary>
    public static string Exception = string.Empty;
    /// <summary>
    /// These connection, command and connection-setting fields belong to the calling thread, so
    /// requests running at the same time never use or close each other's. On a thread that has
    /// not set them they start out null.
    /// </summary>
    [ThreadStatic] private static MySqlConnection mConn = null;
    [ThreadStatic] private static MySqlDataAdapter mDataAdapter = null;
    [ThreadStatic] private static MySqlCommand mCommand = null;
    [ThreadStatic] private static SqlConnection sConn = null;
    [ThreadStatic] private static SqlDataAdapter sDataAdapter = null;
    [ThreadStatic] private static SqlCommand sCommand = null;
    [ThreadStatic] private static string conString = string.Empty;
    /// <summary>
    /// Unlike the fields around it, this path is not per-thread. It is computed once, when the
    /// class is first used, from the current request's application root. That first use must
    /// therefore happen while an HTTP request is being handled, or HttpContext.Current is null and
    /// the type fails to initialise.
    /// </summary>
    private static string myFile = HttpContext.Current.Request.PhysicalApplicationPath + ("\\calriria.xml");
    [ThreadStatic] private static string connect = string.Empty;
    [ThreadStatic] private static string server = string.Empty;
    [ThreadStatic] private static string database = string.Empty;
    [ThreadStatic] private static string uid = string.Empty;
    [ThreadStatic] private static string pass = string.Empty;
    /// <summary>
    /// Selects the provider. Only "mysql" and "mssql" are acted on, and any other value, null
    /// included, makes every query method return false.
    /// </summary>
    [ThreadStatic] private static string type = string.Empty;

    /// <summary>
    /// Loads connection fields into this thread's fields. A pending override in connect wins and is
    /// cleared after one use, so the next call falls back to the settings file. Returns false only
    /// when neither source exists.
    /// </summary>
    private static bool GetParam()
    {
        string[] str, strValue;
        int i;


        // The override is a pipe-separated string whose first field is ignored, and fields one to
        // five are type, server, database, user and password. For example
        // "x|mysql|host1|shop|app|p1" gives type mysql and server host1. A string with fewer than
        // six fields throws IndexOutOfRangeException.
        if (!string.IsNullOrEmpty(ResourceData.connect))
        {
            str = ResourceData.connect.Split('|');
            type = str[1];
            server = str[2];
            database = str[3];
            uid = str[4];
            pass = str[5];
            ResourceData.connect = string.Empty;
            return true;
        }
        else
        {
            // Without an override, the raw file text is split on '|' and each piece is tested by
            // substring. A field whose marker is not found keeps what this thread last loaded, and
            // the method still returns true as long as the file exists.
            if (File.Exists(myFile))
            {
                strValue = File.ReadAllText(myFile).Split('|');
                for (i = 0; i <= strValue.Length - 1; i++)
                {
                    if (strValue[i].Contains("calriria"))
                    {
                        // Substring(9) drops the eight-character marker plus one separator
                        // character, so "calriria=mysql" gives mysql.
                        type = strValue[i].Substring(9);
                    }
                    else if (strValue[i].Contains("server="))
                    {
                        // Substring(7) drops the seven characters of "server=", so "server=host1"
                        // gives host1. The piece must start with its marker for this to hold.
                        server = strValue[i].Substring(7);
                    }
                    else if (strValue[i].Contains("vermazenrovio"))
                    {
                        database = strValue[i].Substring(8);
                    }
                    else if (strValue[i].Contains("zenrovioverma"))
                    {
                        uid = strValue[i].Substring(7);
                    }
                    else if (strValue[i].Contains("calriria"))
                    {
                        pass = strValue[i].Substring(9);
                    }
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the decoded value of the first element whose name contains startstring. It returns
    /// an empty string when the file, the element or its value is missing. Because the test is
    /// Contains, a partial name also matches.
    /// </summary>
    public static string ReadSignature(string startstring)
    {
        string Data = string.Empty;
        if (File.Exists(myFile))
        {
            var cFile = XmlReader.Create(myFile);
            while (cFile.Read())
            {
                if (cFile.NodeType.Equals(XmlNodeType.Element))
                {
                    if (cFile.Name.Contains(startstring))
                    {
                        // WriteEntry stores each value in an attribute named like its element. If
                        // no such attribute exists, the reader stays on the element, whose Value
                        // is empty, and the loop stops with nothing read.
                        cFile.MoveToAttribute(cFile.Name);
                        if (cFile.Value.Equals(string.Empty))
                        {
                            break;
                        }
                        Data = ReverseString(cFile.Value, "calriria");
                        break;
                    }
                }
            }

            cFile.Close();
        }
        return Data;
    }

    /// <summary>
    /// A signature containing a backtick is stored under zenrovio instead of calriria, as Write
    /// decides.
    /// </summary>
    public static bool WriteSignature(string signature)
    {
        return Write(signature, string.Empty, string.Empty, string.Empty);
    }
    /// <summary>
    /// Yields "1" when the file is absent, when no element name contains "timeout", or when that
    /// element's value is empty. Otherwise it yields the decoded stored value.
    /// </summary>
    public static string ReadTimeout()
    {
        string Data = "1";
        if (File.Exists(myFile))
        {
            var cFile = XmlReader.Create(myFile);
            while (cFile.Read())
            {
                if (cFile.NodeType.Equals(XmlNodeType.Element))
                {
                    if (cFile.Name.Contains("timeout"))
                    {
                        cFile.MoveToAttribute(cFile.Name);
                        if (cFile.Value.Equals(string.Empty))
                        {
                            break;
                        }
                        Data = ReverseString(cFile.Value, "calriria");
                        break;
                    }
                }
            }

            cFile.Close();
        }
        return Data;
    }
    public static bool WriteTimeout(string timeout)
    {
        return Write(string.Empty, timeout, string.Empty, string.Empty);
    }
    /// <summary>
    /// Collects stored entries as name–value pairs in adjacent slots, with the element name first
    /// and its decoded value right after it. There is room for 50 pairs. Unused slots stay null,
    /// and Write relies on that to find the end.
    /// </summary>
    public static string[] ReadDataString(string name)
    {
        string[] Data = new string[100];
        int n = 0;
        if (File.Exists(myFile))
        {
            var cFile = XmlReader.Create(myFile);
            while (cFile.Read())
            {
                if (cFile.NodeType.Equals(XmlNodeType.Element))
                {
                    // With an empty name every element is considered, and the Contains("file")
                    // test then keeps only the entries, passing over the root and the other
                    // settings.
                    if (name.Equals(string.Empty) || name.Equals(cFile.Name))
                    {
                        if (cFile.Name.Contains("file"))
                        {
                            Data[n] = cFile.Name;
                            cFile.MoveToAttribute(cFile.Name);
                            if (!cFile.Value.Equals(string.Empty))
                            {
                                // An empty value leaves n unchanged, so the next match overwrites
                                // this name. For a first entry file1, Data[0] is "file1", Data[1]
                                // holds its value and n becomes 2.
                                n++;
                                Data[n++] = ReverseString(cFile.Value, "calriria");
                            }
                        }
                    }
                }
            }
            cFile.Close();
        }
        return Data;
    }
    /// <summary>
    /// Appends datastring as a new entry after the existing ones. Its part before the first '|' is
    /// the key that DeleteDataString matches.
    /// </summary>
    public static bool WriteDataString(string datastring)
    {
        return Write(string.Empty, string.Empty, datastring, string.Empty);
    }
    /// <summary>
    /// Drops every entry whose decoded value, up to its first '|', equals name, and renumbers the
    /// rest. An empty name deletes nothing and just rewrites the file.
    /// </summary>
    public static bool DeleteDataString(string name)
    {
        return Write(string.Empty, string.Empty, string.Empty, name);
    }
    /// <summary>
    /// Rewrites the whole settings file as a "settings" element holding one element per value, each
    /// with the value in an attribute of its own name, as the readers look for it. The root's name
    /// holds none of the names the readers match, so it is never read as an entry. Values left
    /// empty are filled from the current file, so each public writer changes only its own field
    /// and keeps the rest.
    /// </summary>
    private static bool Write(string signature, string timeout, string datastring, string discardfile)
    {
        string name = string.Empty;
        // A value containing a backtick is taken as the zenrovio value instead, so the calriria
        // value is then kept from the file.
        if (signature.Contains("`"))
        {
            name = signature;
            signature = string.Empty;
        }
        if (signature.Equals(string.Empty))
        {
            if (name.Equals(string.Empty))
            {
                // When no zenrovio value was given, the stored one is carried over. If none is
                // stored, the element is omitted below.
                name = ReadSignature("zenrovio");
            }
        }
        if (signature.Equals(string.Empty))
        {
            signature = ReadSignature("calriria");
        }
        // The readers return decoded text, so kept values and new values are encoded here alike
        // before writing. An empty value stays empty.
        signature = ReverseString(signature, "calriria");
        if (timeout.Equals(string.Empty))
        {
            timeout = ReadTimeout();
        }
        timeout = ReverseString(timeout, "calriria");
        if (!datastring.Equals(string.Empty))
        {
            datastring = ReverseString(datastring, "calriria");
        }
        // Everything is read before the writer is created, because opening XmlTextWriter on myFile
        // empties the file. Reading afterwards would lose every kept value.
        string[] strData = ReadDataString(string.Empty);
        var writer = new XmlTextWriter(myFile, null);
        writer.Formatting = Formatting.Indented;
        writer.WriteStartDocument();
        writer.WriteStartElement("settings");
        WriteEntry(writer, "calriria", signature);
        if (!name.Equals(string.Empty))
        {
            name = ReverseString(name, "calriria");
            WriteEntry(writer, "zenrovio", name);
        }
        WriteEntry(writer, "timeout", timeout);
        int t = 0;
        if (!(strData[0] == null))
        {
            // The i++ inside the loop steps onto the value, and the loop's own increment then
            // moves past it to the next name. The first null slot ends the scan.
            for (int i = 0; i <= strData.Length - 1 && !(strData[i] == null); i++)
            {
                if (strData[i].Contains("file"))
                {
                    i++;
                    string[] fields = strData[i].Split('|');
                    if (!discardfile.Equals(string.Empty))
                    {

                        // The key compared is the part of the decoded value before its first '|'.
                        if (discardfile.Equals(fields[0]))
                        {
                            continue;
                        }
                    }
                    // Kept entries are renumbered from file1. Deleting file2 of three, for
                    // example, turns the old file3 into file2.
                    t++;
                    WriteEntry(writer, "file" + Convert.ToString(t), ReverseString(strData[i], "calriria"));
                }
            }
        }
        if (!datastring.Equals(string.Empty))
        {
            // A new entry is always appended last, one past the highest kept number.
            t++;
            WriteEntry(writer, "file" + Convert.ToString(t), datastring);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Close();
        // Returns true on every path that does not throw. An I/O error from the writer propagates
        // to the caller.
        return true;
    }
    private static void WriteEntry(XmlTextWriter writer, string name, string value)
    {
        writer.WriteStartElement(name);
        writer.WriteAttributeString(name, value);
        writer.WriteEndElement();
    }


    /// <summary>
    /// Searches the executable's configuration in order and returns the first connection string
    /// with this name. For an empty name, it returns the first one whose provider name is empty. No
    /// match gives an empty string.
    /// </summary>
    public static string GetDataSource(string name)
    {
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        ConnectionStringSettings connection = null;
        for (int i = 0; i <= config.ConnectionStrings.ConnectionStrings.Count - 1; i++)
        {

            connection = config.ConnectionStrings.ConnectionStrings[i];
            if (connection.Name == name || (name == string.Empty && connection.ProviderName == string.Empty))
            {
                return connection.ConnectionString;
            }
        }
        return string.Empty;
    }
    public static void AddDataSource(string name, string connectionString)
    {
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        // Removing first lets the add replace an entry of the same name. For a new name, there is
        // nothing to remove.
        config.ConnectionStrings.ConnectionStrings.Remove(name);
        var connection = new ConnectionStringSettings(name, connectionString);
        config.ConnectionStrings.ConnectionStrings.Add(connection);
        config.Save();
    }
    public static void DelDataSource(string name)
    {
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        config.ConnectionStrings.ConnectionStrings.Remove(name);
        // A removal alone does not mark the section modified under Mono, so the save is forced.
        config.Save(ConfigurationSaveMode.Modified, true);
    }
    /// <summary>
    /// Builds a condition fragment from the signed-in user's Authorisation scope, skipping any
    /// level that is empty. tbl, compared without regard to case, picks the level: "user" gives
    /// branch, "department" and "section" give their own, and an empty tbl gives every non-empty
    /// level. For example, table "u", tbl "user" and branch 3 give " u.branch=3 ".
    /// </summary>
    public static string FilterUser(string table, string tbl)
    {
        if (!table.Equals(string.Empty))
        {
            table = table + ".";
        }
        string strfilter = string.Empty;
        if (!Authorisation.Branch.Equals(string.Empty))
        {
            if ((tbl.Equals(string.Empty)) || tbl.ToLower().Equals("user"))
            {
                strfilter = strfilter + " " + table + "branch=" + Authorisation.Branch + " ";
            }
        }
        if (!Authorisation.Department.Equals(string.Empty))
        {
            if ((tbl.Equals(string.Empty)) || tbl.ToLower().Equals("department"))
            {
                strfilter = strfilter + " " + table + "department=" + Authorisation.Department + " ";
            }
        }
        if (!Authorisation.Section.Equals(string.Empty))
        {
            if ((tbl.Equals(string.Empty)) || tbl.ToLower().Equals("section"))
            {
                strfilter = strfilter + " " + table + "section=" + Authorisation.Section + " ";
            }
        }
        return strfilter;
    }

    public static bool DataSetEx(DataSet ds, string table, string query, object[,] param, string datastring)
    {
        // Leaves the pipe-separated connection string for the next GetParam on this thread, which
        // DataSet runs at once. An empty datastring falls back to the settings file.
        ResourceData.connect = datastring;
        return DataSet(ds, table, query, param);
    }
    public static bool ExecuteNonQueryEx(string query, object[,] param, string datastring)
    {
        // Same one-shot override as DataSetEx, used up by ExecuteNonQuery.
        ResourceData.connect = datastring;
        return ExecuteNonQuery(query, param);
    }
    public static bool ExecuteScalarEx(string query, object[,] param, ref object obj, string datastring)
    {
        // Same one-shot override as DataSetEx, used up by ExecuteScalar.
        ResourceData.connect = datastring;
        return ExecuteScalar(query, param, ref obj);
    }
    /// <summary>
    /// Fills ds under the name table on a fresh connection. It returns false when no settings
    /// exist, when the type is neither mysql nor mssql, or when the provider throws its own
    /// exception type.
    /// </summary>
    public static bool DataSet(DataSet ds, string table, string query, object[,] param)
    {
        if (GetParam() == false)
            return false;

        if (type == "mysql")
        {
            // pooling=false means each call opens and closes its own MySQL session rather than
            // taking one from a pool.
            conString = "server=" + server + ";user id=" + uid + ";password=" + pass + ";database=" + database + ";pooling=false";
            try
            {

                mConn = new MySqlConnection(conString);
                mConn.Open();
                // For MySQL, "[]" in the query and in parameter names becomes a backtick, so
                // callers write [] where MySQL quoting is needed. The SQL Server branch passes the
                // text unchanged.
                mDataAdapter = new MySqlDataAdapter(query.Replace("[]", "`"), mConn);
                // param is an n-by-2 array of name and value rows. Length counts every cell, so
                // Length / 2 is the row count: object[3,2] gives 6 / 2 = 3 rows. Rows with a null
                // name are skipped, and a null param adds none.
                for (int i = 0; param != null && i < param.Length / 2; i++)
                {
                    if (param[i, 0] != null)
                        mDataAdapter.SelectCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]).Replace("[]", "`"), param[i, 1]);
                }

                // Fill adds rows to the table of this name in ds, creating the table if it is
                // absent.
                mDataAdapter.Fill(ds, table);

                return true;
            }
            catch (MySqlException ex)
            {
                Exception = ex.ToString();
            }
            finally
            {
                // Only MySqlException is caught, so other exceptions propagate, but the
                // connection is closed on every path.
                if (mConn != null)
                    mConn.Close();
            }
        }
        else if (type == "mssql")
        {
            conString = "Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + uid + ";Password=" + pass;
            try
            {
                sConn = new SqlConnection(conString);
                sConn.Open();
                sDataAdapter = new SqlDataAdapter(query, sConn);
                for (int i = 0; param != null && i < param.Length / 2; i++)
                {
                    if (param[i, 0] != null)
                        sDataAdapter.SelectCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]), param[i, 1]);
                }

                sDataAdapter.Fill(ds, table);

                return true;
            }
            catch (SqlException ex)
            {
                Exception = ex.ToString();
            }
            finally
            {
                if (sConn != null)
                    sConn.Close();
            }
        }
        return false;
    }
    /// <summary>
    /// Runs a statement on a fresh connection and discards the affected-row count. True means the
    /// statement ran, not that any row changed.
    /// </summary>
    public static bool ExecuteNonQuery(string query, object[,] param)
    {
        if (GetParam() == false)
            return false;

        if (type == "mysql")
        {
            conString = "server=" + server + ";user id=" + uid + ";password=" + pass + ";database=" + database + ";pooling=false";
            try
            {
                mConn = new MySqlConnection(conString);
                mConn.Open();
                mCommand = new MySqlCommand(query.Replace("[]", "`"), mConn);
                mCommand.CommandType = CommandType.Text;
                for (int i = 0; param != null && i < param.Length / 2; i++)
                {
                    if (param[i, 0] != null)
                        mCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]).Replace("[]", "`"), param[i, 1]);
                }
                mCommand.ExecuteNonQuery();

                return true;
            }
            catch (MySqlException ex)
            {
                Exception = ex.ToString();
            }
            finally
            {
                if (mConn != null)
                    mConn.Close();
            }
        }
        else if (type == "mssql")
        {
            conString = "Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + uid + ";Password=" + pass;
            try
            {
                sConn = new SqlConnection(conString);
                sConn.Open();
                sCommand = new SqlCommand(query, sConn);
                sCommand.CommandType = CommandType.Text;
                for (int i = 0; param != null && i < param.Length / 2; i++)
                {
                    if (param[i, 0] != null)
                        sCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]), param[i, 1]);
                }
                sCommand.ExecuteNonQuery();

                return true;
            }
            catch (SqlException ex)
            {
                Exception = ex.ToString();
            }
            finally
            {
                if (sConn != null)
                    sConn.Close();
            }
        }
        return false;
    }
    /// <summary>
    /// On success obj gets the first column of the first row, or null when there are no rows. On
    /// failure obj is left as it was passed in.
    /// </summary>
    public static bool ExecuteScalar(string query, object[,] param, ref object obj)
    {
        if (GetParam() == false)
            return false;

        if (type == "mysql")
        {
            conString = "server=" + server + ";user id=" + uid + ";password=" + pass + ";database=" + database + ";pooling=false";
            try
            {
                mConn = new MySqlConnection(conString);
                mConn.Open();
                mCommand = new MySqlCommand(query.Replace("[]", "`"), mConn);
                mCommand.CommandType = CommandType.Text;
                for (int i = 0; param != null && i < param.Length / 2; i++)
                {
                    if (param[i, 0] != null)
                        mCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]).Replace("[]", "`"), param[i, 1]);
                }
                obj = mCommand.ExecuteScalar();

                return true;
            }
            catch (MySqlException ex)
            {
                Exception = ex.ToString();
            }
            finally
            {
                if (mConn != null)
                    mConn.Close();
            }
        }
        else if (type == "mssql")
        {
            conString = "Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + uid + ";Password=" + pass;
            try
            {
                sConn = new SqlConnection(conString);
                sConn.Open();
                sCommand = new SqlCommand(query, sConn);
                sCommand.CommandType = CommandType.Text;
                for (int i = 0; param != null && i < param.Length / 2; i++)
                {
                    if (param[i, 0] != null)
                        sCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]), param[i, 1]);
                }
                obj = sCommand.ExecuteScalar();

                return true;
            }
            catch (SqlException ex)
            {
                Exception = ex.ToString();
            }
            finally
            {
                if (sConn != null)
                    sConn.Close();
            }
        }
        return false;
    }
    /// <summary>
    /// Opens this thread's connection for later ExecuteQuery calls, which reuse it until CloseConn.
    /// </summary>
    public static bool OpenConn()
    {
        // ExecuteQuery and CloseConn run GetParam again, so an override given here does not carry
        // over to them. They read the type from the settings file.
        if (GetParam() == false)
            return false;

        if (type == "mysql")
        {
            conString = "server=" + server + ";user id=" + uid + ";password=" + pass + ";database=" + database + ";pooling=false";
            try
            {
                // No finally closes this connection. It stays open in this thread's field until
                // CloseConn, and only calls on this thread can see it.
                mConn = new MySqlConnection(conString);
                mConn.Open();
                return true;
            }
            catch (MySqlException ex)
            {
                Exception = ex.ToString();
            }
        }
        else if (type == "mssql")
        {
            conString = "Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + uid + ";Password=" + pass;
            try
            {
                sConn = new SqlConnection(conString);
                sConn.Open();
                return true;
            }
            catch (SqlException ex)
            {
                Exception = ex.ToString();
            }
        }
        return false;
    }
    /// <summary>
    /// Closes the connection field that matches the current type. It returns true even when that
    /// field is null, and false only when settings are missing or the type is unknown.
    /// </summary>
    public static bool CloseConn()
    {
        if (GetParam() == false)
            return false;

        if (type == "mysql")
        {
            try
            {
                if (mConn != null)
                    mConn.Close();
                return true;
            }
            catch (MySqlException ex)
            {
                Exception = ex.ToString();
            }
        }
        else if (type == "mssql")
        {
            try
            {
                if (sConn != null)
                    sConn.Close();
                return true;
            }
            catch (SqlException ex)
            {
                Exception = ex.ToString();
            }
        }
        return false;
    }
    /// <summary>
    /// Runs a statement on the connection OpenConn left in this thread's field and leaves that
    /// connection open. With no field set, it returns false without recording an error.
    /// </summary>
    public static bool ExecuteQuery(string query, object[,] param)
    {
        if (GetParam() == false)
            return false;

        if (type == "mysql")
        {
            try
            {
                // Calling DataSet, ExecuteNonQuery or ExecuteScalar between OpenConn and CloseConn
                // on this thread replaces this field with their own connection, which they close
                // before returning.
                if (mConn != null)
                {
                    mCommand = new MySqlCommand(query.Replace("[]", "`"), mConn);
                    mCommand.CommandType = CommandType.Text;
                    for (int i = 0; param != null && i < param.Length / 2; i++)
                    {
                        if (param[i, 0] != null)
                            mCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]).Replace("[]", "`"), param[i, 1]);
                    }
                    mCommand.ExecuteNonQuery();
                    return true;
                }
            }
            catch (MySqlException ex)
            {
                Exception = ex.ToString();
            }
        }
        else if (type == "mssql")
        {
            try
            {
                if (sConn != null)
                {
                    sCommand = new SqlCommand(query, sConn);
                    sCommand.CommandType = CommandType.Text;
                    for (int i = 0; param != null && i < param.Length / 2; i++)
                    {
                        if (param[i, 0] != null)
                            sCommand.Parameters.AddWithValue(Convert.ToString(param[i, 0]), param[i, 1]);
                    }
                    sCommand.ExecuteNonQuery();
                    return true;
                }
            }
            catch (SqlException ex)
            {
                Exception = ex.ToString();
            }
        }
        return false;
    }

    /// <summary>
    /// Only the listed column names are accepted, and any other returns false. For the first three,
    /// the given name is placed in the SQL as written, on the table aliased u. A password is
    /// changed for the signed-in user only.
    /// </summary>
    public static bool UpdateChanges(string column, string oldValue, string newValue)
    {
        string query = string.Empty;
        object[,] parameter = new object[3, 2];
        // Parameter names omit the prefix; the statements refer to them as @new, @old and @user.
        parameter[0, 0] = "new";
        parameter[0, 1] = newValue;
        parameter[1, 0] = "old";
        parameter[1, 1] = oldValue;
        parameter[2, 0] = "user";
        parameter[2, 1] = Authentication.UserName;
        if (column == "u.userName" || column == "user" || column == "username")
        {
            // For example, column "username" yields "update user u set username = @new where
            // username = @old".
            query = "update user u set " + column + " = @new where " + column + " = @old";
        }
        else if (column == "UserName")
        {
            query = "update user set `username` = @new where `username` = @old";
        }
        else if (column == "password")
        {
            query = "update user set `password` = @new where `password` = @old and `username` = @user";
        }
        else
        {
            return false;
        }
        // The result is ExecuteNonQuery's, which ignores the affected-row count, so an old value
        // that matches no row still returns true.
        return ExecuteNonQuery(query, parameter);
    }
    /// <summary>
    /// Both encodes values for the settings file and decodes them, and the output always has the
    /// same length as the input.
    /// </summary>
    internal static string ReverseString(string text, string key)
    {
        if (text.Length == 0) return text;
        // A key longer than the text is cut to the text's length.
        if (key.Length > text.Length) key = key.Substring(0, text.Length);
        // A shorter key is repeated until it covers the text. The key never depends on the text,
        // so a second call with the same key gives the text back.
        while (text.Length > key.Length) key = key + key;
        // With an 8-character key and a 20-character text, the key grows 8, 16, 32, so position i
        // uses key character i mod 8.
        char[] chars = text.ToCharArray();
        byte[] keyBytes = Encoding.ASCII.GetBytes(key);
        for (int index = 0; index < text.Length; ++index)
            chars[index] = (char)(chars[index] ^ keyBytes[index] + 96 ^ 105);
        return new string(chars);
    }
}
