using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Utility.Interfaces
{
    /// <summary>
    /// Windows' shell link (.lnk) COM interfaces: the leading members of the vtable, up to the ones called.
    /// </summary>
    [ComImport, Guid("000214F9-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellLinkW
    {
        void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, out Common.Win32.WIN32_FIND_DATAW pfd, int fFlags);
    }

    [ComImport, Guid("0000010B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistFile
    {
        void GetClassID(out Guid pClassID);

        [PreserveSig]
        int IsDirty();

        void Load([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, int dwMode);
    }
}

namespace Utility.Common
{
    /// <summary>
    /// The ShellLink coclass (CLSID_ShellLink).
    /// </summary>
    [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
    public class ShellLink
    {
    }
}
