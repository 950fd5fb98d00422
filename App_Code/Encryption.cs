using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Web.Services;
using System.Net.Mail;

public class Encryption
{
    //global variable used for storing unique serial no.
    #region Global Variables
    public static String Serial_No = String.Empty;
    public static String Orginization = String.Empty;
    public static String RegisteredUser = String.Empty;
    //Private Vraiable for Generate Serial No.
    static String res = String.Empty;
    #endregion

    #region Encryption Decryption Code
    // Make sure you TO UPDATE the PassPhrase (Key), Initialization Vector, and Secret Key values
    // any one of these four vlaue would be changed then you need to update it on all places

    private static String PassPhrase = "PASSPHRASE_PLACEHOLDER";   // Can be any string
    private static String InitVector = "IV_PLACEHOLDER16";         // Must be 16 ASCII characters
    private static String SaltValue = "SALT_PLACEHOLDER";          // Can be any string
    private static String HashAlgorithm = "SHA1";             // Can be SHA1 or MD5
    private static int Key = 256;                              // So KEY has more bits will be selected 128/192/256
    private static int Iteration = 3;                         // Number of iterations (strength of generations several of passphrase taken)
    private static int no = 1;
    private static int k = 11;
    private static int l = 6;
    private static int m = 7;
    private static int n = 9;

    //function to enrypt
    public static String Encrypt(String plainText)
    {
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        byte[] initVectorBytes = Encoding.ASCII.GetBytes(InitVector);
        byte[] saltValueBytes = Encoding.ASCII.GetBytes(SaltValue);
        PasswordDeriveBytes Data = new PasswordDeriveBytes(PassPhrase, saltValueBytes, HashAlgorithm, Iteration);
        byte[] keyBytes = Data.GetBytes(Key / 8);
        RijndaelManaged SymmetricKey = new RijndaelManaged();
        SymmetricKey.Mode = CipherMode.CBC;
        ICryptoTransform Encryptor = SymmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
        MemoryStream MemStream = new MemoryStream();
        CryptoStream CryptoStream = new CryptoStream(MemStream, Encryptor, CryptoStreamMode.Write);
        CryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
        CryptoStream.FlushFinalBlock();
        byte[] CipherTextBytes = MemStream.ToArray();
        MemStream.Close();
        CryptoStream.Close();
        String CipherText = Convert.ToBase64String(CipherTextBytes);
        return CipherText;
    }

    //funciton to dcrypt
    public static String Decrypt(String cipherText, String secretKey)
    {
        if (!secretKey.Equals("SECRET_KEY_PLACEHOLDER"))
        {
            return cipherText;
        }

        byte[] CipherTextBytes = null;

        try
        {
            CipherTextBytes = Convert.FromBase64String(cipherText);
        }
        catch (FormatException)
        {
            return String.Empty;
        }
        byte[] initVectorBytes = Encoding.ASCII.GetBytes(InitVector);
        byte[] SaltValueBytes = Encoding.ASCII.GetBytes(SaltValue);
        PasswordDeriveBytes Data = new PasswordDeriveBytes(PassPhrase, SaltValueBytes, HashAlgorithm, Iteration);
        byte[] KeyBytes = Data.GetBytes(Key / 8);
        RijndaelManaged SymmetricKey = new RijndaelManaged();
        SymmetricKey.Mode = CipherMode.CBC;
        ICryptoTransform Decryptor = SymmetricKey.CreateDecryptor(KeyBytes, initVectorBytes);
        MemoryStream MemStream = new MemoryStream(CipherTextBytes);
        CryptoStream CryptoStream = new CryptoStream(MemStream, Decryptor, CryptoStreamMode.Read);
        byte[] PlainTextBytes = new byte[CipherTextBytes.Length];
        int DecryptedCount = CryptoStream.Read(PlainTextBytes, 0, PlainTextBytes.Length);
        MemStream.Close();
        CryptoStream.Close();
        String plainText = Encoding.UTF8.GetString(PlainTextBytes, 0, DecryptedCount);
        return plainText;
    }
    #endregion

    #region Generate Serial No.
    /*
     * 
     * Functions:
     * CheckCPU     :   This function checks the unique serial no. in the text file.
     * WriteCPU     :   This function writes the product id, the key and the machine fingerprint into the text file.
     * GetUniqueCPU_win  :   This function generates the unique serial no. for Windows system depending on CPU No., Motherboard No. nad Network adaptor setting
     */

