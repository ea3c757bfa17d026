/*
 * The handler's property page: its control shows the run mode and the start view, and Apply saves
 * them to the handler's registry key.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using ZenroTo.Common.ControlSnapIn.BaseClasses;

namespace ZenroTo.Common.ControlSnapIn.Property
{
    /// <summary>
    /// Apply is delegated to the page's Control, which must be a HandlersPropertiesControl. The
    /// result of its SaveFields decides whether the sheet keeps the changes.
    /// </summary>
    public class HandlerPropertyPage : PropertyPage
    {
        protected override bool OnApply()
        {
            return ((HandlersPropertiesControl) Control).SaveFields();
        }
    }

    public class HandlersPropertiesControl : UserControl
    {
        private readonly HandlerBase _handler;

        private readonly ComboBox _runMode = new ComboBox { Name = "RunMode", DropDownStyle = ComboBoxStyle.DropDownList, Left = 120, Top = 10 };

        private readonly ComboBox _startView = new ComboBox { Name = "StartView", DropDownStyle = ComboBoxStyle.DropDownList, Left = 120, Top = 40 };

        public HandlersPropertiesControl(HandlerPropertyPage page, ref HandlerBase handler)
        {
            _handler = handler;

            Controls.Add(new Label { Text = "Автозапуск", Left = 10, Top = 13 });
            Controls.Add(new Label { Text = "Вид окна", Left = 10, Top = 43 });

            foreach (var mode in new[] { HandlerBase.RunType.Manual, HandlerBase.RunType.Auto }) _runMode.Items.Add(mode);
            foreach (var view in new[] { ProcessWindowStyle.Normal, ProcessWindowStyle.Hidden, ProcessWindowStyle.Minimized, ProcessWindowStyle.Maximized }) _startView.Items.Add(view);

            // The current values are selected before the SelectedIndexChanged handlers are
            // attached, so filling the boxes does not mark the page dirty; only a later choice by
            // the user sets Dirty.
            _runMode.SelectedItem = handler.RunMode;
            _startView.SelectedItem = handler.StartView;

            _runMode.SelectedIndexChanged += (sender, args) => page.Dirty = true;
            _startView.SelectedIndexChanged += (sender, args) => page.Dirty = true;

            Controls.Add(_runMode);
            Controls.Add(_startView);
        }

        /// <summary>
        /// Передаёт выбранные значения обработчику и сохраняет их в реестре
        /// </summary>
        public bool SaveFields()
        {
            // Both choices are put on the handler before it saves, and the handler's own
            // SaveFields result is passed straight back to OnApply.
            _handler.RunMode = (HandlerBase.RunType) _runMode.SelectedItem;
            _handler.StartView = (ProcessWindowStyle) _startView.SelectedItem;
            return _handler.SaveFields();
        }
    }
}
