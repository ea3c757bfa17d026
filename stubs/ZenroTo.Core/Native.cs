/*
 * Stand-in for the maker's ZenroTo.Wrapper.WinApi and ZenroTo.Wrapper.Native, which no registry
 * serves. There are no windows here: a program publishes its process id as its window handle, and
 * a message posted to that handle is a file in the handle's folder under the temporary directory,
 * which the program takes with MessagesNative.Take. Registered message numbers are derived from
 * their names, so every process gets the same number for the same name, as RegisterWindowMessage
 * gives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenroTo.Wrapper.WinApi
{
    public sealed class RegisteredMessage
    {
        public RegisteredMessage(string name)
        {
            uint hash = 2166136261;
            foreach (var c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            Value = 0xC000 + hash % 0x4000;
        }

        public uint Value { get; private set; }
    }

    public static class WinRegMsg
    {
        public static readonly RegisteredMessage ItsDialogRemoteStop = new RegisteredMessage("ItsDialogRemoteStop");
        public static readonly RegisteredMessage ItsDialogRemoteSuspend = new RegisteredMessage("ItsDialogRemoteSuspend");
    }
}

namespace ZenroTo.Wrapper.Native
{
    public static class WindowsNative
    {
        public const uint WM_SHOWWINDOW = 0x0018;

        public enum SW
        {
            Hide = 0,
            ShowNormal = 1,
            Show = 5
        }

        public static bool SetForegroundWindow(IntPtr hwnd)
        {
            return ShowWindow(hwnd, SW.Show);
        }

        public static bool ShowWindow(IntPtr hwnd, SW command)
        {
            return MessagesNative.Post(hwnd, WM_SHOWWINDOW, (int) command, 0);
        }
    }

    public static class MessagesNative
    {
        private static string Folder(IntPtr hwnd)
        {
            return Path.Combine(Path.GetTempPath(), "zenroto-messages", hwnd.ToString());
        }

        /// <summary>
        /// Queues the message for the program that published the handle; false for no handle.
        /// </summary>
        public static bool Post(IntPtr hwnd, uint msg, int wParam, int lParam)
        {
            if (hwnd == IntPtr.Zero) return false;

            var folder = Directory.CreateDirectory(Folder(hwnd)).FullName;
            var name = string.Format("{0:D20}-{1:N}", DateTime.UtcNow.Ticks, Guid.NewGuid());
            File.WriteAllText(Path.Combine(folder, name + ".tmp"), string.Format("{0} {1} {2}", msg, wParam, lParam));
            File.Move(Path.Combine(folder, name + ".tmp"), Path.Combine(folder, name + ".msg"));
            return true;
        }

        /// <summary>
        /// Takes the messages posted to the handle, oldest first, as (msg, wParam, lParam).
        /// </summary>
        public static IList<int[]> Take(IntPtr hwnd)
        {
            var folder = Folder(hwnd);
            if (!Directory.Exists(folder)) return new int[0][];

            var messages = new List<int[]>();
            foreach (var file in Directory.GetFiles(folder, "*.msg").OrderBy(f => f))
            {
                messages.Add(File.ReadAllText(file).Split(' ').Select(n => (int) long.Parse(n)).ToArray());
                File.Delete(file);
            }
            return messages;
        }
    }
}
