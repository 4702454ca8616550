namespace com.torlario.windows.outlook.plugin {
    using System.Collections.Generic;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    public sealed partial class OutlookPluginHost {

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        internal Microsoft.Office.Interop.Outlook.Application Application;

        private object missing = System.Type.Missing;

        [DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public OutlookPluginHost(Microsoft.Office.Tools.Outlook.Factory factory, System.IServiceProvider serviceProvider) :
                base(factory, serviceProvider, "AddIn", "OutlookPluginHost") {
            Globals.Factory = factory;
        }

        /// <summary>
        /// The add-in's form regions; it has none.
        /// </summary>
        [DebuggerNonUserCodeAttribute()]
        internal IList<Microsoft.Office.Tools.Outlook.IFormRegion> GetFormRegions() {
            return new List<Microsoft.Office.Tools.Outlook.IFormRegion>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "10.0.0.0")]
    internal sealed partial class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {

        public ThisFormRegionCollection(IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) :
                base(list) {
        }
    }
}
