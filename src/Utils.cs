/*
 * Static helpers used across the program. They walk up the visual tree, write hex strings and
 * integers into byte arrays, and look up application resources. They also format and escape
 * strings, compare byte arrays, read processor IDs through WMI and write text to isolated storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Management;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using ixlaDor;
using Microsoft.Win32;

namespace ixlaDor
{
    public class Utils
    {
        /// <summary>
        /// The file in the roaming-user isolated store that WriteToFile replaces.
        /// </summary>
        private const string WriteToFileName = "Content.txt";

        /// <summary>
        /// Checks startObject itself first, then each visual parent. Returns null when no element
        /// on the way is of the given type.
        /// </summary>
        public static DependencyObject GetDependencyObjectFromVisualTree(DependencyObject startObject,
            Type type)
        {
            DependencyObject parent = startObject;
            while (parent != null)
            {
                if (type.IsInstanceOfType(parent))
                {
                    break;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent;
        }

        public static byte[] GetBytes(string hexString)
        {
            string hs = hexString;
            int byteLength = hs.Length / 2;
            // An odd-length string gets a leading zero, so "ABC" becomes "0ABC" and gives bytes
            // 0x0A and 0xBC. A non-hex pair throws from Byte.Parse.
            if (hs.Length % 2 != 0)
            {
                byteLength += 1;
                hs = "0" + hs;
            }
            byte[] bytes = new byte[byteLength];
            for (int i = 0; i < byteLength; ++i)
            {
                string str = hs.Substring(i * 2, 2);
                bytes[i] = Byte.Parse(str, System.Globalization.NumberStyles.AllowHexSpecifier,
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        public static void ConvertIntToBytes(uint value, byte[] bytes, int offset, bool IsLittleEndian)
        {
            if (bytes == null) return;
            // A null or too-short array is left unchanged without any error.
            if (bytes.Length < offset + 4) return;

            byte byte0 = (byte)(value & 0xff);
            byte byte1 = (byte)((value & 0xff00) >> 8);
            byte byte2 = (byte)((value & 0xff0000) >> 16);
            byte byte3 = (byte)((value & 0xff000000) >> 24);
            // For example, 0x11223344 is written 44 33 22 11 little-endian and 11 22 33 44
            // big-endian.
            if (IsLittleEndian)
            {
                bytes[offset] = byte0;
                bytes[offset + 1] = byte1;
                bytes[offset + 2] = byte2;
                bytes[offset + 3] = byte3;
            }
            else
            {
                bytes[offset + 3] = byte0;
                bytes[offset + 2] = byte1;
                bytes[offset + 1] = byte2;
                bytes[offset] = byte3;
            }
        }

        public static void ConvertIntToBytes(ushort value, byte[] bytes, int offset, bool IsLittleEndian)
        {
            if (bytes == null) return;
            if (bytes.Length < offset + 2) return;

            byte byte0 = (byte)(value & 0xff);
            byte byte1 = (byte)((value & 0xff00) >> 8);
            // For example, 0x1234 is written 34 12 little-endian and 12 34 big-endian.
            if (IsLittleEndian)
            {
                bytes[offset] = byte0;
                bytes[offset + 1] = byte1;
            }
            else
            {
                bytes[offset + 1] = byte0;
                bytes[offset] = byte1;
            }
        }

        public static void ConvertH2StringToBytes(string value, byte[] bytes, int offset, bool IsLittleEndian)
        {
            if (string.IsNullOrEmpty(value)) return;
            if (bytes == null) return;
            string hs = value;
            int byteLength = hs.Length / 2;
            if (hs.Length % 2 != 0)
            {
                byteLength += 1;
                hs = "0" + hs;
            }

            // The whole value must fit at offset, or nothing is written.
            if (bytes.Length < offset + byteLength) return;

            string pack;
            // Pairs are read from the right end of the string. For example, "1A2B3" is padded to
            // "01A2B3" and written B3 A2 01 little-endian or 01 A2 B3 big-endian.
            if (IsLittleEndian)
            {
                for (int i = 0; i < byteLength; ++i)
                {
                    pack = hs.Substring(hs.Length - 2 - i * 2, 2);
                    bytes[i + offset] = Byte.Parse(pack, System.Globalization.NumberStyles.AllowHexSpecifier,
                        System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                for (int i = 0; i < byteLength; ++i)
                {
                    pack = hs.Substring(hs.Length - 2 - i * 2, 2);
                    bytes[offset + byteLength - 1 - i] = Byte.Parse(pack, System.Globalization.NumberStyles.AllowHexSpecifier,
                        System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        public static object FindResource(string key)
        {
            // Returns null when the key is not found or when the lookup throws, for example when
            // there is no current Application.
            try
            {
                return Application.Current.TryFindResource(key);
            }
            catch
            {
                return null;
            }
        }

        public static string GetResourceString(string key)
        {
            try
            {
                // A missing key, a resource that is not a string and any lookup error all give an
                // empty string.
                string resource = (string)Application.Current.TryFindResource(key);
                if (resource == null) return string.Empty;
                return resource;
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string BuildNumber(string originalNumber)
        {
            string[] strArrays = originalNumber.Split(new char[] { '.' });
            return strArrays[0] + "." + strArrays[1] + " (Build " + strArrays[2] + ")";
        }

        public static string Escape(string input)
        {
            // Brackets, asterisks and percent signs are wrapped in brackets, and single quotes are
            // doubled. The second replace also hits the bracket added for "[", which the third
            // replace undoes. For example, "a[b]" becomes "a[[]b]", then "a[[[]]b[]]", then
            // "a[[]b[]]".
            string strReturn = input.Replace("[", "[[]");
            strReturn = strReturn.Replace("]", "[]]");
            strReturn = strReturn.Replace("[[[]]", "[[]");
            strReturn = strReturn.Replace("*", "[*]");
            strReturn = strReturn.Replace("%", "[%]");
            strReturn = strReturn.Replace("'", "''");
            return strReturn;
        }

        public static bool IsDateTimeEqualInitialValue(DateTime time)
        {
            // Only the date is compared, so any time of day on 1 January 1970 counts as equal.
            return time.Year == 1970 && time.Month == 1 && time.Day == 1;
        }

        public static bool ByteArraysEquals(byte[] temp1, byte[] temp2)
        {
            // Null arguments throw. Arrays of different lengths are unequal without any contents
            // being compared.
            if (temp1.Length != temp2.Length) return false;
            for (int i = 0; i < temp1.Length; ++i)
            {
                if (temp1[i] != temp2[i]) return false;
            }
            return true;
        }

        public static string GetMachineInfo()
        {
            bool retryFlag = false;
            // Allows up to 500 attempts with a one-second pause after each failure. Each error
            // goes to CustomExceptionHandler, unwrapped to its inner exception when there is one.
            int retry = 500;
            string pid = string.Empty;
            while (!retryFlag && retry != 0)
            {
                // The ID string is cleared at the start of each attempt, so a new attempt does not
                // append to a failed partial read.
                pid = string.Empty;
                try
                {
                    using (ManagementClass mc = new ManagementClass("Win32_Processor"))
                    using (ManagementObjectCollection moc = mc.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            // The IDs of all processors are joined with no separator; a processor
                            // that reports no ID adds nothing.
                            pid += mo.Properties["ProcessorId"].Value?.ToString();
                        }
                    }
                    retryFlag = true;
                    break;
                }
                catch (Exception e)
                {
                    retryFlag = false;
                    --retry;
                    Thread.Sleep(1000);
                    CustomExceptionHandler ex = new CustomExceptionHandler();
                    if (e.InnerException != null)
                    {
                        ex.ProcessErrorMsg(e.InnerException);
                    }
                    else
                    {
                        ex.ProcessErrorMsg(e);
                    }
                }
            }

            return pid;
        }

        [IsolatedStorageFilePermission(SecurityAction.Demand, UsageAllowed = IsolatedStorageContainment.AssemblyIsolationByRoamingUser)]
        public static void WriteToFile(string content)
        {
            IsolatedStorageScope scope = IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming;
            // FileMode.Create replaces any earlier contents of the file. The store is per user and
            // assembly and roams with the user profile.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(scope, null, null))
            using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(WriteToFileName, FileMode.Create, store)))
            {
                writer.Write(content);
            }
        }

        [IsolatedStorageFilePermission(SecurityAction.Demand, UsageAllowed = IsolatedStorageContainment.AssemblyIsolationByMachine)]
        public static bool CheckForRegister()
        {
            bool registered = false;
            return registered;
        }
    }
}
