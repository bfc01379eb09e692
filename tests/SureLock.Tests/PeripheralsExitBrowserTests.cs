using System.IO;
using System.Linq;
using SureFox.Code;
using SureLockWin8.Model;
using Utility;
using Utility.Common;
using Utility.Enum;
using Xunit;

namespace SureLock.Tests
{
    // Shares SureFox's static Settings.SettingsPath with SureFoxTests. The dialogs' OK paths call WPF's MessageBox,
    // which Mono lacks: the range checks of the tabs and zoom dialogs cannot run here, nor the shortcut list (its
    // fields are of WPF types) and the remove paths.
    [Collection("SureLock.settings")]
    public class PeripheralsExitBrowserTests
    {
        [Fact]
        public void GetKeysList_GivesTheSet1ScanCodesOfTheKeys()
        {
            var keys = Utility.Utils.GetKeysList().ToDictionary(k => k.Key, k => k.scanCode);
            Assert.Equal(new ushort[] { 15, 16, 25, 26, 27, 43 }, new[] { "Tab", "Q", "P", "LeftBracket", "RightBracket", "BackSlash" }.Select(k => keys["Left_Third_" + k]));
            Assert.Equal(new ushort[] { 58, 30, 35, 38, 40, 28 }, new[] { "Caps", "A", "H", "L", "SingleQuote", "Enter_Second" }.Select(k => keys["Left_Fourth_" + k]));
            Assert.Equal(new ushort[] { 41, 11, 71, 79 }, new[] { "Left_Second_Tilde", "Left_Second_Num0", "Right_Second_Num7", "Right_Second_Num1" }.Select(k => keys[k]));
            Assert.Equal(new ushort[] { 73, 81, 79, 56 }, new[] { "Right_Top_PageUp", "Right_Top_PageDown", "Right_Top_End", "Multimedia_RAlt" }.Select(k => keys[k]));
        }

        [Fact]
        public void EditKeyCombination_ShowsACustomCodeInHexWithItsModifiers()
        {
            var combination = new KeyboardFilteringModel { Key = "F13", scanCode = 100, isCustomCode = true, Ctrl = true, Win = true };
            var edit = new KeyboardFilterViewModel(new RootModel(), combination, 3);
            Assert.Equal("0x64", edit.scanCode);
            Assert.Equal("F13", edit.customKeyCodeName);
            Assert.Null(edit.Key);
            Assert.True(edit.Ctrl && edit.Windows && !edit.Alt && !edit.Shift);
        }

        [Fact]
        public void EditShortcut_FindsItsKeyByNameOrScanCodeAndItsApplication()
        {
            var model = new RootModel();
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "A" });
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "B" });
            var shortcut = new KeyboardShortcutModel { Key = "renamed", ScanCode = 30, Application = 1, KeyboardModifier = KeyboardModifiers.Control };
            var edit = new KeyboardShortcutEditViewModel(model, shortcut);
            Assert.Equal("Left_Fourth_A", edit.KeysList[edit.SelectedIndex].Key);
            Assert.Equal("B", edit.ExistingKeyApp.Label);
            Assert.Equal(KeyboardModifiers.Control, edit.ExistingKeyModifier);
            Assert.Equal(0, new KeyboardShortcutEditViewModel(model).SelectedIndex);
        }

        [Fact]
        public void Exit_WithAWrongOrEmptyPasswordChangesNothing()
        {
            var model = new RootModel();
            var exit = new LockdownViewModel(model);
            bool closed = false;
            exit.AddCompletedHandler((s, e) => closed = true);
            Assert.False(exit.Exit("wrong", RebootType.Reboot));
            Assert.False(exit.Exit(string.Empty, RebootType.None));
            Assert.False(exit.Exit(null, RebootType.None));
            Assert.False(closed);
        }

        [Fact]
        public void KeyboardShortcut_ItsKeyWithItsModifierSelectsItsApplication()
        {
            var model = new RootModel();
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "A" });
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { Label = "B" });
            model.keyboardFiltering.Shortcuts.KeyboardShortcuts.Add(new KeyboardShortcutModel { ScanCode = 30, Application = 1, KeyboardModifier = KeyboardModifiers.Control });
            var home = new KioskShell.ShellViewModel(model);

            Assert.Equal("B", home.GetShortcutApplication(30, KeyboardModifiers.Control).Label);
            Assert.Null(home.GetShortcutApplication(30, KeyboardModifiers.None));
            Assert.Null(home.GetShortcutApplication(31, KeyboardModifiers.Control));
        }

        [Fact]
        public void KeyFilters_CarryEachCombinationsModifiers_UnlicensedKeepsTwoUntilRestored()
        {
            var model = new RootModel();
            var combinations = model.keyboardFiltering.keyboardCombinations;
            combinations.Add(new KeyboardFilteringModel { Key = "Tab", scanCode = 15, Alt = true });
            combinations.Add(new KeyboardFilteringModel { Key = "Tab", scanCode = 15, Win = true, Shift = true });
            combinations.Add(new KeyboardFilteringModel { Key = "F4", scanCode = 62, Ctrl = true });
            var filtering = new KeyboardFilteringViewModel(model);
            Assert.Equal(new[] { "1000015", "0011015" }, filtering.KeyFilters.Select(f => "" + f.altKey + f.ctrlKey + f.shiftKey + f.windowsKey + f.scanCode.ToString("000")));
            Assert.Equal(2, combinations.Count);
            Assert.Equal("F4", filtering.HiddenCombinations.Single().Key);
            filtering.RestoreHiddenCombinations();
            Assert.Equal(3, combinations.Count);
        }

        [Fact]
        public void BrowserSettings_SavedBySureLockAreReadBySureFox()
        {
            var model = new RootModel();
            var agent = new BrowserAgentViewModel(model);
            agent.RadioButton_Safari.Execute(null);
            Assert.True(new BrowserAgentViewModel(model).Safari);
            var display = model.browserSettings.DisplaySettingsModel;
            display.EnableTabBrowsing = true;
            display.NumberOfTabs = 5;
            display.DefaultZoomLevel = 150;
            var contextMenu = new BrowserContextMenuViewModel(model, null);
            contextMenu.ListView_Back.Execute(null);
            contextMenu.ListView_Stop.Execute(null);

            var path = Path.Combine(Path.GetTempPath(), "PeripheralsExitBrowserTests", "SureLock.settings");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            AppHelpers.SaveModelToFile(model, path, false);
            Settings.SettingsPath = path;
            var read = new Settings(false).GetBrowserSettings();

            Assert.Equal(model.browserSettings.BrowserAgent, read.BrowserAgent);
            Assert.True(read.DisplaySettingsModel.EnableTabBrowsing);
            Assert.Equal(5, read.DisplaySettingsModel.NumberOfTabs);
            Assert.Equal(150, read.DisplaySettingsModel.DefaultZoomLevel);
            Assert.False(read.DisplaySettingsModel.ContextMenuSettings.Back);
            Assert.False(read.DisplaySettingsModel.ContextMenuSettings.Stop);
            Assert.True(read.DisplaySettingsModel.ContextMenuSettings.Home);
        }
    }
}
