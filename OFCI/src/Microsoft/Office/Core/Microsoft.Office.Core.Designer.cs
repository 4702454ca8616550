namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    using Microsoft.CSharp.RuntimeBinder;
    using System;
    using System.Dynamic;
    using System.Collections;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Security.Permissions;
    
    
    [ComImport()]
    [Guid("000C0304-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface CommandBar : _IMsoOleAccDispObj, IAccessible {
        [DispId(1610874883)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Core.CommandBarControls Controls { [DispId(1610874883)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        [DispId(1610874884)]
        void Delete();
        int Left { [DispId(1610874892)]
        get; [DispId(1610874892)]
        [param: In()]
        set; }

        [DispId(1610874899)]
        Microsoft.Office.Core.MsoBarPosition Position { [DispId(1610874899)]
        get; [DispId(1610874899)]
        [param: In()]
        set; }

        [DispId(1610874901)]
        int RowIndex { [DispId(1610874901)]
        get; [DispId(1610874901)]
        [param: In()]
        set; }

        [DispId(1610874906)]
        void ShowPopup([In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object x, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object y);
        int Top { [DispId(1610874907)]
        get; [DispId(1610874907)]
        [param: In()]
        set; }

        [DispId(1610874910)]
        bool Visible { [DispId(1610874910)]
        get; [DispId(1610874910)]
        [param: In()]
        set; }
    }
    
    [ComImport()]
    [Guid("000C0306-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface CommandBarControls : _IMsoDispObj, IEnumerable {
        [DispId(1610809344)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Core.CommandBarControl Add([In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Type, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Id, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Parameter, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Before, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Temporary);
        int Count { [DispId(1610809345)]
        get; }

        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Core.CommandBarControl this[[In()] [MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
    }
    
    [ComImport()]
    [Guid("000C0308-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    public partial interface CommandBarControl : _IMsoOleAccDispObj, IAccessible {
        [DispId(1610874887)]
        void Delete([In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Temporary);
    }
    
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoBarPosition")]
    public enum MsoBarPosition {
        
        msoBarLeft,
        
        msoBarTop,
        
        msoBarRight,
        
        msoBarBottom,
        
        msoBarFloating,
        
        msoBarPopup,
        
        msoBarMenuBar,
    }
    
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoButtonState")]
    public enum MsoButtonState {
        
        msoButtonUp = 0,
        
        msoButtonDown = -1,
        
        msoButtonMixed = 2,
    }

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler")]
    public delegate void _CommandBarButtonEvents_ClickEventHandler([In()] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Microsoft.Office.Core.CommandBarButton Ctrl, [In()] [Out()] ref bool CancelDefault);
    
    [ComImport()]
    [Guid("000C0302-0000-0000-C000-000000000046")]
    [TypeIdentifier()]
    [DefaultMember("Item")]
    public partial interface _CommandBars : _IMsoDispObj, IEnumerable {
        [DispId(1610809346)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Core.CommandBar Add([In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Name, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Position, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object MenuBar, [In(), Optional()] [MarshalAs(UnmanagedType.Struct)] object Temporary);
    }
}
