namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DINSPEC Mapping.xml")]
        public string MappingFileName {
            get {
                return ((string)(this["MappingFileName"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Program Files\\Autodesk\\ApplicationPlugins\\C3D CK DBD-BIM 2026\\Contents\\Resources\\D" +
            "INSPEC Mapping.user.xml")]
        public string UserMappingFilePath {
            get {
                return ((string)(this["UserMappingFilePath"]));
            }
            set {
                this["UserMappingFilePath"] = value;
            }
        }
    }
}
