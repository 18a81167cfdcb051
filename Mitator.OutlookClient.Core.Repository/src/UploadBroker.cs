/*
 * Uploads files to the server through the shared Connector connection, using BrokerExtender's
 * header and status handling. A batch upload needs an id from CreateBatchId, which UploadFile then
 * takes together with each file's index. UploadFileViaFilemanager instead imports a single file
 * into a target context as a cancellable request and returns the resulting item.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Core.Repository.DTO.Responses;
using Mitator.OutlookClient.Core.Repository.Interface;
using Mitator.OutlookClient.Core.Repository.Utils;
using Newtonsoft.Json;
using RestSharp;
using System.Threading;
using System.Web;

namespace Mitator.OutlookClient.Core.Repository
{
    public class UploadBroker : BrokerExtender, IUploadBroker
    {
        #region Singleton

        private static UploadBroker m_instance;

        public static UploadBroker Instance
        {
            get {
                // Created on first access and reused for every later call.
                if (m_instance == null)

                    m_instance = new UploadBroker();

                return m_instance;
            }
        }

        #endregion

        public string CreateBatchId()
        {
            var request = new RestRequest(Constants.UPLOAD_CREATEBATCH_API_URL, Method.POST);

            var response =
                JsonConvert.DeserializeObject<BatchIdJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);

            return response.BatchId;
        }

        public bool UploadFile(string file, string filename, string batchId, int index)
        {
            // The MIME type comes from the file name's extension, so an unknown extension yields
            // the generic binary type.
            var mimeType = MimeMapping.GetMimeMapping(file);
            // The whole file is loaded into memory and sent as the raw request body.
            byte[] fileBytes = System.IO.File.ReadAllBytes(file);

            var request = new RestRequest(Constants.UPLOAD_FILEINDEX_API_URL, Method.POST);
            request.AddUrlSegment(Constants.URL_PARAMETER_UPLOAD_FILE_INDEX, index.ToString());
            request.AddUrlSegment(Constants.URL_PARAMETER_UPLOAD_BATCHID, batchId);
            request.AddHeader(Constants.UPLOAD_FILE_NAME_HEADER_PROPERTY, filename);
            request.AddHeader(Constants.UPLOAD_FILE_MIMETYPE_HEADER_PROPERTY, mimeType);
            request.AddParameter(mimeType, fileBytes, ParameterType.RequestBody);

            var response =
                JsonConvert.DeserializeObject<UploadJsonResponse>(ExecuteRequest(Connector.Instance.Connection, request).Content);

            // Uploaded arrives as text; bool.Parse accepts "True" or "False" in any letter case
            // and throws FormatException for anything else.
            return bool.Parse(response.Uploaded);
        }

        public NuxeoRepoItem UploadFileViaFilemanager(string file, NuxeoRepoItem targetContext,
            CancellationTokenSource cancellationTokenSource,
            bool extractAttachments = false)
        {
            // Building the request and mapping the reply are left to BrokerUtils; only execution
            // goes through the cancellable path here.
            var request = BrokerUtils.BuildRequestForFileManagerImport(targetContext, file, extractAttachments);

            var response =
                JsonConvert.DeserializeObject<DocumentJsonResponse>(ExecuteAsyncRequest(Connector.Instance.Connection, request,
                    cancellationTokenSource).Content);

            return BrokerUtils.MapDocumentJsonResponseToNuxeoRepoItem(response);
        }
    }
}
