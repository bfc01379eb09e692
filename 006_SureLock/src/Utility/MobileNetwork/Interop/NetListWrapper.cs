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
		[DispId(5)]
		Guid GetNetworkId();
		[DispId(7)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IEnumNetworkConnections GetNetworkConnections();

        [DispId(9)]
        bool IsConnectedToInternet { [DispId(9)] get; }
	}

	[TypeIdentifier("dcb00d01-570f-4a9b-8d69-199fdba5723b", "NETWORKLIST.NLM_ENUM_NETWORK")]
	public enum NLM_ENUM_NETWORK
	{
		NLM_ENUM_NETWORK_CONNECTED = 1,
		NLM_ENUM_NETWORK_DISCONNECTED = 2,
		NLM_ENUM_NETWORK_ALL = 3,
	}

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
		[DispId(6)]
		Guid GetAdapterId();
	}

	#endregion

}
