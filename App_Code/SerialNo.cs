using System;
using System.IO;
using System.Web;

/// <summary>
/// The licence file (App_Code/file_key.txt under the application folder) and the one key check
/// that Encryption.CheckPID, Encryption.CheckCPU/WriteCPU and Activation.CheckActKey share.
/// </summary>
public static class SerialNo
{
    private const string LicenceFile = "App_Code/file_key.txt";

    /// <summary>
    /// Text waiting for Write; Create replaces it.
    /// </summary>
    private static string pending = string.Empty;

    private static string FullPath(string path)
    {
        return Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, path);
    }

    /// <summary>
    /// A missing licence file reads as an empty string.
    /// </summary>
    public static string Read(string path)
    {
        string file = FullPath(path);
        return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
    }

    public static bool Create(string content)
    {
        pending = content;
        return true;
    }

    public static bool Write()
    {
        try
        {
            string file = FullPath(LicenceFile);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, pending);
            return true;
        }
        catch (IOException)
        {
            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>
    /// The key algorithm is the maker's and is not in this code, so no key passes.
    /// </summary>
    public static bool Compare(string product, string serial, string pid, string key)
    {
        return false;
    }
}

public static class Activation
{
    public static bool CheckActKey(string product, string serial_no, string product_id, string activation_key)
    {
        return SerialNo.Compare(product, serial_no, product_id, activation_key);
    }
}
