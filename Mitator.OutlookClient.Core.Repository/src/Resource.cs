/*
 * Holds only constants, so every request's shape is set by the caller that joins them: a resource
 * appended to the base URL, {name} segments filled by their key, query-string keys, and header
 * name and value pairs such as CONTENT_TYPE with one of its two content types.
 */
namespace Mitator.OutlookClient.Core.Repository
{
    /// <summary>
    /// Resources, headers, query keys and queries of the DocumentBroker. Resources are relative to
    /// the base URL; automation operations are posted to api/v1/automation/{operation id}.
    /// </summary>
    internal static class Resource
    {
        // Documents
        internal const string CREATE_EDIT_DELETE_DOCUMENT_URL = "api/v1/id/{uid}";
        /// <summary>
        /// Name of the {uid} segment in CREATE_EDIT_DELETE_DOCUMENT_URL; with a uid of abc the
        /// resource becomes api/v1/id/abc.
        /// </summary>
        internal const string UID_KEY = "uid";
        /// <summary>
        /// The File value is the same text as the member name DocumentType.File in the presentation
        /// layer.
        /// </summary>
        internal const string ENTITY_TYPE_FILE = "File";
        internal const string ENTITY_TYPE_FOLDER = "Folder";

        // Automation operations
        internal const string CREATE_EDIT_DOCUMENTVIAFILEMANAGER = "api/v1/automation/FileManager.CreateFolder";
        internal const string CREATE_NEW_VERSION_URL = "api/v1/automation/Document.CreateVersion";
        /// <summary>
        /// The delete constant names the Document.Trash operation; trashed documents are what
        /// FETCH_MESSAGE_BLOB_REQUEST leaves out with ecm:isTrashed = 0.
        /// </summary>
        internal const string DELETE_BULK_URL = "api/v1/automation/Document.Trash";
        internal const string DUPLICATE_BULK_URL = "api/v1/automation/Document.Copy";
        internal const string MOVE_BULK_URL = "api/v1/automation/Document.Move";
        internal const string UPDATE_DOCUMENT = "api/v1/automation/Document.Update";
        internal const string MARK_AS_FAVORITE_URL = "api/v1/automation/Document.AddToFavorites";
        internal const string UNMARK_AS_FAVORITE_URL = "api/v1/automation/Document.RemoveFromFavorites";
        internal const string FETCH_FAVORITES_COLLECTION = "api/v1/automation/Favorite.GetDocument";
        internal const string FETCH_CURRENT_USER = "api/v1/automation/UserWorkspace.Get";
        internal const string FETCH_METADATA_URL = "api/v1/automation/Document.GetMetadataHtml";
        /// <summary>
        /// A whole request body for an operation that takes no parameters: a params object with no
        /// members.
        /// </summary>
        internal const string OPERATION_EMPTY_PARAMS_BODY = "{\"params\":{}}";

        // Search
        internal const string EXECUTE_BASIC_SEARCH = "api/v1/search/pp/default_search/execute";
        /// <summary>
        /// Query keys of the default search page provider: the full-text terms go under
        /// ecm_fulltext, and the page is chosen by offset and pageSize.
        /// </summary>
        internal const string QP_SEARCH_TEXT = "ecm_fulltext";
        internal const string QP_QUICKFILTERS = "quickFilters";
        internal const string QP_SEARCH_PAGE_OFFSET = "offset";
        internal const string QP_SEARCH_PAGE_SIZE = "pageSize";

        // Mails by message id: an NXQL query, {0} = one placeholder for each id joined by SPECIAL_COMMA,
        // {1} = FETCH_MESSAGE_BLOB_REQUEST; the ids follow as QP_QUERY_PARAMS, one each.
        internal const string FETCH_MAIL_URL = "api/v1/query";
        internal const string QP_SERVICE = "query";
        internal const string QP_QUERY_PARAMS = "queryParams";
        /// <summary>
        /// Same key strings as QP_SEARCH_PAGE_OFFSET and QP_SEARCH_PAGE_SIZE, declared again for
        /// the query resource.
        /// </summary>
        internal const string QP_PAGE_OFFSET = "offset";
        internal const string QP_PAGE_SIZE = "pageSize";
        internal const string TEMPLATE_MESSAGE_RETRIEVAL_SERVICES = "SELECT * FROM Document WHERE mail:messageId IN ({0}){1}";
        /// <summary>
        /// The leading space is needed because this is appended straight after the closing
        /// parenthesis of the IN list; it keeps only live documents, not versions or trashed ones.
        /// </summary>
        internal const string FETCH_MESSAGE_BLOB_REQUEST = " AND ecm:isVersion = 0 AND ecm:isTrashed = 0";
        /// <summary>
        /// Worked example with two message ids: two placeholders joined by the comma give "SELECT *
        /// FROM Document WHERE mail:messageId IN (?,?) AND ecm:isVersion = 0 AND ecm:isTrashed =
        /// 0", and queryParams is then sent twice, once for each id in the same order.
        /// </summary>
        internal const string QUERY_PARAMETER_PLACEHOLDER = "?";
        internal const string SPECIAL_COMMA = ",";

        // Headers
        internal const string CONTENT_TYPE = "Content-Type";
        internal const string CONTENT_TYPE_NXQL_SEARCH = "application/json";
        /// <summary>
        /// Content type of automation calls; search queries send plain application/json instead
        /// (CONTENT_TYPE_NXQL_SEARCH).
        /// </summary>
        internal const string CONTENT_TYPE_AUTOMATION = "application/json+nxrequest";
        internal const string ENRICHERS = "enrichers-document";
        /// <summary>
        /// ENRICHER_DEFAULT and ENRICHER_DOCUMENTSTATE hold the same list as separate literals, so
        /// changing one leaves the other as it was.
        /// </summary>
        internal const string ENRICHER_DEFAULT = "permissions,subtypes,favorites";
        internal const string ENRICHER_DOCUMENTSTATE = "permissions,subtypes,favorites";
        internal const string ENRICHER_BREADCRUMB = "breadcrumb";
        internal const string PROPERTIES = "X-NXproperties";
        /// <summary>
        /// Wildcard value sent with the PROPERTIES header.
        /// </summary>
        internal const string CST_PROPERTIES = "*";
    }
}
