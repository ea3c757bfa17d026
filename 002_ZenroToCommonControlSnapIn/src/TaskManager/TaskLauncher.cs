/*
 * Runs one HandlerBase operation for each of a set of handlers and reports the progress on the
 * console's status, when one is given.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.ManagementConsole;
using ZenroTo.Common.ControlSnapIn.BaseClasses;

namespace ZenroTo.Common.ControlSnapIn.TaskManager
{
    public enum TaskType
    {
        Start,
        RunAsync,
        StopAsync,
        SuspendAsync,
        ResumeAsync
    }

    public static class TaskLauncher
    {
        public static void Execute(IEnumerable<HandlerBase> handlers, TaskType taskType, string caption, AsyncStatus status = null)
        {
            // The sequence is enumerated once, so the count in the progress reports matches the
            // handlers actually acted on.
            var list = handlers.ToList();

            for (int i = 0; i < list.Count; i++)
            {
                // Progress is reported before each handler. With three handlers the status reads
                // 0/3, 1/3 and 2/3, and Complete then replaces the text with the caption.
                if (status != null) status.ReportProgress(i, list.Count, caption);

                switch (taskType)
                {
                    // Start is handled exactly like RunAsync.
                    case TaskType.Start:
                    case TaskType.RunAsync:
                        list[i].RunAsync();
                        break;
                    case TaskType.StopAsync:
                        list[i].StopAsync();
                        break;
                    case TaskType.SuspendAsync:
                        list[i].SuspendAsync();
                        break;
                    case TaskType.ResumeAsync:
                        list[i].ResumeAsync();
                        break;
                }
            }

            if (status != null) status.Complete(caption, true);
        }
    }
}
