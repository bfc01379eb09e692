using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Utility.Interfaces
{
	/// <summary>
	/// Interface to read the class id for unmanaged process.
	/// </summary>
	[ComImport]
	[Guid("0000010c-0000-0000-c000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPersist {
		/// <summary>
		/// PreserveSig maps the method as declared, without turning a failed HRESULT into an
		/// exception.
		/// </summary>
		[PreserveSig]
		void GetClassID(out Guid pClassID);
	}
}
