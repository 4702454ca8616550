// Stand-in for the parts of Outlook's and Office's object model (interop) that the add-in calls
// and that OFCI/src/Microsoft does not declare, in the same style. Outlook is a host program
// that cannot run here: stubs/OutlookStandIn implements these interfaces.
//
// Here these declarations form an ordinary interop assembly that the add-in and the stand-ins
// reference, so [TypeIdentifier] names the attribute below and does not mark them as embedded
// types (the compiler hides embedded types of a referenced assembly).
namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;

    [System.AttributeUsage(System.AttributeTargets.All)]
    internal sealed class TypeIdentifierAttribute : System.Attribute {
        public TypeIdentifierAttribute() {
        }

        public TypeIdentifierAttribute(string scope, string identifier) {
        }
    }

    /// <summary>
    /// Empty here; Office's _IMsoDispObj carries the Application and Creator properties.
    /// </summary>
    [ComImport()]
    [Guid("000C0300-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface _IMsoDispObj {
    }

    [ComImport()]
    [Guid("000C0301-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface _IMsoOleAccDispObj : _IMsoDispObj {
    }

    [ComImport()]
    [Guid("618736E0-3C3D-11CF-810C-00AA00389B71")]
    [TypeIdentifier()]
    public interface IAccessible {
    }

    [ComImport()]
    [Guid("55F88893-7708-11D1-ACEB-006008961DA5")]
    [TypeIdentifier()]
    public interface CommandBars : _CommandBars {
    }

    [ComImport()]
    [Guid("000C030E-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface CommandBarButton : CommandBarControl {
        /// <summary>
        /// Office's CommandBarButton has many more members, such as OnAction, Picture and Execute;
        /// this one declares only these.
        /// </summary>
        string Caption { get; set; }
        string Tag { get; set; }
        bool Enabled { get; set; }
        string TooltipText { get; set; }
        MsoButtonState State { get; set; }
        int Left { get; }
        int Top { get; }
        int Height { get; set; }
        bool BeginGroup { get; set; }
        int FaceId { get; set; }
        MsoButtonStyle Style { get; set; }
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoControlType")]
    public enum MsoControlType {
        /// <summary>
        /// Office's MsoControlType has many more members, such as msoControlEdit and
        /// msoControlDropdown; only these three are declared here, with Office's values.
        /// </summary>
        msoControlCustom = 0,
        msoControlButton = 1,
        msoControlPopup = 10,
    }

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoButtonStyle")]
    public enum MsoButtonStyle {
        /// <summary>
        /// Office's MsoButtonStyle has further styles, such as msoButtonWrapText, that are not
        /// declared here.
        /// </summary>
        msoButtonAutomatic = 0,
        msoButtonIcon = 1,
        msoButtonCaption = 2,
        msoButtonIconAndCaption = 3,
    }
}

namespace Microsoft.Office.Interop.Outlook {
    using System.Runtime.InteropServices;

    [System.AttributeUsage(System.AttributeTargets.All)]
    internal sealed class TypeIdentifierAttribute : System.Attribute {
        public TypeIdentifierAttribute() {
        }

        public TypeIdentifierAttribute(string scope, string identifier) {
        }
    }

    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorersEvents_NewExplorerEventHandler")]
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    [ComImport()]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface Application {
        string Name { get; }
        Explorer ActiveExplorer();
        Explorers Explorers { get; }
    }

    [ComImport()]
    [Guid("00063003-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface Explorer {
        Selection Selection { get; }
        MAPIFolder CurrentFolder { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        void Activate();
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_CloseEventHandler Close;
    }

    [ComImport()]
    [Guid("0006300A-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface Explorers {
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    [ComImport()]
    [Guid("00063005-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface Inspector {
        object CurrentItem { get; }
    }

    [ComImport()]
    [Guid("00061033-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface MailItem : _MailItem {
    }

    [ComImport()]
    [Guid("00063006-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public interface MAPIFolder {
    }
}
