/*
 * Passes the shared Settings instance, its full type name and the executing assembly to
 * ConfigManager.UpdateConfigFromFolder.
 */
using System.Reflection;
using ZenroTo.Core.Configs;
using ZenroTo.Wrapper.WinApi;
using ZenroTo.Common.ControlSnapIn.Properties;

namespace ZenroTo.Common.ControlSnapIn
{
    public static class EntryPoint
    {
        public static void Initialization()
        {
            ConfigManager.UpdateConfigFromFolder(
                Settings.Default,
                typeof (Settings).FullName,
                Assembly.GetExecutingAssembly());
        }
    }
}
