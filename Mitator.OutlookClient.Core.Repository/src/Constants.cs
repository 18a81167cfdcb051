namespace Mitator.OutlookClient.Core.Repository
{
    /// <summary>
    /// Default headers of every broker request, and the upload resources (relative to the base URL).
    /// </summary>
    internal static class Constants
    {
        internal const string CROSS_SITE_REQUEST_FORGERY_TOKEN_HEADER = "CSRF-Token";
        internal const string CROSS_SITE_REQUEST_FORGERY_TOKEN = "fetch";
        internal const string X_REQUESTED_WITH_HEADER = "X-Requested-With";
        internal const string X_REQUESTED_WITH = "XMLHttpRequest";
        internal const string ACCESS_TOKEN_HEADER = "X-Access-Token";

        internal const string NO_SESSION = "Not connected to the repository.";

        internal const string UPLOAD_CREATEBATCH_API_URL = "api/v1/upload";
        internal const string UPLOAD_FILEINDEX_API_URL = "api/v1/upload/{batchId}/{fileIdx}";
        internal const string URL_PARAMETER_UPLOAD_BATCHID = "batchId";
        internal const string URL_PARAMETER_UPLOAD_FILE_INDEX = "fileIdx";
        // The file name goes URL-encoded (UTF-8, HttpUtility.UrlEncode).
        internal const string UPLOAD_FILE_NAME_HEADER_PROPERTY = "X-File-Name";
        internal const string UPLOAD_FILE_MIMETYPE_HEADER_PROPERTY = "X-File-Type";
    }
}
