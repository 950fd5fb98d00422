// Stand-in for the Visual FoxPro OLE DB provider (VFPOLEDB.1, a Windows database engine; Mono's
// System.Data.OleDb only throws NotImplementedException). These classes take the place of
// System.Data.OleDb's inside the web assembly, with only the members the pages call, and run the
// pages' SQL on one SQLite file, tables.sqlite, in the Data Source folder. Declared column types
// LOGICAL, DATE and NUMERIC come back as bool, DateTime and decimal; EMPTY, DATE(y,m,d), SPACE and
// STR are SQLite functions; '!' is NOT; the table named "group" is quoted; '?' markers take the
// parameters in order; and a numeric scalar comes back as decimal, as the VFP provider gives it.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbException : DbException
    {
        public OleDbException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public sealed class OleDbConnection : IDisposable
    {
        private readonly string file;
        internal SqliteConnection Sqlite;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(VfpEmpty));
            SqliteFunction.RegisterFunction(typeof(VfpDate));
            SqliteFunction.RegisterFunction(typeof(VfpSpace));
            SqliteFunction.RegisterFunction(typeof(VfpStr));
        }

        /// <summary>
        /// Data Source names a table file; the tables of its folder live in that folder's tables.sqlite.
        /// </summary>
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object source;
            builder.TryGetValue("Data Source", out source);
            string folder = Path.GetDirectoryName(Convert.ToString(source).Replace('\\', '/'));
            file = Path.Combine(string.IsNullOrEmpty(folder) ? "." : folder, "tables.sqlite");
        }

        public void Open()
        {
            if (!File.Exists(file))
            {
                throw new OleDbException("File '" + file + "' does not exist.", null);
            }
            Sqlite = new SqliteConnection("Data Source=" + file);
            Sqlite.Open();
        }

        public void Close()
        {
            if (Sqlite != null)
            {
                Sqlite.Close();
                Sqlite = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        /// <summary>
        /// Parameters are bound by position, as the '?' markers stand; the name is not used.
        /// </summary>
        public void AddWithValue(string name, object value)
        {
            Values.Add(value);
        }
    }

    public sealed class OleDbCommand
    {
        private readonly string text;
        private readonly OleDbConnection connection;

        public OleDbCommand(string text, OleDbConnection connection)
        {
            this.text = text;
            this.connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        public CommandType CommandType { get; set; }

        public OleDbParameterCollection Parameters { get; private set; }

        public object ExecuteScalar()
        {
            return Run(command =>
            {
                object value = command.ExecuteScalar();
                return value is long || value is double ? Convert.ToDecimal(value) : value;
            });
        }

        public int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs the command on the SQLite file; an SQLite error comes out as an OleDbException.
        /// </summary>
        internal T Run<T>(Func<SqliteCommand, T> action)
        {
            if (connection.Sqlite == null)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            using (SqliteCommand command = new SqliteCommand(Translate(text), connection.Sqlite))
            {
                for (int i = 0; i < Parameters.Values.Count; i++)
                {
                    command.Parameters.AddWithValue("@p" + (i + 1), Parameters.Values[i]);
                }
                try
                {
                    return action(command);
                }
                catch (SqliteException ex)
                {
                    throw new OleDbException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// VFP's '!' becomes NOT and each '?' a numbered parameter, outside quoted text; a table
        /// named "group" is quoted.
        /// </summary>
        private static string Translate(string sql)
        {
            StringBuilder result = new StringBuilder();
            bool quoted = false;
            int marker = 0;
            foreach (char c in sql)
            {
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                if (!quoted && c == '!')
                {
                    result.Append(" NOT ");
                }
                else if (!quoted && c == '?')
                {
                    result.Append("@p").Append(++marker);
                }
                else
                {
                    result.Append(c);
                }
            }
            return Regex.Replace(result.ToString(), @"\b(FROM|JOIN)\s+group\b", "$1 \"group\"", RegexOptions.IgnoreCase);
        }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbDataAdapter(string text, OleDbConnection connection)
        {
            SelectCommand = new OleDbCommand(text, connection);
        }

        public OleDbCommand SelectCommand { get; private set; }

        public int Fill(DataSet dataSet, string table)
        {
            return SelectCommand.Run(command => new SqliteDataAdapter(command).Fill(dataSet, table));
        }

        public int Fill(DataTable table)
        {
            return SelectCommand.Run(command => new SqliteDataAdapter(command).Fill(table));
        }
    }

    /// <summary>
    /// EMPTY(x): true for NULL, blank text, zero and false.
    /// </summary>
    [SqliteFunction(Name = "EMPTY", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class VfpEmpty : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            object value = args[0];
            bool empty = value == null || value is DBNull
                || (value is string && ((string)value).Trim().Length == 0)
                || ((value is long || value is double) && Convert.ToDouble(value) == 0);
            return empty ? 1L : 0L;
        }
    }

    /// <summary>
    /// DATE(y,m,d): the date in the yyyy-MM-dd form the tables store.
    /// </summary>
    [SqliteFunction(Name = "DATE", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal class VfpDate : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return new DateTime(Convert.ToInt32(args[0]), Convert.ToInt32(args[1]), Convert.ToInt32(args[2])).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }

    [SqliteFunction(Name = "SPACE", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class VfpSpace : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return new string(' ', Convert.ToInt32(args[0]));
        }
    }

    /// <summary>
    /// STR(n,w): n rounded to a whole number, right-aligned in w characters.
    /// </summary>
    [SqliteFunction(Name = "STR", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class VfpStr : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return Math.Round(Convert.ToDecimal(args[0] is DBNull ? 0 : args[0])).ToString(CultureInfo.InvariantCulture).PadLeft(Convert.ToInt32(args[1]));
        }
    }
}
