namespace ZenroTo.Common.ControlSnapIn.PKS.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO\\ITS_PKS\\Options\\Client")]
        public string OptionsKey {
            get {
                return ((string)(this["OptionsKey"]));
            }
            set {
                this["OptionsKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO\\ITS_PKS\\Registration\\Handlers")]
        public string HandlersKey {
            get {
                return ((string)(this["HandlersKey"]));
            }
            set {
                this["HandlersKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO\\ITS_PKS\\Registration\\Controls")]
        public string ModulesKey {
            get {
                return ((string)(this["ModulesKey"]));
            }
            set {
                this["ModulesKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO")]
        public string BaseVELVEROKey {
            get {
                return ((string)(this["BaseVELVEROKey"]));
            }
            set {
                this["BaseVELVEROKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("150")]
        public int OptionsGridSplitterPos {
            get {
                return ((int)(this["OptionsGridSplitterPos"]));
            }
            set {
                this["OptionsGridSplitterPos"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO\\ITS_PKS\\Registration\\Handlers\\PKSIn\\DirFileClient\\")]
        public string PKSInFileClient {
            get {
                return ((string)(this["PKSInFileClient"]));
            }
            set {
                this["PKSInFileClient"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO\\ITS_PKS\\Registration\\Handlers\\PKSIn\\DirFinDoc\\")]
        public string PKSInFinDoc {
            get {
                return ((string)(this["PKSInFinDoc"]));
            }
            set {
                this["PKSInFinDoc"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\VELVERO\\ITS_PKS\\Registration\\Handlers\\PKSOut\\OutQueGate")]
        public string PKSOutQueGate {
            get {
                return ((string)(this["PKSOutQueGate"]));
            }
            set {
                this["PKSOutQueGate"] = value;
            }
        }
    }
}
