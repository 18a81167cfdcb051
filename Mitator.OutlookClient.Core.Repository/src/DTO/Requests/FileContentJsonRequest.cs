/*
 * Holds the two upload references that PropertiesJsonRequest places under "file:content".
 */
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters; 


namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class FileContentJsonRequest
    {
        /// <summary>
        /// Both keys contain hyphens, so each property needs its JsonProperty name to bind.
        /// </summary>
        [JsonProperty("upload-batch")]
        public string UploadBatch { get; set; }
        [JsonProperty("upload-fileId")]
        public string UploadFileId { get; set; }
    }
}
