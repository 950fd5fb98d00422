/*
 * Wraps a single shared attendance-terminal SDK object behind instance methods that all read and
 * write static state, so every caller sees the same connection, device number and device details.
 * Connect picks TCP/IP or serial by the connection string. After a link opens, ActualConnect fills
 * Device_No, Serial_No, MAC, Model and Vendor, and drops the link unless the MAC and vendor match
 * expected values. Most device calls check Connected and then pass Device_No to the SDK, returning
 * an empty string, 0 or false when there is no link. Activation gets a key and product ID from a
 * web service or a local check, and can store them encrypted on a Terminal database row.
 */
using System;
using System.Web;
using System.Management;
using System.Text;
using System.Xml.Serialization;
using zkemkeeper;

public partial class RensaBex
{
	public RensaBex()
	{
	}
    /// <summary>
    /// One CZKEM instance and all state below are static, so every RensaBex object and every request
    /// shares a single terminal connection; connecting again always drops the previous terminal.
    /// </summary>
    private static CZKEM axCZKEM1 = new CZKEM();

    public static string Model = string.Empty;
    public static string Serial_No = string.Empty;
    public static string MAC;
    public static string Vendor = string.Empty;
    public static string Product_ID = string.Empty;
    public static string Activation_Key = string.Empty;

    public static int Device_No = 0;

    public static bool Connected = false;
    public static bool Stay_Connect = false;

    public static string Input = string.Empty;
    public static string Output = string.Empty;

    /// <summary>
    /// The position in this array sets the verify code sent by SetUserInfo: GetUserVerifyLanguage
    /// adds 128 to the index, so "Fp" gives 128 and "Pwd" gives 129.
    /// </summary>
    public static string[] Verify_array = {"Fp", "Pwd", "RF", "Cardnum", "Face", "Fv", "Thermal", "ThermalFv", "MaskFV", "Cipa", "CipaPassword", "CipaFV",  "CipaPassFV", "4Fp", "4Face"};
    
    /// <summary>
    /// Succeeds only when the service reply splits on '|' into exactly two parts, key then product
    /// ID; any other reply or any exception leaves both statics empty and returns false.
    /// </summary>
    public bool WebActivation(string serial_no, string company, string email) 
    {
        // Both statics are cleared first so a failed call can't leave values from an earlier
        // activation behind.
        Product_ID = Activation_Key = String.Empty;
        TempTCMSv2Service.TCMSv2Service webactivation = new TempTCMSv2Service.TCMSv2Service();
        try
        {
            string act_key = webactivation.GetActivationKey("nl110", string.Empty, serial_no, string.Empty, company, email);

            string[] act_array = act_key.Split('|');

            if (act_array.Length == 2)
            {
                Activation_Key = act_array[0];
                Product_ID = act_array[1];
            }
        }
        catch
        {
        }

        webactivation.Dispose();

        return string.Equals(Activation_Key, string.Empty) == false;

    }

    /// <summary>
    /// Returns true when the key checks out locally, or when SerialNumbers reports an activation
    /// record for the serial; in that second case the static Product_ID and Activation_Key replace
    /// the passed values. When Auto_ID is positive the outcome is written to that Terminal row, and
    /// a failed write turns the result false.
    /// </summary>
    public bool ActivateTerminal(Int32 Auto_ID, string serial_no, string product_id, string activation_key)
    {
        bool bRet = false;

        bRet = Activation.CheckActKey("nl110", serial_no, product_id, activation_key) == true;

        if (bRet == false)
        {
            SerialNumbers serialnumbers = new SerialNumbers();

            if(serialnumbers.AnyActivationRecord(serial_no, string.Empty, string.Empty) == true)
            {
                product_id = Product_ID;
                activation_key = Activation_Key;
                bRet = true;
            }
        }

        if (Auto_ID > 0)
        {
            string serialstr;
            if (bRet == true)
            {
                // The stored form is "serial,product,key," with a trailing comma, encrypted; a
                // failed check stores an empty string instead.
                serialstr = Encryption.Encrypt(serial_no + "," + product_id + "," + activation_key + ",");
            }
            else
            {
                serialstr = string.Empty;
            }

            string strSQL = "UPDATE Terminal SET Serialstr = @serial, Purview = @purview WHERE Auto_ID = @autoid";

            // Each row of param is a name and value pair: row 0 holds the serial string, row 1
            // holds the Auto_ID for the WHERE clause.
            object[,] param = new object[2, 2];
            param[0, 0] = this.RR("dWI4v492U1vH60qFL7BTdw==");
            param[0, 1] = serialstr;

            param[1, 0] = this.RR("GO1UWCEMK8/xW9n2tFn2tg==");
            param[1, 1] = Auto_ID;

            if (ResourceData.ExecuteNonQuery(strSQL, param) == false)
            {
                bRet = false;
            }
        }

        return bRet;
    }

