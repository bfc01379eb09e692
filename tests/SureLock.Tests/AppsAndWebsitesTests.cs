using System;
using SureLockWin8.Model;
using SureLockWin8.ViewModel;
using Utility.Common;
using Utility.Model;
using Xunit;

namespace SureLock.Tests
{
    // The editors of the allowed websites and blocked websites and the per-app password prompt. Their Add paths call
    // WPF's MessageBox, which Mono lacks: only the paths without it run here.
    public class AppsAndWebsitesTests
    {
        [Fact]
        public void WebsiteEditor_EditingKeepsSubdomainsOrOnlyThisPage_AndShowsThePassword()
        {
            var saved = new WebsiteSettingsModel { URL = "example.com", Name = "Example", AllowSubDomains = true, AllowOnlyThis = true,
                Password = MD5.EncryptString("secret", ApplicationConstants.MINIMIZE_PasswordKey) };
            var editor = new WebsiteEditorViewModel(new RootModel(true), saved);

            Assert.Equal("Edit", editor.ButtonText);
            Assert.True(editor.AllowSubdomains);
            Assert.False(editor.AllowOnlyThis);
            Assert.Equal("secret", editor.Password);
            Assert.NotSame(saved, editor.GetSettingsModel());
        }

        [Fact]
        public void BlockedUrlEditor_EditsACopyOfTheEntry_AndItsWindowClosesOnCancel()
        {
            var entry = new BlockedUrlSettingsModel { URL = "bad.com", Name = "Bad", Type = URLType.HTTPS };
            var editor = new BlockedUrlViewModel(new RootModel(true), entry);
            int closed = 0;
            ((IViewModel)editor).AddCompletedListener((sender, e) => closed++);
            editor.URLType = 7;
            editor.URL = "worse.com";
            editor.Cancel.Execute(null);

            Assert.Equal("Edit", editor.ButtonText);
            Assert.Equal(URLType.HTTPS, editor.GetModel().Type);
            Assert.Equal("Bad", editor.GetModel().Name);
            Assert.Equal("bad.com", entry.URL);
            Assert.False(editor.IsValid);
            Assert.Equal(1, closed);
            Assert.Equal("Add", new BlockedUrlViewModel(new RootModel(true)).ButtonText);
        }

        // The pages' own classes (ApplicationSettingsViewModel, WebsiteSettingsViewModel) hold WPF fields and do not load
        // under Mono: their Add commands ask the rule of ViewModelBase, seen here through the app editor they open.
        [Fact]
        public void UnlicensedSureLock_AddsUpToTwoApplicationsAndTwoWebsites()
        {
            var model = new RootModel();
            var page = new ApplicationEditorViewModel(model);
            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { ExePath = @"C:.exe" });
            model.allowedWebsitesModel.allowedWebsites.Add(new WebsiteSettingsModel { URL = "a.com" });
            Assert.True(page.CanAddApplication && page.CanAddWebsite);

            model.allowedAppsModel.allowedapps.Add(new ApplicationSettingsModel { ExePath = @"C:.exe" });
            model.allowedWebsitesModel.allowedWebsites.Add(new WebsiteSettingsModel { URL = "b.com" });
            Assert.False(page.CanAddApplication);
            Assert.False(page.CanAddWebsite);
        }

        [Fact]
        public void ApplicationPassword_OkHandsOverThePassword_CancelOnlyCloses()
        {
            var prompt = new ApplicationPasswordViewModel(new RootModel(true));
            string given = null;
            int closed = 0;
            prompt.OnOKClick += p => given = p;
            prompt.RequestClose += (sender, e) => closed++;

            prompt.Cancel.Execute(null);
            Assert.Null(given);
            prompt.Password = "1234";
            prompt.OK.Execute(null);
            Assert.Equal("1234", given);
            Assert.Equal(2, closed);
        }
    }
}
