/*
 * Signs a badge holder in against a database reached over OLE DB, either with a password or with a
 * value in hidUserFP that is matched against stored Fp columns, as an ordinary user, an admin or a
 * department. Page_Load finds the provider and path prefix in the lines from
 * ResourceData.ReadDataString. If none is usable it redirects to the settings page; otherwise
 * Bind_Login fills the login-as list from dept_tbl. btnLogin_Click, which the first-time and scan
 * buttons also call, reads the lines again and checks the credentials against the badge and fptmp
 * tables. On success it adds an authentication cookie holding badge number, name and department
 * joined by '|', then redirects.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Runtime.InteropServices;

public partial class aspx_Login : System.Web.UI.Page
{
    # region "Api windows DLL"

    /// <summary>
    /// Read by ThaiEncoding1 to decide from the system locale ID whether the text goes through
    /// MByteToWChar.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern uint GetSystemDefaultLCID();

    /// <summary>
    /// Used by MByteToWChar, once to size the output and once to fill it.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern int MultiByteToWideChar(int CodePage, int dwFlags, string lpMultiByteStr, int cchMultiByte,
        [MarshalAs(UnmanagedType.LPWStr)] string lpWideCharStr, int cchWideChar);

    #endregion "Api windows DLL"

    #region "Event"

    protected void Page_Load(object sender, EventArgs e)
    {
        // The literal keeps its text across postbacks, so it is cleared on every request;
        // btnLogin_Click later relies on it being empty unless a database error happened in this
        // request.
        ltrException.Text = string.Empty;
        if (!IsPostBack)
        {
            #region "Connection Ms.Access"

            string theDataProvider = string.Empty;
            string theDataServer = string.Empty;

            // Each returned line is either a section marker or a '|'-separated entry whose fields
            // are kind, provider and path prefix; unused slots at the end of the array are null,
            // which ends the loop.
            string[] lines = ResourceData.ReadDataString(string.Empty);

            if (lines[0] != null)
            {
                for (int i = 0; i < lines.Length && lines[i] != null; i++)
                {
                    // A line that does not start with "connectionStrings" makes the loop read and
                    // split the line after it, and the pre-increment also skips that line on the
                    // next pass.
                    if (!lines[i].StartsWith("connectionStrings"))
                    {
                        string[] arrConnection = lines[++i].Split(new Char[] { '|' });
                        if (arrConnection[0].Equals(@"VFP"))
                        {
                            // The VFP entry counts only if one of the three executables exists
                            // under its path prefix; otherwise both values stay empty and the page
                            // redirects to the settings page.
                            if (System.IO.File.Exists(arrConnection[2] + "ft.exe")
                                || System.IO.File.Exists(arrConnection[2] + "dt.exe")
                                || System.IO.File.Exists(arrConnection[2] + "ip.exe"))
                            {
                                theDataProvider = arrConnection[1];
                                theDataServer = arrConnection[2];
                            }
                            // Stops at the first VFP entry, accepted or not, so later VFP entries
                            // are never looked at here.
                            break;
                        }
                    }
                }
            }

            // Response.Redirect with only a URL ends the response, so Bind_Login and the styling
            // below run only when a data server was found.
            if (theDataServer.Equals(string.Empty)) Response.Redirect("~\\aspx\\Setting.aspx");
            else txtUserID.Focus();

            #endregion "Connection Ms.Access"

            Bind_Login(theDataProvider, theDataServer);
            
            // Both buttons are rendered but start hidden through CSS; their clicks still post back
            // to btnFirstTime_Click and btnScan_Click.
            btnFirstTime.Style["Visibility"] = btnScan.Style["Visibility"] = "hidden";

            ((HtmlTable)(Form.FindControl("tblTitle"))).Style["background-image"] = "url('../images/title-bg.jpg')";
        }
    }

    /// <summary>
    /// Builds the login-as list: a blank first entry whose value is "User", then one entry per
    /// department that has a badge number. Database errors are shown in ltrException and leave the
    /// list with only the blank entry.
    /// </summary>
    protected void Bind_Login(string DataProvider, string DataServer)
    {
        ddlLoginAs.Attributes.Add("onChange", "onSelect()");

        // Selecting this blank entry makes btnLogin_Click treat the login as an ordinary badge
        // login rather than a department login.
        ListItem item = new ListItem();
        item.Text = string.Empty;
        item.Value = "User";
        ddlLoginAs.Items.Add(item);

        OleDbConnection conn = null;
        OleDbDataAdapter adapter = null;

        DataSet theData = new DataSet();

        string connString = string.Empty;
        string query = string.Empty;

        try
        {
            // The path prefix is placed directly in front of badge.dbf, so it must already end
            // with a path separator; for example "C:\data\" gives "C:\data\badge.dbf".
            connString = string.Format("Provider={0};Data Source={1}badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252"
                , DataProvider, DataServer);

            conn = new OleDbConnection(connString);
            conn.Open();

            #region "Get Data"

            query = @"SELECT *
                        FROM dept_tbl;";
            adapter = new OleDbDataAdapter(query, conn);
            adapter.Fill(theData, "dept");

            // Departments are listed only when dept_tbl has a column whose name contains "badgeno"
            // in any case; without one, the list keeps just the blank entry.
            foreach (DataColumn col in theData.Tables["dept"].Columns)
            {
                if (col.ColumnName.ToLower().IndexOf("badgeno") >= 0)
                {
                    foreach (DataRow row in theData.Tables["dept"].Rows)
                    {
                        // Departments with a blank BadgeNo are left out because btnLogin_Click
                        // could not find a badge to check for them.
                        if (!row["BadgeNo"].ToString().Trim().Equals(string.Empty))
                        {
                            item = new ListItem();
                            item.Value = row[@"Dept"].ToString().Trim();
                            // GetLanguage opens its own connection on every row. When the language
                            // matches, the text is re-encoded; otherwise Text stays unset and the
                            // list item shows its Value.
                            if (GetLanguage().Equals("¤èÒàÃÔèÁµé¹")) item.Text = ThaiEncoding(item.Value);

                            ddlLoginAs.Items.Add(item);
                        }
                    }
                    break;
                }
            }

            #endregion "Get Data"
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (conn != null) conn.Close();
        }
    }

    /// <summary>
    /// Authenticates the posted credentials and, on success, issues the cookie and redirects. The
    /// role is User, Dept or Admin; Admin is reached only from User through an fptmp privilege of 2
    /// or 3. All database work happens on one connection that is closed in finally.
    /// </summary>
    protected void btnLogin_Click(object sender, System.EventArgs e)
    {
        #region "Connection Ms.Access"

        string theDataProvider = string.Empty;
        string theDataServer = string.Empty;
        string theDBPassword = string.Empty;

        string[] lines = ResourceData.ReadDataString(theDBPassword);

        if (lines[0] != null)
        {
            // Unlike Page_Load, this loop neither checks for the executables nor stops at the
            // first VFP entry, so the last VFP entry in the lines wins.
            for (int i = 0; i < lines.Length && lines[i] != null; i++)
            {
                if (!lines[i].StartsWith("connectionStrings"))
                {
                    string[] arrConnection = lines[++i].Split(new Char[] { '|' });
                    if (arrConnection[0].Equals(@"VFP"))
                    {
                        theDataProvider = arrConnection[1];
                        theDataServer = arrConnection[2];
                    }
                }
            }
        }

        #endregion "Connection Ms.Access"

        OleDbConnection conn = null;
        OleDbDataAdapter adapter = null;
        OleDbCommand command = null;

        DataSet theData = new DataSet();
        DataRow theRow = null;

        string connString = string.Empty;
        string query = string.Empty;

        bool isAuthenticated = false;

        string theUserID = ddlLoginAs.SelectedValue;
        string theBadgeNo = string.Empty;
        string theBadgeName = string.Empty;
        string theBadgePW = string.Empty;

        // The blank first entry of the list has value "User"; any department entry turns this into
        // a department login.
        string theUserRole = (ddlLoginAs.SelectedValue.Equals("User"))
            ? "User" : "Dept";

        try
        {
            connString = string.Format("Provider={0};Data Source={1}badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252"
                , theDataProvider, theDataServer);

            conn = new OleDbConnection(connString);
            conn.Open();

            #region "Get Data"

            query = @"SELECT DataVer
                        FROM sys;";
            command = new OleDbCommand(query, conn);
            command.CommandType = CommandType.Text;
            object obj = command.ExecuteScalar();

            // Only a DataVer starting with "2.2." counts as "2.2"; for example "2.2.7" gives
            // "2.2", while "2.20" or "3.0" give "2.1".
            Session["DataVer"] = ((obj.ToString().IndexOf("2.2.").Equals(0)) ? "2.2" : "2.1");

            if (Session["DataVer"].ToString().Equals("2.1"))
            {
                // In 2.1 badge numbers are six-character text: "42" becomes "000042", and
                // "1234567" becomes "234567" because only the last six characters are kept.
                theBadgeNo = ("000000" + txtUserID.Text.ToString());
                theBadgeNo = theBadgeNo.Substring(theBadgeNo.Length - 6, 6);
            }
            else
            {
                // In 2.2 badge numbers are integers: "0042" becomes "42" and a blank ID becomes
                // "0". Text that is not an integer throws FormatException or OverflowException,
                // which the second catch turns into a failed login.
                theBadgeNo = ((txtUserID.Text.Trim().Equals(string.Empty)) ? "0" : Convert.ToInt32(txtUserID.Text).ToString());
            }

            // For a department login the typed ID is discarded and the badge number comes from the
            // department's dept_tbl row; if there is not exactly one such row, it stays empty and
            // no badge is checked.
            if (theUserRole.Equals("Dept"))
            {
                theBadgeNo = string.Empty;

                query = @"SELECT *
                        FROM dept_tbl
                        WHERE Dept=?;";
                adapter = new OleDbDataAdapter(query, conn);
                adapter.SelectCommand.Parameters.AddWithValue("Dept", theUserID);
                adapter.Fill(theData, "dept");

                if (theData.Tables["dept"].Rows.Count.Equals(1)) theBadgeNo = theData.Tables["dept"].Rows[0]["BadgeNo"].ToString();
            }
            else theUserID = string.Empty;

            if (theUserRole.Equals("User") || !theBadgeNo.Equals(string.Empty))
            {
                bool isCharID = Session["DataVer"].ToString().Equals("2.1");
                // In 2.1 the badge number is passed as the "?" parameter. In 2.2 it is written
                // into the SQL text as a number, and the same theID serves both the badge and the
                // fptmp queries.
                string theID = (isCharID ? "?" : theBadgeNo);
                DateTime theDateTime = DateTime.Now;

                // Only badges whose Expired date is empty or later than today, and whose Suspend
                // is empty, can log in; the date is built from today's year, month and day.
                query = @"SELECT *
                        FROM badge
                        WHERE BadgeNo=" + theID
                + " AND (EMPTY(Expired) OR Expired>DATE(" + theDateTime.Year.ToString() + "," + theDateTime.Month.ToString() + "," + theDateTime.Day.ToString()
                + ")) AND EMPTY(Suspend)";
                adapter = new OleDbDataAdapter(query, conn);
                if (isCharID) adapter.SelectCommand.Parameters.AddWithValue("BadgeNo", theBadgeNo);
                adapter.Fill(theData, "badge");

                // Anything other than exactly one matching badge row leaves isAuthenticated false.
                if (theData.Tables["badge"].Rows.Count.Equals(1))
                {
                    theRow = theData.Tables["badge"].Rows[0];
                    theBadgeName = theRow["BadgeName"].ToString().Trim();
                    theBadgePW = theRow["Password"].ToString().Trim();

                    query = @"SELECT *
                            FROM fptmp
                            WHERE BadgeNo=" + theID + ";";
                    adapter = new OleDbDataAdapter(query, conn);
                    if (isCharID) adapter.SelectCommand.Parameters.AddWithValue("BadgeNo", theBadgeNo);
                    adapter.Fill(theData, "fptmp");

                    // Password path, used when no scan value was posted: first the badge's own
                    // password is compared exactly, with no trimming of the typed text.
                    if (hidUserFP.Value.Equals(string.Empty))
                    {
                        isAuthenticated = (txtUserPW.Text.Equals(theBadgePW));

                        if (!isAuthenticated)
                        {
                            // The fptmp password is tried only when the badge has no password or
                            // the fptmp row has privilege "2".
                            if (theData.Tables["fptmp"].Rows.Count.Equals(1))
                            {
                                if (theBadgePW.Equals(string.Empty)
                                    || theData.Tables["fptmp"].Rows[0]["Privilege"].ToString().Equals(@"2"))
                                {
                                    isAuthenticated = (txtUserPW.Text.Equals(theData.Tables["fptmp"].Rows[0]["Password"].ToString().Trim()));
                                }
                            }
                        }
                    }

                    if (theData.Tables["fptmp"].Rows.Count.Equals(1))
                    {
                        theRow = theData.Tables["fptmp"].Rows[0];

                        // Privilege 2 or 3 lifts an ordinary login to Admin; a department login
                        // keeps the Dept role whatever the privilege.
                        if (theUserRole.Equals("User"))
                        {
                            if (theRow["Privilege"].ToString().Equals(@"2")
                                || theRow["Privilege"].ToString().Equals(@"3")) theUserRole = "Admin";
                        }

                        if (!hidUserFP.Value.Equals(string.Empty))
                        {
                            string theFP = string.Empty;
                            // Tries Fp0 through Fp9 in order, skipping empty ones, and stops at
                            // the first column that AuthenticateVerify accepts.
                            for (int i = 0; !isAuthenticated && i < 10; i++)
                            {
                                theFP = theRow["Fp" + i.ToString()].ToString().Trim();

                                if (!theFP.Equals(string.Empty))
                                    isAuthenticated = new Authentication().AuthenticateVerify(hidUserFP.Value, theFP);
                            }

                            // Clearing the scan value after a successful scan-button login sends
                            // the user to the attendance page; a scan value posted through the
                            // other buttons leads to the new-password page instead.
                            if (isAuthenticated && ((Control)sender).ID.Equals("btnScan"))
                                hidUserFP.Value = string.Empty;
                        }
                    }
                }
            }

            if (theUserRole.Equals("Dept"))
            {
                if (isAuthenticated)
                {
                    // Only a successful department login records today's date in session;
                    // SwitchUser removes this value again when switching to a badge holder.
                    Session["DateNow"] = DateTime.Now.Date;
                }
            }

            #endregion "Get Data"
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        catch (Exception ex) when (ex is FormatException || ex is OverflowException)
        {
            // A user ID that is not a badge number logs no one in.
        }
        finally
        {
            if (conn != null) conn.Close();
        }

        if (isAuthenticated)
        {
            // The name has seven '|'-separated fields: badge number, badge name, department and
            // four empty ones; SwitchUser reads the department from the third field.
            string theUserName = theBadgeNo + "|" + theBadgeName + "|" + theUserID + "||||";
            string theRoles = theUserRole;

            Response.Cookies.Add(new Authentication().AuthenticateCookie(theUserName, theRoles));

            if (hidUserFP.Value.Equals(string.Empty)) Response.Redirect("~\\aspx\\Attendance.aspx");
            else Response.Redirect("~\\aspx\\NewPassword.aspx");
        }
        else
        {
            // A database error message already in the literal is kept; otherwise the hidden
            // field's message for a failed password or a failed scan is shown.
            if (ltrException.Text.Equals(string.Empty))
                ltrException.Text = (hidUserFP.Value.Equals(string.Empty) ? errNoLogin.Value : errNoScan.Value);
        }
    }

    /// <summary>
    /// Runs the same login; the handler sees this button as sender, which matters only for the
    /// check against "btnScan".
    /// </summary>
    protected void btnFirstTime_Click(object sender, System.EventArgs e)
    {
        btnLogin_Click(sender, e);
    }

    /// <summary>
    /// Runs the same login with this button as sender, so a successful scan clears hidUserFP and
    /// redirects to the attendance page.
    /// </summary>
    protected void btnScan_Click(object sender, System.EventArgs e)
    {
        btnLogin_Click(sender, e);
    }

    #endregion "Event"

    #region "Method"

    /// <summary>
    /// Returns the trimmed Language value of the first sys row, found through the same connection
    /// lines as btnLogin_Click. On a database error it returns an empty string and shows the
    /// message in ltrException.
    /// </summary>
    private string GetLanguage()
    {
        string theLanguage = string.Empty;

        #region "Connection Ms.Access"

        string theDataProvider = string.Empty;
        string theDataServer = string.Empty;
        string theDBPassword = string.Empty;

        string[] lines = ResourceData.ReadDataString(theDBPassword);

        if (lines[0] != null)
        {
            for (int i = 0; i < lines.Length && lines[i] != null; i++)
            {
                if (!lines[i].StartsWith("connectionStrings"))
                {
                    string[] arrConnection = lines[++i].Split(new Char[] { '|' });
                    if (arrConnection[0].Equals(@"VFP"))
                    {
                        theDataProvider = arrConnection[1];
                        theDataServer = arrConnection[2];
                    }
                }
            }
        }

        #endregion "Connection Ms.Access"

        OleDbConnection conn = null;
        OleDbDataAdapter adapter = null;

        string connString = string.Empty;
        string query = string.Empty;

        try
        {
            connString = string.Format("Provider={0};Data Source={1}badge.dbf;Mode=ReadWrite;Collating Sequence=machine;CodePage=1252"
                , theDataProvider, theDataServer);

            conn = new OleDbConnection(connString);
            conn.Open();

            #region "Get Data"

            query = "SELECT * FROM sys;";
            DataTable theTable = new DataTable();
            adapter = new OleDbDataAdapter(query, conn);
            adapter.Fill(theTable);

            theLanguage = theTable.Rows[0]["Language"].ToString().Trim();

            #endregion "Get Data"
        }
        catch (OleDbException ex)
        {
            ltrException.Text = ex.Message;
        }
        finally
        {
            if (conn != null) conn.Close();
        }

        return theLanguage;
    }

    /// <summary>
    /// Takes the string's bytes in the system default code page, reads those bytes as code page
    /// 874, and returns the result as a .NET string.
    /// </summary>
    private string ThaiEncoding(string thai)
    {
        return System.Text.Encoding.Unicode.GetString(System.Text.Encoding.Convert(
            System.Text.Encoding.GetEncoding(874), System.Text.Encoding.Unicode, System.Text.Encoding.GetEncoding(
                 System.Text.Encoding.Default.CodePage).GetBytes(thai)));
    }

    /// <summary>
    /// When the system locale is not among those listed, the text goes through MByteToWChar with
    /// code page 1252. If the result then holds any character that is not a letter or digit, the
    /// text is rebuilt from its raw UTF-16 bytes converted by getUTF8bytes and read back by
    /// BytesToString, with U+0000 characters dropped.
    /// </summary>
    private string ThaiEncoding1(string thai)
    {
        uint lcid = GetSystemDefaultLCID();
        string tcomp = "";

        char c;
        Boolean Reject = false;
        byte[] btext;
        byte[] btext1;
        string temp = "";
        char tchar;
        string stemp = "";

        tcomp = thai.ToString().Trim();
        // Locale IDs in the cases and in the inequality list leave the text as it is; any other ID
        // sends it through MByteToWChar.
        switch (lcid)
        {
            case 1033:
                break; //mean English US
            case 2057:
                break; //English UK
            case 3081:
                break; //English Australian
            case 10249:
                break; //Englidh Belize
            default:

                switch (lcid)
                {
                    case 4105:
                        break; //English Canadian
                    case 9225:
                        break; //English Caribbean
                    case 15369:
                        break; //English Hong Kong
                    case 16393:
                        break; //English India
                    default:
                        if (lcid != 14345 && lcid != 6153 && lcid != 8201
                        && lcid != 17417 && lcid != 5129 && lcid != 13321
                        && lcid != 18441 && lcid != 7177 && lcid != 11273
                        && lcid != 12297) tcomp = MByteToWChar(tcomp, 1252);
                        break;
                }
                break;
        }

        string chartotest = "¤èÒàÃÔèÁµé¹";
        btext = GetBytes(tcomp.Trim());
        // ThaiEncoding1 always passes the first marker string, so getUTF8bytes always converts
        // here.
        btext1 = getUTF8bytes(chartotest, btext);
        Reject = false;
        // One non-letter, non-digit character is enough; for example "A B" is rejected because of
        // the space.
        for (int i = 0; i <= tcomp.Length - 1; i++)
        {
            c = tcomp[i];
            if (!Char.IsLetterOrDigit(c))
            {
                Reject = true;
                break;
            }
        }
        if (Reject == true)
        {
            tcomp = BytesToString(btext1);
            temp = "";
            stemp = "";
            for (int i = 0; i < tcomp.Length; i++)
            {
                tchar = tcomp[i];
                int chart_int = tchar;
                stemp = chart_int.ToString("X4");

                // "X4" renders the character code as four hex digits, so only U+0000 characters
                // are dropped from the decoded text.
                if (Convert.ToString(stemp) != "0000") temp = temp + tcomp[i];
            }
            tcomp = temp;
        }

        return tcomp;
    }

    /// <summary>
    /// With -1 as the input length, the first call returns the output size including the
    /// terminating null, and the second call converts into a buffer of that size.
    /// </summary>
    private string MByteToWChar(string content, int toEncode)
    {
        int utf16Length = MultiByteToWideChar(toEncode, 0, content, -1, null, 0);
        var utf16 = new char[utf16Length];
        var utf16Str = new string(utf16);
        MultiByteToWideChar(toEncode, 0, content, -1, utf16Str, utf16Length);
        return utf16Str;
    }

    /// <summary>
    /// Copies the raw UTF-16 code units, two bytes per character in machine byte order; "ab" gives
    /// four bytes.
    /// </summary>
    private static byte[] GetBytes(string str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    #region "BytesToString(byte[] Bytes)"

    /// <summary>
    /// StreamReader decodes as UTF-8 unless the bytes start with a byte order mark for another
    /// encoding.
    /// </summary>
    private string BytesToString(byte[] Bytes)
    {
        System.IO.MemoryStream ms = new System.IO.MemoryStream(Bytes);
        System.IO.StreamReader sr1 = new System.IO.StreamReader(ms);
        string strData = sr1.ReadToEnd();
        sr1.Close();

        return strData;
    }

    #endregion "BytesToString(byte[] Bytes)"

    /// <summary>
    /// Converts from code page 874 to UTF-8 only when cLanguage is one of the two marker strings;
    /// for any other value, the input array itself is returned.
    /// </summary>
    private byte[] getUTF8bytes(string cLanguage, byte[] isoBytes)
    {
        byte[] utf8Bytes = isoBytes;

        Encoding iso = Encoding.GetEncoding(874);
        Encoding utf8 = Encoding.UTF8;

        if (cLanguage == "¤èÒàÃÔèÁµé¹" || cLanguage == "¤èÒàÃÔèÁµ")
            utf8Bytes = Encoding.Convert(iso, utf8, isoBytes);

        return utf8Bytes;
    }

    #endregion "Method"
}