    /// <summary>
    /// Any open link is closed first. A connection type that matches neither branch returns false,
    /// because Connected is false at that point.
    /// </summary>
    public bool Connect(int id, string connection, string ip, int baudrate, int key)
    {
        if (Connected == true)
        {
            Disconnect();
        }

        if (string.Equals(connection, this.RR("jHeHNkr4y1MBYrRyF73Q7w==")) == true)
        {
            // The TCP/IP path always uses port 4370 and ignores baudrate and id.
            return Connect_TCPIP(ip, 4370, key);
        }
        else if (connection.Contains(this.RR("t9msMe1FZwoESG4KMiEeDw==")) == true)
        {
            // Reads one character at index 3 as the COM port number, so the string must be at
            // least four characters long and that character must be a digit, or Convert.ToInt32
            // throws.
            int comm = Convert.ToInt32(connection.Substring(3, 1));
            return Connect_COM(id, comm, baudrate, key);
        }

        return Connected;
    }

    public void Disconnect()
    {
        axCZKEM1.Disconnect();
        // Product_ID and Activation_Key are not cleared here, so they survive a disconnect.
        Vendor = MAC = Serial_No = Model = string.Empty;
        Device_No = 0;
        Connected = false;
    }

    public bool Connect_TCPIP(string ip, int port, int key)
    {
        if (Connected == true)
        {
            Disconnect();
        }

        // A port of 0 falls back to 4370, the same port Connect uses.
        if (port == 0)
        {
            port = 4370;
        }

        // A key of 0 skips SetCommPassword, so the connection is made without setting a comm
        // password.
        if (key != 0)
        {
            axCZKEM1.SetCommPassword(key);
        }

        Connected = axCZKEM1.Connect_Net(ip, port);

        if (Connected == true)
        {
            // ActualConnect may disconnect again, so the returned Connected reflects its checks
            // and not only whether the socket opened.
            ActualConnect();
        }

        return Connected;
    }

    public bool Connect_COM(int device_no, int comm, int baudrate, int key)
    {
        if (Connected == true)
        {
            Disconnect();
        }

        if (key != 0)
        {
            axCZKEM1.SetCommPassword(key);
        }

        Connected = axCZKEM1.Connect_Com(comm, device_no, baudrate);

        if (Connected == true)
        {
            ActualConnect();
        }

        return Connected;
    }

