namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    using System;
    
    
    [ComImport()]
    [Guid("000C0395-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface IRibbonControl {
        
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Id { [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Context { [DispId(2)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Tag { [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }
    }
    
    [ComImport()]
    [Guid("000C0396-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface IRibbonExtensibility {
        
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCustomUI([In()] [MarshalAs(UnmanagedType.BStr)] string RibbonID);
    }
    
    [ComImport()]
    [Guid("000C03A7-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface IRibbonUI {
        
        [DispId(1)]
        void Invalidate();
    }
}
