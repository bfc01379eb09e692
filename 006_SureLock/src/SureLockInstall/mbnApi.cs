/*
 * Declares two COM callback interfaces, each identified by GUID, through which the Windows Mobile
 * Broadband API reports finished PIN operations and connection events to a managed sink.
 * Completion callbacks carry the request ID and an HRESULT status.
 */
using System;
using System.Runtime.InteropServices;
using MbnApi;

namespace MbnApi
{
    /// <summary>
    /// TypeIdentifier with ComImport makes this a type-equivalent local declaration, so the runtime
    /// matches it to the COM interface by GUID.
    /// </summary>
    [ComImport,
    TypeIdentifier, Guid("DCBBBAB6-2008-4BBB-AAEE-338E368AF6FA"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMbnPinEvents
    {
        /// <summary>
        /// As an IUnknown-based interface, its methods bind to vtable slots in declaration order,
        /// so reordering these five breaks dispatch.
        /// </summary>
        void OnEnableComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnPin pin, [In] ref MBN_PIN_INFO pinInfo, [In] uint requestID, [In, MarshalAs(UnmanagedType.Error)] int status);
        void OnDisableComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnPin pin, [In] ref MBN_PIN_INFO pinInfo, [In] uint requestID, [In, MarshalAs(UnmanagedType.Error)] int status);
        void OnEnterComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnPin pin, [In] ref MBN_PIN_INFO pinInfo, [In] uint requestID, [In, MarshalAs(UnmanagedType.Error)] int status);
        void OnChangeComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnPin pin, [In] ref MBN_PIN_INFO pinInfo, [In] uint requestID, [In, MarshalAs(UnmanagedType.Error)] int status);
        void OnUnblockComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnPin pin, [In] ref MBN_PIN_INFO pinInfo, [In] uint requestID, [In, MarshalAs(UnmanagedType.Error)] int status);
    }

    [ComImport, TypeIdentifier, Guid("DCBBBAB6-200E-4BBB-AAEE-338E368AF6FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMbnConnectionEvents
    {
        /// <summary>
        /// A negative status is an HRESULT failure, and requestID ties this callback to the request
        /// it completes.
        /// </summary>
        void OnConnectComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnConnection newConnection, [In] uint requestID, [In, MarshalAs(UnmanagedType.Error)] int status);
        void OnDisconnectComplete([In, MarshalAs(UnmanagedType.Interface)] IMbnConnection newConnection, [In] uint reqeustID, [In, MarshalAs(UnmanagedType.Error)] int status);
        /// <summary>
        /// These state-change callbacks carry only the connection, with no request ID or status.
        /// </summary>
        void OnConnectStateChange([In, MarshalAs(UnmanagedType.Interface)] IMbnConnection newConnection);
        void OnVoiceCallStateChange([In, MarshalAs(UnmanagedType.Interface)] IMbnConnection newConnection);
    }
}
