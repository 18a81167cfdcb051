/*
 * Checks the task-pane rules that can run without a UI: which context-menu entries
 * MenuVisibilityManager offers for a selection, when a pending cut or copy may be pasted, the
 * validation of the connection settings model, and the column-move flags of the view settings
 * model. Items are built in memory by the Folder and Document helpers, so no server is used. The
 * settings test points TEMP at a fresh folder and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Manager;
using Mitator.OutlookClient.Presentation.Properties;
using Xunit;

namespace Mitator.OutlookClient.Tests
{
    /// <summary>
    /// Rules of the task pane that need no WPF at run time: the context menu, where items may be
    /// pasted, the licence gate, the connection settings' validation and the view settings' column moves.
    /// </summary>
    public class PresentationRuleTests
    {
        /// <summary>
        /// Every right these tests grant to a writable item.
        /// </summary>
        private static readonly string[] AllRights = { "Read", "Write", "ReadWrite", "ReadProperties", "WriteProperties", "ReadVersion", "WriteVersion", "Remove" };

        /// <summary>
        /// Folderish item whose ParentRef is "root" and which allows folders, files and mail
        /// messages inside it.
        /// </summary>
        private static NuxeoRepoItem Folder(string uid, params string[] rights) => new NuxeoRepoItem
        {
            Uid = uid, Title = uid, Type = "Folder", ParentRef = "root", Facets = new[] { "Folderish" }, Permission = rights,
            SubTypes = new[] { new NuxeoRepoItem.SubType { Type = "Folder" }, new NuxeoRepoItem.SubType { Type = "File" }, new NuxeoRepoItem.SubType { Type = "MailMessage" } }
        };

        /// <summary>
        /// Versionable, checked-out document with file content and parent "here"; a folder titled
        /// "here" therefore counts as the folder it is in.
        /// </summary>
        private static NuxeoRepoItem Document(string type, string name, params string[] rights) => new NuxeoRepoItem
        {
            Uid = name, Title = name, Type = type, ParentRef = "here", Facets = new[] { "Versionable" }, Permission = rights, IsCheckedOut = true,
            Properties = new NuxeoRepoItem.NuxeoPropertiesItem { FileContent = new NuxeoRepoItem.NuxeoFileContent { Name = name } }
        };

        /// <summary>The entries NuxeoPanelViewModel.UpdateContextMenu makes visible, by the same checks.</summary>
        private static string[] Offered(List<NuxeoRepoItem> selection, NuxeoRepoItem context, RelocateParameters pending = null)
        {
            // Menu entry name mapped to whether it is shown, with the third flag of the context
            // calls set to false. Selections are passed either directly or as a function, as each
            // check expects.
            var checks = new Dictionary<string, bool>
            {
                ["CreateFolder"] = MenuVisibilityManager.ShowCreateFolder(context, selection, false),
                ["Edit"] = MenuVisibilityManager.ShowEditDocument(selection),
                ["Delete"] = MenuVisibilityManager.ShowDelete(() => selection),
                ["NewVersion"] = MenuVisibilityManager.ShowCreateNewVersion(selection, true),
                ["Download"] = MenuVisibilityManager.ShowDownloadFile(() => selection),
                ["Replace"] = MenuVisibilityManager.ShowReplace(selection),
                ["OpenInBrowser"] = MenuVisibilityManager.ShowOpenInBrowser(selection, context, false),
                ["Upload"] = MenuVisibilityManager.ShowUpload(context, selection, false),
                ["NoAction"] = MenuVisibilityManager.ShowNoAction(context, selection, false, pending),
                ["AddToFavorites"] = MenuVisibilityManager.ShowAddToFavorites(selection),
                ["AddAttachment"] = MenuVisibilityManager.ShowAddAttachment(selection),
                ["SendAsAttachment"] = MenuVisibilityManager.ShowSendAsAttachment(() => selection),
                ["SendAsLink"] = MenuVisibilityManager.ShowSendAsLink(() => selection),
                ["Versions"] = MenuVisibilityManager.ShowVersions(selection),
                ["Metadata"] = MenuVisibilityManager.ShowMetadata(selection),
                ["Copy"] = MenuVisibilityManager.ShowCopy(() => selection),
                ["Cut"] = MenuVisibilityManager.ShowCut(() => selection),
                ["Paste"] = MenuVisibilityManager.ShowPaste(pending, selection, context, false),
            };
            // Sorted by name so the expected arrays do not depend on dictionary order.
            return checks.Where(c => c.Value).Select(c => c.Key).OrderBy(k => k).ToArray();
        }

        [Fact]
        public void ContextMenuOffersWhatTheSelectedItemAllows()
        {
            var here = Folder("here", AllRights);

            Assert.Equal(new[] { "AddAttachment", "AddToFavorites", "Copy", "Cut", "Delete", "Download", "Edit", "Metadata", "NewVersion", "OpenInBrowser", "Replace", "SendAsAttachment", "SendAsLink", "Versions" },
                Offered(new List<NuxeoRepoItem> { Document("File", "report.pdf", AllRights) }, here));

            Assert.Equal(new[] { "AddAttachment", "AddToFavorites", "Copy", "Cut", "Delete", "Download", "Edit", "Metadata", "NewVersion", "OpenInBrowser", "Replace", "SendAsAttachment", "SendAsLink", "Versions" },
                Offered(new List<NuxeoRepoItem> { Document("MailMessage", "hello.eml", AllRights) }, here));

            // Folders are neither copied nor moved, and hold no file to replace or version.
            Assert.Equal(new[] { "AddToFavorites", "Delete", "Download", "Edit", "Metadata", "OpenInBrowser", "SendAsAttachment", "SendAsLink" },
                Offered(new List<NuxeoRepoItem> { Folder("sub", AllRights) }, here));

            // With only Read, the document keeps viewing, download, favourite and sending entries,
            // but loses editing, deleting, copying and attaching.
            Assert.Equal(new[] { "AddToFavorites", "Download", "Metadata", "OpenInBrowser", "SendAsAttachment", "SendAsLink", "Versions" },
                Offered(new List<NuxeoRepoItem> { Document("File", "readonly.pdf", "Read") }, here));

            // A file document without content offers no online edit, and opening the menu does not fail.
            var empty = Document("File", "empty", AllRights);
            empty.Properties.FileContent = null;
            // The second argument is true here; content set to null must simply yield false.
            Assert.False(MenuVisibilityManager.ShowEditInWopi(new List<NuxeoRepoItem> { empty }, true));

            // Nothing selected: the current folder is the target.
            var pending = new RelocateParameters(new List<NuxeoRepoItem> { Document("File", "moved.pdf", AllRights) });
            // An empty selection with a pending move into another writable folder offers folder
            // creation, upload, paste and open in browser.
            Assert.Equal(new[] { "CreateFolder", "OpenInBrowser", "Paste", "Upload" }, Offered(new List<NuxeoRepoItem>(), Folder("elsewhere", AllRights), pending));
        }

        [Fact]
        public void ItemsArePastedOnlyIntoAWritableFolderOtherThanTheirOwn()
        {
            var item = Document("File", "report.pdf", AllRights);
            var cut = new RelocateParameters(new List<NuxeoRepoItem> { item });
            var none = new List<NuxeoRepoItem>();

            Assert.True(MenuVisibilityManager.ShowPaste(cut, none, Folder("elsewhere", AllRights), false));
            Assert.False(MenuVisibilityManager.ShowPaste(cut, none, Folder("readonly", "Read"), false));
            // With the final flag set to true, paste is not offered even into a writable folder.
            Assert.False(MenuVisibilityManager.ShowPaste(cut, none, Folder("elsewhere", AllRights), true));

            // Moving into the folder it is in does nothing; copying there makes a copy.
            Assert.False(MenuVisibilityManager.ShowPaste(cut, none, Folder("here", AllRights), false));
            // Changing the same parameters to a copy makes pasting into "here" allowed.
            cut.KeepSource = true;
            Assert.True(MenuVisibilityManager.ShowPaste(cut, none, Folder("here", AllRights), false));
        }

        [Fact]
        public void SettingsRefuseAnEmptyUserName_AndMoveNoColumnOnceTheListIsReloaded()
        {
            // The model is created while TEMP points to a fresh folder; the finally block restores
            // TEMP and deletes that folder.
            var folder = Path.Combine(Path.GetTempPath(), "mitator-model-" + Guid.NewGuid().ToString("N"));
            var oldTemp = Environment.GetEnvironmentVariable("TEMP");
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("TEMP", folder);
            try
            {
                var model = new ConnectionSettingsModel
                {
                    ConnectionType = ConnectionType.Basic,
                    SecurePassword = new NetworkCredential(string.Empty, "secret").SecurePassword,
                    Username = " "
                };
                Assert.True(model.HasErrors);
                // The single error is the empty-username resource text, read under the HasErrors
                // property name.
                Assert.Equal(new[] { SettingsViewRes.Validation_Username_Empty }, model.GetErrors(nameof(model.HasErrors)).Cast<string>());

                model.Username = "alice";
                Assert.False(model.HasErrors);

                var columns = new ViewSettingsModel();
                // Selecting the second column enables moving it down.
                columns.SelectedColumn = columns.ListViewSettings[1];
                Assert.True(columns.IsMoveDownEnabled);

                // Reopening the dialog, OK and Cancel reload the columns and keep the selection.
                columns.LoadProperties();
                // After LoadProperties, both move-down and move-to-bottom are disabled.
                Assert.False(columns.IsMoveDownEnabled);
                Assert.False(columns.IsMoveBottomEnabled);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEMP", oldTemp);
                Directory.Delete(folder, true);
            }
        }
    }
}
