namespace Mitator.OutlookClient.Core.Repository.Utils
{
    /// <summary>
    /// BrokerUtils' resources (relative to the base URL), headers, query keys and NXQL queries.
    /// Utils and Strings are nested here: inside this namespace a plain Utils would name the
    /// namespace itself.
    /// </summary>
    public static partial class BrokerUtils
    {
        // Automation input references: "doc:" takes a path or a uid, "docs:" a list of uids.
        internal const string documentByPath = "doc:";
        internal const string documentById = "doc:{0}";
        internal const string documentByIdPlaceholder = "docs:";
        internal const string separator = ",";

        // FileManager operations
        internal const string nameToCreate = "name";
        internal const string parentPath = "currentDocument";
        internal const string fileManagerImport = "api/v1/automation/FileManager.Import";
        internal const string fileManagerBulkDownload = "api/v1/automation/Blob.BulkDownload";
        internal const string octetStreamContentType = "application/octet-stream";
        internal const string xAllowBatchUpload = "X-Batch-Upload";
        internal const string xAllowBatchUploadValue = "true";
        internal const string xAllowFolderUpload = "X-Folder-Upload";
        internal const string xAllowFolderUploadValue = "true";
        internal const string extractAttachmentsFromEmails = "X-Extract-Attachments";

        // Listings: page providers taking the parent or collection uid as queryParams. Without
        // offset and pageSize (GetBreadcrumb) the whole listing is expected.
        internal const string childrenRequest = "api/v1/search/pp/document_content/execute";
        internal const string idParameter = "queryParams";
        internal const string favoritesRequest = "api/v1/search/pp/default_content_collection/execute";
        internal const string pageOffset = "offset";
        internal const string pageSize = "pageSize";

        // NXQL queries
        internal const string rootRequest = "api/v1/query";
        internal const string queryParameter = "query";
        internal const string rootDocument = "SELECT * FROM Domain WHERE ecm:isTrashed = 0";
        // {0} = uid of the live document
        internal const string versionsByIdQuery = "SELECT * FROM Document WHERE ecm:versionVersionableId = '{0}' AND ecm:isVersion = 1";
        internal const string dcCreated = "dc:created";
        internal const string descending = "desc";

        // Headers
        internal const string contentType = "Content-Type";
        internal const string jsonContentType = "application/json";
        internal const string enricher = "enrichers-document";
        internal const string documentEnricher = "permissions,subtypes,favorites";
        internal const string enricherFavorites = "permissions,subtypes,favorites";
        internal const string enricherVersions = "permissions";
        internal const string contextParameters = "X-NXContext-Category";

        // Document.Update properties: lines of key=value, a line break in a value written as \n;
        // {0} = title, {1} = description
        internal const string updateDocument = "dc:title={0}\ndc:description={1}";
        internal const string lineBreak = "\\n";

        internal const string kDocument = "document";

        internal static class Utils
        {
            internal const string sortColumn = "sortBy";
            internal const string sortOrder = "sortOrder";
            internal const string ascending = "asc";
            internal const string descending = "desc";
            // Value of the X-NXContext-Category header: the context parameters asked with a listing
            internal const string contextParameters = "permissions,subtypes,favorites";
        }

        internal static class Strings
        {
            // {0} = number of entries matching the uid
            internal const string ERROR_MESSAGE_NUM_IT_ENTRIES = "Expected one entry for the document, found {0}.";
        }
    }
}
