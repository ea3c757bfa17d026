/*
 * Lists the console's modules in a report view and lets the user run or close one. The module list
 * is read once, when the view object is created. OnInitialize builds one row per module, keeps the
 * Module itself in the row's Tag, and subscribes to its Started and Stopped events so that
 * UpdateState redraws that row's state text and icon. Selecting exactly one row offers Run and
 * Close actions. Invoking either casts the first selected row's Tag back to Module and calls
 * RunAsync or Close on it.
 */
using System.Collections.Generic;
using Microsoft.ManagementConsole;
using ZenroTo.Common.ControlSnapIn.PKS.Properties;
using Action = Microsoft.ManagementConsole.Action;
using States = ZenroTo.Common.ControlSnapIn.Properties.Resources;

namespace ZenroTo.Common.ControlSnapIn.PKS.ModulesSheet
{
    /// <summary>
    /// Список модулей: запуск и закрытие выбранного модуля, состояние следует за его процессом
    /// </summary>
    public class ModulesListView : MmcListView
    {
        private enum ActionName
        {
            Run,
            Close
        }

        /// <summary>
        /// Filled once per view instance; nothing in this class reads the module list again, so
        /// rows always mirror what Config returned at construction.
        /// </summary>
        private readonly List<Module> _modules = Config.GetModules();

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            Columns[0].Title = Resources.TableName;
            Columns[0].SetWidth(120);
            Columns.Add(new MmcListViewColumn(Resources.TableState, 80));
            Columns.Add(new MmcListViewColumn(Resources.TableDescription, 450));

            Mode = MmcListViewMode.Report;

            foreach (Module module in _modules)
            {
                ResultNode node = new ResultNode { DisplayName = module.Name, Tag = module };
                // The first subitem is the state column. It stays empty here and UpdateState fills
                // it just below, so the description must remain the second subitem.
                node.SubItemDisplayNames.Add(string.Empty);
                node.SubItemDisplayNames.Add(module.Description);
                ResultNodes.Add(node);
                UpdateState(node);

                // Each lambda captures this row's node, so an event redraws only the row of the
                // module that raised it.
                module.Started += (sender, args) => UpdateState(node);
                module.Stopped += (sender, args) => UpdateState(node);
            }
        }

        private void UpdateState(ResultNode node)
        {
            bool isRunning = ((Module) node.Tag).IsRunning();

            // Only two states are shown: a module that is not running gets the Stopped text and
            // the Stopped handler icon, whatever the reason it is not running.
            node.SubItemDisplayNames[0] = isRunning ? States.RunningStateWorking : States.RunningStateStop;
            node.ImageIndex = Service.IconLoader.GetHandlerIconId(isRunning
                ? BaseClasses.HandlerBase.HandlerState.Working
                : BaseClasses.HandlerBase.HandlerState.Stopped);
        }

        protected override void OnSelectionChanged(SyncStatus status)
        {
            SelectionData.Clear();

            // With no row or several rows selected, the actions pane stays empty. Because of this,
            // OnSelectionAction only runs with a single selected node and can read
            // SelectedNodes[0].
            if (SelectedNodes.Count != 1) return;

            SelectionData.Update(SelectedNodes[0].Tag, false, null, null);

            SelectionData.ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionRunName,
                    Description = Resources.ActionRunModuleDescription,
                    Tag = ActionName.Run,
                    ImageIndex = 9
                });
            SelectionData.ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionStopName,
                    Description = Resources.ActionStopHandlerDescription,
                    Tag = ActionName.Close,
                    ImageIndex = 11
                });
        }

        protected override void OnSelectionAction(Action action, AsyncStatus status)
        {
            Module module = (Module) SelectedNodes[0].Tag;

            switch ((ActionName) action.Tag)
            {
                case ActionName.Run:
                    module.RunAsync();
                    break;
                case ActionName.Close:
                    module.Close();
                    break;
            }

            // Completion is reported right after the call, with the module's name as the status
            // text; this method never calls UpdateState, so the row changes only when the module
            // raises Started or Stopped.
            status.Complete(module.Name, true);
        }
    }
}
