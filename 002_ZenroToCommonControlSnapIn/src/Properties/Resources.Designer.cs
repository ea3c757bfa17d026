namespace ZenroTo.Common.ControlSnapIn.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и пр.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenroTo.Common.ControlSnapIn.Properties.Resources", typeof(Resources).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск {0}: {1}.
        /// </summary>
        public static string EventLogRun {
            get {
                return ResourceManager.GetString("EventLogRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Останов {0}: {1}.
        /// </summary>
        public static string EventLogStop {
            get {
                return ResourceManager.GetString("EventLogStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CurrentState.
        /// </summary>
        public static string RegKey_CurrentState {
            get {
                return ResourceManager.GetString("RegKey_CurrentState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на HWND.
        /// </summary>
        public static string RegKey_HWND {
            get {
                return ResourceManager.GetString("RegKey_HWND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string RunningStateError {
            get {
                return ResourceManager.GetString("RunningStateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализация.
        /// </summary>
        public static string RunningStateInit {
            get {
                return ResourceManager.GetString("RunningStateInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановлен.
        /// </summary>
        public static string RunningStateStop {
            get {
                return ResourceManager.GetString("RunningStateStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Работает.
        /// </summary>
        public static string RunningStateWorking {
            get {
                return ResourceManager.GetString("RunningStateWorking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание.
        /// </summary>
        public static string RunningStateWaiting {
            get {
                return ResourceManager.GetString("RunningStateWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановлен.
        /// </summary>
        public static string RunningStateSuspended {
            get {
                return ResourceManager.GetString("RunningStateSuspended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестно.
        /// </summary>
        public static string RunningStateNull {
            get {
                return ResourceManager.GetString("RunningStateNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        public static string RunAuto {
            get {
                return ResourceManager.GetString("RunAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string RunManual {
            get {
                return ResourceManager.GetString("RunManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} не завершился за отведённое время. Завершить принудительно?.
        /// </summary>
        public static string HandlersStopTimeoutMsg {
            get {
                return ResourceManager.GetString("HandlersStopTimeoutMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Останов обработчика {0}.
        /// </summary>
        public static string HandlersStopTimeoutTitle {
            get {
                return ResourceManager.GetString("HandlersStopTimeoutTitle", resourceCulture);
            }
        }
    }
}
