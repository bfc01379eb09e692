/*
 * Keeps a tray icon's state as it arrives in NOTIFYICONDATA structures: the owning window and id,
 * a callback message, state bits, tooltip and notification text, and a private copy of the icon
 * handle. The constructor takes the identity fields and then runs Update. Update applies only the
 * parts whose uFlags bits are set, and it applies state before the icon because the icon step
 * reads the new state. The flags field records which parts this wrapper holds, and Fill writes
 * those parts back into a structure. The icon handle is owned here: each new one is copied with
 * CopyIcon, the previous copy is destroyed, and IconProp renders the current copy for WPF.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Utility.Common;
using Utility.Logger;

/// <summary>
/// Holds the data of a notification area icon and keeps its own copy of the icon handle.
/// </summary>
public sealed class NotifyIconWrapper
{
    /// <summary>
    /// The handle last received from the caller; each update compares against it so an unchanged
    /// icon is not copied again.
    /// </summary>
    private uint sourceIconHandle;
    /// <summary>
    /// Window and id of the other wrapper whose icon copy was reused while state bit two is set.
    /// </summary>
    private uint sharedOwnerWindow;
    private IntPtr sharedOwnerId;
    /// <summary>
    /// This wrapper's own copy of the icon, or 0 when none is held; it is destroyed whenever it is
    /// replaced.
    /// </summary>
    private uint iconHandle;

    private readonly uint windowHandle;
    private readonly uint iconId;

    /// <summary>
    /// NIF bits for the parts this wrapper currently holds; Fill and the Has... checks read it.
    /// </summary>
    private Win32.NIF flags;
    private uint callbackMessage;
    /// <summary>
    /// Accumulated state bits, changed only through a mask in UpdateState.
    /// </summary>
    private ulong state;

    private string toolTip;
    private string notification;

    public NotifyIconWrapper(ref Win32.NOTIFYICONDATA data)
    {
        this.windowHandle = data.hwnd;
        this.iconId = data.uID;
        this.flags = data.uFlags;
        this.callbackMessage = data.uCallbackMessage;

        // Handles and state start at zero, so UpdateIcon treats any nonzero hIcon as new and has
        // no earlier copy to destroy.
        this.iconHandle = 0;
        this.sourceIconHandle = 0;
        this.state = 0;
        this.Update(ref data);
    }

    /// <summary>
    /// A notification window's callback message value may change during runtime, and to support this, we
    /// need to retrieve a callback message value which may be different from that given upon class creation.
    /// </summary>
    /// <param name="data"></param>
    private void UpdateCallbackMessage(ref Win32.NOTIFYICONDATA data)
    {
        // Without the Message bit the stored value is kept, and nothing in this method clears the
        // Message flag.
        if ((data.uFlags & Win32.NIF.Message) == Win32.NIF.Message)
        {
            this.callbackMessage = data.uCallbackMessage;
            this.flags |= Win32.NIF.Message;
        }
    }

    public System.Windows.Media.ImageSource IconProp
    {
        get
        {
            // There is no icon to render, for example after an update that passed hIcon 0.
            if (this.iconHandle == 0)
            {
                return null;
            }

            using (System.Drawing.Bitmap bitmap = System.Drawing.Icon.FromHandle(
                    new IntPtr(this.iconHandle)).ToBitmap())
            {
                // GetHbitmap creates a GDI bitmap that the garbage collector does not track, so
                // the finally deletes it even when the conversion throws.
                IntPtr hBitmap = bitmap.GetHbitmap();
                try
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        System.Windows.Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }
    }

    /// <summary>
    /// Used only to release the temporary GDI bitmap made in IconProp.
    /// </summary>
    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool DeleteObject(IntPtr hObject);

    private void UpdateIcon(ref Win32.NOTIFYICONDATA data)
    {
        try
        {
            // Runs only when the Icon bit is set and the handle differs from the last one seen;
            // sending the same handle again changes nothing.
            if ((data.uFlags & Win32.NIF.Icon) != 0 && this.sourceIconHandle != data.hIcon)
            {
                uint copiedIcon = 0;

                // State bit two is read from this.state, which Update has already merged for this
                // call.
                if (this.HasStateBitTwo())
                {
                    // A shared icon is copied from the notification icon that already holds the same handle.
                    foreach (NotifyIconWrapper other in TrayIconHost.Icons)
                    {
                        // If no other wrapper holds this source handle, copiedIcon stays 0 and the
                        // old icon is kept.
                        if (other.sourceIconHandle != data.hIcon)
                        {
                            continue;
                        }

                        this.sharedOwnerWindow = other.windowHandle;
                        this.sharedOwnerId = new IntPtr((long)other.iconId);
                        copiedIcon = (uint)Win32.CopyIcon(new IntPtr((long)other.iconHandle)).ToInt32();
                        break;
                    }
                }
                else
                {
                    copiedIcon = (uint)Win32.CopyIcon(new IntPtr((long)data.hIcon)).ToInt32();
                }

                // The icon is copied so that our own handle can be destroyed
                // in case it gets modified.
                if (0 != copiedIcon || 0 == data.hIcon)
                {
                    // If we owned an icon handle, we need to destroy it.
                    if (0 != this.iconHandle)
                    {
                        Win32.DestroyIcon(new IntPtr((long)this.iconHandle));
                    }
                    this.iconHandle = copiedIcon;
                    this.sourceIconHandle = data.hIcon;
                }

                // When copying failed for a nonzero hIcon, both stored handles were left as they
                // were, so a later update with that hIcon tries again; the Icon flag then follows
                // whichever handle is held.
                if (0 == this.iconHandle)
                {
                    this.flags &= ~Win32.NIF.Icon;
                }
                else
                {
                    this.flags |= Win32.NIF.Icon;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so Update still goes on to the text.
            Logger.LogException(ex);
        }
    }

    private void UpdateText(ref Win32.NOTIFYICONDATA nimp)
    {
        // Blank or null strings are ignored, so an update can replace the texts but never clear
        // them.
        if (!string.IsNullOrWhiteSpace(nimp.szTip))
        {
            this.toolTip = nimp.szTip;
        }

        if (!string.IsNullOrWhiteSpace(nimp.szInfo))
        {
            this.notification = nimp.szInfo;
        }
    }

    public string ToolTip
    {
        get
        {
            return string.IsNullOrWhiteSpace(this.toolTip) ? null : this.toolTip;
        }
    }

    public string Notification
    {
        get
        {
            return string.IsNullOrWhiteSpace(this.notification) ? null : this.notification;
        }
    }

    private void UpdateState(ulong stateFlags, ulong mask)
    {
        // Only masked bits change. With state 0b01, stateFlags 0b10 and mask 0b10, the result is
        // (0b01 & ~0b10) | (0b10 & 0b10) = 0b11.
        this.state = (this.state & ~mask) | (stateFlags & mask);
        // The State flag tracks whether any bit is set, so clearing every bit also drops the flag.
        if (0 != this.state)
        {
            this.flags |= Win32.NIF.State;
        }
        else
        {
            this.flags &= ~Win32.NIF.State;
        }
    }

    public void Update(ref Win32.NOTIFYICONDATA nimp)
    {
        // Should ignore params that don't have the appropriate flags set.
        this.UpdateCallbackMessage(ref nimp);
        // State is applied before the icon because UpdateIcon checks state bit two.
        if ((nimp.uFlags & Win32.NIF.State) != 0)
        {
            this.UpdateState(nimp.dwState, nimp.dwStateMask);
        }
        // Manage the icon state scrupulously.
        this.UpdateIcon(ref nimp);

        // Set the tip
        this.UpdateText(ref nimp);
    }

    public void Fill(ref Win32.NOTIFYICONDATA nimp)
    {
        // A mask of all ones copies every part this wrapper holds.
        Fill(ref nimp, 0xFFFFFFFF);
    }

    public void Fill(ref Win32.NOTIFYICONDATA nimp, uint mask)
    {
        nimp.cbSize = Marshal.SizeOf(nimp);
        nimp.hwnd = this.windowHandle;
        nimp.uID = this.iconId;
        // uFlags is rebuilt from zero, and only Message and Icon are written, each only when set
        // in both flags and mask; other fields keep what the caller put there, so a mask of
        // NIF.Icon alone leaves uCallbackMessage untouched.
        nimp.uFlags = 0;

        if (((uint)this.flags & mask & (uint)Win32.NIF.Message) != 0)
        {
            nimp.uCallbackMessage = this.callbackMessage;
            nimp.uFlags |= Win32.NIF.Message;
        }

        if (((uint)this.flags & mask & (uint)Win32.NIF.Icon) != 0)
        {
            nimp.hIcon = this.iconHandle;
            nimp.uFlags |= Win32.NIF.Icon;
        }
    }

    public uint GetIconId()
    {
        return this.iconId;
    }

    public uint GetProcessId()
    {
        uint processId = 0;
        // Looks up the process that owns the stored window through GetWindowThreadProcessId.
        Win32.GetWindowThreadProcessId(new IntPtr((long)this.GetWindowHandle()), out processId);
        return processId;
    }

    public uint GetWindowHandle()
    {
        return this.windowHandle;
    }

    public uint GetCallbackMessage()
    {
        return this.callbackMessage;
    }

    private bool HasStateBitOne()
    {
        // A state bit counts only while the State flag is set.
        return (this.flags & Win32.NIF.State) != 0 && (this.state & 1) != 0;
    }

    public bool HasStateBitTwo()
    {
        return (this.flags & Win32.NIF.State) != 0 && (this.state & 2) != 0;
    }

    public bool IsNotifiable()
    {
        // An icon is notifiable when it holds an icon and state bit one is clear.
        if (!this.HasIconFlag())
        {
            return false;
        }

        return !this.HasStateBitOne();
    }

    public bool HasIconFlag()
    {
        return Win32.NIF.Icon == (this.flags & Win32.NIF.Icon);
    }
}
