/*
 * Holds shared helpers for display scaling, file locations, parsing, comparing mail addresses and
 * getting COM identity. The DPI value and list separator are read once and cached in static
 * fields.
 */
using System;
using System.Linq;
using System.Threading;

namespace SecureMail
{
    internal class Utils
    {
        private static int dpi = 0;
        public static int DPI
        {
            get
            {
                // Zero marks the value as not yet read, so the system DPI is queried once.
                if (dpi == 0)
                    dpi = WinAPI.GetSystemDpi();
                return dpi;
            }
        }

        public static string ListSeparator
        {
            get
            {
                // Stays null if the thread has no culture, and is then read again on the next
                // call.
                if (string.IsNullOrEmpty(listSeparator))
                {
                    var ci = Thread.CurrentThread.CurrentCulture;
                    if (ci != null)
                        listSeparator = ci.TextInfo.ListSeparator;
                }
                return listSeparator;
            }
        }

        private static string listSeparator = null;

        internal static int GetDPISize(int source)
        {
            // At 120 DPI a size of 10 becomes 10 × 1.25 = 12.5, and Math.Round's default midpoint
            // rounding to even gives 12.
            if (DPI == 96)
                return source;
            else
                return (int)Math.Round(source * (DPI / 96f));
        }

        internal static string GetAddinLocation()
        {
            // CodeBase is a URI, so it is turned into a local path before its directory is taken.
            var uri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            var path = System.IO.Path.GetDirectoryName(uri.LocalPath);
            return path + System.IO.Path.DirectorySeparatorChar;
        }

        internal static string GetUserDataLocation(params string[] subFolders)
        {
            var separator = System.IO.Path.DirectorySeparatorChar.ToString();
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Sub-folders are nested in the order given under the roaming application data folder.
            if (subFolders != null && subFolders.Length > 0)
            {
                path += separator + string.Join(separator, subFolders);
            }
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);
            // The folder is created if missing, and the path returned ends with a separator.
            return path + separator;
        }

        internal static long ParseLong(string value, long defValue = 0)
        {
            long result = defValue;
            // TryParse sets result to 0 on failure, so the default must be set again.
            if (!long.TryParse(value, out result))
                result = defValue;

            return result;
        }

        internal static bool IsDomainEqual(string address1, string address2)
        {
            bool result = false;
            if (address1 != null && address2 != null)
            {
                var index1 = address1.IndexOf('@');
                var index2 = address2.IndexOf('@');
                // Both addresses need a non-empty part before '@'; the domains are compared
                // without regard to case.
                if (index1 > 0 && index2 > 0)
                    result = 0 == string.Compare(address1.Substring(index1 + 1), address2.Substring(index2 + 1), true);
            }
            return result;
        }

        internal static string ConvertToSecure(string address, string secureAddress)
        {
            if (string.IsNullOrEmpty(secureAddress))
                return address;

            var index1 = address.IndexOf('@');
            var domain1 = (index1 > 0) ? address.Substring(index1 + 1) : address;
            var index2 = secureAddress.IndexOf('@');
            var domain2 = (index2 > 0) ? secureAddress.Substring(index2 + 1) : secureAddress;

            if ((index1 > 0) && (domain1 != domain2))
                return address.Replace("@", ".at.") + "@" + domain2;
            else
                return address;
        }

        internal static long GetIUnknown(object obj)
        {
            // GetIUnknownForObject adds a reference, which is released here; the pointer value is
            // returned only as a number that identifies the object.
            if (obj.GetType().IsCOMObject)
            {
                IntPtr unk = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(obj);
                var result = unk.ToInt64();
                System.Runtime.InteropServices.Marshal.Release(unk);
                return result;
            }
            return 0;
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ControlState
    {
        isUp = 0,
        isFocused = 1,
        isPressed = 2
    }
}
