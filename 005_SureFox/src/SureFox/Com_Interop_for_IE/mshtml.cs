using System.Runtime.InteropServices;

// mshtml members SureFox calls, called through IDispatch by their DispIds.
namespace mshtml
{
    [ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2
    {
        [DispId(1151)]
        IHTMLEventObj @event { get; }

        [DispId(1156)]
        object screen { get; }
    }

    [ComImport, Guid("3050F84A-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLScreen2
    {
        [DispId(1011)]
        int deviceXDPI { get; }
    }

    [ComImport, Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj
    {
    }

    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DispHTMLDocument
    {
        [DispId(1034)]
        IHTMLWindow2 parentWindow { get; }
    }
}
