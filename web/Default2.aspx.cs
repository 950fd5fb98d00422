/*
 * Reads processor, BIOS, operating-system and first-disk identifiers through WMI, writes each set
 * to the response, and folds them into one string that is reduced to a short numeric code shown at
 * the end. The values are appended to pass in query order: processor, BIOS, OS, disk. Reordering
 * the queries or changing the fields therefore changes the code. The volume serial of the
 * application's drive is only displayed and never enters pass.
 */
using System;
using System.Web;
using System.Linq;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Management;

public partial class Default2 : System.Web.UI.Page 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // pass starts from this fixed literal, and every later value is appended after it, so the
        // final code depends on the exact character sequence.
        string pass = "JalmeVex";
        ManagementObjectSearcher mos= null;
        
        mos = new ManagementObjectSearcher("select * from Win32_Processor");

        foreach (ManagementObject mo in mos.Get())
        {
            // The whole concatenation is evaluated before pass is assigned. A null property throws
            // inside the try, so that object adds nothing to pass or to the output, never a
            // partial string.
            try { 
                pass += mo.Properties["ProcessorId"].Value.ToString() + mo.Properties["Name"].Value.ToString();
                Response.Write(mo.Properties["ProcessorId"].Value.ToString() + "|" + mo.Properties["Name"].Value.ToString() + "<br>");
            }catch{}
        }

        
         mos = new ManagementObjectSearcher("select * from Win32_BIOS");

        foreach (ManagementObject mo in mos.Get())
        {
            try
            {
                pass += mo.Properties["SerialNumber"].Value.ToString() +  mo.Properties["Version"].Value.ToString() + mo.Properties["ReleaseDate"].Value.ToString() + mo.Properties["Manufacturer"].Value.ToString();
                Response.Write(mo.Properties["SerialNumber"].Value.ToString() + "|" + mo.Properties["Version"].Value.ToString() + "|" + mo.Properties["ReleaseDate"].Value.ToString() + "|" + mo.Properties["Manufacturer"].Value.ToString() + "<br>");
            }catch{}
        }
        
        mos = new ManagementObjectSearcher("select * from CIM_OperatingSystem");

        foreach (ManagementObject mo in mos.Get())
        {
            try { 
                pass += mo.Properties["SerialNumber"].Value.ToString() + mo.Properties["InstallDate"].Value.ToString() + mo.Properties["Organization"].Value.ToString() + mo.Properties["RegisteredUser"].Value.ToString();
                Response.Write(mo.Properties["SerialNumber"].Value.ToString() + "|" + mo.Properties["InstallDate"].Value.ToString() +  "|" + mo.Properties["Organization"].Value.ToString() + "|" + mo.Properties["RegisteredUser"].Value.ToString() + "<br>");
            }catch{}
        }
        
        mos = new ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType=\"IDE\" or InterfaceType=\"SCSI\"");
        foreach (ManagementObject mo in mos.Get())
        {
            // IndexOf greater than zero means the text is found past the first character, as in a
            // name with a device prefix before PHYSICALDRIVE0. Only that disk contributes.
            if (mo["Name"].ToString().IndexOf("PHYSICALDRIVE0") > 0)
            {
                try {
                    pass += mo["Model"].ToString() + mo["Size"].ToString() + mo["PNPDeviceID"].ToString();
                    Response.Write(mo["Model"].ToString() + "|" + mo["Size"].ToString() + "|" + mo["PNPDeviceID"].ToString() + "<br>");
                }catch{}
            }
        }

        // The first two characters of the application's physical path, such as C: for a path under
        // C:\, select the logical disk to query.
        string getDrive = HttpContext.Current.Request.PhysicalApplicationPath.Substring(0, 2);

        //Create the ManagementObject. To use a path other than C:, include the path in all locations where the text "C:" occurs.
        {
            ManagementObject d = new ManagementObject("Win32_LogicalDisk.DeviceId=\"" + getDrive + "\"");
            d.Get();
        
            try { 
                Response.Write(d.Properties["VolumeSerialNumber"].Value.ToString() + "<br>");
            }catch{}

        }

        {
            string pass0 = string.Empty;
            int Hash = 0;

            int loop = 0;
            foreach (char item in pass)
            {
                loop = loop + 1;
                // Each character code is weighted by its 1-based position, plus that position: for
                // pass "AB" the sum is (65*1+1)+(66*2+2) = 66+134 = 200. In C#'s default unchecked
                // context a long pass can wrap the int and make the sum negative, giving a leading
                // minus sign.
                Hash = Hash + ((item * loop) + (loop));
            }

            pass0 = Hash.ToString();
            // Only the first eight characters of the decimal text are kept, so 1234567890 becomes
            // 12345678, while shorter values stay whole.
            if (pass0.Length > 8) pass0 = pass0.Substring(0, 8);
            Response.Write("<br>");
            Response.Write("|" + pass0 + "|");
        }
    }
}
