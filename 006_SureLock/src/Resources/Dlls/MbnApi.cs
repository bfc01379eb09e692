using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace MbnApi
{
    //  The enumerations below specify the interpretation of profile XML data  
    [Guid("F601E1EB-BDCD-11DC-A8A8-001321F1405F")]
    [TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_CONNECTION_MODE")]
    public enum MBN_CONNECTION_MODE
    {
        /// <summary>
        /// Values are implicit from 0 and cross the boundary as integers, so member order must not
        /// change.
        /// </summary>
        MBN_CONNECTION_MODE_PROFILE,
        MBN_CONNECTION_MODE_TMP_PROFILE
    }

    //  The enumerations below specify the mobile network activation state of a data session
    [Guid("EFB7C00D-BDCD-11DC-A8A8-001321F1405F")]
    [TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_ACTIVATION_STATE")]
    public enum MBN_ACTIVATION_STATE
    {
        /// <summary>
        /// Member order fixes the numeric values matched against native state codes; do not
        /// reorder.
        /// </summary>
        MBN_ACTIVATION_STATE_NONE,
        MBN_ACTIVATION_STATE_ACTIVATED,
        MBN_ACTIVATION_STATE_ACTIVATING,
        MBN_ACTIVATION_STATE_DEACTIVATED,
        MBN_ACTIVATION_STATE_DEACTIVATING
    }

    //  The structure below specifies PIN information - the type of PIN, the state of the PIN and the number of tries remaining
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [Guid("DCBBBAB6-9006-4BBB-AAEE-338E368AF6FA")]
    [TypeIdentifier("dcbbbab6-0001-4bbb-aaee-338e368af6fa", "MbnApi.MBN_PIN_INFO")]
    public struct MBN_PIN_INFO
    {
        /// <summary>
        /// Field order and Pack = 4 must match the native structure layout.
        /// </summary>
        public MBN_PIN_STATE pinState;
        public MBN_PIN_TYPE pinType;
        public uint attemptsRemaining;
    }

    //  Definition of the IConnectionPoint interface required to advise on IMbnConnection
    [ComImport, Guid("B196B286-BAB4-101A-B69C-00AA00341D07"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier
    ]
    public interface IConnectionPoint
    {
        /// <summary>
        /// The name pattern _VtblGap{n}_{count} makes the runtime skip count vtable slots after
        /// IUnknown, so Advise binds to the third slot. Renaming, removing or reordering these
        /// members shifts every later call onto the wrong native method.
        /// </summary>
        void _VtblGap1_2();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Advise([In, MarshalAs(UnmanagedType.IUnknown)] Object pUnkSink, out UInt32 pdwCookie);
    }

    //  Definition of the TYPE that needs to be embedded for Interop
    [ComImport]
    [Guid("B196B284-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IConnectionPointContainer
    {
        /// <summary>
        /// Skips one slot so FindConnectionPoint binds to the second method after IUnknown.
        /// </summary>
        void _VtblGap1_1();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FindConnectionPoint([In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)]
            out IConnectionPoint ppCP);
    }

    //  Definition of the TYPE that needs to be embedded for Interop
    //  The interface to operate sessions created though connect/disconnect methods
    [ComImport, Guid("DCBBBAB6-200D-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnConnection
    {
        /// <summary>
        /// Two slots are skipped, then Connect, Disconnect and GetConnectionState follow in native
        /// vtable order.
        /// </summary>
        void _VtblGap1_2();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Connect(
            [In] MBN_CONNECTION_MODE connectionMode,
            [In, MarshalAs(UnmanagedType.LPWStr)] String strProfile,
            out UInt32 requestID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnect(out UInt32 requestID);
        /// <summary>
        /// The BSTR profile name is converted to a managed string by the marshaller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetConnectionState(out MBN_ACTIVATION_STATE ConnectionState,
                                [MarshalAs(UnmanagedType.BStr)]out String ProfileName);
    }

    [ComImport, Guid("DCBBBAB6-2010-4BBB-AAEE-338E368AF6FA"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnConnectionProfile
    {

        /// <summary>
        /// With no gap, GetProfileXmlData binds to the first method after IUnknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetProfileXmlData();
    }

    [ComImport, Guid("DCBBBAB6-200F-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnConnectionProfileManager
    {

        /// <summary>
        /// The returned SAFEARRAY holds IUnknown pointers; each element is cast to
        /// IMbnConnectionProfile before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN,
                           SafeArrayUserDefinedSubType = typeof(IMbnConnectionProfile))]
        System.Array GetConnectionProfiles([In, MarshalAs(UnmanagedType.Interface)] IMbnInterface mbnInterface);
    }

    /// <summary>
    /// No methods are declared, so this type can be passed around but nothing can be called through
    /// it.
    /// </summary>
    [ComImport, Guid("DCBBBAB6-2004-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnSubscriberInformation
    {
    }

    //  Definition of the TYPE that needs to be embedded for Interop for all the information exposed by Windows Mobile Broadband via this interface
    [ComImport, Guid("DCBBBAB6-2001-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnInterface
    {
        void _VtblGap1_2();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMbnSubscriberInformation GetSubscriberInformation();

        [MethodImpl(MethodImplOptions.InternalCall)]
        MBN_READY_STATE GetReadyState();

        /// <summary>
        /// Six more slots are skipped, so GetConnection sits at slot 11 after IUnknown (2 + 1 + 1 +
        /// 6 = 10 slots before it).
        /// </summary>
        void _VtblGap2_6();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMbnConnection GetConnection();
    };

    [ComImport, Guid("DCBBBAB6-201B-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnInterfaceManager
    {

        /// <summary>
        /// Skips one slot so GetInterfaces binds to the second method after IUnknown.
        /// </summary>
        void _VtblGap1_1();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN,
                           SafeArrayUserDefinedSubType = typeof(IMbnInterface))]
        System.Array GetInterfaces();
    };

    [ComImport, Guid("DCBBBAB6-2003-4BBB-AAEE-338E368AF6FA"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnSignal
    {
        /// <summary>
        /// With no gap, GetSignalStrength must stay the first method after IUnknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        UInt32 GetSignalStrength();
    }

    //  Definition of the TYPE that needs to be embedded for Interop for PIN management exposed by Windows Mobile Broadband via this interface
    [ComImport, Guid("DCBBBAB6-2005-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnPinManager
    {
        void _VtblGap1_1();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMbnPin GetPin(
            [In] MBN_PIN_TYPE pinType);
    };

    //  The TYPE that needs to be embedded for Interop for PIN management exposed by Windows Mobile Broadband via this interface
    [ComImport, Guid("DCBBBAB6-2007-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnPin
    {
        /// <summary>
        /// Seven slots are skipped, so Enter is the eighth method after IUnknown.
        /// </summary>
        void _VtblGap1_7();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Enter(
            [In, MarshalAs(UnmanagedType.LPWStr)] String pin,
            out UInt32 requestID);
    };

    //  The TYPE that needs to be embedded for Interop for radio management exposed by Windows Mobile Broadband via this interface
    [ComImport, Guid("DCCCCAB6-201F-4BBB-AAEE-338E368AF6FA"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    public interface IMbnRadio
    {
        [DispId(0x1503)]
        MBN_RADIO SoftwareRadioState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// One slot is skipped between the radio-state getter and SetSoftwareRadioState, making the
        /// setter the third slot.
        /// </summary>
        void _VtblGap1_1();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSoftwareRadioState(
            [In] MBN_RADIO radioState,
            out UInt32 requestID);
    };
}
