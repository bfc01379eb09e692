using System;
using System.Collections;
using System.Runtime.InteropServices;

// Internet Connection Sharing (hnetcfg.dll, NetCon.idl): the members SureLock's hotspot calls, in their vtable order.
namespace NETCONLib
{
    public enum tagSHARINGCONNECTIONTYPE
    {
        ICSSHARINGTYPE_PUBLIC = 0,
        ICSSHARINGTYPE_PRIVATE = 1,
    }

    public enum tagNETCON_STATUS
    {
        NCS_DISCONNECTED = 0,
        NCS_CONNECTING = 1,
        NCS_CONNECTED = 2,
    }

    [ComImport, Guid("C08956A1-1CD3-11D1-B1C5-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INetConnection
    {
    }

    [ComImport, Guid("C08956B7-1CD3-11D1-B1C5-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetSharingManager
    {
        bool SharingInstalled { get; }
        void _VtblGap1_2();
        [return: MarshalAs(UnmanagedType.Interface)]
        INetSharingConfiguration get_INetSharingConfigurationForINetConnection([In, MarshalAs(UnmanagedType.Interface)] INetConnection pNetConnection);
        INetSharingEveryConnectionCollection EnumEveryConnection { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        INetConnectionProps get_NetConnectionProps([In, MarshalAs(UnmanagedType.Interface)] INetConnection pNetConnection);
    }

    [ComImport, Guid("33C4643C-7811-46FA-A89A-768597BD7223"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetSharingEveryConnectionCollection : IEnumerable
    {
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("C08956B6-1CD3-11D1-B1C5-00805FC1270E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetSharingConfiguration
    {
        bool SharingEnabled { get; }
        tagSHARINGCONNECTIONTYPE SharingConnectionType { get; }
        void DisableSharing();
        void EnableSharing([In] tagSHARINGCONNECTIONTYPE Type);
    }

    [ComImport, Guid("F4277C95-CE5B-463D-8167-5662D9BCAA72"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetConnectionProps
    {
        string Guid { [return: MarshalAs(UnmanagedType.BStr)] get; }
        void _VtblGap1_2();
        tagNETCON_STATUS Status { get; }
    }

    [ComImport, Guid("5C63C1AD-3956-4FF8-8486-40034758315B")]
    public class NetSharingManagerClass
    {
    }
}
