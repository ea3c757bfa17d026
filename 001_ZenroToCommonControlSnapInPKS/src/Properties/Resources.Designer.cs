namespace ZenroTo.Common.ControlSnapIn.PKS.Properties {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenroTo.Common.ControlSnapIn.PKS.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дополнительно.
        /// </summary>
        internal static string ActionHandleDialog {
            get {
                return ResourceManager.GetString("ActionHandleDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод диалога управления обработчиком.
        /// </summary>
        internal static string ActionHandleDialogDescription {
            get {
                return ResourceManager.GetString("ActionHandleDialogDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод диалога управления обработчиком.
        /// </summary>
        internal static string ActionResumeAllHandlersDescription {
            get {
                return ResourceManager.GetString("ActionResumeAllHandlersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продлить всех.
        /// </summary>
        internal static string ActionResumeAllName {
            get {
                return ResourceManager.GetString("ActionResumeAllName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод формы управления обработчиком.
        /// </summary>
        internal static string ActionResumeHandlerDescription {
            get {
                return ResourceManager.GetString("ActionResumeHandlerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Продлить.
        /// </summary>
        internal static string ActionResumeName {
            get {
                return ResourceManager.GetString("ActionResumeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод диалога управления обработчиком.
        /// </summary>
        internal static string ActionRunAllHandlersDescription {
            get {
                return ResourceManager.GetString("ActionRunAllHandlersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запустить всех.
        /// </summary>
        internal static string ActionRunAllName {
            get {
                return ResourceManager.GetString("ActionRunAllName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод диалога управления обработчиком.
        /// </summary>
        internal static string ActionRunAutoHandlersDescription {
            get {
                return ResourceManager.GetString("ActionRunAutoHandlersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запустить автоматических.
        /// </summary>
        internal static string ActionRunAutoName {
            get {
                return ResourceManager.GetString("ActionRunAutoName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск обработчика.
        /// </summary>
        internal static string ActionRunHandlerDescription {
            get {
                return ResourceManager.GetString("ActionRunHandlerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск элементов управления, связанных с текущим обработчиком.
        /// </summary>
        internal static string ActionRunModuleDescription {
            get {
                return ResourceManager.GetString("ActionRunModuleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запустить.
        /// </summary>
        internal static string ActionRunName {
            get {
                return ResourceManager.GetString("ActionRunName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод диалога управления обработчиком.
        /// </summary>
        internal static string ActionStopAllHandlersDescription {
            get {
                return ResourceManager.GetString("ActionStopAllHandlersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановить всех.
        /// </summary>
        internal static string ActionStopAllName {
            get {
                return ResourceManager.GetString("ActionStopAllName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод формы управления обработчиком.
        /// </summary>
        internal static string ActionStopHandlerDescription {
            get {
                return ResourceManager.GetString("ActionStopHandlerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановить.
        /// </summary>
        internal static string ActionStopName {
            get {
                return ResourceManager.GetString("ActionStopName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод диалога управления обработчиком.
        /// </summary>
        internal static string ActionSuspendAllHandlersDescription {
            get {
                return ResourceManager.GetString("ActionSuspendAllHandlersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановить всех.
        /// </summary>
        internal static string ActionSuspendAllName {
            get {
                return ResourceManager.GetString("ActionSuspendAllName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод формы управления обработчиком.
        /// </summary>
        internal static string ActionSuspendHandlerDescription {
            get {
                return ResourceManager.GetString("ActionSuspendHandlerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановить.
        /// </summary>
        internal static string ActionSuspendName {
            get {
                return ResourceManager.GetString("ActionSuspendName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В панели управления.
        /// </summary>
        internal static string HandlerPropertiesPageSettings {
            get {
                return ResourceManager.GetString("HandlerPropertiesPageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработчики.
        /// </summary>
        internal static string HanlersProperty {
            get {
                return ResourceManager.GetString("HanlersProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на История работы.
        /// </summary>
        internal static string LogSnapInName {
            get {
                return ResourceManager.GetString("LogSnapInName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключить в полноэкранный режим.
        /// </summary>
        internal static string ModeActionContrastIconDescription {
            get {
                return ResourceManager.GetString("ModeActionContrastIconDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полноэкранный режим.
        /// </summary>
        internal static string ModeActionContrastIconName {
            get {
                return ResourceManager.GetString("ModeActionContrastIconName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выйти из полноэкранного режима.
        /// </summary>
        internal static string ModeActionDefaultIconDescription {
            get {
                return ResourceManager.GetString("ModeActionDefaultIconDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полноэкранный режим.
        /// </summary>
        internal static string ModeActionDefaultIconName {
            get {
                return ResourceManager.GetString("ModeActionDefaultIconName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление.
        /// </summary>
        internal static string ModuleNodeMame {
            get {
                return ResourceManager.GetString("ModuleNodeMame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Опции изменены, сохранить?.
        /// </summary>
        internal static string OptionsSaveChangesYesNoCancel {
            get {
                return ResourceManager.GetString("OptionsSaveChangesYesNoCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал обработчиков.
        /// </summary>
        internal static string PKSDisplayName {
            get {
                return ResourceManager.GetString("PKSDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал обработчиков.
        /// </summary>
        internal static string PKSFullName {
            get {
                return ResourceManager.GetString("PKSFullName", resourceCulture);
            }
        }
        
        internal static string PropertiesPageDescription {
            get {
                return ResourceManager.GetString("PropertiesPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Autorun.
        /// </summary>
        internal static string RegKey_AutoRun {
            get {
                return ResourceManager.GetString("RegKey_AutoRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Description.
        /// </summary>
        internal static string RegKey_Description {
            get {
                return ResourceManager.GetString("RegKey_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на FileName.
        /// </summary>
        internal static string RegKey_FileName {
            get {
                return ResourceManager.GetString("RegKey_FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Param.
        /// </summary>
        internal static string RegKey_Param {
            get {
                return ResourceManager.GetString("RegKey_Param", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PrlNumber.
        /// </summary>
        internal static string RegKey_PrlNumber {
            get {
                return ResourceManager.GetString("RegKey_PrlNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PrlQueueName.
        /// </summary>
        internal static string RegKey_PrlQueueName {
            get {
                return ResourceManager.GetString("RegKey_PrlQueueName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ShowOnConsole.
        /// </summary>
        internal static string RegKey_ShowOnConsole {
            get {
                return ResourceManager.GetString("RegKey_ShowOnConsole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на StartView.
        /// </summary>
        internal static string RegKey_StartView {
            get {
                return ResourceManager.GetString("RegKey_StartView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автозапуск.
        /// </summary>
        internal static string TableAutoRun {
            get {
                return ResourceManager.GetString("TableAutoRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Описание.
        /// </summary>
        internal static string TableDescription {
            get {
                return ResourceManager.GetString("TableDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        internal static string TableName {
            get {
                return ResourceManager.GetString("TableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Состояние.
        /// </summary>
        internal static string TableState {
            get {
                return ResourceManager.GetString("TableState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Информация.
        /// </summary>
        internal static string TextInformationTab {
            get {
                return ResourceManager.GetString("TextInformationTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал обработчиков ПКС и ИТС ПМЭ версия 5.2022.287.
        /// </summary>
        internal static string TextInstallerVersion {
            get {
                return ResourceManager.GetString("TextInstallerVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия обновления: {0}.
        /// </summary>
        internal static string TextUpdateVersion {
            get {
                return ResourceManager.GetString("TextUpdateVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        internal static string TypeAuto {
            get {
                return ResourceManager.GetString("TypeAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        internal static string TypeManual {
            get {
                return ResourceManager.GetString("TypeManual", resourceCulture);
            }
        }
        
        internal static string Vendor {
            get {
                return ResourceManager.GetString("Vendor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработчики.
        /// </summary>
        internal static string WorkerNodeName {
            get {
                return ResourceManager.GetString("WorkerNodeName", resourceCulture);
            }
        }
    }
}
