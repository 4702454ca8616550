namespace Microsoft.Office.Interop.Outlook {
    using System.Runtime.InteropServices;
    using System.Collections;
    using System;
    
    
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_CloseEventHandler")]
    public delegate void ExplorerEvents_10_CloseEventHandler();
    
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_SelectionChangeEventHandler")]
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlSaveAsType")]
    public enum OlSaveAsType {
        
        olTXT,
        
        olRTF,
        
        olTemplate,
        
        olMSG,
        
        olDoc,
        
        olHTML,
        
        olVCard,
        
        olVCal,
        
        olICal,
        
        olMSGUnicode,
        
        olMHTML,
    }

    [ComImport()]
    [Guid("00063087-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface Selection : IEnumerable {
        [DispId(80)]
        int Count { [DispId(80)]
        get; }

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object this[[In()] [MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }
    }
    
    [ComImport()]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface _MailItem {
        [DispId(61470)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string EntryID { [DispId(61470)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        [DispId(55)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Subject { [DispId(55)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; [DispId(55)]
        [param: In()]
        [param: MarshalAs(UnmanagedType.BStr)]
        set; }

        [DispId(61521)]
        void SaveAs([In()] [MarshalAs(UnmanagedType.BStr)] string Path, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Type);
    }
}
