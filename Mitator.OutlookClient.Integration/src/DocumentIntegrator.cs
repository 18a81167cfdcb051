/*
 * Carries out document, folder, favourites, search, upload and download requests by handing them
 * to a document broker and an upload broker. Around those calls it adds list bookkeeping, progress
 * messages, cancellation checks and error logging. The batch methods copy their input and take
 * each item out once it succeeds, so the list they return holds what was not done. Downloads go
 * through DownloadFile or DownloadFolderArchive, which return null after a logged failure. Caught
 * errors go to LogException, which logs connection and HTTP errors and raises cancellation and
 * other errors again. Messages and format strings come from TextResources.StringTable.
 */
namespace Mitator.OutlookClient.Integration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Web;

    using Mitator.OutlookClient.Common;
    using Mitator.OutlookClient.Common.DTO;
    using Mitator.OutlookClient.Common.Enum;
    using Mitator.OutlookClient.Common.Exceptions;
    using Mitator.OutlookClient.Common.Manager;
    using Mitator.OutlookClient.Core.Repository;
    using Mitator.OutlookClient.Core.Repository.Interface;
    using Integration.Interface;

    public class DocumentIntegrator : IDocumentIntegrator
    {
        /// <summary>
        /// Backs Instance. It is built with the default brokers on first read and reused
        /// afterwards.
        /// </summary>
        private static DocumentIntegrator instance;

        /// <summary>
        /// Serves document reads, edits, favourites, searches, downloads and attachment or content
        /// updates.
        /// </summary>
        private readonly IDocumentBroker documentBroker;
        
        /// <summary>
        /// Creates upload batches and sends file bytes, either into a batch by index or through the
        /// file manager.
        /// </summary>
        private readonly IUploadBroker uploadBroker;

        /// <summary>
        /// Uses the shared broker instances. Instance builds its object through this constructor.
        /// </summary>
        public DocumentIntegrator()
        {
            this.documentBroker = DocumentBroker.Instance;
            this.uploadBroker = UploadBroker.Instance;
        }

        /// <summary>
        /// Takes the brokers as given, with no null check, so a null broker fails only when a
        /// method first uses it.
        /// </summary>
        public DocumentIntegrator(IDocumentBroker documentBroker, IUploadBroker uploadBroker)
        {
            this.documentBroker = documentBroker;
            this.uploadBroker = uploadBroker;
        }

        public static DocumentIntegrator Instance
        {
            get
            {
                if (DocumentIntegrator.instance == null)
                {
                    DocumentIntegrator.instance = new DocumentIntegrator();
                }

                return DocumentIntegrator.instance;
            }
        }

        /// <summary>
        /// Uploads every file into one batch, then attaches the uploaded ones to targetContext in a
        /// single broker request.
        /// </summary>
        public List<string> AddAttachments(
            List<string> files,
            NuxeoRepoItem targetContext,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource,
            bool extractAttachments)
        {
            // Starts as a copy of the input. Each file is taken out once uploaded, so whatever is
            // left is returned as not done. If the attach fails, every file is returned.
            var list = new List<string>(files);
            // An empty input returns here, before any batch id is requested from the upload
            // broker.
            if (!files.Any())
            {
                return new List<string>();
            }

            // The template is filled with the full file path to make each progress message.
            var formatString = TextResources.StringTable.GetCachedString00();
            try
            {
                var attachments = new List<NuxeoRepoItem.CreateAttachment>();
                // One batch id serves all files, and each upload within it is told its index i.
                var batchId = this.uploadBroker.CreateBatchId();
                var i = 0;
                foreach (var file in files)
                {
                    // Cancellation throws OperationCanceledException, which LogException turns
                    // into TaskCanceledException. The caller then gets that exception instead of a
                    // list.
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                    var fileName = Path.GetFileName(file);
                    var statusMessage = string.Format(formatString, file);
                    progress?.Report(statusMessage);
                    // Only the name sent to the server is URL-encoded as UTF-8: spaces become '+'
                    // and other unsafe characters become %XX bytes. The local path is passed
                    // unchanged.
                    if (!this.uploadBroker.UploadFile(file, HttpUtility.UrlEncode(fileName, Encoding.UTF8), batchId, i))
                    {
                        // A failed upload stays in the list and out of the attach request. The
                        // next file takes its id.
                        continue;
                    }

                    var newAttachment = new NuxeoRepoItem.CreateAttachment
                                            {
                                                Uploadbatch = batchId,
                                                UploadfileId = i.ToString()
                                            };
                    attachments.Add(newAttachment);
                    // Raised only after a success, so the ids stay consecutive. With files a, b, c
                    // and b failing, a uploads as 0 and c as 1, and the returned list holds b.
                    i++;

                    // Removes the first equal string, so with a path listed twice each success
                    // removes one copy.
                    list.Remove(file);
                }

                // Not reached when an upload raises an error. Uploads reported as failed are not
                // in the request.
                this.documentBroker.UpdateFileAttachmentsDocument(targetContext, attachments);

            }
            catch (Exception exception)
            {
                // Connection and HTTP errors are logged and the method goes on to return every
                // file, as nothing was attached. Cancellation and other errors are raised again by
                // LogException.
                this.LogException(exception, targetContext.Title, TextResources.StringTable.GetCachedString01());
                // Replaces the partly emptied list, discarding removals made before the failure.
                list = new List<string>(files);
            }

            return list;
        }
        
        public NuxeoRepoItem AddToFavorites(NuxeoRepoItem item)
        {
            return this.documentBroker.AddToFavorites(item);
        }

        public void CreateFolder(string foldername, NuxeoRepoItem targetContext)
        {
            this.documentBroker.CreateFolderViaFileManager(foldername, targetContext);
        }

        public NuxeoRepoItem CreateNewVersion(NuxeoRepoItem item, IncrementVersion increment)
        {
            return this.documentBroker.CreateNewVersion(item, increment);
        }

        /// <summary>
        /// Keeps only the items the broker reports with IsTrashed false and drops the rest from the
        /// result.
        /// </summary>
        public List<NuxeoRepoItem> DeleteItems(List<NuxeoRepoItem> items)
        {
            return this.documentBroker.DeleteItems(items).Where(item => !item.IsTrashed).ToList();
        }

        /// <summary>
        /// Folders, for which DownloadFile returns null, and logged failures stay in the returned
        /// list. A cancellation escapes as TaskCanceledException, so no list is returned.
        /// </summary>
        public List<NuxeoRepoItem> DownloadFiles(
            string targetFolder,
            List<NuxeoRepoItem> items,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource)
        {
            var list = new List<NuxeoRepoItem>(items);
            var messageTemplate = TextResources.StringTable.GetCachedString00();

            foreach (var item in items)
            {
                if (this.DownloadFile(
                        item,
                        targetFolder,
                        progress,
                        cancellationTokenSource,
                        messageTemplate) != null)
                {
                    // A returned path means the broker download call came back without an error.
                    list.Remove(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Same bookkeeping as DownloadFiles, but through DownloadFolderArchive. That method does
        /// not check IsFolder, so a file item here is also requested as an archive.
        /// </summary>
        public List<NuxeoRepoItem> DownloadFolders(
            string targetFolder,
            List<NuxeoRepoItem> items,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource)
        {
            var list = new List<NuxeoRepoItem>(items);
            var messageTemplate = TextResources.StringTable.GetCachedString00();

            foreach (var item in items)
            {
                if (this.DownloadFolderArchive(
                        item,
                        targetFolder,
                        progress,
                        cancellationTokenSource,
                        messageTemplate) != null)
                {
                    list.Remove(item);
                }
            }

            return list;

        }

        /// <summary>
        /// Downloads into the system temp folder and pairs each item with its local path, or with
        /// an empty string on failure. Files come first, then folders, so for input [folder A, file
        /// B] the result is [B, A].
        /// </summary>
        public List<Tuple<NuxeoRepoItem, string>> DownloadItemAndReturnPath(
           List<NuxeoRepoItem> items,
           IProgress<string> progress,
           CancellationTokenSource cancellationTokenSource)
        {
            var list = new List<Tuple<NuxeoRepoItem, string>>();

            var onlyFiles = items.Where(item => !item.IsFolder).ToList();
            // Except yields each remaining element once, so a folder repeated in items appears
            // once in the output. A repeated file appears once for each copy.
            var onlyFolders = items.Except(onlyFiles).ToList();

            var formatString = TextResources.StringTable.GetCachedString00();
            var tempFolder = Path.GetTempPath();

            foreach (var nuxeoRepoItem in onlyFiles)
            {
                var downloadedFile
                    = this.DownloadFile(
                        nuxeoRepoItem,
                        tempFolder,
                        progress,
                        cancellationTokenSource,
                        formatString);

                // An empty string, not null, marks the failure in the pair.
                if (downloadedFile == null)
                {
                    list.Add(new Tuple<NuxeoRepoItem, string>(nuxeoRepoItem, string.Empty));
                    continue;
                }

                list.Add(new Tuple<NuxeoRepoItem, string>(nuxeoRepoItem, downloadedFile));
            }

            foreach (var nuxeoRepoItem in onlyFolders)
            {
                var downloadedFolder 
                    = this.DownloadFolderArchive(
                        nuxeoRepoItem,
                        tempFolder,
                        progress,
                        cancellationTokenSource,
                        formatString);
                if (downloadedFolder == null)
                {
                    list.Add(new Tuple<NuxeoRepoItem, string>(nuxeoRepoItem, string.Empty));
                    continue;
                }

                list.Add(new Tuple<NuxeoRepoItem, string>(nuxeoRepoItem, downloadedFolder));
            }

            return list;
        }

        public NuxeoRepoItem EditDocument(NuxeoRepoItem target, string newTitle, string newDescription)
        {
            // A null target or an empty title returns null without calling the broker. The
            // description is passed on as given, null included.
            if (target == null || string.IsNullOrEmpty(newTitle))
            {
                return null;
            }

            return this.documentBroker.EditDocument(target, newTitle, newDescription);
        }

        public ChildrenWithPagingInfo ExecuteBasicSearch(
            string searchText,
            List<DefaultSearchFilter> filters,
            PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            return this.documentBroker.ExecuteBasicSearch(
                searchText,
                filters,
                pagingParameters,
                sortParameters);
        }

        public ChildrenWithPagingInfo FetchAllFavorites(
            PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            // Two broker calls: the first gets the favourites collection for its Uid, the second
            // fetches one page of its contents.
            var favoritesCollection = this.documentBroker.FetchFavoritesCollection();
            return this.documentBroker.FetchFavorites(
                favoritesCollection.Uid,
                pagingParameters,
                sortParameters);
        }

        public NuxeoRepoItem FetchCurrentUser()
        {
            return this.documentBroker.FetchCurrentUser();
        }

        public ChildrenWithPagingInfo FetchDocumentVersions(string uId, PagingParameters pagingParameters = null)
        {
            return this.documentBroker.FetchDocumentVersions(uId, pagingParameters);
        }
        
        public List<NuxeoRepoItem> FetchMailsByMessageIds(List<string> messageIds)
        {
            // The first request starts at offset 0 with 100 results per page.
            var pagingParameters = new PagingParameters { CurrentPageOffset = 0, PageSize = 100 };

            var childrenWithPagingInfo
                = this.documentBroker.FetchMailsByMessageIds(messageIds, pagingParameters);

            var output = new List<NuxeoRepoItem>();

            // A null Children adds nothing, and paging still follows the flag in the response.
            if (childrenWithPagingInfo.Children != null)
            {
                output.AddRange(childrenWithPagingInfo.Children);
            }

            // Keeps requesting while the latest response reports another page, gathering every
            // page into output.
            while (childrenWithPagingInfo.PagingParameters.IsNextPageAvailable)
            {
                // The paging object from the last response is changed in place and sent back, so
                // any settings it holds carry into the next request.
                childrenWithPagingInfo.PagingParameters.CurrentPageOffset =
                    PagingManager.GetNextPageOffset(childrenWithPagingInfo.PagingParameters);
                childrenWithPagingInfo =
                    this.documentBroker.FetchMailsByMessageIds(
                        messageIds,
                        childrenWithPagingInfo.PagingParameters);

                if (childrenWithPagingInfo.Children != null)
                {
                    output.AddRange(childrenWithPagingInfo.Children);
                }
            }

            return output;
        }

        public string FetchMetadataHtml(NuxeoRepoItem item, string lang)
        {
            return this.documentBroker.FetchMetadataHtml(item, lang);
        }

        /// <summary>
        /// Returns the broker's breadcrumb, or an empty array when the broker raises RangeException
        /// for one particular parentUId.
        /// </summary>
        public NuxeoRepoItem[] GetBreadcrumb(string uId, string parentUId)
        {
            try
            {
                return this.documentBroker.GetBreadcrumb(uId, parentUId);
            }
            catch (RangeException)
            {
                // The RangeException is swallowed only for this one parent value, which gets a
                // debug line. For any other parent it is raised again.
                if (parentUId == TextResources.StringTable.GetCachedString02())
                {
                    Logger.Write(
                        LogLevel.Debug,
                        TextResources.StringTable.GetCachedString03());
                }
                else
                {
                    throw;
                }
            }

            return new NuxeoRepoItem[] { };
        }

        public ChildrenWithPagingInfo GetChildren(
            string uId,
            PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            // The item is fetched first only for its trash flag. A trashed uId throws
            // ElementTrashedException, and its children are never requested.
            if (this.documentBroker.GetItemForUid(uId).IsTrashed)
            {
                throw new ElementTrashedException(TextResources.StringTable.GetCachedString04());
            }

            return this.documentBroker.GetChildren(uId, pagingParameters, sortParameters);
        }

        public NuxeoRepoItem GetItemForUid(string uId)
        {
            var item = this.documentBroker.GetItemForUid(uId);
            // Same trash check as GetChildren, with its own message.
            if (item.IsTrashed)
            {
                throw new ElementTrashedException(TextResources.StringTable.GetCachedString05());
            }

            return item;
        }

        public ChildrenWithPagingInfo GetRootChildren(SortParameters sortParameters = null)
        {
            return this.documentBroker.GetRootChildren(sortParameters);
        }

        /// <summary>
        /// Non-file items are ignored. A file is saved into the temp folder under its cleaned name,
        /// then opened by starting a process with that path as FileName.
        /// </summary>
        public void OpenDocument(NuxeoRepoItem item)
        {
            if (!item.IsFile)
            {
                return;
            }

            var invalidChars = Path.GetInvalidFileNameChars();
            // NormalizeFileName is given the characters Path.GetInvalidFileNameChars reports, so
            // that the name can be joined onto the temp folder.
            var name = FileUtil.NormalizeFileName(item.Properties.FileContent.Name, invalidChars);
            var downloadLocation = this.CreateUniqueTempPath(name);
            // The download comes before Start, because the process is pointed at this local path.
            this.documentBroker.DownloadDocument(downloadLocation, item);
            // The using block disposes only the Process object, not the program it started.
            using (var process = new System.Diagnostics.Process
                    {
                        StartInfo =
                        {
                            FileName = downloadLocation
                        }
                    })
            {
                process.Start();
            }
        }

        public void OpenInBrowser(string host, NuxeoRepoItem item)
        {
            // The URL from NuxeoRepoItemUtil.GetBrowserUrl is handed to Process.Start as the file
            // name.
            var browserUrl = this.BuildBrowserUrl(host, item);
            new System.Diagnostics.Process
                    {
                        StartInfo =
                        {
                            FileName = browserUrl
                        }
                    }.Start();
        }

        /// <summary>
        /// Non-file items are ignored. For a file, the link from BuildNuxeoDriveLink is started as
        /// a process.
        /// </summary>
        public void OpenInNuxeoDrive(NuxeoRepoItem item, string userId)
        {
            if (!item.IsFile)
            {
                return;
            }

            var driveLink = this.BuildNuxeoDriveLink(item, userId);
            new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = driveLink
                }
            }.Start();
        }

        public void OpenWithWopi(NuxeoRepoItem item)
        {
            // Without Wopi data there is nothing to open. Otherwise EditUrl is started as a
            // process.
            if (item.Properties.FileContent.Wopi == null)
            {
                return;
            }
            using (var process = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = item.Properties.FileContent.Wopi.EditUrl
                }
            })
            {
                process.Start();
            }
        }

        /// <summary>
        /// Null parameters, a null or empty Items list, or a null target return an empty list
        /// without calling the broker. Otherwise a debug line records the mode KeepSource selects,
        /// the item titles and the target title, and the broker relocates the items.
        /// </summary>
        public List<NuxeoRepoItem> RelocateItems(RelocateParameters relocateParameters, NuxeoRepoItem target)
        {
            if (relocateParameters == null || relocateParameters.Items == null
                || !relocateParameters.Items.Any() || target == null)
            {
                return new List<NuxeoRepoItem>();
            }

            var builder = new StringBuilder();

            foreach (var nuxeoRepoItem in relocateParameters.Items)
            {
                // Each title is followed by the same separator, so the joined text also ends with
                // it.
                builder.Append(nuxeoRepoItem.Title + TextResources.StringTable.GetCachedString06());
            }

            Logger.Write(
                LogLevel.Debug,
                string.Format(
                    TextResources.StringTable.GetCachedString07(),
                    relocateParameters.KeepSource
                        ?
                            TextResources.StringTable.GetCachedString09()
                        : TextResources.StringTable.GetCachedString08(),
                    builder.ToString(),
                    target.Title));

            return this.documentBroker.RelocateItems(relocateParameters, target);
        }

        /// <inheritdoc />
        public NuxeoRepoItem RemoveFromFavorites(NuxeoRepoItem item)
        {
            return this.documentBroker.RemoveFromFavorites(item);
        }

        /// <summary>
        /// Uploads one file as index 0 of a new batch and points the item's file content at that
        /// entry. A failed upload throws UploadFileException, and the item update is skipped.
        /// </summary>
        public void ReplaceFile(NuxeoRepoItem item, string file)
        {
            var batchId = this.uploadBroker.CreateBatchId();

            // The name is URL-encoded as UTF-8 before upload, as in AddAttachments.
            var encodedFileName = HttpUtility.UrlEncode(Path.GetFileName(file), Encoding.UTF8);
            var isFileUploaded = this.uploadBroker.UploadFile(file, encodedFileName, batchId, 0);

            if (isFileUploaded)
            {
                this.documentBroker.UpdateFileContentDocument(item, batchId, 0);
            }
            else
            {
                throw new UploadFileException(
                    TextResources.StringTable.GetCachedString10());
            }
        }

        /// <summary>
        /// Each file is sent on its own through the file manager, with extractAttachments passed
        /// through. Errors are handled per file, so one logged failure does not stop the rest.
        /// Cancellation, or any error LogException raises again, ends the method with no list
        /// returned.
        /// </summary>
        public List<string> UploadEmails(
            List<string> files,
            NuxeoRepoItem targetContext,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource,
            bool extractAttachments)
        {
            var list = new List<string>(files);
            var formatString = TextResources.StringTable.GetCachedString00();
            foreach (var file in files)
            {
                try
                {
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                    var statusMessage = string.Format(formatString, file);
                    progress?.Report(statusMessage);

                    this.uploadBroker.UploadFileViaFilemanager(
                        file,
                        targetContext,
                        cancellationTokenSource,
                        extractAttachments);
                    // Reached only when the upload call returns without an exception.
                    list.Remove(file);
                }
                catch (Exception exception)
                {
                    this.LogException(
                        exception,
                        file,
                        TextResources.StringTable.GetCachedString11());
                }
            }

            return list;
        }

        /// <summary>
        /// Same loop as UploadEmails, with attachment extraction always off and its own log
        /// message.
        /// </summary>
        public List<string> UploadFiles(
            List<string> files,
            NuxeoRepoItem targetContext,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource)
        {
            var list = new List<string>(files);
            var formatString = TextResources.StringTable.GetCachedString00();
            foreach (var file in files)
            {
                try
                {
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                    var statusMessage = string.Format(formatString, file);
                    progress?.Report(statusMessage);
                    this.uploadBroker.UploadFileViaFilemanager(
                        file,
                        targetContext,
                        cancellationTokenSource,
                        false);
                    list.Remove(file);
                }
                catch (Exception exception)
                {
                    this.LogException(
                        exception,
                        file,
                        TextResources.StringTable.GetCachedString12());
                }
            }

            return list;
        }

        internal string BuildBrowserUrl(
            string host,
            NuxeoRepoItem item)
        {
            return NuxeoRepoItemUtil.GetBrowserUrl(host, item);
        }

        /// <summary>
        /// Splits FileContent.Data at a string-table separator. The part before it becomes a path
        /// with one substring replaced, and the part after it, given a prefix, becomes the file id.
        /// Only the first two parts are read. Without the separator, splitFilePath[1] throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal string BuildNuxeoDriveLink(NuxeoRepoItem item, string userId)
        {
            var splitFilePath = item.Properties.FileContent.Data.Split(
                new[]
                    {
                        TextResources.StringTable.GetCachedString13()
                    },
                StringSplitOptions.None);
            var localPath = splitFilePath[0];
            var fileId = $"{TextResources.StringTable.GetCachedString14()}{splitFilePath[1]}";
            // Joins, in fixed order, a lead string, the path, then userId, Repository, Uid, the
            // file name escaped by Uri.EscapeDataString, and fileId. Each value has its own
            // string-table label, and one string-table value separates every piece.
            return
                $"{TextResources.StringTable.GetCachedString15()}{TextResources.StringTable.GetCachedString02()}{localPath.Replace(TextResources.StringTable.GetCachedString16(), TextResources.StringTable.GetCachedString02())}{TextResources.StringTable.GetCachedString02()}{TextResources.StringTable.GetCachedString17()}{TextResources.StringTable.GetCachedString02()}{userId}{TextResources.StringTable.GetCachedString02()}{TextResources.StringTable.GetCachedString18()}{TextResources.StringTable.GetCachedString02()}{item.Repository}{TextResources.StringTable.GetCachedString02()}{TextResources.StringTable.GetCachedString19()}{TextResources.StringTable.GetCachedString02()}{item.Uid}{TextResources.StringTable.GetCachedString02()}{TextResources.StringTable.GetCachedString20()}{TextResources.StringTable.GetCachedString02()}{Uri.EscapeDataString(item.Properties.FileContent.Name)}{TextResources.StringTable.GetCachedString02()}{TextResources.StringTable.GetCachedString21()}{TextResources.StringTable.GetCachedString02()}{fileId}";
        }

        /// <summary>
        /// Joins the name onto the system temp folder and lets FileUtil.GetNextFileName choose the
        /// final path.
        /// </summary>
        internal string CreateUniqueTempPath(string fileName)
        {
            var file = Path.Combine(Path.GetTempPath(), fileName);
            return FileUtil.GetNextFileName(file);
        }

        /// <summary>
        /// Returns the path the broker was asked to write, or null when the item is not a file or a
        /// logged error occurs. Cancellation, checked before any work, and errors LogException does
        /// not log are raised to the caller instead.
        /// </summary>
        internal string DownloadFile(
            NuxeoRepoItem item,
            string rootFolder,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource,
            string statusMessageTemplate)
        {
            try
            {
                cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                if (!item.IsFile)
                {
                    Logger.Write(
                        LogLevel.Info,
                        string.Format(
                            TextResources.StringTable.GetCachedString22(),
                            item.Title));
                    return null;
                }

                // The template is filled with the title, then the size text from
                // FileUtil.FileLengthToText is added between two string-table pieces.
                var statusMessage = string.Format(statusMessageTemplate, item.Title)
                                + TextResources.StringTable.GetCachedString23()
                                + FileUtil.FileLengthToText(item.Properties.FileContent.Length)
                                + TextResources.StringTable.GetCachedString24();

                progress?.Report(statusMessage);

                var invalidChars = Path.GetInvalidFileNameChars();
                var name = FileUtil.NormalizeFileName(item.Properties.FileContent.Name, invalidChars);
                var destination = Path.Combine(rootFolder, name);

                // The path from GetNextFileName, not destination, is both written and returned, so
                // callers see the name actually used.
                var finalFileName = FileUtil.GetNextFileName(destination);

                this.documentBroker.AsyncDownloadDocument(
                    finalFileName,
                    item,
                    cancellationTokenSource);

                return finalFileName;
            }
            catch (Exception exception)
            {
                this.LogException(
                    exception,
                    item.Title,
                    TextResources.StringTable.GetCachedString25());
            }

            return null;
        }

        /// <summary>
        /// Asks for a bulk download of a one-item list holding the folder. The result goes to an
        /// archive path built from the cleaned title and a string-table extension. The method
        /// returns that path, or null after a logged error.
        /// </summary>
        internal string DownloadFolderArchive(
            NuxeoRepoItem folder,
            string rootFolder,
            IProgress<string> progress,
            CancellationTokenSource cancellationTokenSource,
            string statusMessageTemplate)
        {
            try
            {
                cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                var items = new List<NuxeoRepoItem> { folder };
                var extension = TextResources.StringTable.GetCachedString26();
                var invalidChars = Path.GetInvalidFileNameChars();
                var folderName = FileUtil.NormalizeFileName(folder.Title, invalidChars);
                // The added dot is the one Path.ChangeExtension replaces, so a folder titled "v1.2"
                // keeps ".2" in its archive name.
                var archiveName = Path.ChangeExtension(folderName + ".", extension);
                var finalFileName = FileUtil.GetNextFileName(Path.Combine(rootFolder, archiveName));

                var statusMessage = string.Format(statusMessageTemplate, folder.Title);
                progress?.Report(statusMessage);

                this.documentBroker.AsyncBulkDownload(finalFileName, items, cancellationTokenSource);

                return finalFileName;
            }
            catch (Exception exception)
            {
                this.LogException(
                    exception,
                    folder.Title,
                    TextResources.StringTable.GetCachedString25());
            }

            return null;
        }

        /// <summary>
        /// Decides which errors a caller survives. ConnectionException and HttpStatusException are
        /// logged at Info with name and message, and the method returns. Inner errors of an
        /// AggregateException are logged in order until a TaskCanceledException, which is thrown,
        /// so any after it go unlogged. Other types are raised again.
        /// </summary>
        internal void LogException(
            Exception exception,
            string name,
            string errorTemplate)
        {
            if (exception is ConnectionException)
            {
                Logger.Write(
                    LogLevel.Info,
                    string.Format(errorTemplate, name, exception.Message));
            }
            else if (exception is HttpStatusException)
            {
                Logger.Write(
                    LogLevel.Info,
                    string.Format(errorTemplate, name, exception.Message));
            }
            else if (exception is AggregateException aggregateException)
            {
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    if (innerException is System.Threading.Tasks.TaskCanceledException)
                    {
                        throw innerException;
                    }

                    Logger.Write(
                        LogLevel.Info,
                        string.Format(errorTemplate, name, innerException.Message));
                }
            }
            else if (exception is OperationCanceledException)
            {
                // A new TaskCanceledException replaces the caught one, so callers see one type for
                // cancellation. The caught exception is not attached to it.
                throw new System.Threading.Tasks.TaskCanceledException();
            }
            else
            {
                throw exception;
            }
        }
    }
}
