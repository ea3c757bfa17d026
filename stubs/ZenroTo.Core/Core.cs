/*
 * Stand-in for the maker's core libraries ZenroTo.Core.Configs, ZenroTo.Core.Event,
 * ZenroTo.Core.Multithreading, ZenroTo.Core.Security and ZenroTo.Core.ProcessEx, which no registry
 * serves: only the members the snap-in calls, doing their work under Mono on Linux.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

namespace ZenroTo.Core.Configs
{
    public static class ConfigManager
    {
        /// <summary>
        /// Reads the section's settings from the assembly's .config file in its folder, when there
        /// is one; values of unknown settings are ignored and the others keep their defaults.
        /// </summary>
        public static void UpdateConfigFromFolder(ApplicationSettingsBase settings, string sectionName, Assembly assembly)
        {
            var file = assembly.Location + ".config";
            if (!File.Exists(file)) return;

            foreach (var section in XDocument.Load(file).Descendants(sectionName))
            {
                foreach (var setting in section.Elements("setting"))
                {
                    var property = settings.Properties[(string) setting.Attribute("name")];
                    if (property == null) continue;

                    settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType)
                        .ConvertFromInvariantString((string) setting.Element("value"));
                }
            }
        }
    }
}

namespace ZenroTo.Core.Event
{
    /// <summary>
    /// There is no Windows event log here: entries go to "&lt;log name&gt;.log" in the program's folder.
    /// </summary>
    public sealed class Logging
    {
        public static readonly Logging Instance = new Logging();

        private string _file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenroTo.log");
        private string _source = "ZenroTo";

        public void Initialize(string logName, string source)
        {
            _file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, logName + ".log");
            _source = source;
        }

        public void WriteInformation(string message)
        {
            Write("Information", message);
        }

        public void Put(Exception exception)
        {
            Put(exception, new string[0]);
        }

        public void Put(Exception exception, string[] details)
        {
            Write("Error", string.Join(Environment.NewLine, details.Concat(new[] { exception.ToString() })));
        }

        private void Write(string level, string message)
        {
            lock (this)
            {
                File.AppendAllText(_file, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] {3}{4}",
                                                        DateTime.Now, level, _source, message, Environment.NewLine));
            }
        }
    }
}

namespace ZenroTo.Core.Multithreading
{
    public static class AsyncExecute
    {
        /// <summary>
        /// Runs the operation on a worker thread after the delay in milliseconds; its error is logged.
        /// </summary>
        public static void ExecuteAsync(Func<bool> operation, int timeout)
        {
            ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        Thread.Sleep(timeout);
                        operation();
                    }
                    catch (Exception exception)
                    {
                        Event.Logging.Instance.Put(exception);
                    }
                });
        }
    }
}

namespace ZenroTo.Core.Security
{
    public static class Identity
    {
        /// <summary>
        /// Here the administrator is root.
        /// </summary>
        public static bool IsAnAdministrator()
        {
            return Environment.UserName == "root";
        }
    }
}

namespace ZenroTo.Core.ProcessEx
{
    public static class Launcher
    {
        private const string LaunchValue = "ConsoleProcessId";

        /// <summary>
        /// Records in the key that the console runs, as this process's id; no key, no record.
        /// </summary>
        public static void RegisterLaunch(RegistryKey key)
        {
            if (key == null) return;
            key.SetValue(LaunchValue, Process.GetCurrentProcess().Id, RegistryValueKind.DWord);
            key.Flush();
        }

        public static void DeregisterLaunch(RegistryKey key)
        {
            if (key == null) return;
            key.DeleteValue(LaunchValue, false);
            key.Flush();
        }
    }
}
