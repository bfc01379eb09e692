using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using SureLockWin8.Model;
using Utility.Common;
using Xunit;

namespace SureLock.Tests
{
    public class ImportExportLicenceTests
    {
        private static string TempFile(string name)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
        }

        // Runs an import and waits for its completion callback (the cloud import answers on another thread).
        private static Tuple<bool, string, RootModel> Import(Action<SettingsImporter> start)
        {
            var importer = new SettingsImporter(new RootModel(), false);
            Tuple<bool, string, RootModel> result = null;
            var done = new ManualResetEvent(false);
            importer.AddImportCompleted((sender, ok, message, model) => { result = Tuple.Create(ok, message, model); done.Set(); });
            start(importer);
            Assert.True(done.WaitOne(20000));
            return result;
        }

        [Fact]
        public void Import_ReportsAMissingFileAndBadXml()
        {
            var missing = Import(importer => importer.LoadFromPath(TempFile(".settings")));
            Assert.False(missing.Item1);
            Assert.Equal(StringTable.rq(-586881459), missing.Item2);

            string bad = TempFile(".settings");
            File.WriteAllText(bad, "<RootModel><ssModel>");
            var invalid = Import(importer => importer.LoadFromPath(bad));
            Assert.False(invalid.Item1);
            Assert.Equal(StringTable.rq(-586881492), invalid.Item2);
            Assert.Null(invalid.Item3);
        }

        // A successful import ends in SettingsLoader.NormalizeSettings, which needs WPF: the cloud round trip reads
        // the settings back through AppHelpers.FetchCloudSettings, the cloud import's own reader.
        [Fact]
        public void CloudExport_GivesAnIdWhoseSettingsTheCloudImportBringsBack()
        {
            using (var server = new SureLockServerStub())
            {
                ApplicationConstants.ServerUrl = server.Url;
                var model = new RootModel();
                model.ssModel.NumberOfTaps = 9;
                string reply = new WebRequestClient().PostAndRead(ApplicationConstants.CloudPutSettingsUrl, AppHelpers.BuildSettingsXml(model, string.Empty, false));
                string cloudId = XDocument.Parse(reply).Descendants("cloudid").Single().Value;

                string settings = AppHelpers.FetchCloudSettings(cloudId, new RootModel());
                var imported = (RootModel)new System.Xml.Serialization.XmlSerializer(typeof(RootModel)).Deserialize(new StringReader(settings));
                var unknown = Import(importer => importer.LoadFromCloud("nosuchid"));

                Assert.Equal(9, imported.ssModel.NumberOfTaps);
                Assert.False(unknown.Item1);
                Assert.Equal(StringTable.rq(-586881025), unknown.Item2);
            }
        }

        private static List<string> Messages(Action<ActivationService> act)
        {
            var messages = new List<string>();
            var service = new ActivationService(new RootModel());
            service.AddMessageListener((header, description) => messages.Add(header + "|" + description));
            act(service);
            return messages;
        }

        [Fact]
        public void KeyEntry_EmptyMalformedAndFailingKeysGetTheErrorMessage()
        {
            string header = ResourceLoader.GetString("LicenseStatusErrorHeader") + "|";
            foreach (string key in new[] { string.Empty, "NOT-A-KEY", "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY" })
            {
                var messages = Messages(service => service.ActivateLicense(key, key));
                Assert.Single(messages);
                Assert.StartsWith(header + "The license key is not valid", messages[0]);
            }
        }

        [Fact]
        public void OnlineActivation_IsRefusedByTheServer()
        {
            using (var server = new SureLockServerStub())
            {
                ApplicationConstants.ServerUrl = server.Url;
                var model = new RootModel();
                var service = new ActivationService(model);
                var messages = new List<string>();
                bool? status = null;
                service.AddMessageListener((header, description) => messages.Add(description));
                service.AddStatusListener((sender, ok) => status = ok);

                service.ActivateOnline("ABCDE-FGHIJ", false);

                Assert.False(status);
                Assert.Equal(ResourceLoader.GetString("LicenseStatusErrorHeader") + ":\nRefused", messages.Single());
                Assert.False(model.isLicensed);
            }
        }
    }
}
