using Microsoft.ManagementConsole;

namespace ZenroTo.Common.ControlSnapIn.PKS.HandlersSheet
{
    /// <summary>
    /// Узел обработчиков: команда "Обновить" заново находит процессы обработчиков,
    /// а список обновляется по их событиям
    /// </summary>
    public class HandlersScopeNode : ScopeNode
    {
        protected override void OnRefresh(AsyncStatus status)
        {
            foreach (Handler handler in Config.GetHandlers())
            {
                handler.Refresh();
            }

            status.Complete(Properties.Resources.WorkerNodeName, true);
        }
    }
}