    void ActualConnect()
    {
        if (Connected == true)
        {
            // Device_No is read from the terminal here, and every later call passes that value;
            // the SDK results are kept in locals and not checked.
            bool GetDeviceInfo = axCZKEM1.GetDeviceInfo(1, 2, ref Device_No);
            bool GetSerialNumber = axCZKEM1.GetSerialNumber(Device_No, out Serial_No);
            bool GetDeviceMAC = axCZKEM1.GetDeviceMAC(Device_No, ref MAC);
            bool GetProductCode = axCZKEM1.GetProductCode(Device_No, out Model);
            bool GetVendor = axCZKEM1.GetVendor(ref Vendor);
            // Removes the "~OEMVendor=" prefix so the vendor comparison below sees only the vendor
            // value.
            Vendor = Vendor.Replace("~OEMVendor=", "").Trim();

            // A terminal whose MAC lacks the expected fragment, or whose vendor differs, is
            // disconnected, which clears all device fields and makes the connect methods return
            // false.
            if (MAC.Contains(this.RR("CopPzT1zpIfC+/pHJZfThQ==")) == false || this.RR("b53o7uU2Sce27FBE/aWYlQ==").Equals(Vendor) == false)
            {
                Disconnect();
            }
        }
    }

    public void EnableDevice()
    {
        axCZKEM1.EnableDevice(Device_No, true);
    }

    public void DisableDevice()
    {
        axCZKEM1.EnableDevice(Device_No, false);
    }

    public string GetDeviceIP()
    {
        string ip = string.Empty;

        if (Connected == true)
        {
            axCZKEM1.GetDeviceIP(Device_No, ref ip);
        }

        return ip;
    }

    public bool SetDeviceIP(string ip)
    {
        if (Connected == true)
        {
            return axCZKEM1.SetDeviceIP(Device_No, ip);
        }
        return false;
    }

    public string GetSDKVersion()
    {
        string version = string.Empty;

        if (Connected == true)
        {
            axCZKEM1.GetSDKVersion(ref version);
        }

        return version;
    }

    public string GetFirmwareVersion()
    {
        string version = string.Empty;
        
        if (Connected == true)
        {
            axCZKEM1.GetFirmwareVersion(Device_No, ref version);
        }
        return version;
    }

    public Int32 GetDeviceStatus(Int32 status)
    {
        int value = 0;

        if (Connected == true)
        {
            axCZKEM1.GetDeviceStatus(Device_No, status, ref value);
        }

        return value;
    }

    public Int32 GetDeviceInfo(Int32 info)
    {
        int value = 0;

        if (Connected == true)
        {
            axCZKEM1.GetDeviceInfo(Device_No, info, ref value);
        }

        return value;
    }

    public bool SetDeviceInfo(Int32 info, Int32 value)
    {
        if (Connected == true)
        {
            return axCZKEM1.SetDeviceInfo(Device_No, info, value);
        }

        return false;
    }

    public Int32 GetTerminalType(string model)
    {
        // Returns 0 when the model appears anywhere in the reference string, otherwise 1; an empty
        // model matches at index 0 and gives 0.
        if (this.RR("550qRdeYLW/xCg+NUWLnzw==").IndexOf(model) >= 0)
        {
            return 0;
        }

        return 1;
    }

    public bool RestartDevice() 
    {
        if (Connected == true)
        {
            return axCZKEM1.RestartDevice(Device_No);
        }

        return false;
    }

    public string GetDeviceTime()
    {
        string getstr = string.Empty;

        if (Connected == true)
        {
            int year = 0;
            int month = 0;
            int day = 0;
            int hour = 0;
            int minute = 0;
            int second = 0;

            if (axCZKEM1.GetDeviceTime(Device_No, ref year, ref month, ref day, ref hour, ref minute, ref second) == true)
            {
                // Formats as "year,month,day|hour,minute,second" with no zero padding, or returns
                // an empty string when not connected or the SDK call fails.
                getstr = year.ToString() + "," + month.ToString() + "," + day.ToString() + "|" + hour.ToString() + "," + minute.ToString() + "," + second.ToString();
            }
        }

        return getstr;
    }

