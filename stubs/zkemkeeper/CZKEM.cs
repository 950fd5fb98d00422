// Stand-in for the fingerprint terminal SDK (zkemkeeper.CZKEM, a COM control that talks to a
// physical terminal). This is an in-memory terminal with only the members RensaBex calls: users,
// cards, templates, time zones, clock and logs live in this object, and BackupData/RestoreData
// write and read them to a text file, which is the only way logs get in. It reports its own
// identity, never the vendor or MAC that RensaBex's OEM check asks for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace zkemkeeper
{
    public class CZKEM
    {
        private class User
        {
            public string Name = string.Empty;
            public string Password = string.Empty;
            public int Privilege;
            public bool Enabled = true;
            public int Card;
            public int Verify;
            public string TZ = string.Empty;
            public string[] Templates = new string[10];
        }

        private class Log
        {
            public int Enroll;
            public int Verify;
            public int InOut;
            public DateTime Time;
            public int WorkCode;
        }

        private readonly SortedDictionary<int, User> users = new SortedDictionary<int, User>();
        private readonly List<Log> logs = new List<Log>();
        private readonly Dictionary<int, string> timeZones = new Dictionary<int, string>();
        private readonly Dictionary<int, int> info = new Dictionary<int, int> { { 2, 1 } };
        private IEnumerator<KeyValuePair<int, User>> userReader;
        private int logReader = -1;
        private int cardNumber;
        private TimeSpan clockOffset = TimeSpan.Zero;
        private string ip = string.Empty;
        private string firmware = "Ver 1.0.0";

        /// <summary>
        /// This terminal asks for no communication password, so any key is taken.
        /// </summary>
        public bool SetCommPassword(int key)
        {
            return true;
        }

        /// <summary>
        /// Checks only that the address parses and the port is positive, then keeps the address;
        /// the SDK's Connect_Net opens a network link to the terminal and returns false when none
        /// answers.
        /// </summary>
        public bool Connect_Net(string ip, int port)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address) || port <= 0)
            {
                return false;
            }
            this.ip = ip;
            return true;
        }

        /// <summary>
        /// Ignores the machine number and opens nothing; the SDK's Connect_Com opens the serial
        /// port to the terminal.
        /// </summary>
        public bool Connect_Com(int comm, int machine, int baudrate)
        {
            return comm >= 0 && baudrate > 0;
        }

        public void Disconnect()
        {
            userReader = null;
            logReader = -1;
        }

        public bool GetDeviceInfo(int machine, int infoNo, ref int value)
        {
            info.TryGetValue(infoNo, out value);
            return true;
        }

        public bool SetDeviceInfo(int machine, int infoNo, int value)
        {
            info[infoNo] = value;
            return true;
        }

        /// <summary>
        /// This and the next three methods return fixed text, where the SDK reads the serial, MAC,
        /// product code and vendor from the connected terminal.
        /// </summary>
        public bool GetSerialNumber(int machine, out string serial)
        {
            serial = "STANDIN0001";
            return true;
        }

        public bool GetDeviceMAC(int machine, ref string mac)
        {
            mac = "02:00:00:00:00:01";
            return true;
        }

        public bool GetProductCode(int machine, out string code)
        {
            code = "STANDIN";
            return true;
        }

        public bool GetVendor(ref string vendor)
        {
            vendor = "~OEMVendor=Stand-in terminal";
            return true;
        }

        /// <summary>
        /// Does nothing; in the SDK, EnableDevice with false stops the terminal taking input from
        /// people at it until it is enabled again.
        /// </summary>
        public bool EnableDevice(int machine, bool enable)
        {
            return true;
        }

        public bool GetDeviceIP(int machine, ref string ip)
        {
            ip = this.ip;
            return true;
        }

        public bool SetDeviceIP(int machine, string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address))
            {
                return false;
            }
            this.ip = ip;
            return true;
        }

        public bool GetSDKVersion(ref string version)
        {
            version = "1.0";
            return true;
        }

        public bool GetFirmwareVersion(int machine, ref string version)
        {
            version = firmware;
            return true;
        }

        /// <summary>
        /// 1 administrators, 2 users, 3 templates, 4 passwords, 6 attendance logs; others 0.
        /// </summary>
        public bool GetDeviceStatus(int machine, int status, ref int value)
        {
            switch (status)
            {
                case 1: value = users.Values.Count(u => u.Privilege > 0); break;
                case 2: value = users.Count; break;
                case 3: value = users.Values.Sum(u => u.Templates.Count(t => !string.IsNullOrEmpty(t))); break;
                case 4: value = users.Values.Count(u => u.Password.Length > 0); break;
                case 6: value = logs.Count; break;
                default: value = 0; break;
            }
            return true;
        }

        /// <summary>
        /// Only drops the open user and log readers; the SDK's RestartDevice makes the terminal
        /// reboot, which ends the connection.
        /// </summary>
        public bool RestartDevice(int machine)
        {
            Disconnect();
            return true;
        }

        public bool RefreshData(int machine)
        {
            return true;
        }

        public bool GetDeviceTime(int machine, ref int year, ref int month, ref int day, ref int hour, ref int minute, ref int second)
        {
            DateTime now = DateTime.Now + clockOffset;
            year = now.Year; month = now.Month; day = now.Day;
            hour = now.Hour; minute = now.Minute; second = now.Second;
            return true;
        }

        public bool SetDeviceTime(int machine)
        {
            clockOffset = TimeSpan.Zero;
            return true;
        }

        public bool SetDeviceTime2(int machine, int year, int month, int day, int hour, int minute, int second)
        {
            try
            {
                clockOffset = new DateTime(year, month, day, hour, minute, second) - DateTime.Now;
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        public bool ReadAllUserID(int machine)
        {
            userReader = users.ToList().GetEnumerator();
            return true;
        }

        public bool GetAllUserInfo(int machine, ref int enroll, ref string name, ref string password, ref int privilege, ref bool enabled)
        {
            if (userReader == null || !userReader.MoveNext())
            {
                userReader = null;
                return false;
            }
            User user = userReader.Current.Value;
            enroll = userReader.Current.Key;
            name = user.Name;
            password = user.Password;
            privilege = user.Privilege;
            enabled = user.Enabled;
            cardNumber = user.Card;
            return true;
        }

        public int get_CardNumber(int index)
        {
            return cardNumber;
        }

        public bool set_CardNumber(int index, int value)
        {
            cardNumber = value;
            return true;
        }

        /// <summary>
        /// Writes the user with the card number cached by set_CardNumber.
        /// </summary>
        public bool SetUserInfo(int machine, int enroll, string name, string password, int privilege, bool enabled)
        {
            if (enroll <= 0)
            {
                return false;
            }
            User user;
            if (!users.TryGetValue(enroll, out user))
            {
                users[enroll] = user = new User();
            }
            user.Name = name ?? string.Empty;
            user.Password = password ?? string.Empty;
            user.Privilege = privilege;
            user.Enabled = enabled;
            user.Card = cardNumber;
            return true;
        }

        public bool SetUserInfoEx(int machine, int enroll, int verifyStyle, ref byte reserved)
        {
            User user;
            if (!users.TryGetValue(enroll, out user))
            {
                return false;
            }
            user.Verify = verifyStyle;
            return true;
        }

        public bool GetUserTmpStr(int machine, int enroll, int finger, ref string template, ref int length)
        {
            User user;
            if (finger < 0 || finger > 9 || !users.TryGetValue(enroll, out user) || string.IsNullOrEmpty(user.Templates[finger]))
            {
                return false;
            }
            template = user.Templates[finger];
            length = template.Length;
            return true;
        }

        public bool SetUserTmpStr(int machine, int enroll, int finger, string template)
        {
            User user;
            if (finger < 0 || finger > 9 || string.IsNullOrEmpty(template) || !users.TryGetValue(enroll, out user))
            {
                return false;
            }
            user.Templates[finger] = template;
            return true;
        }

        /// <summary>
        /// Backup 0 to 9 removes one template, 10 the password, 11 all templates, 12 the whole user.
        /// </summary>
        public bool DeleteEnrollData(int machine, int enroll, int enrollMachine, int backup)
        {
            User user;
            if (!users.TryGetValue(enroll, out user))
            {
                return false;
            }
            if (backup >= 0 && backup <= 9)
            {
                bool had = !string.IsNullOrEmpty(user.Templates[backup]);
                user.Templates[backup] = null;
                return had;
            }
            switch (backup)
            {
                case 10: user.Password = string.Empty; return true;
                case 11: user.Templates = new string[10]; return true;
                case 12: return users.Remove(enroll);
            }
            return false;
        }

        public bool ReadGeneralLogData(int machine)
        {
            logReader = 0;
            return true;
        }

        public bool GetGeneralExtLogData(int machine, ref int enroll, ref int verify, ref int inOut, ref int year, ref int month, ref int day,
                                         ref int hour, ref int minute, ref int second, ref int workCode, ref int reserved)
        {
            if (logReader < 0 || logReader >= logs.Count)
            {
                logReader = -1;
                return false;
            }
            Log log = logs[logReader++];
            enroll = log.Enroll;
            verify = log.Verify;
            inOut = log.InOut;
            year = log.Time.Year; month = log.Time.Month; day = log.Time.Day;
            hour = log.Time.Hour; minute = log.Time.Minute; second = log.Time.Second;
            workCode = log.WorkCode;
            reserved = 0;
            return true;
        }

        public bool ClearGLog(int machine)
        {
            logs.Clear();
            return true;
        }

        /// <summary>
        /// Only checks that the file exists and takes its name as the firmware version; the SDK's
        /// UpdateFirmware sends the file to the terminal to install.
        /// </summary>
        public bool UpdateFirmware(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            firmware = Path.GetFileNameWithoutExtension(file);
            return true;
        }

        public bool SetTZInfo(int machine, int id, string tz)
        {
            if (id <= 0 || tz == null)
            {
                return false;
            }
            timeZones[id] = tz;
            return true;
        }

        public bool ClearAdministrators(int machine)
        {
            foreach (User user in users.Values)
            {
                user.Privilege = 0;
            }
            return true;
        }

        /// <summary>
        /// 1 clears the attendance logs, 2 the templates, 5 the users.
        /// </summary>
        public bool ClearData(int machine, int flag)
        {
            switch (flag)
            {
                case 1: logs.Clear(); return true;
                case 2:
                    foreach (User user in users.Values) user.Templates = new string[10];
                    return true;
                case 5: users.Clear(); return true;
            }
            return false;
        }

        public bool SetUserTZStr(int machine, int enroll, string tz)
        {
            User user;
            if (!users.TryGetValue(enroll, out user))
            {
                return false;
            }
            user.TZ = tz ?? string.Empty;
            return true;
        }

        public bool GetUserTZStr(int machine, int enroll, ref string tz)
        {
            User user;
            if (!users.TryGetValue(enroll, out user))
            {
                return false;
            }
            tz = user.TZ;
            return true;
        }

        /// <summary>
        /// This terminal keeps templates in one text form, so the conversion hands the text on.
        /// </summary>
        public bool FPTempConvertStr(string template, ref string converted, ref int size)
        {
            if (string.IsNullOrEmpty(template))
            {
                return false;
            }
            converted = template;
            size = template.Length;
            return true;
        }

        /// <summary>
        /// Writes users (U), templates (T), time zones (Z) and logs (L), one tab-separated record a line.
        /// </summary>
        public bool BackupData(string file)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(file))
                {
                    foreach (KeyValuePair<int, User> pair in users)
                    {
                        User u = pair.Value;
                        writer.WriteLine(string.Join("\t", "U", pair.Key, u.Name, u.Password, u.Privilege, u.Card, u.Enabled ? 1 : 0, u.Verify, u.TZ));
                        for (int finger = 0; finger < 10; finger++)
                        {
                            if (!string.IsNullOrEmpty(u.Templates[finger]))
                                writer.WriteLine(string.Join("\t", "T", pair.Key, finger, u.Templates[finger]));
                        }
                    }
                    foreach (KeyValuePair<int, string> pair in timeZones)
                    {
                        writer.WriteLine(string.Join("\t", "Z", pair.Key, pair.Value));
                    }
                    foreach (Log log in logs)
                    {
                        writer.WriteLine(string.Join("\t", "L", log.Enroll, log.Verify, log.InOut,
                            log.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), log.WorkCode));
                    }
                }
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
        /// Replaces everything held with the records of a BackupData file; a malformed file changes nothing.
        /// </summary>
        public bool RestoreData(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            SortedDictionary<int, User> newUsers = new SortedDictionary<int, User>();
            List<Log> newLogs = new List<Log>();
            Dictionary<int, string> newZones = new Dictionary<int, string>();
            try
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] f = line.Split('\t');
                    switch (f[0])
                    {
                        case "U":
                            newUsers[int.Parse(f[1])] = new User
                            {
                                Name = f[2], Password = f[3], Privilege = int.Parse(f[4]), Card = int.Parse(f[5]),
                                Enabled = f[6] == "1", Verify = int.Parse(f[7]), TZ = f[8]
                            };
                            break;
                        case "T":
                            newUsers[int.Parse(f[1])].Templates[int.Parse(f[2])] = f[3];
                            break;
                        case "Z":
                            newZones[int.Parse(f[1])] = f[2];
                            break;
                        case "L":
                            newLogs.Add(new Log
                            {
                                Enroll = int.Parse(f[1]), Verify = int.Parse(f[2]), InOut = int.Parse(f[3]),
                                Time = DateTime.ParseExact(f[4], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), WorkCode = int.Parse(f[5])
                            });
                            break;
                        case "":
                            break;
                        default:
                            return false;
                    }
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is KeyNotFoundException)
            {
                return false;
            }
            users.Clear();
            foreach (KeyValuePair<int, User> pair in newUsers) users[pair.Key] = pair.Value;
            logs.Clear();
            logs.AddRange(newLogs);
            timeZones.Clear();
            foreach (KeyValuePair<int, string> pair in newZones) timeZones[pair.Key] = pair.Value;
            return true;
        }
    }
}
