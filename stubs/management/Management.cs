// Stand-in for System.Management (WMI; Mono's only throws NotImplementedException). These classes
// take the place of System.Management's inside the web assembly, with only the members the code
// calls, and answer from Linux facts in WMI's own terms for the classes the code names in plain
// text: Win32_Processor (/proc/cpuinfo), Win32_BIOS (/sys/class/dmi/id), CIM_OperatingSystem
// (/etc/machine-id, /etc/os-release), Win32_DiskDrive with a where-clause of Property="value"
// terms joined by "or" (/sys/block) and Win32_LogicalDisk by DeviceId (a mount point in
// /proc/mounts). Any other query or path gives no objects and no properties, without throwing;
// reading a property an object does not have throws ManagementException, as WMI does.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class PropertyDataCollection
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string name]
        {
            get
            {
                object value;
                if (!Values.TryGetValue(name, out value)) throw new ManagementException("Not found");
                return new PropertyData(name, value);
            }
        }
    }

    public class ManagementObject
    {
        private readonly string path;

        internal ManagementObject(Dictionary<string, object> values)
        {
            Properties = new PropertyDataCollection();
            foreach (KeyValuePair<string, object> pair in values) Properties.Values[pair.Key] = pair.Value;
        }

        /// <summary>
        /// An object named by its path, such as Win32_LogicalDisk.DeviceId="/"; Get reads it.
        /// </summary>
        public ManagementObject(string path)
        {
            this.path = path;
            Properties = new PropertyDataCollection();
        }

        public PropertyDataCollection Properties { get; private set; }

        public object this[string name]
        {
            get { return Properties[name].Value; }
        }

        public void Get()
        {
            Match key = Regex.Match(path ?? "", "^(\\w+)\\.(\\w+)=\"([^\"]*)\"$");
            // WMI itself throws ManagementException for a malformed object path or an object that
            // does not exist; here the object is simply left with no properties.
            if (!key.Success) return;
            foreach (ManagementObject found in LinuxFacts.Objects(key.Groups[1].Value))
            {
                object value;
                if (found.Properties.Values.TryGetValue(key.Groups[2].Value, out value) && Convert.ToString(value) == key.Groups[3].Value)
                {
                    foreach (KeyValuePair<string, object> pair in found.Properties.Values) Properties.Values[pair.Key] = pair.Value;
                }
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        /// <summary>
        /// Runs "select * from Class [where Prop="value" or ...]".
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match select = Regex.Match(query ?? "", "^\\s*select\\s+\\*\\s+from\\s+(\\w+)(?:\\s+where\\s+(.+))?$", RegexOptions.IgnoreCase);
            if (!select.Success) return new ManagementObjectCollection(new List<ManagementObject>());
            List<ManagementObject> objects = LinuxFacts.Objects(select.Groups[1].Value);
            if (select.Groups[2].Success)
            {
                // Terms joined by "and" are also treated as any-match, and values compare
                // case-sensitively, whereas WQL applies "and" and compares strings without regard
                // to case.
                MatchCollection terms = Regex.Matches(select.Groups[2].Value, "(\\w+)\\s*=\\s*\"([^\"]*)\"");
                objects = objects.Where(o => terms.Cast<Match>().Any(t =>
                {
                    object value;
                    return o.Properties.Values.TryGetValue(t.Groups[1].Value, out value) && Convert.ToString(value) == t.Groups[2].Value;
                })).ToList();
            }
            return new ManagementObjectCollection(objects);
        }
    }

    internal static class LinuxFacts
    {
        internal static List<ManagementObject> Objects(string wmiClass)
        {
            List<Dictionary<string, object>> found = new List<Dictionary<string, object>>();
            switch (wmiClass.ToLowerInvariant())
            {
                case "win32_processor": found.Add(Processor()); break;
                case "win32_bios": if (Directory.Exists("/sys/class/dmi/id")) found.Add(Bios()); break;
                case "cim_operatingsystem": found.Add(OperatingSystem()); break;
                case "win32_diskdrive": found.AddRange(Disks()); break;
                case "win32_logicaldisk": found.AddRange(LogicalDisks()); break;
            }
            return found.Select(values => new ManagementObject(values)).ToList();
        }

        private static string Read(string file)
        {
            try { return File.ReadAllText(file).Trim(); } catch (Exception) { return null; }
        }

        private static void Put(Dictionary<string, object> values, string name, object value)
        {
            if (value != null) values[name] = value;
        }

        /// <summary>
        /// Name is the kernel's model name; ProcessorId the CPU signature in hex: MIDR on ARM,
        /// the CPUID family/model/stepping signature on x86.
        /// </summary>
        private static Dictionary<string, object> Processor()
        {
            Dictionary<string, string> cpu = new Dictionary<string, string>();
            foreach (string line in (Read("/proc/cpuinfo") ?? "").Split('\n').TakeWhile(l => l.Trim().Length > 0))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) cpu[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            Func<string, int> number = key => cpu.ContainsKey(key) ? Convert.ToInt32(cpu[key], cpu[key].StartsWith("0x") ? 16 : 10) : 0;
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (cpu.ContainsKey("CPU implementer"))
            {
                // For example, implementer 0x41, variant 0, part 0xd08 and revision 3 give
                // 0x41<<24 | 0xF<<16 | 0xD08<<4 | 3, which is 410FD083. On ARM, WMI reports a
                // value of its own form, not this one.
                int midr = number("CPU implementer") << 24 | number("CPU variant") << 20 | 0xF << 16 | number("CPU part") << 4 | number("CPU revision");
                values["ProcessorId"] = midr.ToString("X8");
                Put(values, "Name", cpu.ContainsKey("model name") ? cpu["model name"]
                    : "ARMv" + number("CPU architecture") + " implementer " + cpu["CPU implementer"] + " part " + cpu["CPU part"]);
            }
            else
            {
                int family = number("cpu family"), model = number("model");
                int signature = number("stepping") | (model & 0xF) << 4 | (family & 0xF) << 8 | (model >> 4) << 16 | Math.Max(family - 15, 0) << 20;
                // On x86, WMI's ProcessorId is 16 hex digits, with the feature flags placed ahead
                // of this signature; here only the 8-digit signature is given. For example, family
                // 6, model 158 and stepping 10 give 0xA | 0xE<<4 | 6<<8 | 9<<16, which is
                // 000906EA.
                values["ProcessorId"] = signature.ToString("X8");
                Put(values, "Name", cpu.ContainsKey("model name") ? cpu["model name"] : null);
            }
            return values;
        }

        private static Dictionary<string, object> Bios()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            Put(values, "SerialNumber", Read("/sys/class/dmi/id/product_serial"));
            Put(values, "Version", Read("/sys/class/dmi/id/bios_version"));
            Put(values, "Manufacturer", Read("/sys/class/dmi/id/bios_vendor"));
            DateTime released;
            if (DateTime.TryParseExact(Read("/sys/class/dmi/id/bios_date"), "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out released))
                values["ReleaseDate"] = released.ToString("yyyyMMdd") + "000000.000000+000";
            return values;
        }

        /// <summary>
        /// The machine ID stands for the serial number, and the machine ID file's time for the install date.
        /// </summary>
        private static Dictionary<string, object> OperatingSystem()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            Put(values, "SerialNumber", Read("/etc/machine-id"));
            if (File.Exists("/etc/machine-id"))
                values["InstallDate"] = File.GetLastWriteTimeUtc("/etc/machine-id").ToString("yyyyMMddHHmmss") + ".000000+000";
            foreach (string line in (Read("/etc/os-release") ?? "").Split('\n'))
            {
                if (line.StartsWith("PRETTY_NAME=")) values["Caption"] = line.Substring(12).Trim('"');
                if (line.StartsWith("VERSION_ID=")) values["Version"] = line.Substring(11).Trim('"');
            }
            values["Organization"] = string.Empty;
            values["RegisteredUser"] = Environment.UserName;
            return values;
        }

        /// <summary>
        /// Disks of /sys/block (not loop, ram or zram devices), numbered in name order.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> Disks()
        {
            string[] names = Directory.Exists("/sys/block") ? Directory.GetFileSystemEntries("/sys/block").Select(Path.GetFileName)
                .Where(n => !Regex.IsMatch(n, "^(loop|ram|zram)")).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
            for (int i = 0; i < names.Length; i++)
            {
                string device = "/sys/block/" + names[i] + "/device/";
                string driver = LinkName(device + "driver"), bus = LinkName(device + "subsystem");
                Dictionary<string, object> values = new Dictionary<string, object>();
                values["Name"] = "\\\\.\\PHYSICALDRIVE" + i;
                values["DeviceID"] = values["Name"];
                values["Model"] = Read(device + "model") ?? (driver + " " + names[i]).Trim();
                values["Size"] = (ulong)(long.Parse(Read("/sys/block/" + names[i] + "/size") ?? "0") * 512);
                values["PNPDeviceID"] = (bus.Length > 0 ? bus.ToUpperInvariant() : "BLOCK") + "\\" + names[i].ToUpperInvariant();
                values["InterfaceType"] = names[i].StartsWith("hd") ? "IDE" : Read(device + "../../removable") == "1" || bus == "usb" ? "USB" : "SCSI";
                yield return values;
            }
        }

        /// <summary>
        /// The last part of a symbolic link's target, such as the driver a device is bound to.
        /// </summary>
        private static string LinkName(string path)
        {
            try { return Path.GetFileName(new Mono.Unix.UnixSymbolicLinkInfo(path).ContentsPath); } catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Mounted file systems by mount point; VolumeSerialNumber is the file system's UUID when
        /// /dev/disk/by-uuid names it.
        /// </summary>
        private static IEnumerable<Dictionary<string, object>> LogicalDisks()
        {
            Dictionary<string, string> uuids = new Dictionary<string, string>();
            if (Directory.Exists("/dev/disk/by-uuid"))
            {
                foreach (string link in Directory.GetFiles("/dev/disk/by-uuid"))
                {
                    string target = Mono.Unix.UnixPath.GetCompleteRealPath(link);
                    uuids[target] = Path.GetFileName(link);
                }
            }
            foreach (string line in (Read("/proc/mounts") ?? "").Split('\n'))
            {
                string[] fields = line.Split(' ');
                if (fields.Length < 3) continue;
                Dictionary<string, object> values = new Dictionary<string, object>();
                values["DeviceID"] = fields[1];
                values["FileSystem"] = fields[2];
                string uuid;
                if (uuids.TryGetValue(fields[0], out uuid)) values["VolumeSerialNumber"] = uuid;
                yield return values;
            }
        }
    }
}