    public bool SetDeviceTime(string timestr)
    {
        bool SetDeviceTime = false;

        if (Connected == true)
        {
            RefreshLiveData();

            // An empty string uses the one-argument SDK call. Otherwise the string must hold at
            // least six '|'-separated fields, passed in order to SetDeviceTime2; fewer fields
            // throw IndexOutOfRangeException.
            if(timestr.Equals(string.Empty) == true)
            {
                SetDeviceTime = axCZKEM1.SetDeviceTime(Device_No);
            }
            else
            {
                string[] TZ_array = timestr.Split('|');
                SetDeviceTime = axCZKEM1.SetDeviceTime2(Device_No, NumberStatic.Convert_toPosInt(TZ_array[0]), NumberStatic.Convert_toPosInt(TZ_array[1]), NumberStatic.Convert_toPosInt(TZ_array[2]), NumberStatic.Convert_toPosInt(TZ_array[3]), NumberStatic.Convert_toPosInt(TZ_array[4]), NumberStatic.Convert_toPosInt(TZ_array[5]));
            }

            // The device is re-enabled whether or not setting the time succeeded.
            EnableDevice();
        }

        return SetDeviceTime;
    }

    public string ReadAllUser() 
    {
        StringBuilder strB = new StringBuilder();

        if (axCZKEM1.ReadAllUserID(Device_No) == true)
        {
            int enrollno = 0;
            string name = string.Empty;
            string password = string.Empty;

            string cardno = string.Empty;

            int privilege = 0;
            bool enabled = false;

            // GetAllUserInfo steps through the list loaded by ReadAllUserID and returns false
            // after the last user. Card number 0 is read after each user, so it belongs to the
            // user just returned.
            while (axCZKEM1.GetAllUserInfo(Device_No, ref enrollno, ref name, ref password, ref privilege, ref enabled) == true)
            {
                cardno = axCZKEM1.get_CardNumber(0).ToString();

                // Each user becomes "enrollno,name,password,privilege,cardno,enabled|", with
                // enabled written as 1 or 0; a name containing ',' or '|' would break parsing of
                // the result.
                strB.Append(enrollno + "," + name + "," + password + "," + privilege + "," + cardno + "," + (enabled == true ? "1" : "0") + "|");
            }
        }

        return strB.ToString();
    }

    public string ReadUserTemplate(int enrollno) 
    {
        StringBuilder strB = new StringBuilder();

        string EnrollDataStr = string.Empty;
        int TemplateLength = 0;

        // Tries backup slots 0 to 9 and joins the non-empty templates with '|', so the result has
        // no leading or trailing separator.
        for (int backupno = 0; backupno < 10; backupno++)
        {
            EnrollDataStr = string.Empty;
            if (axCZKEM1.GetUserTmpStr(Device_No, enrollno, backupno, ref EnrollDataStr, ref TemplateLength) == true)
            {
                if(EnrollDataStr.Equals(string.Empty) == false)
                {
                    strB.Append((strB.Length == 0 ? "" : "|") + EnrollDataStr);
                }
            }
        }

        return strB.ToString();
    }

    public string ReadAllLog()
    {
        StringBuilder strB = new StringBuilder();

        if (axCZKEM1.ReadGeneralLogData(Device_No) == true)
        {
            int tenrollnumber = 0;
            int everifymode = 0;

            int ioutmode = 0;
            int iyear = 0;
            int imonth = 0;

            int iday = 0;
            int ihour = 0;
            int iminute = 0;

            int isecond = 0;
            int iworkcode = 0;
            int ireserved = 0;

            string strlog = string.Empty;

            while (axCZKEM1.GetGeneralExtLogData(Device_No, ref tenrollnumber, ref everifymode,
                                                 ref ioutmode, ref iyear, ref imonth, ref iday, ref ihour, ref iminute,
                                                 ref isecond, ref iworkcode, ref ireserved) == true)
            {
                // Fields and records share the '|' separator, so each record adds four fields:
                // enroll number, date, time and in/out mode.
                strlog = iyear + "," + imonth + "," + iday + "|" + ihour + "," + iminute + "," + isecond;

                if (iworkcode > 0)
                {
                    // A positive work code replaces the in/out mode with its last two digits, for
                    // example 215 gives 15.
                    ioutmode = iworkcode % 100;
                }

                if (everifymode == 1 || everifymode == 0)
                {
                    everifymode = (ioutmode == 1 ? 9 : 0);
                }
                else if (everifymode == 3)
                {
                    everifymode = 7;
                }

                strB.Append(tenrollnumber + "|" + strlog + "|" + ioutmode + "|");
            }
        }

        return strB.ToString();
    }

