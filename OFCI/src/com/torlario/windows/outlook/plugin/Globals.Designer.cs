namespace com.torlario.windows.outlook.plugin {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class Globals {
        
        private Globals() {
        }
        
        private static OutlookPluginHost _OutlookPluginHost;
        
        private static Microsoft.Office.Tools.Outlook.Factory _factory;
        
        private static ThisRibbonCollection _ThisRibbonCollection;
        
        private static ThisFormRegionCollection _ThisFormRegionCollection;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        ///<summary>
        ///Represents the namespace object for the add-in named OutlookPluginHost.
        ///</summary>
        internal static OutlookPluginHost OutlookPluginHost {
            get {
                return _OutlookPluginHost;
            }
            set {
                if ((_OutlookPluginHost == null)) {
                    _OutlookPluginHost = value;
                }
                else {
                    throw new System.NotSupportedException("This object has already been set. Setting it again is not supported.");
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        ///<summary>
        ///Represents the native Tools factory object for this project.
        ///</summary>
        internal static Microsoft.Office.Tools.Outlook.Factory Factory {
            get {
                return _factory;
            }
            set {
                if ((_factory == null)) {
                    _factory = value;
                }
                else {
                    throw new System.NotSupportedException("This object has already been set. Setting it again is not supported.");
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        internal static ThisRibbonCollection Ribbons {
            get {
                if ((_ThisRibbonCollection == null)) {
                    _ThisRibbonCollection = new ThisRibbonCollection(((Microsoft.Office.Tools.Factory)(_factory)).GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
        internal static ThisFormRegionCollection FormRegions {
            get {
                if ((_ThisFormRegionCollection == null)) {
                    _ThisFormRegionCollection = new ThisFormRegionCollection(OutlookPluginHost.GetFormRegions());
                }
                return _ThisFormRegionCollection;
            }
        }
    }
}
