/*
 * Checks that the complex of a service is installed: its ITS_<service> key with its Options under
 * the base key.
 */
using Microsoft.Win32;
using ZenroTo.Common.ControlSnapIn.Service;

namespace ZenroTo.Common.ControlSnapIn.Util
{
    public static class ToSManager
    {
        public static bool Check(RegistryKey baseKey, TypeOfService typeOfService)
        {
            if (baseKey == null) return false;

            using (var options = baseKey.OpenSubKey(string.Format(@"ITS_{0}\Options", typeOfService)))
            {
                return options != null;
            }
        }
    }
}
