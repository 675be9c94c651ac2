/*
 * Keeps the three label style names for each user between sessions. Settings reads them in its
 * constructor to restore the last choices and writes each one back when its style property
 * changes. An empty default makes Settings fall back to the first style in the drawing.
 */
namespace SurfaceLabels.Properties
{
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    public sealed class LabelSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single shared instance so that Default can be read and written
        /// from more than one thread.
        /// </summary>
        private static LabelSettings defaultInstance = ((LabelSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new LabelSettings())));
        
        public static LabelSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User scope stores the value for each user and lets it be written at run time. Each
        /// property reads and writes its value by a key string that matches the property name.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CentriodStyleName {
            get {
                return ((string)(this["CentriodStyleName"]));
            }
            set {
                this["CentriodStyleName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ElevationStyleName {
            get {
                return ((string)(this["ElevationStyleName"]));
            }
            set {
                this["ElevationStyleName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SlopeStyleName {
            get {
                return ((string)(this["SlopeStyleName"]));
            }
            set {
                this["SlopeStyleName"] = value;
            }
        }
    }
}
