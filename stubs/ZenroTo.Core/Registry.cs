/*
 * Stand-in for the maker's registry extensions (ZenroTo.Core.Extensions), which no registry serves.
 * Mono's registry emulation keeps one cache per key folder for as long as a key on it is open and
 * never reads its file again, so a key the console keeps open would not see another process's
 * writes, as the Windows registry does. Once a key is opened through GetOrOpenEx, a timer reloads
 * every cached folder when it first sees it and whenever another process has changed its file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

namespace ZenroTo.Core.Extensions
{
    public static class RegistryExtensions
    {
        /// <summary>
        /// A null key opens the path under LocalMachine; a missing key stays null.
        /// </summary>
        public static RegistryKey GetOrOpenEx(this RegistryKey key, string path, bool writable)
        {
            FollowOtherProcesses();
            if (key != null) return key;
            return Registry.LocalMachine.OpenSubKey(path, writable);
        }

        public static T GetValueEx<T>(this RegistryKey key, string name, object defaultValue)
        {
            return (T) Convert.ChangeType(key.GetValue(name, defaultValue), typeof(T));
        }

        private static Timer _follower;

        private static void FollowOtherProcesses()
        {
            var handlerType = Type.GetType("Microsoft.Win32.KeyHandler");
            if (handlerType == null || _follower != null) return;

            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            var folders = (Hashtable) handlerType.GetField("dir_to_handler", flags).GetValue(null);
            var file = handlerType.GetField("file", flags);
            var values = handlerType.GetField("values", flags);
            var dirty = handlerType.GetField("dirty", flags);
            var load = handlerType.GetMethod("Load", flags, null, Type.EmptyTypes, null);
            var seen = new Dictionary<object, DateTime>();

            _follower = new Timer(state =>
                {
                    lock (handlerType)
                    {
                        foreach (var handler in new ArrayList(folders.Values))
                        {
                            var path = (string) file.GetValue(handler);
                            if (!File.Exists(path)) continue;

                            var written = File.GetLastWriteTimeUtc(path);
                            DateTime known;
                            if ((!seen.TryGetValue(handler, out known) || written != known) && !(bool) dirty.GetValue(handler))
                            {
                                lock (handler)
                                {
                                    ((Hashtable) values.GetValue(handler)).Clear();
                                    load.Invoke(handler, null);
                                }
                            }
                            seen[handler] = written;
                        }
                    }
                }, null, 0, 200);
        }
    }
}
