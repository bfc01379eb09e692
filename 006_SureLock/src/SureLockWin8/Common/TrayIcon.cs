/*
 * Keeps the state of one notification-area icon built from NOTIFYICONDATA records, merging each
 * later record into stored fields. Update applies the message, state, icon and tip parts in that
 * order, so a state change in the same record decides whether the icon is treated as shared. Icons
 * are copied into handles this object owns and destroys when they are replaced; shared icons are
 * copied from another entry in TrayService.iconList. CopyNID writes the message and icon back out,
 * and the properties expose a WPF image, the tip text and flag tests.
 */
using Utility.Common;
using Utility.Logger;
using SureLockWin8.Utils.System_Tray;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SureLockWin8.Common
{
    public class TrayIcon
    {
        #region defines

        //Message flags
        internal const uint NIF_MESSAGE = 0x00000001;
        internal const uint NIF_ICON = 0x00000002;
        internal const uint NIF_TIP = 0x00000004;
        internal const uint NIF_STATE = 0x00000008;
        internal const uint NIF_INFO = 0x00000010;

        /// <summary>
        /// State bits tested against m_dwState by isHidden and isShared.
        /// </summary>
        internal const uint NIS_HIDDEN = 0x00000001;
        internal const uint NIS_SHAREDICON = 0x00000002;

        #endregion defines

        private readonly UInt32 m_Uid;
        private readonly UInt32 m_hWnd;
        /// <summary>
        /// Handle this object created with CopyIcon; destroyed when replaced.
        /// </summary>
        private UInt32 m_hIcon;
        /// <summary>
        /// Handle as supplied by the sender, compared with later records to skip recopying an
        /// unchanged icon.
        /// </summary>
        private UInt32 m_hOriginalIcon;
        private UInt32 m_hSharedWnd;
        private IntPtr m_hSharedId;
        private Win32.NIF m_uFlags;
        private UInt32 m_uCallbackMessage;
        private UInt64 m_dwState;
        private string toolTip;
        private string szInfo;

        #region IPC

        //--Action
        // Constructor for IPC
        public TrayIcon(ref Win32.NOTIFYICONDATA nidSource)
        {
            m_hWnd = nidSource.hwnd;
            m_Uid = nidSource.uID;
            // Starts from the sender's flags; Copy_Icon and Update_State then set or clear the
            // icon and state bits.
            m_uFlags = nidSource.uFlags;
            m_uCallbackMessage = nidSource.uCallbackMessage;
            m_hIcon = 0;
            m_hOriginalIcon = 0;
            m_dwState = 0;

            Update(ref nidSource);
        }

        //--Action/Message
        private void Copy_Message(ref Win32.NOTIFYICONDATA nidSource)
        {
            if ((nidSource.uFlags & Win32.NIF.NIF_MESSAGE) == Win32.NIF.NIF_MESSAGE)
            {
                m_uCallbackMessage = nidSource.uCallbackMessage;
                m_uFlags |= Win32.NIF.NIF_MESSAGE;
            }
        }

        //--Action/Icon
        private void Copy_Icon(ref Win32.NOTIFYICONDATA nidSource)
        {
            try
            {
                // A record without NIF_ICON, or with the same handle as last time, leaves the
                // current icon untouched.
                if (((nidSource.uFlags & Win32.NIF.NIF_ICON) != 0) && (m_hOriginalIcon != nidSource.hIcon))
                {
                    UInt32 iconToUse = 0;
                    if (isShared)
                    {
                        // If no entry's original handle matches, iconToUse stays 0, and the icon
                        // is replaced below only when the sender's handle is also 0.
                        foreach (var icon in TrayService.iconList)
                        {
                            if (icon.m_hOriginalIcon == nidSource.hIcon)
                            {
                                m_hSharedWnd = icon.m_hWnd;
                                m_hSharedId = new IntPtr(icon.m_Uid);
                                //--Icon/Copy

                                //We have to copy a shared icon so DestroyIcon doesn't delete it using some call next to Shell_NotifyIcon
                                iconToUse = (UInt32)Win32.CopyIcon((IntPtr)icon.m_hIcon);
                                break;
                            }
                        }
                    }
                    else
                    {
                        //--Icon/Copy
                        iconToUse = (UInt32)Win32.CopyIcon((IntPtr)nidSource.hIcon);
                    }

                    //Remember to keep track of the old icon so we can determine when to copy
                    if ((iconToUse != 0) || (nidSource.hIcon == 0))
                    {
                        //--Icon/Destroy
                        if (m_hIcon != 0)
                            Win32.DestroyIcon((IntPtr)m_hIcon);

                        // Replaced only when the copy worked or the sender cleared its icon; a
                        // failed copy keeps the old icon and old original handle, so the next
                        // record with that handle tries again. E.g. hIcon 0 destroys the owned
                        // copy, sets m_hIcon to 0 and clears NIF_ICON.
                        m_hIcon = iconToUse;
                        m_hOriginalIcon = nidSource.hIcon;
                    }

                    //Which flag should we set
                    if (m_hIcon == 0)
                        m_uFlags &= ~Win32.NIF.NIF_ICON;
                    else
                        m_uFlags |= Win32.NIF.NIF_ICON;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        //--Action/Tip
        private void Copy_Tip(ref Win32.NOTIFYICONDATA nidSource)
        {
            // Blank or whitespace values keep the previous text, so a record cannot clear the tip
            // or notification.
            if (!string.IsNullOrWhiteSpace(nidSource.szTip))
            {
                toolTip = nidSource.szTip;
            }
            if (!string.IsNullOrWhiteSpace(nidSource.szInfo))
            {
                szInfo = nidSource.szInfo;
            }
        }

        //--Action/State
        private void Update_State(UInt64 dwState, UInt64 dwMask)
        {
            // Only bits in the mask change: old 0b01, mask 0b10, new 0b10 gives 0b11; old 0b01,
            // mask 0b01, new 0 gives 0, which also clears NIF_STATE.
            UInt64 dwNewState = (m_dwState & ~(dwMask)) | (dwState & dwMask);
            m_dwState = dwNewState;
            if (m_dwState != 0)
                m_uFlags |= Win32.NIF.NIF_STATE;
            else
                m_uFlags &= ~Win32.NIF.NIF_STATE;
        }

        // Update
        public void Update(ref Win32.NOTIFYICONDATA nidSource)
        {
            Copy_Message(ref nidSource);
            if ((nidSource.uFlags & Win32.NIF.NIF_STATE) != 0)
                Update_State(nidSource.dwState, nidSource.dwStateMask);
            Copy_Icon(ref nidSource);
            Copy_Tip(ref nidSource);
        }

        //--Action

        //Reconstruct nidSource
        public void CopyNID(ref Win32.NOTIFYICONDATA data)
        {
            // An all-ones mask copies every stored part.
            UInt32 uFlagMask = UInt32.MaxValue;
            CopyNID(ref data, uFlagMask);
        }

        public void CopyNID(ref Win32.NOTIFYICONDATA data, UInt32 uFlagMask)
        {
            // cbSize comes from the marshalled struct size; uFlags is reset so only the parts
            // added below are marked, while other fields keep the caller's values.
            data.cbSize = Marshal.SizeOf(data);
            data.hwnd = m_hWnd;
            data.uID = m_Uid;
            data.uFlags = 0;

            // A part is written only when it is stored and allowed by the mask; e.g. a mask of
            // NIF_ICON alone copies the icon but not the callback message.
            if (((uint)m_uFlags & uFlagMask & (uint)Win32.NIF.NIF_MESSAGE) != 0)
            {
                data.uCallbackMessage = m_uCallbackMessage;
                data.uFlags |= Win32.NIF.NIF_MESSAGE;
            }
            if (((uint)m_uFlags & uFlagMask & (uint)Win32.NIF.NIF_ICON) != 0)
            {
                data.hIcon = m_hIcon;
                data.uFlags |= Win32.NIF.NIF_ICON;
            }
        }

        #endregion IPC

        #region User properties

        //Icon
        public ImageSource IconProp
        {
            get
            {
                // A new BitmapSource is built from the owned handle on each read; null when there
                // is no icon.
                return m_hIcon != 0 ? Imaging.CreateBitmapSourceFromHIcon((IntPtr)m_hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()) : null;
            }
        }

        public string ToolTip
        {
            get
            {
                return !string.IsNullOrWhiteSpace(toolTip) ? toolTip : null;
            }
        }
        public string Notification
        {
            get
            {
                return !string.IsNullOrWhiteSpace(szInfo) ? szInfo : null;
            }
        }

        //uId
        public UInt32 uId { get { return m_Uid; } }

        //ProcessId
        public UInt32 processId
        {
            get
            {
                uint procId;
                // Asks Windows which process owns the stored window; the thread id the call
                // returns is ignored.
                Win32.GetWindowThreadProcessId((IntPtr)hWnd, out procId);
                return procId;
            }
        }

        //hWnd
        public UInt32 hWnd
        {
            get { return m_hWnd; }
        }

        //uCallbackMessage
        public UInt32 uCallbackMessage
        {
            get { return m_uCallbackMessage; }
        }

        //isHidden
        private bool isHidden
        {
            get
            {
                return (((uint)(m_uFlags & Win32.NIF.NIF_STATE) != 0) && ((NIS_HIDDEN & m_dwState) != 0));
            }
        }

        //isShared
        public bool isShared
        {
            get
            {
                return (((uint)(m_uFlags & Win32.NIF.NIF_STATE) != 0) && ((NIS_SHAREDICON & m_dwState) != 0));
            }
        }

        public bool isValid
        {
            get
            {
                return (hasIcon && !isHidden);
            }
        }

        public bool hasIcon
        {
            get
            {
                // Set or cleared by Copy_Icon when it replaces the icon; otherwise whatever the
                // sender's flags held.
                return (Win32.NIF.NIF_ICON == (Win32.NIF.NIF_ICON & m_uFlags));
            }
        }
        #endregion
    }
}
