/*
 * Stand-in for WPF's System.Windows.MessageBox, which does not run here: the updater's operations
 * name it in their error paths, and Mono loads the whole method's references before running it. It
 * writes the message to the error output, where no one can answer, and answers OK.
 */
using System;

namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            Console.Error.WriteLine("{0}: {1}", caption, messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
