/*
 * Listens for shell tray traffic through a hidden window. CreateListenerWindow registers a window
 * class whose procedure, ListenerWndProc, decodes WM_COPYDATA payloads tagged SH_TRAY_DATA into
 * SHELLTRAYDATA and passes them to HandleTrayNotificationMessages. That method dispatches on the
 * NIM command to add, modify and delete handlers, which keep the static Icons and NotifiedIcons
 * collections and match icons by owner window handle and icon ID. Those handlers report changes
 * through ProcessNotifyIconStateChanged, which calls whatever AddChangeHandler registered.
 * BroadcastWindowMessage creates the window before broadcasting, and ClearIcons destroys it and
 * empties Icons.
 */
using Utility.Common;
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;

public sealed class TrayIconHost : ViewModelBase
{
    public delegate void ChangeHandler();
    private delegate IntPtr WindowProcDelegate(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// This is the only message ListenerWndProc decodes, and CreateListenerWindow also lets it
    /// through the window's message filter.
    /// </summary>
    private const uint WM_COPYDATA = 0x004A;
    /// <summary>
    /// This handle value makes SendNotifyMessage post to every top-level window.
    /// </summary>
    private const int HWND_BROADCAST = 0xFFFF;
    private const int GWL_USERDATA = -21;
    /// <summary>
    /// CreateListenerWindow stores this in the window's GWL_USERDATA slot, and nothing in this
    /// class reads it back.
    /// </summary>
    private const int TrayWindowMarker = 0x49474541;

    private ChangeHandler OnTrayNotificationOccurred;
    /// <summary>
    /// Native code keeps only a function pointer to this delegate, so this field is what stops the
    /// garbage collector from freeing it while the window still dispatches messages.
    /// </summary>
    private WindowProcDelegate listenerWndProc;
    /// <summary>
    /// Zero means no listener window exists, and DestroyListenerWindow resets it so a second
    /// destroy does nothing.
    /// </summary>
    IntPtr hWnd = IntPtr.Zero;

    public static readonly TrayIconHost Instance = new TrayIconHost();

    /// <summary>
    /// Holds icons from other processes; HandleIconAdd only adds a window handle and ID pair that
    /// FindIcon does not already find.
    /// </summary>
    public static ObservableCollection<NotifyIconWrapper> Icons = new ObservableCollection<NotifyIconWrapper>();
    /// <summary>
    /// Holds icons whose Notification is set, added by HandleIconAdd and UpdateNotifyIcon;
    /// HandleIconDelete and ClearIcons leave this list untouched.
    /// </summary>
    public static ObservableCollection<NotifyIconWrapper> NotifiedIcons = new ObservableCollection<NotifyIconWrapper>();

    public TrayIconHost()
    {
    }

    /// <summary>
    /// Subscribes without a lock by combining the handler with a snapshot and publishing it only if
    /// the field still holds that snapshot. If another thread swapped in a new delegate meanwhile,
    /// CompareExchange returns that one, it differs from comparand, and the loop combines again
    /// against it.
    /// </summary>
    public void AddChangeHandler(ChangeHandler handler)
    {
        ChangeHandler local = this.OnTrayNotificationOccurred;
        ChangeHandler comparand;

        do
        {
            comparand = local;
            ChangeHandler value = (ChangeHandler)Delegate.Combine(comparand, handler);
            local = System.Threading.Interlocked.CompareExchange(ref this.OnTrayNotificationOccurred, value, comparand);

        } while (local != comparand);
    }

    /// <summary>
    /// Uses the same compare-and-swap loop as AddChangeHandler, and removing a handler that is not
    /// subscribed leaves the delegate list unchanged.
    /// </summary>
    public void RemoveChangeHandler(ChangeHandler handler)
    {
        ChangeHandler local = this.OnTrayNotificationOccurred;
        ChangeHandler comparand;

        do
        {
            comparand = local;
            ChangeHandler value = (ChangeHandler)Delegate.Remove(comparand, handler);
            local = System.Threading.Interlocked.CompareExchange(ref this.OnTrayNotificationOccurred, value, comparand);

        } while (local != comparand);

    }

    /// <summary>
    /// Nothing is broadcast when the window could not be created. The message ID comes from
    /// RegisterWindowMessage, which gives every process the same value for the same name.
    /// </summary>
    public void BroadcastWindowMessage()
    {
        if (CreateListenerWindow())
        {
            Win32.SendNotifyMessage(HWND_BROADCAST, (int)Win32.RegisterWindowMessage("SureLock_Startup_GetIcons"), 0, 0);
        }
    }

    /// <summary>
    /// NotifiedIcons is not cleared here.
    /// </summary>
    public void ClearIcons()
    {
        DestroyListenerWindow();
        Icons?.Clear();
    }

    private void DestroyListenerWindow()
    {
        if (hWnd != IntPtr.Zero)
        {
            Win32.DestroyWindow(hWnd);
            hWnd = IntPtr.Zero;

            // Unregisters with the same class name and module instance that CreateListenerWindow
            // registered with.
            Win32.UnregisterClass("SL_T_N_WNDCLASS", Marshal.GetHINSTANCE(typeof(KioskShell.MainWindow).Module));
        }
    }

    /// <summary>
    /// Every message, including a handled WM_COPYDATA, still goes to DefWindowProcW, and its result
    /// is returned.
    /// </summary>
    private IntPtr ListenerWndProc(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam)
    {
        if (message == WM_COPYDATA)
        {
            Win32.COPYDATASTRUCT cds = (Win32.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(Win32.COPYDATASTRUCT));
            // Copy-data blocks tagged with any other dwData are ignored.
            if (cds.dwData == Win32.SH_TRAY_DATA)
            {
                Win32.SHELLTRAYDATA trayData = (Win32.SHELLTRAYDATA)Marshal.PtrToStructure(cds.lpData, typeof(Win32.SHELLTRAYDATA));
                HandleTrayNotificationMessages(trayData);
            }
        }
        return Win32.DefWindowProcW(hWnd, message, wParam, lParam);
    }

    public NotifyIconWrapper FindIcon(ref Win32.NOTIFYICONDATA nidata)
    {
        return FindIcon(nidata.hwnd, nidata.uID);
    }

    /// <summary>
    /// Returns the first icon matching both owner window handle and ID, or null when none matches
    /// or Icons is empty.
    /// </summary>
    private NotifyIconWrapper FindIcon(uint hWnd, uint uID)
    {
        NotifyIconWrapper nIcon = null;
        if (Icons != null && Icons.Count > 0)
        {
            nIcon = Icons.Where(icon => icon.GetWindowHandle() == hWnd && icon.GetIconId() == uID).FirstOrDefault();
        }
        return nIcon;
    }

    /// <summary>
    /// Returns true only when the window's owning process runs SureLock.exe. Any exception, such as
    /// the process having exited or its main module being inaccessible, gives false.
    /// </summary>
    private bool CheckParentWindowIsSureLock(uint hWnd)
    {
        uint pId = default(uint);
        bool retVal = false;
        try
        {
            IntPtr handle = new IntPtr(hWnd);
            Win32.GetWindowThreadProcessId(handle, out pId);
            if (pId != 0)
            {
                Process process = Process.GetProcessById((int)pId);
                if (process != null)
                {
                    retVal = process.MainModule.ModuleName.Equals("SureLock.exe", StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }
        catch (Exception)
        {
        }
        return retVal;
    }

    /// <summary>
    /// Icons owned by a SureLock.exe process are ignored and return false. A repeated add for a
    /// known handle and ID goes to HandleIconModify instead of adding a duplicate.
    /// </summary>
    private bool HandleIconAdd(ref Win32.NOTIFYICONDATA nidata)
    {
        bool success = false;
        NotifyIconWrapper nIcon = new NotifyIconWrapper(ref nidata);
        if (!CheckParentWindowIsSureLock(nidata.hwnd))
        {
            Win32.NOTIFYICONDATA newCopy;
            if (FindIcon(ref nidata) == null)
            {
                Icons.Add(nIcon);
                if (nIcon.Notification != null)
                {
                    NotifiedIcons.Add(nIcon);
                }
            }
            else
            {
                HandleIconModify(ref nidata);
            }
            // This check uses the freshly built wrapper, so after a repeated add it can raise one
            // more change event on top of any raised by HandleIconModify.
            if (nIcon.IsNotifiable())
            {
                newCopy = new Win32.NOTIFYICONDATA();
                nIcon.Fill(ref newCopy);
                // In this class, state 0 marks an addition, 1 a modification and 2 a removal.
                ProcessNotifyIconStateChanged(0, ref newCopy);
            }

            success = true;
        }
        return success;
    }

    /// <summary>
    /// Replaces a matching NotifiedIcons entry in place, keeping its position, or appends the icon;
    /// icons with a null Notification are left alone.
    /// </summary>
    private void UpdateNotifyIcon(NotifyIconWrapper nIcon)
    {
        if (nIcon != null)
        {
            if (nIcon.Notification != null)
            {
                NotifyIconWrapper nIcon_Notification = NotifiedIcons.Where(ic => ic.GetWindowHandle() == nIcon.GetWindowHandle() && ic.GetIconId() == nIcon.GetIconId()).FirstOrDefault();
                if (nIcon_Notification == null)
                {
                    NotifiedIcons.Add(nIcon);
                }
                else
                {
                    int index = NotifiedIcons.IndexOf(nIcon_Notification);
                    NotifiedIcons[index] = nIcon;
                }
            }
        }
    }

    /// <summary>
    /// Compares notifiability before and after the update. Becoming notifiable raises state 0 with
    /// a full copy, staying notifiable raises state 1 with a copy filled using the incoming uFlags,
    /// and stopping raises state 2 with only identity fields; an unknown icon returns false.
    /// </summary>
    private bool HandleIconModify(ref Win32.NOTIFYICONDATA nidata)
    {
        bool success = false;
        NotifyIconWrapper modifiedIcon = FindIcon(ref nidata);
        if (modifiedIcon != null)
        {
            // Set previous state, because later madifications is needed for checking if icon is changed.
            bool previousIconPresenceStatus = modifiedIcon.IsNotifiable();
            modifiedIcon.Update(ref nidata);
            UpdateNotifyIcon(modifiedIcon);
            if (modifiedIcon.IsNotifiable())
            {
                Win32.NOTIFYICONDATA nidataNew;
                if (!previousIconPresenceStatus)
                {
                    nidataNew = new Win32.NOTIFYICONDATA();
                    modifiedIcon.Fill(ref nidataNew);

                    if (CheckWhetherIconChanged(nidataNew, nidata))
                    {
                        ProcessNotifyIconStateChanged(0, ref nidataNew);
                    }
                }
                else
                {
                    nidataNew = new Win32.NOTIFYICONDATA();
                    modifiedIcon.Fill(ref nidataNew, (uint)nidata.uFlags);

                    if (CheckWhetherIconChanged(nidataNew, nidata))
                    {
                        ProcessNotifyIconStateChanged(1, ref nidataNew);
                    }
                }
            }
            else
            {
                if (previousIconPresenceStatus)
                {
                    Win32.NOTIFYICONDATA nidataNew = new Win32.NOTIFYICONDATA();
                    // Only size, owner window and ID are filled, which is enough to identify which
                    // icon went away.
                    nidataNew.cbSize = Marshal.SizeOf(nidataNew);
                    nidataNew.hwnd = modifiedIcon.GetWindowHandle();
                    nidataNew.uID = modifiedIcon.GetIconId();

                    ProcessNotifyIconStateChanged(2, ref nidataNew);
                }
            }

            success = true;
        }
        return success;
    }

    /// <summary>
    /// Ignores both arguments and returns true, so every guarded call in HandleIconModify fires.
    /// </summary>
    private bool CheckWhetherIconChanged(Win32.NOTIFYICONDATA nidataNew, Win32.NOTIFYICONDATA nidataOld)
    {
        return true;
    }

    /// <summary>
    /// Removes the icon from Icons and reports state 2 with only its identity; an unknown handle
    /// and ID returns false.
    /// </summary>
    private bool HandleIconDelete(ref Win32.NOTIFYICONDATA nidata)
    {
        bool ret = false;
        NotifyIconWrapper removedIcon = FindIcon(ref nidata);
        if (removedIcon != null)
        {
            Icons.Remove(removedIcon);

            Win32.NOTIFYICONDATA newCopy = new Win32.NOTIFYICONDATA();
            newCopy.cbSize = Marshal.SizeOf(newCopy);
            newCopy.hwnd = removedIcon.GetWindowHandle();
            newCopy.uID = removedIcon.GetIconId();

            ProcessNotifyIconStateChanged(2, ref newCopy);
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Focus requests are reported as not handled.
    /// </summary>
    private bool HandleIconSetFocus(ref Win32.NOTIFYICONDATA nidata)
    {
        return false;
    }

    /// <summary>
    /// Version requests are accepted without changing anything.
    /// </summary>
    private bool HandleIconSetVersion(ref Win32.NOTIFYICONDATA nidata)
    {
        return true;
    }

    /// <summary>
    /// Neither state nor nidata reaches subscribers, since ChangeHandler takes no arguments, so
    /// they must read Icons or NotifiedIcons themselves.
    /// </summary>
    private void ProcessNotifyIconStateChanged(uint state, ref Win32.NOTIFYICONDATA nidata)
    {
        if (OnTrayNotificationOccurred != null)
        {
            OnTrayNotificationOccurred();
        }
    }

    /// <summary>
    /// Any exception from a handler is logged and turned into false, so it does not escape into the
    /// window procedure; unknown NIM values also return false.
    /// </summary>
    private bool HandleTrayNotificationMessages(Win32.SHELLTRAYDATA shellTrayData)
    {
        bool ret = false;
        try
        {
            Win32.NIM msg = shellTrayData.dwMessage;
            switch (msg)
            {
                case Win32.NIM.NIM_ADD:
                    ret = HandleIconAdd(ref shellTrayData.nid);
                    break;
                case Win32.NIM.NIM_MODIFY:
                    ret = HandleIconModify(ref shellTrayData.nid);
                    break;
                case Win32.NIM.NIM_DELETE:
                    ret = HandleIconDelete(ref shellTrayData.nid);
                    break;
                case Win32.NIM.NIM_SETFOCUS:
                    ret = HandleIconSetFocus(ref shellTrayData.nid);
                    break;
                case Win32.NIM.NIM_SETVERSION:
                    ret = HandleIconSetVersion(ref shellTrayData.nid);
                    break;
                default: break;
            }
        }
        catch (Exception e)
        {
            Utility.Logger.Logger.LogException(e);
        }
        return ret;
    }

    /// <summary>
    /// Registers the class and creates a zero-sized top-most tool popup. It then allows WM_COPYDATA
    /// through the message filter so lower-integrity processes can still deliver it. It returns
    /// false only when an exception is thrown.
    /// </summary>
    private bool CreateListenerWindow()
    {
        IntPtr hInstance;
        try
        {
            hInstance = Marshal.GetHINSTANCE(typeof(KioskShell.MainWindow).Module);

            listenerWndProc = new WindowProcDelegate(this.ListenerWndProc);
            Win32.WNDCLASS wndClass = default(Win32.WNDCLASS);
            wndClass.lpszClassName = "SL_T_N_WNDCLASS";
            wndClass.lpfnWndProc = Marshal.GetFunctionPointerForDelegate(listenerWndProc);
            wndClass.hInstance = hInstance;

            Win32.RegisterClassW(ref wndClass);
            hWnd = Win32.CreateWindowEx(Win32.WindowStylesEx.WS_EX_TOPMOST | Win32.WindowStylesEx.WS_EX_TOOLWINDOW, "SL_T_N_WNDCLASS", string.Empty, Win32.WindowStyles.WS_POPUP, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, hInstance, IntPtr.Zero);

            Win32.CHANGEFILTERSTRUCT filt = default(Win32.CHANGEFILTERSTRUCT);
            filt.size = (UInt32)Marshal.SizeOf(filt);
            filt.info = Win32.MessageFilterInfo.None;
            Win32.ChangeWindowMessageFilterEx(hWnd, WM_COPYDATA, Win32.ChangeWindowMessageFilterExAction.Allow, ref filt);
            Win32.SetWindowLong(hWnd, GWL_USERDATA, TrayWindowMarker);

            // GCHandle.Alloc keeps this instance reachable and gives the window a pointer-sized
            // handle to it, stored at extra-window offset 0.
            IntPtr ptr = (IntPtr)GCHandle.Alloc(this);
            Win32.SetWindowLongPtr(new HandleRef(this, hWnd), 0, ptr);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
