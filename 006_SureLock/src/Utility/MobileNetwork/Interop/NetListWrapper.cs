/*
 * Hand-declared COM interfaces for the network list manager, cut down to the members that are
 * declared. Each _VtblGapN_M method tells the runtime to skip M vtable slots, so the declared
 * members land in their native slot positions. Removing or reordering a gap would call the wrong
 * native method. Enumerations come back through a custom marshaler that turns a COM enumerator
 * into an IEnumerator that foreach can use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NETWORKLIST
{
	#region NETWORK_LIST_MANAGER_INTERFACES

	// NETWORK_LIST_MANAGER_INTERFACES

	[TypeIdentifier()]
	[Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B")]
	[ComImport()]
	public interface INetwork
	{
		// Methods:
		void _VtblGap1_4();
		[DispId(5)]
		Guid GetNetworkId();
		/// <summary>
		/// Skips one slot: four skipped slots, then GetNetworkId, then this one put
		/// GetNetworkConnections in the seventh position, which matches its DispId.
		/// </summary>
		void _VtblGap2_1();
		[DispId(7)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IEnumNetworkConnections GetNetworkConnections();

        void _VtblGap3_1();
        [DispId(9)]
        bool IsConnectedToInternet { [DispId(9)] get; }
        [DispId(10)]
        bool IsConnected { [DispId(10)] get; }
	}

	[TypeIdentifier("dcb00d01-570f-4a9b-8d69-199fdba5723b", "NETWORKLIST.NLM_ENUM_NETWORK")]
	public enum NLM_ENUM_NETWORK
	{
		NLM_ENUM_NETWORK_CONNECTED = 1,
		NLM_ENUM_NETWORK_DISCONNECTED = 2,
		/// <summary>
		/// 3 is the bitwise union of CONNECTED (1) and DISCONNECTED (2).
		/// </summary>
		NLM_ENUM_NETWORK_ALL = 3,
	}

	/// <summary>
	/// DispId -4 marks the standard COM enumerator member. The new modifier hides IEnumerable's
	/// method so that callers get the marshaled one.
	/// </summary>
	[TypeIdentifier()]
	[Guid("DCB00006-570F-4A9B-8D69-199FDBA5723B")]
	[ComImport()]
	public interface IEnumNetworkConnections : IEnumerable
	{
		// Methods:
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
	}

	[TypeIdentifier()]
	[Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B")]
	[ComImport()]
	public interface INetworkConnection
	{
		// Methods:
		void _VtblGap1_5();
		[DispId(6)]
		Guid GetAdapterId();
	}

	[TypeIdentifier()]
	[Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
	[ComImport()]
	public interface INetworkListManager
	{
		// Methods:
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IEnumNetworks GetNetworks([In] NLM_ENUM_NETWORK Flags);
		/// <summary>
		/// Skips four slots after GetNetworks, so IsConnected takes the sixth position and matches
		/// its DispId.
		/// </summary>
		void _VtblGap1_4();
		[DispId(6)]
		bool IsConnected { [DispId(6)] get; }
	}

	[TypeIdentifier()]
	[Guid("DCB00003-570F-4A9B-8D69-199FDBA5723B")]
	[ComImport()]
	public interface IEnumNetworks : IEnumerable
	{
		// Methods:
		[DispId(-4)]
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new IEnumerator GetEnumerator();
	}

	#endregion

}
