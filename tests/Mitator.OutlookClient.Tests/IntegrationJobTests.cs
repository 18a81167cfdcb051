/*
 * Runs the client's connector and document integrators against the repository server hosted by
 * RepositoryServerFixture, with one short test per job: password and OAuth sign-in, licence
 * refusal, browsing, search, favourites, upload, download, editing, versions, relocation and
 * browser addresses. Both classes join the "Repository server" collection, so they share one
 * fixture instance and xUnit never runs them in parallel. Each constructor signs in again, so a
 * test that signs in wrongly or resets the connection does not affect the next one. Items are made
 * through the fixture helpers NewFolder, Upload and NewFile. Results are checked through the
 * integrators or through direct HTTP requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Contracts;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Core.Repository;
using Mitator.OutlookClient.Core.Repository.Interface;
using Mitator.OutlookClient.Integration;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Manager;
using Xunit;

namespace Mitator.OutlookClient.Tests
{
    /// <summary>The jobs, one short test each, through the real integrators against the repository stand-in.</summary>
    [Collection("Repository server")]
    public class IntegrationJobTests
    {
        /// <summary>
        /// Shared fixture: it holds the integrators, the server, its host address and the work
        /// directory used by every test here.
        /// </summary>
        readonly RepositoryServerFixture f;
        ConnectorIntegrator Connector => f.Connector;
        DocumentIntegrator Docs => f.Docs;

        /// <summary>
        /// xUnit builds a new instance for each test, so this sign-in runs before every test and
        /// restores a good connection.
        /// </summary>
        public IntegrationJobTests(RepositoryServerFixture fixture)
        {
            f = fixture;
            f.SignIn();
        }

        // ---------------------------------------------------------------- sign in and licence

        [Fact]
        public void BasicSignIn_ConnectsWithThePassword_AndNotWithAWrongOne()
        {
            // A refused sign-in leaves Connector.Connection null, so document calls raise
            // ConnectionException instead of using an older connection.
            f.SignIn("wrong");
            Assert.Null(Connector.Connection);
            Assert.Throws<ConnectionException>(() => Docs.GetRootChildren());

            f.SignIn();
            Assert.True(Connector.Connection.IsConnected);

            // The pane's connect reports the refused sign-in, not a later step on another connection.
            var model = new ConnectionSettingsModel { ConnectionType = ConnectionType.Basic, HostUrl = f.Host, Username = RepositoryServerFixture.User,
                                                      SecurePassword = new NetworkCredential(string.Empty, "wrong").SecurePassword };
            // Goes through the settings pane's path with a wrong password; the exception message
            // must name Unauthorized, which shows that the error comes from the sign-in itself.
            var refused = Assert.Throws<ConnectionException>(() => ConnectionManager.Instance.Connect(model));
            Assert.Contains(HttpStatusCode.Unauthorized.ToString(), refused.Message);
        }

        /// <summary>
        /// Runs the first OAuth step by hand: with redirects turned off, the server answers 302
        /// Found and puts the code in the Location query.
        /// </summary>
        string AuthorizationCode()
        {
            var request = (HttpWebRequest)WebRequest.Create(f.Host + "/oauth2/authorize?response_type=code&client_id=" + RepositoryServerFixture.ClientId
                                                            + "&redirect_uri=http://localhost/nuxeo/oauth&scope=r");
            request.AllowAutoRedirect = false;
            // Standard HTTP Basic header: the base64 of "user:password" in UTF-8.
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(RepositoryServerFixture.User + ":" + RepositoryServerFixture.Password));
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                // Group 1 is the value of the code parameter, up to the next '&'; if no code is
                // present this returns an empty string.
                return System.Text.RegularExpressions.Regex.Match(response.Headers["Location"], "[?&]code=([^&]+)").Groups[1].Value;
            }
        }

        /// <summary>
        /// After the fixture expires every access token, a listing still works and the connection
        /// holds a new token, so the refresh ran on its own.
        /// </summary>
        [Fact]
        public void OAuthSignIn_WithACode_RefreshesAnExpiredToken()
        {
            var connection = Connector.OAuthConnect(new GetOAuthConnectionRequest { AuthorizationCode = AuthorizationCode(), AppId = RepositoryServerFixture.ClientId, Hostname = f.Host });
            Assert.True(connection.IsConnected);
            Assert.NotEmpty(Docs.GetRootChildren().Children);

            var expired = connection.AccessToken;
            f.Server.ExpireAccessTokens();
            Assert.NotEmpty(Docs.GetRootChildren().Children);
            Assert.NotEqual(expired, connection.AccessToken);
        }

        /// <summary>
        /// Signs in with a code, drops the connection, then rebuilds it from only the saved access
        /// and refresh tokens. The rebuilt object must become the connector's current connection.
        /// </summary>
        [Fact]
        public void OAuthConnection_RebuiltFromSavedTokens_Works()
        {
            var signedIn = Connector.OAuthConnect(new GetOAuthConnectionRequest { AuthorizationCode = AuthorizationCode(), AppId = RepositoryServerFixture.ClientId, Hostname = f.Host });
            Connector.ResetConnection();

            var rebuilt = Connector.GetConnectionFromTokens(signedIn.AccessToken, signedIn.RefreshToken, RepositoryServerFixture.ClientId, f.Host);

            Assert.Same(rebuilt, Connector.Connection);
            // The root holds exactly one child, titled Domain.
            Assert.Equal("Domain", Docs.GetRootChildren().Children.Single().Title);
        }

        /// <summary>
        /// The licence fetch yields null, and both device-token calls raise
        /// PreconditionFailedException with a message. No token id is left on the connection
        /// afterwards.
        /// </summary>
        [Fact]
        public void Licence_ClientLicenceAndDeviceAccessTokenAreRefused()
        {
            Assert.Null(Connector.FetchClientLicense());
            var refused = Assert.Throws<PreconditionFailedException>(() => Connector.FetchBRADERIOAccessToken());
            Assert.False(string.IsNullOrEmpty(refused.Message));
            Assert.Throws<PreconditionFailedException>(() => Connector.UpdateBraderioAccessToken());
            Assert.Null(Connector.Connection.BraderioAccessTokenId);
        }

        // ---------------------------------------------------------------- browsing

        [Fact]
        public void RootListing_ShowsTheDomain()
        {
            // Single() also checks that the root lists exactly one child.
            var root = Docs.GetRootChildren();
            var domain = root.Children.Single();
            Assert.Equal("Domain", domain.Title);
            Assert.True(domain.IsFolder);
            Assert.Contains("Workspaces", f.Children(domain).Select(c => c.Title));
        }

        /// <summary>
        /// Five files with page size 2 give 3 pages (5 / 2 rounded up). Offset 2 skips a.txt and
        /// b.txt, so the second page is c.txt and d.txt.
        /// </summary>
        [Fact]
        public void Children_ArePagedAndSorted()
        {
            var folder = f.NewFolder();
            f.Upload(folder, "c.txt", "a.txt", "e.txt", "b.txt", "d.txt");
            var byTitle = new SortParameters { SortColumn = "Title", SortOrder = SortOrder.Ascending };

            var first = Docs.GetChildren(folder.Uid, new PagingParameters { CurrentPageOffset = 0, PageSize = 2 }, byTitle);
            Assert.Equal(new[] { "a.txt", "b.txt" }, first.Children.Select(c => c.Title));
            Assert.True(first.PagingParameters.IsNextPageAvailable);
            Assert.Equal(3L, first.PagingParameters.NumberOfPages);

            var second = Docs.GetChildren(folder.Uid, new PagingParameters { CurrentPageOffset = 2, PageSize = 2 }, byTitle);
            Assert.Equal(new[] { "c.txt", "d.txt" }, second.Children.Select(c => c.Title));

            byTitle.SortOrder = SortOrder.Descending;
            // Null paging still returns a list; sorting descending puts e.txt first.
            Assert.Equal("e.txt", Docs.GetChildren(folder.Uid, null, byTitle).Children.First().Title);
        }

        /// <summary>
        /// A deleted folder goes to the trash instead of disappearing: both lookup by uid and
        /// listing its children raise ElementTrashedException.
        /// </summary>
        [Fact]
        public void ItemByUid_IsFound_AndATrashedOneRaises()
        {
            var folder = f.NewFolder("by uid");
            Assert.Equal("by uid", Docs.GetItemForUid(folder.Uid).Title);

            Docs.DeleteItems(new List<NuxeoRepoItem> { folder });
            Assert.Throws<ElementTrashedException>(() => Docs.GetItemForUid(folder.Uid));
            Assert.Throws<ElementTrashedException>(() => Docs.GetChildren(folder.Uid, null, null));
        }

        [Fact]
        public void Breadcrumb_RunsFromTheDomainToTheItem()
        {
            var outer = f.NewFolder("outer");
            var inner = f.NewFolder("inner", outer);

            // The expected titles show that NewFolder without a parent creates the folder under
            // Domain/Workspaces/Workspace. The breadcrumb covers the whole path down to and
            // including the item.
            var crumbs = Docs.GetBreadcrumb(inner.Uid, outer.Uid);

            Assert.Equal(new[] { "Domain", "Workspaces", "Workspace", "outer", "inner" }, crumbs.Select(c => c.Title));
        }

        // ---------------------------------------------------------------- search, favourites, user

        [Fact]
        public void Search_FindsByText_AndQuickFiltersNarrowIt()
        {
            // A random word keeps other tests' items out of the results, so the 2 hits are exactly
            // this folder and its file.
            var word = "zq" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var folder = f.NewFolder(word + " folder");
            f.Upload(folder, word + " report.txt");

            var all = Docs.ExecuteBasicSearch(word, new List<DefaultSearchFilter>(), null, null).Children;
            Assert.Equal(2, all.Count);

            // The NoFolder quick filter drops the folder and leaves only the file.
            var noFolder = Docs.ExecuteBasicSearch(word, new List<DefaultSearchFilter> { DefaultSearchFilter.NoFolder }, null, null).Children;
            Assert.Equal(word + " report.txt", noFolder.Single().Title);
        }

        [Fact]
        public void Favourites_AreListedAddedAndRemoved()
        {
            // The favourite flag is checked both in the favourites listing and on the item fetched
            // by uid.
            var file = f.Upload(f.NewFolder(), "favourite.txt").Single();

            Docs.AddToFavorites(file);
            Assert.True(Docs.FetchAllFavorites(null, null).Children.Single(c => c.Uid == file.Uid).IsFavorite);
            Assert.True(Docs.GetItemForUid(file.Uid).IsFavorite);

            Docs.RemoveFromFavorites(file);
            Assert.DoesNotContain(file.Uid, Docs.FetchAllFavorites(null, null).Children.Select(c => c.Uid));
            Assert.False(Docs.GetItemForUid(file.Uid).IsFavorite);
        }

        [Fact]
        public void CurrentUser_IsTheSignedInUser()
        {
            // The user's Title carries the sign-in name.
            var user = Docs.FetchCurrentUser();
            Assert.Equal(RepositoryServerFixture.User, user.Title);
            Assert.False(string.IsNullOrEmpty(user.Uid));
        }

        // ---------------------------------------------------------------- create and upload

        [Fact]
        public void CreateFolder_IsListedAsAFolder()
        {
            var parent = f.NewFolder();
            Docs.CreateFolder("new folder", parent);
            Assert.True(f.Children(parent).Single(c => c.Title == "new folder").IsFolder);
        }

        [Fact]
        public void UploadFiles_StoresTheirContent()
        {
            var folder = f.NewFolder();
            var path = f.NewFile("upload.txt", "hello repository");

            // An empty result means no file failed to upload.
            Assert.Empty(Docs.UploadFiles(new List<string> { path }, folder, null, new CancellationTokenSource()));

            var file = f.Children(folder).Single();
            Assert.True(file.IsFile);
            Assert.Equal("upload.txt", file.Properties.FileContent.Name);
            // Length is a string: "hello repository" is 16 ASCII characters, so 16 bytes.
            Assert.Equal("16", file.Properties.FileContent.Length);
        }

        /// <summary>
        /// Writes a minimal multipart .eml with the given Message-ID and one CSV attachment named
        /// attachmentName.
        /// </summary>
        string NewEml(string messageId, string attachmentName)
        {
            return f.NewFile("mail.eml", "From: Bob <bob@example.com>\r\nTo: Alice <alice@example.com>\r\nSubject: Numbers\r\n"
                + "Message-ID: <" + messageId + ">\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMIME-Version: 1.0\r\n"
                + "Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nSee attached.\r\n"
                + "--b1\r\nContent-Type: text/csv; name=\"" + attachmentName + "\"\r\nContent-Disposition: attachment; filename=\"" + attachmentName + "\"\r\n\r\na,b\r\n--b1--\r\n");
        }

        /// <summary>
        /// Builds a .msg with MsgKit in the same directory as NewFile. The dummy "x" file is
        /// created only to learn that directory.
        /// </summary>
        string NewMsg(string messageId, string attachmentName)
        {
            var path = Path.Combine(Path.GetDirectoryName(f.NewFile("x", "")), "mail.msg");
            using (var email = new MsgKit.Email(new MsgKit.Sender("bob@example.com", "Bob"), "Outlook numbers"))
            {
                email.Recipients.AddTo("alice@example.com", "Alice");
                email.BodyText = "See attached.";
                email.InternetMessageId = "<" + messageId + ">";
                email.Attachments.Add(new MemoryStream(Encoding.UTF8.GetBytes("a,b")), attachmentName);
                email.Save(path);
            }
            return path;
        }

        [Fact]
        public void UploadEmails_AreFoundAgainByMessageId_WithTheirAttachmentsExtracted()
        {
            var folder = f.NewFolder();
            // The first id contains a backslash, so the lookup must also match an id with that
            // character.
            string emlId = "o\\brien." + Guid.NewGuid() + "@example.com", msgId = Guid.NewGuid() + "@example.com", plainId = Guid.NewGuid() + "@example.com";

            // The last argument asks for attachment extraction; the third mail is uploaded without
            // it, so it keeps no attachments.
            Assert.Empty(Docs.UploadEmails(new List<string> { NewEml(emlId, "eml.csv"), NewMsg(msgId, "msg.csv") }, folder, null, new CancellationTokenSource(), true));
            Assert.Empty(Docs.UploadEmails(new List<string> { NewEml(plainId, "kept.csv") }, folder, null, new CancellationTokenSource(), false));

            // The unknown id finds nothing, so exactly the three uploaded mails come back; both
            // sides are sorted because lookup order is not asserted.
            var found = Docs.FetchMailsByMessageIds(new List<string> { emlId, msgId, plainId, "unknown@example.com" });
            Assert.Equal(new[] { emlId, msgId, plainId }.OrderBy(i => i), found.Select(m => m.Properties.MailintegrationmessageId).OrderBy(i => i));
            // Returns the name of the mail's single attachment, or null when it has none.
            // SingleOrDefault fails if a mail has more than one.
            string AttachmentOf(string id) => ((NuxeoRepoItem.NuxeoFileContent)found.Single(m => m.Properties.MailintegrationmessageId == id).Properties.Attachments.SingleOrDefault())?.Name;
            Assert.Equal("eml.csv", AttachmentOf(emlId));
            Assert.Equal("msg.csv", AttachmentOf(msgId));
            Assert.Null(AttachmentOf(plainId));

            // A drop into the pane picks the mails out of the dropped files, whatever the case of their extension.
            Assert.Equal(new[] { "A.EML", "b.Msg" }, new[] { "A.EML", "notes.txt", "b.Msg" }.GetEmailsFromFiles());
        }

        /// <summary>
        /// Two separate calls must add up to a list of two attachments instead of the second
        /// replacing the first. The item is fetched again between calls so that the second call
        /// sees the first attachment.
        /// </summary>
        [Fact]
        public void AddAttachments_KeepsTheOldOnes()
        {
            var file = f.Upload(f.NewFolder(), "with attachments.txt").Single();
            Assert.Empty(Docs.AddAttachments(new List<string> { f.NewFile("first.txt", "1") }, file, null, null, false));
            file = Docs.GetItemForUid(file.Uid);

            Assert.Empty(Docs.AddAttachments(new List<string> { f.NewFile("second.txt", "2") }, file, null, null, false));

            var names = Docs.GetItemForUid(file.Uid).Properties.Attachments.Cast<NuxeoRepoItem.NuxeoFileContent>().Select(a => a.Name);
            Assert.Equal(new[] { "first.txt", "second.txt" }, names);

            // An upload the broker reports as failed is returned and not attached; the others are.
            var refused = f.NewFile("refused.txt", "3");
            // Same document broker, but an upload broker that fails one chosen path. Only that
            // path comes back as not done, and third.txt is still attached.
            var refusing = new DocumentIntegrator(DocumentBroker.Instance, new RefusingUploadBroker { Refused = refused });
            Assert.Equal(new[] { refused }, refusing.AddAttachments(new List<string> { refused, f.NewFile("third.txt", "3") }, Docs.GetItemForUid(file.Uid), null, null, false));
            names = Docs.GetItemForUid(file.Uid).Properties.Attachments.Cast<NuxeoRepoItem.NuxeoFileContent>().Select(a => a.Name);
            Assert.Equal(new[] { "first.txt", "second.txt", "third.txt" }, names);

            // A version refuses the attach update: every file is returned as not done.
            Docs.CreateNewVersion(file, IncrementVersion.Minor);
            var version = Docs.FetchDocumentVersions(file.Uid).Children.Single();
            var fourth = f.NewFile("fourth.txt", "4");
            Assert.Equal(new[] { fourth }, Docs.AddAttachments(new List<string> { fourth }, version, null, null, false));
        }

        /// <summary>
        /// Upload broker that delegates to UploadBroker.Instance except for the one path in
        /// Refused.
        /// </summary>
        class RefusingUploadBroker : IUploadBroker
        {
            public string Refused;
            public string CreateBatchId() => UploadBroker.Instance.CreateBatchId();
            /// <summary>
            /// The comparison runs first, so the refused file is reported as failed and is never
            /// sent.
            /// </summary>
            public bool UploadFile(string file, string filename, string batchId, int index) => file != Refused && UploadBroker.Instance.UploadFile(file, filename, batchId, index);
            /// <summary>
            /// Throws on any call; this test only needs the batch-upload members.
            /// </summary>
            public NuxeoRepoItem UploadFileViaFilemanager(string file, NuxeoRepoItem targetContext, CancellationTokenSource cancellationTokenSource, bool extractAttachments = false) => throw new NotSupportedException();
        }

        // ---------------------------------------------------------------- download

        string NewTargetFolder() => Directory.CreateDirectory(Path.Combine(f.WorkDir, Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// The fixture's Upload evidently gives each file the content "content of &lt;name&gt;",
        /// which is what is read back here.
        /// </summary>
        [Fact]
        public void DownloadFiles_WritesTheSameBytes()
        {
            var file = f.Upload(f.NewFolder(), "download.txt").Single();
            var target = NewTargetFolder();

            Assert.Empty(Docs.DownloadFiles(target, new List<NuxeoRepoItem> { file }, null, new CancellationTokenSource()));

            Assert.Equal("content of download.txt", File.ReadAllText(Path.Combine(target, "download.txt")));
        }

        /// <summary>
        /// One zip is written per folder. Its entries are prefixed with the folder title, so
        /// one.txt appears as zipped/one.txt.
        /// </summary>
        [Fact]
        public void DownloadFolders_WritesAZipOfTheirFiles()
        {
            var folder = f.NewFolder("zipped");
            f.Upload(folder, "one.txt", "two.txt");
            var target = NewTargetFolder();

            Assert.Empty(Docs.DownloadFolders(target, new List<NuxeoRepoItem> { folder }, null, new CancellationTokenSource()));

            using (var zip = new ZipArchive(File.OpenRead(Directory.GetFiles(target).Single())))
            {
                Assert.Equal(new[] { "zipped/one.txt", "zipped/two.txt" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
                using (var reader = new StreamReader(zip.GetEntry("zipped/one.txt").Open())) Assert.Equal("content of one.txt", reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The input order is folder then file, but the file's path comes first in the result.
        /// paths[1] is the folder's local file, which only needs to be non-empty.
        /// </summary>
        [Fact]
        public void DownloadItemAndReturnPath_GivesALocalPathForEachItem()
        {
            var folder = f.NewFolder("with path");
            var file = f.Upload(folder, "path.txt").Single();

            var paths = Docs.DownloadItemAndReturnPath(new List<NuxeoRepoItem> { folder, file }, null, new CancellationTokenSource());

            Assert.Equal(new[] { file.Uid, folder.Uid }, paths.Select(p => p.Item1.Uid));
            Assert.Equal("content of path.txt", File.ReadAllText(paths[0].Item2));
            Assert.True(new FileInfo(paths[1].Item2).Length > 0);
            // The paths point outside the test's target folder, so they are removed here.
            paths.ForEach(p => File.Delete(p.Item2));
        }

        /// <summary>
        /// Progress sink that cancels its own source on the first report.
        /// </summary>
        class CancelOnReport : IProgress<string>
        {
            public readonly CancellationTokenSource Source = new CancellationTokenSource();
            public void Report(string value) => Source.Cancel();
        }

        [Fact]
        public void Download_CancelledWhileStarting_RaisesAndWritesNothing()
        {
            var file = f.Upload(f.NewFolder(), "cancelled.txt").Single();
            var target = NewTargetFolder();
            var progress = new CancelOnReport();

            // The download is cancelled at its first progress report; it must raise and leave the
            // target folder without files.
            Assert.ThrowsAny<OperationCanceledException>(() => Docs.DownloadFiles(target, new List<NuxeoRepoItem> { file }, progress, progress.Source));

            Assert.Empty(Directory.GetFiles(target));
        }

        // ---------------------------------------------------------------- edit, versions, metadata

        [Fact]
        public void EditDocument_ChangesTitleAndDescription()
        {
            var file = f.Upload(f.NewFolder(), "edit.txt").Single();

            Docs.EditDocument(file, "Edited", "first line" + Environment.NewLine + "second line");

            var edited = Docs.GetItemForUid(file.Uid);
            Assert.Equal("Edited", edited.Title);
            // The newline the client sends is stored as "\n".
            Assert.Equal("first line\nsecond line", edited.Properties.Description);
        }

        [Fact]
        public void ReplaceFile_ServesTheNewContent()
        {
            var file = f.Upload(f.NewFolder(), "old.txt").Single();

            // Replacing also takes the new file's name, not only its bytes.
            Docs.ReplaceFile(file, f.NewFile("new name.txt", "replaced"));

            var replaced = Docs.GetItemForUid(file.Uid);
            Assert.Equal("new name.txt", replaced.Properties.FileContent.Name);
            var target = NewTargetFolder();
            Docs.DownloadFiles(target, new List<NuxeoRepoItem> { replaced }, null, new CancellationTokenSource());
            Assert.Equal("replaced", File.ReadAllText(Path.Combine(target, "new name.txt")));
        }

        [Fact]
        public void NewVersions_MinorThenMajor_AreListedNewestFirst()
        {
            var file = f.Upload(f.NewFolder(), "versioned.txt").Single();

            // Starting from 0.0, a minor step gives 0.1 and then a major step gives 1.0.
            var minor = Docs.CreateNewVersion(file, IncrementVersion.Minor);
            Assert.Equal(Tuple.Create(0, 1), Tuple.Create(minor.Properties.MajorVersion, minor.Properties.MinorVersion));
            var major = Docs.CreateNewVersion(file, IncrementVersion.Major);
            Assert.Equal(Tuple.Create(1, 0), Tuple.Create(major.Properties.MajorVersion, major.Properties.MinorVersion));

            var versions = Docs.FetchDocumentVersions(file.Uid).Children;
            Assert.Equal(new[] { "1.0", "0.1" }, versions.Select(v => v.Properties.MajorVersion + "." + v.Properties.MinorVersion));
        }

        [Fact]
        public void MetadataHtml_ShowsTheDocumentsProperties()
        {
            var file = f.Upload(f.NewFolder(), "metadata.txt").Single();
            // The angle brackets in the title check that the HTML escapes property values.
            Docs.EditDocument(file, "Metadata <title>", "described");

            var html = Docs.FetchMetadataHtml(file, "en");

            Assert.Contains("Metadata &lt;title&gt;", html);
            Assert.Contains("described", html);
            Assert.Contains("File", html);
        }

        // ---------------------------------------------------------------- delete, copy, move, open

        [Fact]
        public void Delete_TrashesItems_WhichAreNotListedAnyMore()
        {
            var folder = f.NewFolder();
            var file = f.Upload(folder, "delete.txt").Single();

            Assert.Empty(Docs.DeleteItems(new List<NuxeoRepoItem> { file }));

            Assert.Empty(f.Children(folder));
        }

        [Fact]
        public void CopyAndMove_PutItemsIntoAnotherFolder()
        {
            var source = f.NewFolder();
            var target = f.NewFolder();
            var items = f.Upload(source, "copied.txt", "moved.txt");

            // KeepSource true copies; the default moves.
            Docs.RelocateItems(new RelocateParameters(new List<NuxeoRepoItem> { items[0] }) { KeepSource = true }, target);
            Docs.RelocateItems(new RelocateParameters(new List<NuxeoRepoItem> { items[1] }), target);

            Assert.Equal(new[] { "copied.txt" }, f.Children(source).Select(c => c.Title));
            Assert.Equal(new[] { "copied.txt", "moved.txt" }, f.Children(target).Select(c => c.Title).OrderBy(t => t));
            // The moved item keeps its uid in the target folder.
            Assert.Contains(items[1].Uid, f.Children(target).Select(c => c.Uid));
        }

        [Fact]
        public void OpenInBrowser_AddressOpensTheRepositoryUiAtTheItemsPath()
        {
            var folder = f.NewFolder("open me");
            // BuildBrowserUrl is private, so it is called through reflection.
            var build = typeof(DocumentIntegrator).GetMethod("BuildBrowserUrl", BindingFlags.NonPublic | BindingFlags.Instance);

            var url = (string)build.Invoke(Docs, new object[] { f.Host + "/", folder });

            // Even though the host is passed with a trailing slash, the expected address has a
            // single slash before ui. Spaces in the path are encoded as %20.
            Assert.Equal(f.Host + "/ui/#!/browse" + folder.Path.Replace(" ", "%20"), url);
            var page = (HttpWebRequest)WebRequest.Create(url);
            page.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(RepositoryServerFixture.User + ":" + RepositoryServerFixture.Password));
            using (var response = (HttpWebResponse)page.GetResponse()) Assert.StartsWith("text/html", response.ContentType);
        }

        [Fact]
        public void EditWithOfficeOnline_AWordFileGetsAnEditAddressTheServerAnswers_AndATextFileNone()
        {
            // Only the .docx gets online-edit data; the .txt has none.
            var files = f.Upload(f.NewFolder(), "report.docx", "notes.txt");

            Assert.Null(files[1].Properties.FileContent.Wopi);
            // The edit address must answer a signed-in request with a page that names the file.
            var page = (HttpWebRequest)WebRequest.Create(files[0].Properties.FileContent.Wopi.EditUrl);
            page.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(RepositoryServerFixture.User + ":" + RepositoryServerFixture.Password));
            using (var response = (HttpWebResponse)page.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                Assert.Contains("report.docx", reader.ReadToEnd());
            }
        }
    }

    /// <summary>The rules the jobs rest on.</summary>
    [Collection("Repository server")]
    public class RepositoryRuleTests
    {
        /// <summary>
        /// Same shared fixture as IntegrationJobTests; the constructor signs in again before each
        /// test.
        /// </summary>
        readonly RepositoryServerFixture f;

        public RepositoryRuleTests(RepositoryServerFixture fixture)
        {
            f = fixture;
            f.SignIn();
        }

        [Fact]
        public void StatusHandling_401ThenARefreshRefusedWith400_AndOtherErrors()
        {
            // 412 is the licence test's refusal.
            Assert.Throws<HttpStatusException>(() => f.Docs.GetItemForUid("no-such-document"));

            // Tokens the server does not accept: the request and the refresh both fail, which
            // surfaces as UnauthorizedStatusException.
            f.Connector.GetConnectionFromTokens("stale access token", "revoked refresh token", RepositoryServerFixture.ClientId, f.Host);
            Assert.Throws<UnauthorizedStatusException>(() => f.Docs.GetRootChildren());
        }

        [Fact]
        public void MailLookup_CollectsEveryPage()
        {
            var folder = f.NewFolder();
            var ids = Enumerable.Range(0, 5).Select(i => Guid.NewGuid() + "@example.com").ToList();
            var mails = ids.Select(id => f.NewFile("m.eml", "Subject: paged\r\nMessage-ID: <" + id + ">\r\n\r\nbody\r\n")).ToList();
            Assert.Empty(f.Docs.UploadEmails(mails, folder, null, new CancellationTokenSource(), false));

            // With at most 2 results per page, the 5 ids span 3 pages, so every page must be
            // collected.
            f.Server.MaxPageSize = 2;
            try
            {
                var found = f.Docs.FetchMailsByMessageIds(ids);
                Assert.Equal(ids.OrderBy(i => i), found.Select(m => m.Properties.MailintegrationmessageId).OrderBy(i => i));
            }
            finally
            {
                // The fixture is shared, so the page limit is restored even if an assert fails.
                f.Server.MaxPageSize = 1000;
            }
        }
    }
}
