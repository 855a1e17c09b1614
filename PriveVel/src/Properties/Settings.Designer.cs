namespace PriveVel.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("238, 180, 180")]
        public global::System.Drawing.Color BalloonErrBG {
            get {
                return ((global::System.Drawing.Color)(this["BalloonErrBG"]));
            }
            set {
                this["BalloonErrBG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("201, 4, 12")]
        public global::System.Drawing.Color BalloonErrFGLabel {
            get {
                return ((global::System.Drawing.Color)(this["BalloonErrFGLabel"]));
            }
            set {
                this["BalloonErrFGLabel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ControlDarkDark")]
        public global::System.Drawing.Color BalloonErrFGText {
            get {
                return ((global::System.Drawing.Color)(this["BalloonErrFGText"]));
            }
            set {
                this["BalloonErrFGText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Gainsboro")]
        public global::System.Drawing.Color BalloonInfoBG {
            get {
                return ((global::System.Drawing.Color)(this["BalloonInfoBG"]));
            }
            set {
                this["BalloonInfoBG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ControlDarkDark")]
        public global::System.Drawing.Color BalloonInfoFGLabel {
            get {
                return ((global::System.Drawing.Color)(this["BalloonInfoFGLabel"]));
            }
            set {
                this["BalloonInfoFGLabel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Gray")]
        public global::System.Drawing.Color BalloonInfoFGText {
            get {
                return ((global::System.Drawing.Color)(this["BalloonInfoFGText"]));
            }
            set {
                this["BalloonInfoFGText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF6F6F6F")]
        public string CLR_TextBlack {
            get {
                return ((string)(this["CLR_TextBlack"]));
            }
            set {
                this["CLR_TextBlack"] = value;
            }
        }
    }
}
