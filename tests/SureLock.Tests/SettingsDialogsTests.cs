using System;
using System.IO;
using System.Runtime.Serialization;
using SureLockWin8.Model;
using Xunit;

namespace SureLock.Tests
{
    // The rules of the SureLock settings list's dialogs, through their view models (their messages are shown by WPF,
    // so the tests call the checks that the OK commands run before showing them).
    public class SettingsDialogsTests
    {
        // for the dialogs whose constructor reads the screen size (WPF)
        private static T WithoutScreen<T>(RootModel model) where T : ViewModelBase
        {
            var viewModel = (T)FormatterServices.GetUninitializedObject(typeof(T));
            viewModel.rootModel = model;
            return viewModel;
        }

        private static ChangePasswordViewModel PasswordDialog(RootModel model, string old, string entered, string confirmed)
        {
            return new ChangePasswordViewModel(model) { OldPassword = old, NewPassword = entered, ConfirmationPassword = confirmed };
        }

        [Fact]
        public void ChangePassword_NeedsTheOldPasswordAndAMatchingConfirmation()
        {
            var model = new RootModel();
            Assert.Equal(StringTable.rq(-586895214), PasswordDialog(model, "wrong", "N3w!pass", "N3w!pass").CheckPasswords());
            Assert.Equal(StringTable.rq(-586895218), PasswordDialog(model, "SureLockpassword", "N3w!pass", "N3w!pas").CheckPasswords());
            Assert.Null(PasswordDialog(model, "SureLockpassword", "N3w!pass", "N3w!pass").CheckPasswords());
        }

        [Fact]
        public void TapCount_TakesOnlyNumbersFrom4To60()
        {
            var model = new RootModel();
            foreach (string refused in new[] { "3", "61", "five", "" })
            {
                Assert.False(new TapCountDialogViewModel(model) { NumberOfTapsTextBox = refused }.ApplyTapCount());
            }
            Assert.Equal(5, model.ssModel.NumberOfTaps);
            Assert.True(new TapCountDialogViewModel(model) { NumberOfTapsTextBox = "60" }.ApplyTapCount());
            Assert.Equal(60, model.ssModel.NumberOfTaps);
        }

        [Fact]
        public void CustomIconSize_RefusesNumbersOutside12ToTheLimit()
        {
            // (an accepted size goes on to SettingsLoader.PropagateIconSettings, which reads the screen width)
            var model = new RootModel();
            var dialog = WithoutScreen<SettingsDialogViewModel>(model);
            foreach (string refused in new[] { "11", "1001", "big" })
            {
                dialog.CustomInputText = refused;
                Assert.False(dialog.SetIconSize(1000));
            }
            Assert.Equal(50, model.ssModel.IconSize);
            Assert.False(dialog.Close);
        }

        [Fact]
        public void Wallpaper_MustBeAnExistingFile()
        {
            var model = new RootModel();
            string before = model.ssModel.Wallpaper;
            var dialog = WithoutScreen<WallpaperDialogViewModel>(model);
            dialog.Wallpaper = " ";
            Assert.Equal("No image selected", dialog.ApplyWallpaper());
            dialog.Wallpaper = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            Assert.Equal("Select a valid image file.", dialog.ApplyWallpaper());
            Assert.Equal(before, model.ssModel.Wallpaper);

            string image = Path.GetTempFileName();
            try
            {
                dialog.Wallpaper = image;
                Assert.Null(dialog.ApplyWallpaper());
                Assert.Equal(image, model.ssModel.Wallpaper);
            }
            finally
            {
                File.Delete(image);
            }
        }

        [Fact]
        public void TaskbarColor_CancelLeavesTheColourUnchanged()
        {
            var model = new RootModel();
            string before = model.ssModel.TaskbarColor;
            var dialog = new ColorPickerViewModel(model) { CurrentColor = "Red" };
            int closed = 0;
            dialog.AddCompletedHandler((sender, e) => closed++);

            dialog.Cancel.Execute(null);

            Assert.Equal(before, model.ssModel.TaskbarColor);
            Assert.Equal(1, closed);
        }

        [Fact]
        public void MouseScheme_OkKeepsTheSavedSchemeWhenItIsNotInstalled()
        {
            var model = new RootModel();
            model.ssModel.MouseScheme = "Not installed";
            var dialog = new SureLockWin8.ViewModel.MouseSchemeViewModel(model);
            int closed = 0;
            dialog.Closed += (sender, e) => closed++;

            dialog.OK.Execute(null);

            Assert.Equal("Not installed", model.ssModel.MouseScheme);
            Assert.Equal(1, closed);
        }
    }
}
