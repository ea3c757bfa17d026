/*
 * Shows the configured handlers as rows of an MMC result list and lets the user open a dialog for
 * a handler or run, stop, suspend and resume handlers, one at a time or in bulk. The handler list
 * is loaded into a static field when the view is constructed. At the end of OnInitialize,
 * InitializationShow turns each handler into a result node and wires the handler's StateChanged
 * and AutoRunModeChanged events back into UpdateCell and UpdateActions, so rows and enabled
 * actions follow handler state. Every action carries an ActionName tag, and OnAction,
 * OnSelectionAction and OnModeAction switch on that tag. A row is tied to its handler only by
 * matching the node's DisplayName to Handler.Name, and cells are found by column title through
 * GetColumnIndex, so both names and titles are expected to be unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ManagementConsole;
using ZenroTo.Common.ControlSnapIn.BaseClasses;
using ZenroTo.Common.ControlSnapIn.PKS.Properties;
using ZenroTo.Common.ControlSnapIn.Property;
using ZenroTo.Common.ControlSnapIn.Service;
using ZenroTo.Common.ControlSnapIn.TaskManager;
using Action = Microsoft.ManagementConsole.Action;

namespace ZenroTo.Common.ControlSnapIn.PKS.HandlersSheet
{
    public class HandlersListView : MmcListView
    {
        /// <summary>
        /// Stored in each Action's Tag and cast back in the three dispatch methods, so every tagged
        /// action must carry one of these values.
        /// </summary>
        private enum ActionName
        {
            /// <summary>
            /// The two icon-scheme values are handled by OnModeAction.
            /// </summary>
            UseDefaultIcon,
            UseContrastIcon,
            /// <summary>
            /// ShowDialog and the four Async values are per-handler actions, dispatched in
            /// OnSelectionAction on the selected row.
            /// </summary>
            ShowDialog,
            /// <summary>
            /// RunAuto through ResumeAll are bulk actions, dispatched in OnAction over the filtered
            /// handler list.
            /// </summary>
            RunAuto,
            RunAll,
            StopAll,
            SuspendAll,
            ResumeAll,
            RunAsync,
            StopAsync,
            SuspendAsync,
            ResumeAsync
        }

        /// <summary>
        /// Static, so it is shared by every instance of this view, and each constructor call
        /// replaces it with a fresh list from Config. Rows, callbacks and property pages all
        /// resolve handlers here by name.
        /// </summary>
        private static List<Handler> _Handlers;

        public HandlersListView()
        {
            // Loaded before OnInitialize, which needs it to build the rows through
            // InitializationShow.
            _Handlers = Config.GetHandlers();
        }

        /// <summary>
        /// Columns and action panes are set up first and rows are added last, because
        /// InitializationShow fills each node's subitems in the column order created here.
        /// </summary>
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            // Исходная инициализация.


            Columns[0].Title = Resources.TableName;
            Columns[0].SetWidth(120);
            // The added columns map to node subitems in order: state is subitem 0, auto-run is 1
            // and description is 2. GetColumnIndex reproduces these indices from the titles.
            Columns.Add(new MmcListViewColumn(Resources.TableState, 80));
            Columns.Add(new MmcListViewColumn(Resources.TableAutoRun, 90));
            Columns.Add(new MmcListViewColumn(Resources.TableDescription, 450));

            Mode = MmcListViewMode.LargeIcon;

            // Стандартные команды.

            ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionRunAllName,
                    Description = Resources.ActionRunAllHandlersDescription,
                    ImageIndex = 9,
                    Tag = ActionName.RunAll
                });

            // Auto-run starts only handlers that are stopped and whose RunMode is Auto, while
            // run-all starts every stopped handler.
            ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionRunAutoName,
                    Description = Resources.ActionRunAutoHandlersDescription,
                    ImageIndex = 10,
                    Tag = ActionName.RunAuto
                });

            ActionsPaneItems.Add(new ActionSeparator());

            // The bulk actions reuse image indices 9, 11, 12 and 13, the same indices the matching
            // per-handler actions get in OnSelectionChanged.
            ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionStopAllName,
                    Description = Resources.ActionStopAllHandlersDescription,
                    ImageIndex = 11,
                    Tag = ActionName.StopAll
                });

            ActionsPaneItems.Add(new ActionSeparator());

            ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionSuspendAllName,
                    Description = Resources.ActionSuspendAllHandlersDescription,
                    ImageIndex = 12,
                    Tag = ActionName.SuspendAll
                });

            ActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ActionResumeAllName,
                    Description = Resources.ActionResumeAllHandlersDescription,
                    ImageIndex = 13,
                    Tag = ActionName.ResumeAll
                });


            // Общие команды (не зависят от выбора).

            ModeActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ModeActionDefaultIconName,
                    Description = Resources.ModeActionDefaultIconDescription,
                    ImageIndex = -1,
                    Tag = ActionName.UseDefaultIcon
                });
            // Mode actions don't depend on the selection. Both switch the icon scheme in
            // OnModeAction.
            ModeActionsPaneItems.Add(new Action
                {
                    DisplayName = Resources.ModeActionContrastIconName,
                    Description = Resources.ModeActionContrastIconDescription,
                    ImageIndex = -1,
                    Tag = ActionName.UseContrastIcon
                });

            // Покзать содержимое.
            InitializationShow();
        }

        /// <summary>
        /// Runs on every handler's StateChanged. While exactly one row is selected, it recomputes
        /// the enabled flags of the per-handler actions, using the same rules as
        /// OnSelectionChanged: dialog and suspend need Working, run needs Stopped, stop needs any
        /// state but Stopped, and resume needs Suspended.
        /// </summary>
        private void UpdateActions(Handler handler)
        {
            if (SelectedNodes.Count == 1)
            {
                foreach (ResultNode node in ResultNodes)
                {
                    // The changed handler only has to own a row here. The flags below are then
                    // computed from the state of the selected row's handler.
                    if (node.DisplayName.Equals(handler.Name))
                    {
                        Handler.HandlerState taskState =
                            _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).State;

                        // All flag changes happen between BeginUpdates and EndUpdates, so they are
                        // applied as one batch.
                        SelectionData.BeginUpdates();

                        foreach (var item in SelectionData.ActionsPaneItems)
                        {
                            // ActionSeparator entries are not Action, so the as-cast yields null
                            // and they are skipped.
                            var action = item as Action;
                            if (action != null)
                            {
                                // Actions are recognised by DisplayName against the resource
                                // strings, so these names must match the ones OnSelectionChanged
                                // gives the actions it builds.
                                if (action.DisplayName.Equals(Resources.ActionHandleDialog))
                                {
                                    action.Enabled = Handler.HandlerState.Working == taskState;
                                }
                                if (action.DisplayName.Equals(Resources.ActionRunName))
                                {
                                    action.Enabled = Handler.HandlerState.Stopped == taskState;
                                }
                                if (action.DisplayName.Equals(Resources.ActionStopName))
                                {
                                    action.Enabled = Handler.HandlerState.Stopped != taskState;
                                }
                                if (action.DisplayName.Equals(Resources.ActionSuspendName))
                                {
                                    action.Enabled = Handler.HandlerState.Working == taskState;
                                }
                                if (action.DisplayName.Equals(Resources.ActionResumeName))
                                {
                                    action.Enabled = Handler.HandlerState.Suspended == taskState;
                                }
                            }
                        }

                        SelectionData.EndUpdates();

                        // Only the first row matching the handler's name triggers the refresh.
                        break;
                    }
                }
            }
        }

        #region Calldack's

        /// <summary>
        /// Rebuilds the selection-dependent action pane whenever the selection changes.
        /// </summary>
        protected override void OnSelectionChanged(SyncStatus status)
        {
            // An empty selection clears SelectionData and returns, so nothing below reads
            // SelectedNodes[0] when there is none.
            if (SelectedNodes.Count == 0)
            {
                SelectionData.Clear();
                return;
            }

            SelectionData.Update(null, false, null, null);

            // Only a single selection gets per-handler actions and the Properties verb. With
            // several rows selected, only the Update call above runs.
            if (SelectedNodes.Count == 1)
            {
                // Достать список доступных действий.                
                SelectionData.ActionsPaneItems.Clear();

                // Enabling Properties is what lets OnAddPropertyPages be reached for this row.
                SelectionData.EnabledStandardVerbs = StandardVerbs.Properties;

                // Достать список комманд и состояние указанного обработчика.
                Handler.HandlerState taskState = _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).State;

                // Показать содержимое.

                Action showDialog = new Action
                                        {
                                            DisplayName = Resources.ActionHandleDialog,
                                            Description = Resources.ActionHandleDialogDescription,
                                            Tag = ActionName.ShowDialog,
                                            Enabled = Handler.HandlerState.Working == taskState,
                                            ImageIndex = 5
                                        };

                // The pane order is dialog, separator, run, stop, separator, suspend, resume. For
                // a Suspended handler, only Stop and Resume start enabled.
                SelectionData.ActionsPaneItems.Add(showDialog);

                SelectionData.ActionsPaneItems.Add(new ActionSeparator());

                Action runAsync = new Action
                                      {
                                          DisplayName = Resources.ActionRunName,
                                          Description = Resources.ActionRunHandlerDescription,
                                          Tag = ActionName.RunAsync,
                                          Enabled = Handler.HandlerState.Stopped == taskState,
                                          ImageIndex = 9
                                      };

                SelectionData.ActionsPaneItems.Add(runAsync);

                Action stopAsync = new Action
                                       {
                                           DisplayName = Resources.ActionStopName,
                                           Description = Resources.ActionStopHandlerDescription,
                                           Tag = ActionName.StopAsync,
                                           Enabled = Handler.HandlerState.Stopped != taskState,
                                           ImageIndex = 11
                                       };

                SelectionData.ActionsPaneItems.Add(stopAsync);

                SelectionData.ActionsPaneItems.Add(new ActionSeparator());

                Action suspendAsync = new Action
                                          {
                                              DisplayName = Resources.ActionSuspendName,
                                              Description = Resources.ActionSuspendHandlerDescription,
                                              Tag = ActionName.SuspendAsync,
                                              Enabled = Handler.HandlerState.Working == taskState,
                                              ImageIndex = 12
                                          };

                SelectionData.ActionsPaneItems.Add(suspendAsync);

                Action resumeAsync = new Action
                                         {
                                             DisplayName = Resources.ActionResumeName,
                                             Description = Resources.ActionResumeHandlerDescription,
                                             Tag = ActionName.ResumeAsync,
                                             Enabled = Handler.HandlerState.Suspended == taskState,
                                             ImageIndex = 13
                                         };

                SelectionData.ActionsPaneItems.Add(resumeAsync);
            }
        }

        /// <summary>
        /// Reached through the Properties verb. A page is built only when exactly one row is
        /// selected.
        /// </summary>
        protected override void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
            if (SelectedNodes.Count == 1)
            {
                HandlerPropertyPage propertyPage = new HandlerPropertyPage {Title = Resources.HandlerPropertiesPageSettings};

                // Find returns the first handler with the row's name.
                HandlerBase handler = _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName);

                // The handler is passed by ref as a local HandlerBase, so a reassignment inside
                // the control changes this local, not the entry in _Handlers.
                propertyPage.Control = new Property.HandlersPropertiesControl(propertyPage, ref handler);

                propertyPageCollection.Add(propertyPage);
            }
        }

        protected override void OnSelectionAction(Action action, AsyncStatus status)
        {
            // Status is marked complete before the handler call, so completion is reported
            // whatever the call then does.
            status.Complete("", true);

            // Each case resolves the handler again from the first selected row's name at the
            // moment the action fires.
            switch ((ActionName) action.Tag)
            {
                case ActionName.RunAsync:
                    _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).RunAsync();                    
                    break;
                case ActionName.StopAsync:
                    _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).StopAsync();
                    break;
                case ActionName.SuspendAsync:
                    _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).SuspendAsync();
                    break;
                case ActionName.ResumeAsync:
                    _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).ResumeAsync();
                    break;
                case ActionName.ShowDialog:
                    _Handlers.Find(n => n.Name == SelectedNodes[0].DisplayName).ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// For each bulk action, _Handlers is filtered by state and the sequence is passed to
        /// TaskLauncher.Execute with the task type, the PKS full name and the console status. The
        /// Where filters are lazy, so handler states are read when TaskLauncher enumerates them,
        /// not here.
        /// </summary>
        protected override void OnAction(Action action, AsyncStatus status)
        {
            switch ((ActionName) action.Tag)
            {
                case ActionName.RunAll:
                    TaskLauncher.Execute(_Handlers.Where(n => n.IsStopped()),
                                         TaskType.RunAsync, Resources.PKSFullName, status);
                    break;
                case ActionName.RunAuto:
                    // For example, among a stopped Auto handler, a stopped handler with another
                    // RunMode and a working Auto handler, only the first is started.
                    TaskLauncher.Execute(
                        _Handlers.Where(n => n.IsStopped()).Where(n => n.RunMode == Handler.RunType.Auto),
                        TaskType.RunAsync, Resources.PKSFullName, status);
                    break;
                case ActionName.StopAll:
                    // Stop selects every handler that is not stopped, so suspended handlers are
                    // stopped as well as working ones.
                    TaskLauncher.Execute(_Handlers.Where(n => !n.IsStopped()),
                                         TaskType.StopAsync, Resources.PKSFullName, status);
                    break;
                case ActionName.SuspendAll:
                    TaskLauncher.Execute(_Handlers.Where(n => n.IsWorking()),
                                         TaskType.SuspendAsync, Resources.PKSFullName, status);
                    break;
                case ActionName.ResumeAll:
                    TaskLauncher.Execute(_Handlers.Where(n => n.IsSuspended()), TaskType.ResumeAsync,
                                         Resources.PKSFullName, status);
                    break;
            }
        }

        /// <summary>
        /// After the scheme changes, each state cell is rewritten with force on, so UpdateCell
        /// reassigns every row's ImageIndex from the new scheme.
        /// </summary>
        protected override void OnModeAction(Action action, AsyncStatus status)
        {
            switch ((ActionName) action.Tag)
            {
                case ActionName.UseDefaultIcon:
                    IconLoader.ChangeScheme(false);
                    foreach (Handler handler in _Handlers)
                    {
                        UpdateCell(handler, Resources.TableState);
                    }
                    break;
                case ActionName.UseContrastIcon:
                    IconLoader.ChangeScheme(true);
                    foreach (Handler handler in _Handlers)
                    {
                        UpdateCell(handler, Resources.TableState);
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Adds one result node per handler and subscribes to its change events. A null handler
        /// list leaves the view empty.
        /// </summary>
        internal void InitializationShow()
        {
            if (_Handlers != null)
            {
                foreach (Handler handler in _Handlers)
                {
                    // Формирование отображаемого объекта.
                    ResultNode node = new ResultNode
                                          {
                                              DisplayName = handler.Name,
                                              ImageIndex =
                                                  IconLoader.GetHandlerIconId(handler.State)
                                          };

                    // Добавление свойств в отображаемый объект.
                    node.SubItemDisplayNames.Add(handler.StateAsString());
                    // Subitems are added as state, run mode, description to match columns 1 to 3,
                    // and UpdateCell writes back into these positions.
                    node.SubItemDisplayNames.Add(handler.RunModeAsString());
                    node.SubItemDisplayNames.Add(handler.Description);

                    ResultNodes.Add(node);

                    // Добавление событий на обновление.
                    handler.AutoRunModeChanged += (sender, args) =>
                        UpdateCell(sender as Handler, Resources.TableAutoRun);

                    // A state change refreshes both the state cell with its icon and the enabled
                    // actions. An auto-run change refreshes only the auto-run cell.
                    handler.StateChanged += (sender, args) => UpdateCell(sender as Handler, Resources.TableState);
                    handler.StateChanged += (sender, args) => UpdateActions(sender as Handler);
                }
            }
        }

        /// <summary>
        /// Each time the view is shown, both dynamic cells of every row are rewritten from current
        /// handler state, since force defaults to true.
        /// </summary>
        protected override void OnShow()
        {
            foreach (Handler handler in _Handlers)
            {
                UpdateCell(handler, Resources.TableState);
                UpdateCell(handler, Resources.TableAutoRun);
            }
        }

        /// <summary>
        /// Updates one column in every row whose name matches the handler. With force false, a cell
        /// (and, for the state column, the icon) is written only when the newly computed text or
        /// icon differs from what is shown. With the default force true, it is always written. Any
        /// column title other than state or auto-run changes nothing.
        /// </summary>
        internal void UpdateCell(Handler handler, string column, bool force = true)
        {
            // Locking the view serialises concurrent calls, so two updates don't interleave on the
            // same row.
            lock (this)
            {
                // The loop doesn't stop at the first match, so rows with duplicate names are all
                // updated.
                for (int i = 0; i < ResultNodes.Count; i++)
                {
                    if (ResultNodes[i].DisplayName.Equals(handler.Name))
                    {
                        if (column.Equals(Resources.TableState))
                        {
                            string displayState = handler.StateAsString();
                            int iconId = IconLoader.GetHandlerIconId(handler.State);

                            // For example, if a handler that is already shown with its current
                            // text and icon reports a state change with force false, nothing is
                            // rewritten.
                            if (!displayState.Equals(ResultNodes[i].SubItemDisplayNames[GetColumnIndex(column)]) ||
                                !iconId.Equals(ResultNodes[i].ImageIndex) || force)
                            {
                                ResultNodes[i].SubItemDisplayNames[GetColumnIndex(column)] = displayState;
                                ResultNodes[i].ImageIndex = iconId;
                            }
                        }
                        if (column.Equals(Resources.TableAutoRun))
                        {
                            string displayRunMode = handler.RunModeAsString();
                            int columnIndex = GetColumnIndex(column);

                            if (!displayRunMode.Equals(ResultNodes[i].SubItemDisplayNames[columnIndex]) || force)
                            {
                                ResultNodes[i].SubItemDisplayNames[columnIndex] = displayRunMode;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a column title into an index into a node's SubItemDisplayNames, which hold the
        /// columns after the first.
        /// </summary>
        internal int GetColumnIndex(string columnName)
        {
            // Stays -1 if the scan throws, for example on a column with a null Title.
            int columnIndex = -1; // Не найдено совпадений.
            try
            {
                // With columns Name, State, AutoRun and Description, the AutoRun title makes
                // TakeWhile count Name and State, giving 2, which the decrement below turns into
                // subitem 1.
                columnIndex = Columns.ToArray().TakeWhile(n => !n.Title.Equals(columnName)).Count();
                // A match on column 0 gives 0, which is not decremented. No match counts every
                // column, giving Columns.Count minus one.
                if (columnIndex > 0) columnIndex--;
            }
            catch (Exception)
            {
            }
            return columnIndex;
        }
    }
}
