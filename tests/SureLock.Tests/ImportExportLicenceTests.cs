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
                new WebRequestClient().PostAndRead(ApplicationConstants.CloudPutSettingsUrl, AppHelpers.BuildSettingsXml(model, "nosuchid", false));
                Assert.Null(AppHelpers.FetchCloudSettings("nosuchid", new RootModel())); // the refused put stored nothing
                var unknown = Import(importer => importer.LoadFromCloud("nosuchid"));

                Assert.Equal(9, imported.ssModel.NumberOfTaps);
                Assert.False(unknown.Item1);
                Assert.Equal(StringTable.rq(-586881025), unknown.Item2);
            }
        }

        // ExportViewModel3 holds WPF fields and a successful import ends in NormalizeSettings (WPF): the round trip is
        // taken at the export's writer and the settings loader's reader, with the advanced export page's choice.
        [Fact]
        public void Export_CarriesTheActivationCodeOnlyWhenLicensedAndChosen_AndImportReadsItBack()
        {
            var model = new RootModel { ExportActivationCode = true, ActivationCode = "CODE", PreferredActivationID = 2 };
            model.ssModel.NumberOfTaps = 7;
            var advanced = new ExportViewModel4(model, null);
            string plain = TempFile(".settings"), licensed = TempFile(".settings");
            AppHelpers.SaveModelToFile(model, plain, advanced.HasActivationCode());
            model.isLicensed = true;
            AppHelpers.SaveModelToFile(model, licensed, advanced.HasActivationCode());

            XElement root = XDocument.Load(licensed).Root;
            Assert.Null(XDocument.Load(plain).Root.Attribute("ActivationCode"));
            Assert.Equal("true", root.Attribute("IsLicensed").Value);
            Assert.Equal("CODE", MD5.DecryptString(root.Attribute("ActivationCode").Value, StringTable.rq(-586881337)));
            RootModel imported = Utility.ObjectXMLSerializer<RootModel>.Load(plain);
            Assert.Equal(7, imported.ssModel.NumberOfTaps);
            Assert.Equal("2", XDocument.Load(plain).Root.Attribute(StringTable.rq(-586881373)).Value);
        }

        // The Cloud ID history (table CloudAccess in SureLock.sqlite in the working folder): an export records the new
        // ID, an import of that ID turns its row into an import, another ID gets its own row.
        [X64Fact]
        public void CloudIdHistory_RecordsExportsAndImportsInSQLite()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                // a history that can't be read (no table yet) is empty, not an error
                Assert.Empty(new NotificationItem().ReadItemsFromDatabase());
                // the table as the Import/Export page creates it (SettingsViewModel.EnsureDatabase, a WPF page)
                using (var connection = new System.Data.SQLite.SQLiteConnection(StringTable.rq(-586879579)))
                {
                    connection.Open();
                    new System.Data.SQLite.SQLiteCommand(StringTable.rq(-586906052), connection).ExecuteNonQuery();
                }
                SqliteEventLog.WriteLogEntry("ID1", 0, DateTime.Now);
                SureLockWin8.Utils.DBUtils.UpdateDB(1, "ID1");
                SureLockWin8.Utils.DBUtils.UpdateDB(1, "ID2");

                var entries = new NotificationItem().ReadItemsFromDatabase();
                Assert.Equal(new[] { "ID1", "ID2" }, entries.Select(e => e.CloudIDProp).OrderBy(id => id));
                Assert.All(entries, e => Assert.StartsWith("Imported ", e.SummaryProp));
            }
            finally
            {
                Environment.CurrentDirectory = previous;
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

        [Fact]
        public void AutoImport_IsDueEveryIntervalFromTheChosenSource()
        {
            var model = new RootModel { enableAutoImport = true, AutoImportInterval = 10, AutoImportFileName = "a.settings" };
            var last = new DateTime(2024, 1, 1, 12, 0, 0);
            Assert.Null(AutoImportSchedule.DueSource(model, last.AddMinutes(9), last));
            Assert.Equal("a.settings", AutoImportSchedule.DueSource(model, last.AddMinutes(10), last));
            model.AutoImportSource = 1;
            Assert.Null(AutoImportSchedule.DueSource(model, last.AddMinutes(10), last));
            model.AutoImportCloudId = "ID1";
            Assert.Equal("ID1", AutoImportSchedule.DueSource(model, last.AddMinutes(10), last));
            model.enableAutoImport = false;
            Assert.Null(AutoImportSchedule.DueSource(model, last.AddMinutes(10), last));
        }
    }
}
