using System;
using System.Runtime.InteropServices;

namespace Utility.Common
{
    /// <summary>
    /// Windows' touch keyboard invocation interface (ITipInvocation); Toggle shows or hides TabTip.
    /// </summary>
    [ComImport, Guid("37c994e7-432b-4834-a2f7-dce1f13b834b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskbarList
    {
        [PreserveSig]
        int RemoveHelpButton(IntPtr hWnd);
    }

    /// <summary>
    /// Windows' UIHostNoLaunch coclass, which serves ITipInvocation.
    /// </summary>
    [ComImport, Guid("4ce576fa-83dc-4F88-951c-9d0782b4e376")]
    public class TaskbarComObject
    {
    }
}
