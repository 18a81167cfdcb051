/*
 * Sends each document-repository operation to the server as a RestSharp request over the shared
 * `Connector.Instance.Connection` and turns the JSON replies into `NuxeoRepoItem` objects. Most
 * methods follow one path: build the request (often with `BrokerUtils`), add a JSON body or query
 * parameters and headers, run it through the inherited `ExecuteRequest`, deserialize the content
 * with Json.NET, and map the result with `BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem`.
 * Listing operations share `GetChildren(Func<RestRequest>)`, which returns both the mapped
 * children and the server's paging data. Download methods write the raw response bytes straight to
 * a local file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Core.Repository.DTO.Requests;
using Mitator.OutlookClient.Core.Repository.DTO.Responses;
using Mitator.OutlookClient.Core.Repository.Interface;
using Mitator.OutlookClient.Core.Repository.Utils;
using Newtonsoft.Json;
using RestSharp;

namespace Mitator.OutlookClient.Core.Repository
{
    /// <summary>
    /// Holds no per-call state apart from the singleton reference, so every operation depends only
    /// on its arguments and on the connection that `Connector.Instance` supplies at call time.
    /// </summary>
    public class DocumentBroker : BrokerExtender, IDocumentBroker
    {
        /// <summary>
        /// The single shared broker. It stays null until `Instance` is first read.
        /// </summary>
        private static DocumentBroker m_instance;

        public static DocumentBroker Instance
        {
            get
            {
                // The instance is created on the first read and returned unchanged on every later
                // read.
                if (m_instance == null) m_instance = new DocumentBroker();

                return m_instance;
            }
        }

        public NuxeoRepoItem AddToFavorites(NuxeoRepoItem item)
        {
            var request = new RestRequest(Resource.MARK_AS_FAVORITE_URL, Method.POST);
            // The favorites body is serialized without null properties, so fields left unset on
            // the built object are left out of the JSON instead of being sent as nulls.
            var content = BrokerUtils.SerializeWithoutNullProperties(BrokerUtils.BuildJsonForAddRemoveFavorites(item));
            request.AddJsonBody(content);
            // The returned item is built from the server's reply, not from `item`, so it reflects
            // the document's state after the change.
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }

        public void AsyncBulkDownload(string fileName, List<NuxeoRepoItem> items,
            CancellationTokenSource cancellationTokenSource)
        {
            var request = BrokerUtils.PrepareBulkDownloadRestRequest(items);
            // The cancellation source goes to the asynchronous execute call. The method still
            // waits for its response, because the bytes are used on the next line.
            var response = ExecuteAsyncRequest(Connector.Instance.Connection, request, cancellationTokenSource);
            // `File.WriteAllBytes` creates the file or overwrites an existing one at `fileName`
            // with the archive bytes returned for all `items`.
            File.WriteAllBytes(fileName, response.RawBytes);
        }

        public void AsyncDownloadDocument(string fileName, NuxeoRepoItem item, CancellationTokenSource cancellationTokenSource)
        {
            var request = BrokerUtils.PrepareDownloadRestRequest(item);
            // `PrepareDownloadRestRequest` returns null when the item has nothing to download. The
            // method then stops here, before any network call or file write.
            if (request == null) throw new FileNotFoundException("Document has no attachment to download");

            var response = ExecuteAsyncRequest(Connector.Instance.Connection, request, cancellationTokenSource);
            File.WriteAllBytes(fileName, response.RawBytes);
        }

        /// <summary>
        /// Creates a file document under `targetContext` that points at content already uploaded
        /// into batch `batchId` at position `index`. The local file is not read here: only its name
        /// is used.
        /// </summary>
        public void CreateDocument(string file, string batchId, int index, NuxeoRepoItem targetContext)
        {
            var request = new RestSharp.RestRequest(Resource.CREATE_EDIT_DELETE_DOCUMENT_URL, Method.POST);
            // The target's uid fills the `UID_KEY` segment of the shared document URL, so the new
            // document is addressed to that parent.
            request.AddUrlSegment(Resource.UID_KEY, targetContext.Uid);
            var documentRequest =
                BrokerUtils.MapCreateDocumentToDocumentJsonRequest(Path.GetFileName(file), Resource.ENTITY_TYPE_FILE);
            var fileContentRequest = new FileContentJsonRequest
            {
                UploadBatch = batchId,
                UploadFileId = index.ToString()
            };
            // The index becomes a string id within the batch, e.g. 0 gives `"0"`, linking the new
            // document to the first file uploaded in that batch.
            documentRequest.Properties.Filecontent = fileContentRequest;
            // Plain `JsonConvert` is used here, so null properties of the request are written as
            // nulls, unlike the calls that use `SerializeWithoutNullProperties`.
            var content = JsonConvert.SerializeObject(documentRequest);
            request.AddJsonBody(content);
            ExecuteRequest(Connector.Instance.Connection, request);
        }

        public void CreateFolder(string foldername, NuxeoRepoItem targetContext)
        {
            var request = new RestSharp.RestRequest(Resource.CREATE_EDIT_DELETE_DOCUMENT_URL, Method.POST);
            request.AddUrlSegment(Resource.UID_KEY, targetContext.Uid);

            // Uses the same endpoint and mapping as `CreateDocument` but with the folder entity
            // type and no file content.
            var documentRequest = BrokerUtils.MapCreateDocumentToDocumentJsonRequest(foldername, Resource.ENTITY_TYPE_FOLDER);
            var content = JsonConvert.SerializeObject(documentRequest);
            request.AddJsonBody(content);

            ExecuteRequest(Connector.Instance.Connection, request);
        }


        /// <summary>
        /// Unlike `CreateFolder`, the target context goes into the JSON body rather than a URL
        /// segment, and the request sets the automation content type explicitly.
        /// </summary>
        public void CreateFolderViaFileManager(string foldername, NuxeoRepoItem targetContext)
        {
            var request = new RestSharp.RestRequest(Resource.CREATE_EDIT_DOCUMENTVIAFILEMANAGER, Method.POST);
            var documentRequest = BrokerUtils.BuildJsonForFileManagerCreateFolder(foldername, targetContext);
            request.AddJsonBody(BrokerUtils.SerializeWithoutNullProperties(documentRequest));
            request.AddHeader(Resource.CONTENT_TYPE, Resource.CONTENT_TYPE_AUTOMATION);

            ExecuteRequest(Connector.Instance.Connection, request);
        }

        /// <param name="increment">Document's version increment token</param>
        public NuxeoRepoItem CreateNewVersion(NuxeoRepoItem item, IncrementVersion increment)
        {
            // The version increment is placed in the request body together with the item, so the
            // server decides the resulting version number.
            var documentRequest = BrokerUtils.BuildJsonForCreateNewVersion(item, increment);
            var request = new RestSharp.RestRequest(Resource.CREATE_NEW_VERSION_URL, Method.POST);
            var content = BrokerUtils.SerializeWithoutNullProperties(documentRequest);
            request.AddJsonBody(content);
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }

        public List<NuxeoRepoItem> DeleteItems(List<NuxeoRepoItem> items)
        {
            var request = new RestSharp.RestRequest(Resource.DELETE_BULK_URL, Method.POST);
            // The whole list is sent in one bulk request. The body from `MapDeleteItemsToJson` is
            // added as is, without null stripping.
            request.AddJsonBody(BrokerUtils.MapDeleteItemsToJson(items));
            var response = JsonConvert.DeserializeObject<ChildrenJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);

            // Each entry in the reply is mapped in the order the server returned it.
            return response.Entries.Select((item, index) => BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(item)).ToList();
        }

        /// <summary>
        /// Blocking counterpart of `AsyncDownloadDocument`, with no cancellation. It has the same
        /// no-attachment check and overwrites the file the same way.
        /// </summary>
        public void DownloadDocument(string fileName, NuxeoRepoItem item)
        {
            var request = BrokerUtils.PrepareDownloadRestRequest(item);
            if (request == null) throw new FileNotFoundException("Document has no attachment to download");

            var response = ExecuteRequest(Connector.Instance.Connection, request);
            File.WriteAllBytes(fileName, response.RawBytes);
        }

        public NuxeoRepoItem EditDocument(NuxeoRepoItem target, string newTitle, string newDescription)
        {
            var request = new RestSharp.RestRequest(Resource.UPDATE_DOCUMENT, Method.POST);
            // Title and description are passed separately. Because null properties are stripped, a
            // field the mapping leaves null is not sent.
            var documentRequest = BrokerUtils.MapEditDocumentToUpdateDocumentGeneratedRequest(newTitle, newDescription, target);
            request.AddJsonBody(BrokerUtils.SerializeWithoutNullProperties(documentRequest));
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }


        /// <summary>
        /// `filters` must not be null, since `Any()` is called on it, but it may be empty.
        /// `pagingParameters` and `sortParameters` may each be null.
        /// </summary>
        public ChildrenWithPagingInfo ExecuteBasicSearch(string searchText, List<DefaultSearchFilter> filters,
            PagingParameters pagingParameters, SortParameters sortParameters)
        {
            var request = new RestSharp.RestRequest(Resource.EXECUTE_BASIC_SEARCH, Method.GET);
            request.AddQueryParameter(Resource.QP_SEARCH_TEXT, searchText);
            request.AddHeader(Resource.CONTENT_TYPE, Resource.CONTENT_TYPE_NXQL_SEARCH);
            request.AddHeader(Resource.ENRICHERS, Resource.ENRICHER_DOCUMENTSTATE);
            request.AddHeader(Resource.PROPERTIES, Resource.CST_PROPERTIES);
            var ret = new ChildrenWithPagingInfo();

            // An empty filter list adds no quick-filter parameter at all, rather than an empty
            // one.
            if (filters.Any())
            {
                var filterString = BrokerUtils.GetQuickFilterString(filters);
                request.AddQueryParameter(Resource.QP_QUICKFILTERS, filterString);
            }

            // Without paging parameters the page offset and size are left out, and the server
            // applies its defaults.
            if (pagingParameters != null)
            {
                request.AddQueryParameter(Resource.QP_SEARCH_PAGE_OFFSET, pagingParameters.CurrentPageOffset.ToString());
                request.AddQueryParameter(Resource.QP_SEARCH_PAGE_SIZE, pagingParameters.PageSize.ToString());
            }

            // Sorting is added only when given. `BrokerUtils` writes it into the request directly.
            if (sortParameters != null) BrokerUtils.AddSortParametersToRequest(sortParameters, request);

            var response = JsonConvert.DeserializeObject<ChildrenJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            ret.Children = response.Entries.Select((item, index) => BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(item)).ToList();
            // Paging data comes from the server's reply, so the caller learns the actual offset
            // and totals even when it sent no paging parameters.
            ret.PagingParameters = BrokerUtils.MapJsonPagingParametersToPagingParameters(response);

            return ret;
        }

        public NuxeoRepoItem FetchCurrentUser()
        {
            var request = new RestSharp.RestRequest(Resource.FETCH_CURRENT_USER, Method.POST);
            // The operation takes no inputs, so a fixed empty-parameters body is sent. The
            // caller's user is returned in the same item shape as documents.
            request.AddJsonBody(Resource.OPERATION_EMPTY_PARAMS_BODY);
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }

        /// <summary>
        /// Fetches document versions
        /// </summary>
        public ChildrenWithPagingInfo FetchDocumentVersions(string uId, PagingParameters pagingParameters)
        {
            // Delegates to the shared `GetChildren`. Only the request differs: it is built by
            // `GetVersionsRequest` when the factory is called.
            return GetChildren(() => BrokerUtils.GetVersionsRequest(uId, pagingParameters));
        }

        public ChildrenWithPagingInfo FetchFavorites(string uId, PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            // Same shared listing path as versions, with sorting passed to the request builder.
            return GetChildren(() => BrokerUtils.GetFavoritesRequest(uId, pagingParameters, sortParameters));
        }

        public NuxeoRepoItem FetchFavoritesCollection()
        {
            var request = new RestSharp.RestRequest(Resource.FETCH_FAVORITES_COLLECTION, Method.POST);
            // Like `FetchCurrentUser`, this sends the empty-parameters body and maps the single
            // returned document.
            request.AddJsonBody(Resource.OPERATION_EMPTY_PARAMS_BODY);
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }

        public ChildrenWithPagingInfo FetchMailsByMessageIds(List<string> messageIds,
            PagingParameters pagingParameters)
        {
            // A null or empty list is rejected before any request is built. The placeholder
            // trimming below depends on at least one id being present.
            if (messageIds == null || !messageIds.Any())
                throw new ParametersException("at least one message id is required for fetching mails");

            var placeholderBuilder = new System.Text.StringBuilder();
            // Appends one placeholder and one separator per id, duplicates included, so the
            // placeholder count always equals the number of query parameters added later. For
            // three ids the builder holds three placeholder-separator pairs.
            foreach (var messageId in messageIds)
                placeholderBuilder.Append(Resource.QUERY_PARAMETER_PLACEHOLDER).Append(Resource.SPECIAL_COMMA);

            var placeholders = placeholderBuilder.ToString();
            // Drop the separator appended after the last placeholder, so the list has commas only
            // between placeholders. For ids a and b the builder holds "?,?," and this leaves "?,?"
            // (with SPECIAL_COMMA as the comma); the ids themselves go as query parameters. Because
            // at least one id is required, the string always ends with a separator, so LastIndexOf
            // never returns -1 here.
            placeholders = placeholders.Remove(placeholders.LastIndexOf(Resource.SPECIAL_COMMA));

            // The placeholder list and the blob-fetch part are put into the service template, which
            // is sent as a single query parameter, followed by one query parameter for each id.
            var serviceStr = string.Format(Resource.TEMPLATE_MESSAGE_RETRIEVAL_SERVICES, placeholders, Resource.FETCH_MESSAGE_BLOB_REQUEST);
            var request = new RestSharp.RestRequest(Resource.FETCH_MAIL_URL, Method.GET);
            request.AddHeader(Resource.PROPERTIES, Resource.CST_PROPERTIES);
            // Mail paging uses the `QP_PAGE_OFFSET`/`QP_PAGE_SIZE` keys, which differ from the
            // search-specific keys used by `ExecuteBasicSearch`.
            if (pagingParameters != null)
            {
                request.AddQueryParameter(Resource.QP_PAGE_OFFSET, pagingParameters.CurrentPageOffset.ToString());
                request.AddQueryParameter(Resource.QP_PAGE_SIZE, pagingParameters.PageSize.ToString());
            }

            request.AddQueryParameter(Resource.QP_SERVICE, serviceStr);
            // Ids are added in list order under the same parameter name, so the first id matches
            // the first placeholder, and so on.
            foreach (var messageId in messageIds)
                request.AddQueryParameter(Resource.QP_QUERY_PARAMS, messageId);
            var response = JsonConvert.DeserializeObject<ChildrenJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return new ChildrenWithPagingInfo
            {
                Children = response.Entries.Select((item, index) => BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(item)).ToList(),
                PagingParameters = BrokerUtils.MapJsonPagingParametersToPagingParameters(response)
            };
        }

        public string FetchMetadataHtml(NuxeoRepoItem item, string lang)
        {
            var request = new RestSharp.RestRequest(Resource.FETCH_METADATA_URL, Method.POST);
            var content =
                BrokerUtils.SerializeWithoutNullProperties(BrokerUtils.BuildJsonForFetchMetadata(item, lang));
            request.AddJsonBody(content);
            var response = JsonConvert.DeserializeObject<FetchMetadataJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return response.Value;
        }

        public NuxeoRepoItem[] GetBreadcrumb(string uId, string parentUId)
        {
            // Lists the children of the parent with no paging or sorting, and adds the breadcrumb
            // enricher so the reply carries path data. `BrokerUtils` then extracts the path for
            // `uId` from the raw JSON text.
            var request = BrokerUtils.GetChildrenRequest(parentUId, null, null);
            request.AddHeader(Resource.ENRICHERS, Resource.ENRICHER_BREADCRUMB);
            return BrokerUtils.GetBreadcrumbFromJsonResponse(ExecuteRequest(Connector.Instance.Connection, request).Content, uId);
        }

        public ChildrenWithPagingInfo GetChildren(string uId, PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            return GetChildren(() => BrokerUtils.GetChildrenRequest(uId, pagingParameters, sortParameters));
        }

        /// <summary>
        /// Common listing path. The factory is called once, then the reply is mapped into children
        /// and paging info. Every overload and helper that lists documents ends here.
        /// </summary>
        public ChildrenWithPagingInfo GetChildren(Func<RestRequest> GetRequest)
        {
            var ret = new ChildrenWithPagingInfo();
            var request = GetRequest();
            var response = JsonConvert.DeserializeObject<ChildrenJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            ret.Children = response.Entries.Select((item, index) => BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(item)).ToList();
            ret.PagingParameters = BrokerUtils.MapJsonPagingParametersToPagingParameters(response);
            return ret;
        }

        public NuxeoRepoItem GetItemForUid(string uId)
        {
            var request = new RestSharp.RestRequest(Resource.CREATE_EDIT_DELETE_DOCUMENT_URL, Method.GET);
            request.AddUrlSegment(Resource.UID_KEY, uId);
            request.AddHeader(Resource.CONTENT_TYPE, Resource.CONTENT_TYPE_NXQL_SEARCH);
            request.AddHeader(Resource.ENRICHERS, Resource.ENRICHER_DEFAULT);
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }

        public ChildrenWithPagingInfo GetRootChildren(SortParameters sortParameters = null)
        {
            // The root request's reply contains items whose shared parent is the root. The root
            // itself is taken as the `ParentRef` of the first entry.
            var rootRequest = BrokerUtils.GetRootRequest();
            var response = JsonConvert.DeserializeObject<ChildrenJsonResponse>(ExecuteRequest(Connector.Instance.Connection, rootRequest).Content);
            // With no entries there is no way to find the root's id, so the method throws instead
            // of returning an empty list.
            if (response.Entries.Count == 0)
                throw new RangeException("Root not found. Failed to get any root childs.");

            // The root's children are listed without paging, so the server applies its default
            // page.
            return GetChildren(response.Entries[0].ParentRef, null, sortParameters);
        }

        public List<NuxeoRepoItem> RelocateItems(RelocateParameters relocateParameters, NuxeoRepoItem target)
        {
            var request = new RestSharp.RestRequest(Method.POST);
            // `KeepSource` chooses the operation: true copies the items with the duplicate
            // endpoint, and false moves them. Either way the same body builder and reply type are
            // used.
            request.Resource = relocateParameters.KeepSource
                                   ? Resource.DUPLICATE_BULK_URL
                                   : Resource.MOVE_BULK_URL;

            var content = BrokerUtils.SerializeWithoutNullProperties(BrokerUtils.BuildJsonForRelocate(relocateParameters, target));
            request.AddJsonBody(content);
            var response = JsonConvert.DeserializeObject<RelocateJson>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            // The items returned describe the relocated documents as the server reports them, e.g.
            // the new copies when duplicating.
            return response.Entries.Select((item, index) => BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(item)).ToList();
        }

        public NuxeoRepoItem RemoveFromFavorites(NuxeoRepoItem item)
        {
            var request = new RestSharp.RestRequest(Resource.UNMARK_AS_FAVORITE_URL, Method.POST);
            var content = BrokerUtils.SerializeWithoutNullProperties(BrokerUtils.BuildJsonForAddRemoveFavorites(item));
            request.AddJsonBody(content);
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }

        public NuxeoRepoItem UpdateFileAttachmentsDocument(NuxeoRepoItem item,
            List<NuxeoRepoItem.CreateAttachment> attachments)
        {
            // The attachments overload and the file-content overload share
            // `UpdateContentDocuments`. They differ only in the request body that is built.
            return UpdateContentDocuments(item, () => BrokerUtils.MapUpdateFileAttachmentsToDocumentJsonRequest(item, attachments));
        }

        public NuxeoRepoItem UpdateFileContentDocument(NuxeoRepoItem item, string batchId, int i)
        {
            return UpdateContentDocuments(item, () => BrokerUtils.MapUpdateFileDocumentToDocumentJsonRequest(item, batchId, i));
        }

        /// <summary>
        /// Updates the document identified by `item.Uid` with PUT. The body factory runs after the
        /// URL is set, and its result is null-stripped so that only the fields it sets are changed
        /// in the request.
        /// </summary>
        internal NuxeoRepoItem UpdateContentDocuments(NuxeoRepoItem item, Func<DocumentJsonRequest> GetRequest)
        {
            var request = new RestSharp.RestRequest(Resource.CREATE_EDIT_DELETE_DOCUMENT_URL, Method.PUT);
            request.AddUrlSegment(Resource.UID_KEY, item.Uid);
            var documentRequest = GetRequest.Invoke();
            request.AddJsonBody(BrokerUtils.SerializeWithoutNullProperties(documentRequest));
            var response = JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);
            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }
    }
}
