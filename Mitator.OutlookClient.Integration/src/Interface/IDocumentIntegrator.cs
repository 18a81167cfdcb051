/*
 * Declares the repository operations the client calls on NuxeoRepoItem values: browsing and
 * searching with paging and sort parameters, favorites, versions, editing, moving, deleting,
 * opening items and transferring files. Long transfers take an IProgress<string> for status text
 * and a CancellationTokenSource that the caller can use to cancel. Listing and search methods
 * return ChildrenWithPagingInfo rather than plain lists.
 */
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mitator.OutlookClient.Integration.Interface
{
    public interface IDocumentIntegrator
    {
        /// <summary>
        /// Has the same parameter list as UploadEmails, including the extractAttachments flag, and
        /// returns strings rather than repository items.
        /// </summary>
        List<string> AddAttachments(List<string> files, NuxeoRepoItem targetContext, IProgress<string> progress, CancellationTokenSource cancellationTokenSource, bool extractAttachments);
        NuxeoRepoItem AddToFavorites(NuxeoRepoItem item);
        void CreateFolder(string foldername, NuxeoRepoItem targetContext);
        NuxeoRepoItem CreateNewVersion(NuxeoRepoItem item, IncrementVersion increment);
        List<NuxeoRepoItem> DeleteItems(List<NuxeoRepoItem> items);
        List<NuxeoRepoItem> DownloadFiles(string targetFolder, List<NuxeoRepoItem> items, IProgress<string> progress, CancellationTokenSource cancellationTokenSource);
        List<NuxeoRepoItem> DownloadFolders(string targetFolder, List<NuxeoRepoItem> items, IProgress<string> progress, CancellationTokenSource cancellationTokenSource);
        /// <summary>
        /// Unlike DownloadFiles and DownloadFolders, takes no target folder and returns each item
        /// paired with a path string.
        /// </summary>
        List<Tuple<NuxeoRepoItem, string>> DownloadItemAndReturnPath(List<NuxeoRepoItem> items, IProgress<string> progress, CancellationTokenSource cancellationTokenSource);
        NuxeoRepoItem EditDocument(NuxeoRepoItem target, string newTitle, string newDescription);
        ChildrenWithPagingInfo ExecuteBasicSearch(string searchText, List<DefaultSearchFilter> filters, PagingParameters pagingParameters, SortParameters sortParameters);
        ChildrenWithPagingInfo FetchAllFavorites(PagingParameters pagingParameters, SortParameters sortParameters);
        NuxeoRepoItem FetchCurrentUser();
        /// <summary>
        /// pagingParameters defaults to null, so callers may omit it, and the document is named by
        /// its uId string.
        /// </summary>
        ChildrenWithPagingInfo FetchDocumentVersions(string uId, PagingParameters pagingParameters = null);
        List<NuxeoRepoItem> FetchMailsByMessageIds(List<string> messageIds);
        string FetchMetadataHtml(NuxeoRepoItem item, string lang);
        NuxeoRepoItem[] GetBreadcrumb(string uId, string parentUId);
        ChildrenWithPagingInfo GetChildren(string uId, PagingParameters pagingParameters, SortParameters sortParameters);
        NuxeoRepoItem GetItemForUid(string uId);
        /// <summary>
        /// Takes only optional sort parameters, with no paging parameters, unlike GetChildren.
        /// </summary>
        ChildrenWithPagingInfo GetRootChildren(SortParameters sortParameters = null);
        void OpenDocument(NuxeoRepoItem item);
        void OpenInBrowser(string host, NuxeoRepoItem item);
        /// <summary>
        /// Unlike the other open methods, also takes a user id string.
        /// </summary>
        void OpenInNuxeoDrive(NuxeoRepoItem item, string userId);
        void OpenWithWopi(NuxeoRepoItem item);
        List<NuxeoRepoItem> RelocateItems(RelocateParameters relocateParameters, NuxeoRepoItem target);
        NuxeoRepoItem RemoveFromFavorites(NuxeoRepoItem item);
        void ReplaceFile(NuxeoRepoItem item, string file);
        List<string> UploadEmails(List<string> files, NuxeoRepoItem targetContext, IProgress<string> progress, CancellationTokenSource cancellationTokenSource, bool extractAttachments);
        List<string> UploadFiles(List<string> files, NuxeoRepoItem targetContext, IProgress<string> progress, CancellationTokenSource cancellationTokenSource);
    }
}
