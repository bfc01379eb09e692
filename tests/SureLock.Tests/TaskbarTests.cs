using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    // The taskbar view model and its windows hold WPF types that do not load under Mono: these tests cover the
    // notification list (tray listener and notifications popup) and the CoreAudio property values.
    public class TaskbarTests
    {
        private static NotificationViewModel NewNotifications()
        {
            var model = (RootModel)FormatterServices.GetUninitializedObject(typeof(RootModel));
            model.ssModel = new SureLockSettingsModel();
            return new NotificationViewModel(model);
        }

        // What Shell_TrayWnd forwards to SureLock's listener window: NIM_ADD/NIM_DELETE of a notification icon.
        private static bool SendTrayMessage(Win32.NIM message, uint hwnd, string balloon, uint id = 1)
        {
            var data = new Win32.SHELLTRAYDATA { dwMessage = message };
            data.nid.hwnd = hwnd;
            data.nid.uID = id;
            data.nid.uFlags = Win32.NIF.Message;
            data.nid.szInfo = balloon;
            MethodInfo handler = typeof(TrayIconHost).GetMethod("HandleTrayNotificationMessages", BindingFlags.NonPublic | BindingFlags.Instance);
            return (bool)handler.Invoke(TrayIconHost.Instance, new object[] { data });
        }

        private static void ClearIcons()
        {
            TrayIconHost.Icons.Clear();
            TrayIconHost.NotifiedIcons.Clear();
        }

        [Fact]
        public void TrayIconWithBalloonText_IsListedAsNotification_AndDeleteRemovesTheIcon()
        {
            ClearIcons();
            Assert.True(SendTrayMessage(Win32.NIM.NIM_ADD, 0x100, "Update ready"));
            Assert.True(SendTrayMessage(Win32.NIM.NIM_ADD, 0x200, null));

            Assert.Equal(2, TrayIconHost.Icons.Count);
            Assert.Single(TrayIconHost.NotifiedIcons);
            Assert.Equal("Update ready", TrayIconHost.NotifiedIcons[0].Notification);

            Assert.True(SendTrayMessage(Win32.NIM.NIM_DELETE, 0x200, null));
            Assert.Single(TrayIconHost.Icons);
            Assert.False(SendTrayMessage(Win32.NIM.NIM_DELETE, 0x300, null));
        }

        [Fact]
        public void AddingAnIconTwice_UpdatesItsNotificationInsteadOfListingItAgain()
        {
            ClearIcons();
            SendTrayMessage(Win32.NIM.NIM_ADD, 0x100, "first");
            SendTrayMessage(Win32.NIM.NIM_ADD, 0x100, "second");

            Assert.Single(TrayIconHost.Icons);
            Assert.Single(TrayIconHost.NotifiedIcons);
            Assert.Equal("second", TrayIconHost.NotifiedIcons[0].Notification);

            // a second icon of the same window is another icon: listed apart, and deleting it keeps the first
            SendTrayMessage(Win32.NIM.NIM_ADD, 0x100, "other", 2);
            Assert.Equal(2, TrayIconHost.Icons.Count);
            Assert.Equal("second", TrayIconHost.NotifiedIcons[0].Notification);
            Assert.True(SendTrayMessage(Win32.NIM.NIM_DELETE, 0x100, null, 2));
            Assert.Equal(1u, Assert.Single(TrayIconHost.Icons).GetIconId());
        }

        [Fact]
        public void DeleteNotification_RemovesOnlyThatOne_AndClearAllEmptiesTheList()
        {
            ClearIcons();
            SendTrayMessage(Win32.NIM.NIM_ADD, 0x100, "one");
            SendTrayMessage(Win32.NIM.NIM_ADD, 0x200, "two");
            NotificationViewModel notifications = NewNotifications();
            int refreshed = 0;
            notifications.AddRefreshed((sender, e) => refreshed++);

            notifications.DeleteNotification.Execute(TrayIconHost.NotifiedIcons[0]);
            notifications.DeleteNotification.Execute("not a notification");
            Assert.Single(notifications.Notifications);
            Assert.Equal("two", notifications.Notifications[0].Notification);
            Assert.True(notifications.NotificationPresent);

            notifications.ClearAll.Execute(null);
            Assert.Empty(notifications.Notifications);
            Assert.False(notifications.NotificationPresent);
            Assert.True(refreshed >= 2);
            Assert.Single(TrayIconHost.Icons, icon => icon.Notification == "one");
        }

        [Theory]
        [InlineData(VarEnum.VT_INT, 70000, 70000)]
        [InlineData(VarEnum.VT_I1, 0xFE, -2)]
        public void PropertyStoreValues_KeepTheirWidthAndSign(VarEnum type, int raw, int expected)
        {
            object value = new VariantValue();
            typeof(VariantValue).GetField("varType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(value, (short)type);
            typeof(VariantValue).GetField("intValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(value, raw);

            Assert.Equal(expected, Convert.ToInt32(((VariantValue)value).Value));
        }
    }
}