    public static Boolean CheckCPU()
    {
        Boolean chk = false;
        Serial_No = GetUniqueCPU_win();
        String value = SerialNo.Read(@"App_Code/file_key.txt"); //Read the serial no. from the text file
        Char ch = '|';
        String[] s = value.Split(ch);
        if (s.Length > 2)
        {
            if (s[2].Equals(res))
                chk = SerialNo.Compare("LICENCE_KEY_PLACEHOLDER", Serial_No, s[0], s[1]);

            if (!chk)
            {
                Boolean obj = SerialNo.Create(Resources.Resource.licence_mismatch_prefix + s[0] + "|" + s[1] + "|" + s[2] + "|" + res);
            }


        }
        return chk;
    }

    //function to check a product key against the serial no.
    public static Boolean CheckPID(String product, String serial, String pid, String key)
    {
        return SerialNo.Compare(product, serial, pid, key);
    }

    //function used to write the serial no. into thr text file
    public static Boolean WriteCPU(String pid, String key)
    {
        Serial_No = GetUniqueCPU_win();
        if (SerialNo.Compare("LICENCE_KEY_PLACEHOLDER", Serial_No, pid, key))
        {
            Boolean obj = SerialNo.Create(pid + "|" + key + "|" + res + "|");
            return SerialNo.Write();
        }
        return false;
    }

    //Function for generating the serialno. for the Windoes system
    private static String GetUniqueCPU_win()
    {
        res = string.Empty;
        //CPU
        ManagementObjectSearcher query = null;
        query = new ManagementObjectSearcher(Resources.Resource.select_from_ProcessIdentifierDeviceId);
        foreach (ManagementObject queryObj in query.Get())
        {
            try
            {
                res += queryObj[Resources.Resource.prop_ProcessIdentifier].ToString() + "" + queryObj[Resources.Resource.prop_DeviceId].ToString();
            }
            catch
            {
            }
        }

        //Motherboard
        query = new ManagementObjectSearcher(Resources.Resource.select_serial_manufacturer_version_prod);
        foreach (ManagementObject queryObj in query.Get())
        {
            try
            {
                res = res + queryObj[Resources.Resource.prop_SerialNumber].ToString() + queryObj[Resources.Resource.prop_Manufacturer].ToString() + queryObj[Resources.Resource.prop_Version].ToString() + queryObj[Resources.Resource.prop_Product].ToString();
            }
            catch
            {
            }
        }
        //Operating System
        query = new ManagementObjectSearcher(Resources.Resource.select_serial_Manufacturer_RegisteredUser);
        foreach (ManagementObject queryObj in query.Get())
        {
            try
            {

                res = res + queryObj[Resources.Resource.prop_SerialNumber].ToString() + queryObj[Resources.Resource.prop_Manufacturer].ToString() + queryObj[Resources.Resource.prop_Organization].ToString() + queryObj[Resources.Resource.prop_RegisteredUser].ToString();

                Orginization = queryObj[Resources.Resource.prop_Organization].ToString();
                RegisteredUser = queryObj[Resources.Resource.prop_RegisteredUser].ToString();
            }
            catch
            {
            }
        }
        //Network Adapters

        query = new ManagementObjectSearcher(Resources.Resource.select_all_from_network_configuration);
        foreach (ManagementObject queryObj in query.Get())
        {

            if (queryObj[Resources.Resource.prop_DeviceId].ToString().CompareTo(Resources.Resource.appo_oil_s) > 0)
            {
                try
                {
                    res = res + queryObj[Resources.Resource.prop_MACAddress].ToString() + queryObj[Resources.Resource.prop_ServiceName].ToString() + queryObj[Resources.Resource.prop_Description].ToString();
                }
                catch
                {
                }
            }
        }

        //Time and Date stamp 
        String date = DateTime.Now.Date.DayOfWeek.ToString().Substring(0, 2);

        ManagementObject mgmtObj = new ManagementObject(Resources.Resource.select_Win32_TimeZone + date + Resources.Resource.select_Win32_TimeZone_end);
        mgmtObj.Get();
        try
        {

            res = res + mgmtObj[Resources.Resource.prop_TimeZoneSetting].ToString();
        }
        catch
        {
        }


        String strRet = string.Empty;
        Int32 hashCode = 0;
        Int32 k = 0;
        Int32 f;
        for (f = 0; f < res.Length; f++)
        {
            char ch = res[f];
            k++;
            hashCode += ((int)ch) * k + k;
        }
        strRet = hashCode.ToString();
        if (strRet.Length > 8) strRet = strRet.Substring(0, 8);
        return strRet;
    }

    private static Int32 GetUniqueCPU_LW_win(String value)
    {
        Int32 def = 0;
        switch (value)
        {
            
            case "SR":
                def = 1;
                break;
            case "SRD":
                def = 11;
                break;

            case "SV8":
                def = 6;
                break;
            case "SVDV8":
                def = 9;
                break;
        }
        return def;
    }
    #endregion

}
