/*
 * Example MMC host: does MMC's part for the snap-in and no more. "MmcHost.exe seed" writes the keys
 * of registry.txt into the registry; without an argument the host creates SnapInPKS as MMC would and
 * runs the commands typed on stdin (type "help").
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using ZenroTo.Common.ControlSnapIn.PKS;

namespace MmcHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "seed")
            {
                Seed(Path.Combine(Folder, "registry.txt"));
                Console.WriteLine("seeded");
                return 0;
            }

            var host = new ConsoleHost(new SnapInPKS(), Console.Out);
            string line;
            Console.Write("> ");
            while ((line = Console.ReadLine()) != null && host.Execute(line))
            {
                Console.Write("> ");
            }
            return 0;
        }

        private static string Folder
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        /// <summary>
        /// Writes the keys of the data file under HKEY_LOCAL_MACHINE, each one emptied first of what
        /// an earlier seed or run left in it.
        /// </summary>
        private static void Seed(string dataFile)
        {
            RegistryKey key = null;
            foreach (var raw in File.ReadAllLines(dataFile))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";")) continue;

                if (line.StartsWith("["))
                {
                    var path = line.Trim('[', ']');
                    Registry.LocalMachine.DeleteSubKeyTree(path, false);
                    key = Registry.LocalMachine.CreateSubKey(path);
                    continue;
                }

                var name = line.Substring(0, line.IndexOf('='));
                var value = line.Substring(name.Length + 1).Replace("{bin}", Folder);
                if (value.StartsWith("dword:")) key.SetValue(name, int.Parse(value.Substring(6)), RegistryValueKind.DWord);
                else key.SetValue(name, value);
            }
        }
    }
}
