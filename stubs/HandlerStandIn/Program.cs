/*
 * Stand-in handler program: what the snap-in launches as a handler. Its argument is its own key
 * under HKEY_LOCAL_MACHINE, written with '/'. It publishes its process id as its window handle
 * (HWND) and its state (CurrentState) there, and obeys the messages the snap-in posts: stop,
 * suspend and resume, and show window. Without an argument it is a module: it runs until killed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using ZenroTo.Wrapper.Native;
using ZenroTo.Wrapper.WinApi;

namespace HandlerStandIn
{
    internal static class Program
    {
        private const int Working = 1, Suspended = 4, Stopped = 6;

        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Thread.Sleep(Timeout.Infinite);
            }

            var keyPath = args[0].Replace('/', '\\');
            var hwnd = new IntPtr(Process.GetCurrentProcess().Id);
            MessagesNative.Take(hwnd);
            Write(keyPath, "HWND", hwnd.ToInt32());
            Write(keyPath, "CurrentState", Working);

            while (true)
            {
                foreach (var message in MessagesNative.Take(hwnd))
                {
                    if (message[0] == WinRegMsg.ItsDialogRemoteStop.Value)
                    {
                        Write(keyPath, "CurrentState", Stopped);
                        return 0;
                    }
                    if (message[0] == WinRegMsg.ItsDialogRemoteSuspend.Value)
                    {
                        Write(keyPath, "CurrentState", message[1] == 1 ? Suspended : Working);
                    }
                    else if (message[0] == WindowsNative.WM_SHOWWINDOW)
                    {
                        Console.WriteLine("shown");
                    }
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Opens and closes the key each time, so the value reaches the registry file at once.
        /// </summary>
        private static void Write(string keyPath, string name, int value)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(keyPath))
            {
                key.SetValue(name, value, RegistryValueKind.DWord);
            }
        }
    }
}
