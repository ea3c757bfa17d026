/*
 * Stand-in for the maker's ZenroTo.Core.WMI, which no registry serves: there is no WMI here, so the
 * running processes are read from /proc. A managed program runs under mono, whose own name and
 * options come before the program's path in the command line and are passed over.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace ZenroTo.Core.WMI
{
    public static class ProcessWmi
    {
        /// <summary>
        /// Hands the process started from that path with those arguments, or null, to the callback.
        /// </summary>
        public static void AsyncGetProcessByCmdLine(string path, string arguments, Action<Process> callback)
        {
            ThreadPool.QueueUserWorkItem(state => callback(Find(program => Normalize(program) == Normalize(path), arguments)));
        }

        /// <summary>
        /// Hands the process whose program has that file name, or null, to the callback; null
        /// arguments match any.
        /// </summary>
        public static void AsyncGetLaunchedProcessByName(string name, string arguments, Action<Process> callback)
        {
            ThreadPool.QueueUserWorkItem(state => callback(Find(program => Path.GetFileName(Normalize(program)) == name, arguments)));
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/');
        }

        private static Process Find(Func<string, bool> isProgram, string arguments)
        {
            var self = Process.GetCurrentProcess().Id;

            foreach (var folder in Directory.GetDirectories("/proc"))
            {
                int id;
                if (!int.TryParse(Path.GetFileName(folder), out id) || id == self) continue;

                string[] line;
                try
                {
                    line = File.ReadAllText(Path.Combine(folder, "cmdline")).TrimEnd('\0').Split('\0');
                }
                catch (IOException)
                {
                    continue;
                }

                var words = line.AsEnumerable();
                if (Path.GetFileName(line[0]).StartsWith("mono"))
                    words = words.Skip(1).SkipWhile(word => word.StartsWith("-"));

                var program = words.FirstOrDefault();
                if (program == null || !isProgram(program)) continue;
                if (arguments != null && string.Join(" ", words.Skip(1)) != arguments.Trim()) continue;

                try
                {
                    return Process.GetProcessById(id);
                }
                catch (ArgumentException)
                {
                    // Ended meanwhile.
                }
            }
            return null;
        }
    }
}