    public bool ClearLog()
    {
        return axCZKEM1.ClearGLog(Device_No);
    }
    
    public bool UpgradeFirmware(string firmware)
    {
        return axCZKEM1.UpdateFirmware(firmware);
    }

    public bool BackupData(string datafile)
    {
        return axCZKEM1.BackupData(datafile);
    }

    public bool RestoreData(string datafile)
    {
        return axCZKEM1.RestoreData(datafile);
    }

    public bool SetTZInfo(int id, string tz)
    {
        return axCZKEM1.SetTZInfo(Device_No, id, tz);
    }

    /// <summary>
    /// Runs the three clears in sequence and stops at the first failure, returning false.
    /// </summary>
    public bool ClearAllUser()
    {
        if (axCZKEM1.ClearAdministrators(Device_No) == true)
        {
            if (axCZKEM1.ClearData(Device_No, 2) == true)
            {
                return axCZKEM1.ClearData(Device_No, 5);
            }
        }

        return false;
    }

    public bool SetUserInfo(int enrollno, string name, string password, int privilege, bool enabled, int cardno, string verifytype)
    {
        // The card number is staged before SetUserInfo, so that call writes it together with the
        // user record.
        axCZKEM1.set_CardNumber(0, cardno);

        if (axCZKEM1.SetUserInfo(Device_No, enrollno, name, password, privilege, enabled) == true)
        {
            // Only models matching either reference string, and only with a non-empty verifytype,
            // make the extra SetUserInfoEx call; its result then becomes the return value.
            if (Model.Contains(this.RR("GBRYEOj721Td3jnmqMsBog==")) == true || Model.Contains(this.RR("NF9NkllxQkLGszIghU4otw==")) == true)
            {
                if(verifytype.Equals(string.Empty) == false)
                {
                    byte temp = 0;
                    int language = GetUserVerifyLanguage(verifytype);
                    return axCZKEM1.SetUserInfoEx(Device_No, enrollno, language, ref temp);
                }
            }
            return true;
        }
        return false;
    }

    public bool ClearUser(int enrollno)
    {
        return DeleteUserTemplate(enrollno, 12);
    }

    /// <summary>
    /// Unknown verify types return 133, the same code as "Fv" at index 5.
    /// </summary>
    int GetUserVerifyLanguage(string verifytype)
    {
        for (int i = 0; i < Verify_array.Length; i++)
        {
            if (Verify_array[i].Equals(verifytype) == true)
            {
                return (i + 128);
            }
        }

        return 133;
    }

    /// <summary>
    /// SDK exceptions are caught and reported as false, so callers only see success or failure.
    /// </summary>
    public bool SetUserTemplate(int enrollno, int backupno, string enrolldata)
    {
        try
        {
            return axCZKEM1.SetUserTmpStr(Device_No, enrollno, backupno, enrolldata) == true;
        }
        catch
        {
            return false;
        }
    }

    public bool DeleteUserTemplate(int enrollno, int backupno)
    {
        return axCZKEM1.DeleteEnrollData(Device_No, enrollno, Device_No, backupno);
    }

    public bool SetUserTz(Int32 enrollno, string tz)
    {
        return axCZKEM1.SetUserTZStr(Device_No, enrollno, tz);
    }

    public bool GetUserTz(Int32 enrollno, ref string tz)
    {
        return axCZKEM1.GetUserTZStr(Device_No, enrollno, ref tz);
    }

    public bool ConvertTemplate(string enrolldata, ref string template, ref int size)
    {
        return axCZKEM1.FPTempConvertStr(enrolldata, ref template, ref size);
    }
}
