/*
 * Generated application settings exposing one shared Default instance. CheckHealthInterval is the
 * health-check timer period in milliseconds, used by Helper. ApiUrl is the base that ApiClient
 * appends its endpoint paths to. Both are read-only application-scoped values taken from the app
 * config, falling back to the declared defaults.
 */
namespace LormeDor.ObveNix.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.6.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Wrapped by Synchronized so the timer thread and notification threads go through a
        /// synchronized settings object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// With the default of 0 the timer period is zero, so the health check posts once at
        /// startup and never repeats; a value n above 0 repeats it every n milliseconds.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CheckHealthInterval {
            get {
                // The indexer returns object, and the cast unboxes the stored int.
                return ((int)(this["CheckHealthInterval"]));
            }
        }
        
        /// <summary>
        /// Base address of the remote API; the receipt and scanner addresses are built from it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.example/v1/")]
        public string ApiUrl {
            get {
                // Callers append "scanner" or the receipt path directly with no separator, so the
                // value must end in "/": a base ending "v1/" gives ".../v1/scanner".
                return ((string)(this["ApiUrl"]));
            }
        }
    }
}
