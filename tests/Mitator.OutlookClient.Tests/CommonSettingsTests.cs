/*
 * Tests the settings classes and the paging helper against a throw-away directory. Each test
 * instance creates a uniquely named folder under the system temp path, points the TEMP environment
 * variable at it, and restores TEMP and deletes the folder afterwards. The round-trip test saves
 * connection, feature and runtime settings, expects all three in one file, reads them back into
 * fresh objects and then reloads hand-edited copies of that file. The defaults test loads from the
 * still empty folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Extensions;
using Mitator.OutlookClient.Common.Manager;
using Mitator.OutlookClient.Common.Settings;
using Xunit;

// The settings singletons, the connector and the environment are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mitator.OutlookClient.Tests
{
    public class CommonSettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty folder; the
        /// GUID in "N" format has no hyphens.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "mitator-settings-" + Guid.NewGuid().ToString("N"));
        private readonly string m_oldTemp = Environment.GetEnvironmentVariable("TEMP");

        public CommonSettingsTests()
        {
            Directory.CreateDirectory(m_folder);
            // Set before any settings are saved or loaded, so what the settings classes write
            // lands in this folder, which the file-count assertion relies on.
            Environment.SetEnvironmentVariable("TEMP", m_folder);
        }

        public void Dispose()
        {
            // TEMP is restored before the delete, and the delete is recursive, so the settings
            // file written by a test goes away with the folder.
            Environment.SetEnvironmentVariable("TEMP", m_oldTemp);
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void AllThreeSectionsAreSavedAndLoadedBackFromOneFile()
        {
            new ConnectionSettings
            {
                // The € sign checks that a non-ASCII password survives EncryptText, Base64 and the
                // file round trip; Type is stored as the enum's integer text, which the load
                // expects as "1".
                Hostname = "http://127.0.0.1:8080/nuxeo", Type = ((int)ConnectionType.OAuth).ToString(), Username = "jdoe",
                OAuthClientId = "client", PasswordObfuscated = Convert.ToBase64String("s3cr€t pass".EncryptText()),
                IsCertificateCheckDisabled = true, IsHideScripts = false
            }.Save();
            new FeatureSettings { Language = "de-DE", IsExtractEmailAttachmentsEnabled = true, IsEditWithNuxeoDriveEnabled = true }.Save();
            var runtime = new RuntimeSettings { LastFolderUId = "uid-1", LogLevel = LogLevel.None, Addin_Width = 321 };
            // Starts from the default columns and changes three different ones, so width, sort
            // order and visibility must each be persisted on their own.
            runtime.ListViewSettings = runtime.GetDefaultListViewSettings();
            runtime.ListViewSettings.Settings[1].Width = 222;
            runtime.ListViewSettings.Settings[2].SortOrder = SortOrder.Descending;
            runtime.ListViewSettings.Settings[3].IsVisible = false;
            runtime.Save();

            // All three sections are expected in a single file whose name ends in -1.0.0.xml.
            Assert.Single(Directory.GetFiles(m_folder, "*-1.0.0.xml"));
            var connection = new ConnectionSettings();
            connection.Load();
            Assert.Equal("http://127.0.0.1:8080/nuxeo", connection.Hostname);
            Assert.Equal("1", connection.Type);
            Assert.Equal("jdoe", connection.Username);
            Assert.Equal("client", connection.OAuthClientId);
            Assert.True(connection.IsCertificateCheckDisabled);
            Assert.False(connection.IsHideScripts);
            Assert.Equal("s3cr€t pass", Convert.FromBase64String(connection.PasswordObfuscated).DecryptText());

            var feature = new FeatureSettings();
            feature.Load();
            Assert.Equal("de-DE", feature.Language);
            Assert.True(feature.IsExtractEmailAttachmentsEnabled);
            Assert.True(feature.IsEditWithNuxeoDriveEnabled);
            // Never set before saving, so it must come back as false.
            Assert.False(feature.IsEditWithOfficeOnlineEnabled);

            var loaded = new RuntimeSettings();
            loaded.Load();
            Assert.Equal("uid-1", loaded.LastFolderUId);
            Assert.Equal(LogLevel.None, loaded.LogLevel);
            Assert.Equal(321, loaded.Addin_Width);
            var columns = loaded.ListViewSettings.Settings;
            Assert.Equal(new[] { "Icon", "Title", "State", "Version", "Creator", "Created", "LastContributor", "Modified" }, columns.Select(c => c.HeaderName));
            Assert.Equal(222, columns[1].Width);
            Assert.Equal(SortOrder.Descending, columns[2].SortOrder);
            Assert.False(columns[3].IsVisible);

            // The same file edited by hand: without its declaration or with another one, and a column without its width.
            var path = Directory.GetFiles(m_folder, "*-1.0.0.xml").Single();
            var text = File.ReadAllText(path);
            // Drops everything up to and including the first "?>" and the whitespace after it,
            // then removes column 1's width attribute with its trailing space, so that column must
            // fall back to the width 80.
            text = text.Substring(text.IndexOf("?>") + 2).TrimStart().Replace("Width=\"222\" ", "");
            foreach (var declaration in new[] { "", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" })
            {
                File.WriteAllText(path, declaration + text);
                // Reloads into the objects used above; column 1 held 222 in loaded, so the
                // expected 80 shows that a load overwrites values already in the instance.
                connection.Load();
                Assert.Equal("jdoe", connection.Username);
                loaded.Load();
                Assert.Equal(80, loaded.ListViewSettings.Settings[1].Width);
            }
        }

        [Fact]
        public void DefaultsApplyWhenNothingIsStored()
        {
            var connection = new ConnectionSettings();
            connection.Load();
            // The folder is empty here, so every value comes from defaults: a Basic connection,
            // hidden scripts, the default columns and a height of 400.
            Assert.Equal(((int)ConnectionType.Basic).ToString(), connection.Type);
            Assert.True(connection.IsHideScripts);

            var runtime = new RuntimeSettings();
            runtime.Load();
            Assert.Equal(runtime.GetDefaultListViewSettings().Settings.Select(c => c.HeaderName), runtime.ListViewSettings.Settings.Select(c => c.HeaderName));
            Assert.Equal(400, runtime.Addin_Height);
        }

        [Fact]
        public void PagingOffsetsMoveByPageSize()
        {
            // Offset 40 with page size 20: previous is 40 − 20 = 20 and last is 80, the offset of
            // the fifth page; neither call changes CurrentPageOffset, since next still starts from
            // 40 and gives 60, which it also stores.
            var paging = new PagingParameters { PageSize = 20, CurrentPageOffset = 40, NumberOfPages = 5 };
            Assert.Equal(20, PagingManager.GetPreviousPageOffset(paging));
            Assert.Equal(80, PagingManager.GetLastPageOffset(paging));
            Assert.Equal(60, PagingManager.GetNextPageOffset(paging));
            Assert.Equal(60, paging.CurrentPageOffset);
            // A previous offset that would be negative (10 − 20) comes back as 0.
            Assert.Equal(0, PagingManager.GetPreviousPageOffset(new PagingParameters { PageSize = 20, CurrentPageOffset = 10 }));
        }
    }
}
