/*
 * The part of MMC the example host plays: the scope tree, the shown node's list view with its rows,
 * the selection, the actions of the view, its mode menu and the selection, the Refresh and
 * Properties verbs, and the property sheet, shown as a Windows Forms window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Action = Microsoft.ManagementConsole.Action;

namespace MmcHost
{
    public class ConsoleHost
    {
        private const string Help =
            "tree | show <node> | rows | select <row> | actions | do <action> | refresh | properties | set <field>=<value> | apply | wait <seconds> | quit";

        private readonly SnapIn _snapIn;
        private readonly TextWriter _output;
        private ScopeNode _node;
        private MmcListView _view;
        private PropertyPage _page;
        private Form _sheet;

        /// <summary>
        /// MMC has created the snap-in; loading it runs its OnInitialize.
        /// </summary>
        public ConsoleHost(SnapIn snapIn, TextWriter output)
        {
            _snapIn = snapIn;
            _output = output;
            _snapIn.MmcInitialize();
        }

        public MmcListView View
        {
            get { return _view; }
        }

        /// <summary>
        /// Runs one typed command; false once the console is closed.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0] : string.Empty;
            var argument = words.Length > 1 ? words[1] : string.Empty;
            int number;
            int.TryParse(argument, out number);

            try
            {
                switch (command)
                {
                    case "tree":
                        PrintTree();
                        break;
                    case "show":
                        _node = _snapIn.RootNode.Children[number];
                        _view = _node.MmcShow();
                        PrintRows();
                        break;
                    case "rows":
                        PrintRows();
                        break;
                    case "select":
                        _view.MmcSelect(number);
                        PrintActions();
                        break;
                    case "actions":
                        PrintActions();
                        break;
                    case "do":
                        var status = _view.MmcInvoke(Actions()[number]);
                        _output.WriteLine("status: {0}", status.Text);
                        break;
                    case "refresh":
                        _node.MmcRefresh();
                        PrintRows();
                        break;
                    case "properties":
                        OpenProperties();
                        break;
                    case "set":
                        var field = argument.Split('=');
                        var box = (ComboBox) _page.Control.Controls.Find(field[0], true)[0];
                        box.SelectedItem = box.Items.Cast<object>().First(item => item.ToString() == field[1]);
                        PrintFields();
                        break;
                    case "apply":
                        _output.WriteLine("applied: {0}", _page.MmcApply());
                        _sheet.Close();
                        break;
                    case "wait":
                        Thread.Sleep(number * 1000);
                        break;
                    case "quit":
                        _snapIn.MmcShutdown();
                        return false;
                    default:
                        _output.WriteLine(Help);
                        break;
                }
            }
            catch (Exception exception)
            {
                _output.WriteLine("{0}: {1}", command, exception.Message);
            }

            Application.DoEvents();
            return true;
        }

        private void PrintTree()
        {
            _output.WriteLine("{0} [icon {1}]", _snapIn.RootNode.DisplayName, _snapIn.RootNode.ImageIndex);
            for (var i = 0; i < _snapIn.RootNode.Children.Count; i++)
            {
                var child = _snapIn.RootNode.Children[i];
                _output.WriteLine("  {0}. {1} [icon {2}]", i, child.DisplayName, child.ImageIndex);
            }
        }

        private void PrintRows()
        {
            _output.WriteLine(string.Join(" | ", _view.Columns.Select(column => column.Title)));
            for (var i = 0; i < _view.ResultNodes.Count; i++)
            {
                var node = _view.ResultNodes[i];
                _output.WriteLine("{0}. {1} | {2} [icon {3}]", i, node.DisplayName, string.Join(" | ", node.SubItemDisplayNames), node.ImageIndex);
            }
        }

        /// <summary>
        /// The actions of the view, then of its mode menu, then of the selection, numbered as "do" takes them.
        /// </summary>
        private List<Action> Actions()
        {
            return _view.ActionsPaneItems.Concat(_view.ModeActionsPaneItems).Concat(_view.SelectionData.ActionsPaneItems)
                        .OfType<Action>().ToList();
        }

        private void PrintActions()
        {
            var actions = Actions();
            for (var i = 0; i < actions.Count; i++)
            {
                _output.WriteLine("{0}. {1}{2}", i, actions[i].DisplayName, actions[i].Enabled ? string.Empty : " (disabled)");
            }
        }

        private void OpenProperties()
        {
            var pages = _view.MmcProperties();
            if (pages.Count == 0)
            {
                _output.WriteLine("properties: none for this selection");
                return;
            }

            // Only the first page is hosted, alone in a plain form. MMC shows every page of the
            // sheet as a tab, and the "set" and "apply" commands reach only this one page.
            _page = pages[0];
            _sheet = new Form { Text = _page.Title, Width = 400, Height = 200 };
            _sheet.Controls.Add(_page.Control);
            _page.Control.Dock = DockStyle.Fill;
            _sheet.Show();
            PrintFields();
        }

        private void PrintFields()
        {
            _output.WriteLine(_page.Title);
            foreach (var box in _page.Control.Controls.OfType<ComboBox>())
            {
                _output.WriteLine("  {0}={1} ({2})", box.Name, box.SelectedItem, string.Join(", ", box.Items.Cast<object>()));
            }
        }
    }
}
