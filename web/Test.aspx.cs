/*
 * Test handlers for a MySQL lookup and for text-encoding conversions, each writing its results
 * straight to the response. Button1 reads one row and increments a counter in memory. Button2
 * shows how a string with a non-ASCII character survives conversion to ASCII, UTF-8 and code page
 * 1252. Button3 round-trips the same string through utf8Encode and utf8Decode.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using System.Linq;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

public partial class Test : System.Web.UI.Page 
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        MySqlConnection conn = null;
        MySqlDataAdapter sda = null;
        DataSet ds = null;
        DataRow dtr = null;
        string connectionString = string.Empty;
        string queryStr = string.Empty;

        connectionString = string.Format("server=localhost;user id=piduser; password=YOUR_PASSWORD; database=piddb; pooling=false");

        try
        {
            conn = new MySqlConnection(connectionString);
            conn.Open();

            // A single row is selected by a fixed serial number. If none matches, Rows[0] throws
            // an exception that the MySqlException catch does not handle.
            queryStr = "SELECT * FROM pidtbl WHERE sn='3454597';";

            sda = new MySqlDataAdapter(queryStr, conn);
            ds = new DataSet();
            sda.Fill(ds, "pidtbl");

            dtr = ds.Tables["pidtbl"].Rows[0];

            // An empty netcnt counts as 0, so the shown value is 1. A stored 4 shows as 5. The
            // change exists only in the DataSet.
            dtr["netcnt"] = (!dtr["netcnt"].ToString().Equals(string.Empty) ? Convert.ToInt32(dtr["netcnt"].ToString()) : 0) + 1;

            Response.Write("|" + dtr["netcnt"].ToString() + "|");
        }
        catch (MySql.Data.MySqlClient.MySqlException ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            if (conn != null)
            {
                conn.Close();
            }
        }

    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        // Reports the server's default code page before the conversions below.
        Response.Write( Encoding.Default.EncodingName.ToString() + "<br>");

        Response.Write(Encoding.Default.CodePage.ToString() + "<br>");

        Encoding myEnc = Encoding.GetEncoding(1252);
        Response.Write(myEnc.EncodingName + "<br>");

        // This is our UNICODE string...
        string sOriginalString = "This string contains the unicode character Pi(\u03a0)";

        // Create two different encodings.
        Encoding ascii = Encoding.ASCII;
        Encoding unicode = Encoding.Unicode;

        // Convert the string into a byte[].
        byte[] unicodeBytes = unicode.GetBytes(sOriginalString);

        // Perform the conversion from one encoding to the other.
        byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);

        // convert to string
        char[] asciiChars = new char[ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];
        // ASCII has no Pi character, so the conversion replaces it with a question mark.
        ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);
        string sAsciiString = new string(asciiChars);


        Encoding UTF8 = Encoding.UTF8;

        // UTF-8 can represent Pi, so this conversion keeps the string intact.
        byte[] UTF8Bytes = Encoding.Convert(unicode, UTF8, unicodeBytes);

        // convert to string
        char[] UTF8Chars = new char[UTF8.GetCharCount(UTF8Bytes, 0, UTF8Bytes.Length)];
        UTF8.GetChars(UTF8Bytes, 0, UTF8Bytes.Length, UTF8Chars, 0);
        string sUTF8String = new string(UTF8Chars);

        // Code page 1252 lacks Pi as well, so the encoding's fallback decides what replaces it.
        byte[] CPBytes = Encoding.Convert(unicode, myEnc, unicodeBytes);

        // convert to string
        char[] CPChars = new char[myEnc.GetCharCount(CPBytes, 0, CPBytes.Length)];
        myEnc.GetChars(CPBytes, 0, CPBytes.Length, CPChars, 0);
        string sCPString = new string(CPChars);


        Response.Write(ascii.EncodingName + "<br>");
        Response.Write(unicode.EncodingName + "<br>");
        Response.Write(UTF8.EncodingName + "<br>");
        
        // These three writes carry no line break, so their outputs run together.
        Response.Write("Original string: " + sOriginalString);
        Response.Write("Ascii converted string: " + sAsciiString);
        Response.Write("UTF-8 converted string: " + sUTF8String);

        Response.Write("1252 converted string: " + sCPString);

    }
    /// <summary>
    /// Reinterprets UTF-8 bytes as default-code-page characters. For example, Pi becomes the two
    /// bytes CE A0, shown as two separate characters.
    /// </summary>
    public static string utf8Encode(string ws)
    {
        System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
        byte[] encodedBytes = utf8.GetBytes(ws);
        return System.Text.Encoding.Default.GetString(encodedBytes);
    }

    /// <summary>
    /// Reverses utf8Encode. It recovers the original only when the default code page maps each of
    /// those bytes to a character and back unchanged.
    /// </summary>
    public static string utf8Decode(string s)
    {
        System.Text.Encoding ansi = System.Text.Encoding.Default;
        byte[] encodedBytes = ansi.GetBytes(s);
        return System.Text.Encoding.UTF8.GetString(encodedBytes) ;

    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        string sOriginalString = "This string contains the unicode character Pi(\u03a0)";
        Response.Write(sOriginalString + "<br>");

        string enc = utf8Encode(sOriginalString);
        Response.Write(enc + "<br>");

        // Decoding the mangled text should show the original string again.
        string dec = utf8Decode(enc);
        Response.Write(dec +"<br>");
    }
}
