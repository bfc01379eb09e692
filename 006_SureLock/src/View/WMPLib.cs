using System.Runtime.InteropServices;

// Windows Media Player's own COM interfaces (wmp.dll), called through IDispatch: only the members SureLock calls.
namespace WMPLib
{
    [ComImport, Guid("6C497D62-8919-413C-82DB-E935FB3EC584"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPPlayer4
    {
        [DispId(1)] string URL { get; set; }
        [DispId(3)] void close();
        [DispId(4)] IWMPControls controls { get; }
        [DispId(5)] IWMPSettings settings { get; }
        [DispId(13)] IWMPPlaylist currentPlaylist { get; set; }
        [DispId(22)] bool enableContextMenu { get; set; }
        [DispId(23)] string uiMode { get; set; }
        [DispId(24)] bool stretchToFit { get; set; }
        [DispId(42)] IWMPMedia newMedia(string bstrURL);
    }

    [ComImport, Guid("9104D1AB-80C9-4FED-ABF0-2E6417A6DF14"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPSettings
    {
        [DispId(111)] void setMode(string bstrMode, bool varfMode);
    }

    [ComImport, Guid("74C09E02-F828-11D2-A74B-00A0C905F36E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPControls
    {
        [DispId(51)] void play();
    }

    [ComImport, Guid("D5F0F4F1-130C-11D3-B14E-00C04F79FAA6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPPlaylist
    {
        [DispId(207)] void appendItem(IWMPMedia pIWMPMedia);
    }

    [ComImport, Guid("94D55E95-3FAC-11D3-B155-00C04F79FAA6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWMPMedia
    {
    }

    // The player control's event interface: the input events that close the screensaver.
    [ComImport, Guid("6BF52A51-394A-11D3-B153-00C04F79FAA6"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _WMPOCXEvents
    {
        [DispId(6507)] void KeyDown(short nKeyCode, short nShiftState);
        [DispId(6510)] void MouseDown(short nButton, short nShiftState, int fX, int fY);
        [DispId(6511)] void MouseMove(short nButton, short nShiftState, int fX, int fY);
    }
}
