/*
 * Declares the repository operations that the client performs on NuxeoRepoItem values: browsing,
 * searching, favorites, versions, metadata, editing, moving, deleting, creating and downloading.
 * Queries that return a page of items take PagingParameters and return a ChildrenWithPagingInfo.
 * The two download methods whose names start with Async return void and take a
 * CancellationTokenSource, so callers cannot read a result from them.
 */
using System.Collections.Generic;
using System.Threading;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;

namespace Mitator.OutlookClient.Core.Repository.Interface
{
  public interface IDocumentBroker
  {
    NuxeoRepoItem AddToFavorites(NuxeoRepoItem item);
    void AsyncBulkDownload(string fileName, List<NuxeoRepoItem> items, CancellationTokenSource cancellationTokenSource);
    void AsyncDownloadDocument(string fileName, NuxeoRepoItem item, CancellationTokenSource cancellationTokenSource);
    /// <summary>
    /// The batchId and index parameters are the same kinds that IUploadBroker.UploadFile takes, and
    /// UpdateFileContentDocument takes the same pair.
    /// </summary>
    void CreateDocument(string file, string batchId, int index, NuxeoRepoItem targetContext);
    void CreateFolder(string foldername, NuxeoRepoItem targetContext);
    void CreateFolderViaFileManager(string foldername, NuxeoRepoItem targetContext);
    NuxeoRepoItem CreateNewVersion(NuxeoRepoItem item, IncrementVersion increment);
    /// <summary>
    /// Returns a list rather than void, like RelocateItems.
    /// </summary>
    List<NuxeoRepoItem> DeleteItems(List<NuxeoRepoItem> items);
    void DownloadDocument(string fileName, NuxeoRepoItem item);
    NuxeoRepoItem EditDocument(NuxeoRepoItem target, string newTitle, string newDescription);
    ChildrenWithPagingInfo ExecuteBasicSearch(string searchText, List<DefaultSearchFilter> filters, PagingParameters pagingParameters, SortParameters sortParameters);
    NuxeoRepoItem FetchCurrentUser();
    ChildrenWithPagingInfo FetchDocumentVersions(string uId, PagingParameters pagingParameters);
    ChildrenWithPagingInfo FetchFavorites(string uId, PagingParameters pagingParameters, SortParameters sortParameters);
    NuxeoRepoItem FetchFavoritesCollection();
    ChildrenWithPagingInfo FetchMailsByMessageIds(List<string> messageIds, PagingParameters pagingParameters);
    string FetchMetadataHtml(NuxeoRepoItem item, string lang);
    /// <summary>
    /// Takes a parent uId as well as the item's own uId and returns an array, not a paged result.
    /// </summary>
    NuxeoRepoItem[] GetBreadcrumb(string uId, string parentUId);
    ChildrenWithPagingInfo GetChildren(string uId, PagingParameters pagingParameters, SortParameters sortParameters);
    NuxeoRepoItem GetItemForUid(string uId);
    /// <summary>
    /// Takes no paging parameters, unlike GetChildren, and callers may omit sortParameters, which
    /// then passes null.
    /// </summary>
    ChildrenWithPagingInfo GetRootChildren(SortParameters sortParameters = null);
    List<NuxeoRepoItem> RelocateItems(RelocateParameters relocateParameters, NuxeoRepoItem target);
    NuxeoRepoItem RemoveFromFavorites(NuxeoRepoItem item);
    NuxeoRepoItem UpdateFileAttachmentsDocument(NuxeoRepoItem item, List<NuxeoRepoItem.CreateAttachment> attachments);
    NuxeoRepoItem UpdateFileContentDocument(NuxeoRepoItem item, string batchId, int i);
  }
}
