/*
 * Reads one attachment entry whose "file" key holds full file content metadata.
 */
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class AttachmentsJsonResponse
    {
        [JsonProperty("file")]
        public FileContentJsonResponse Attachment { get; set; }
    }
}
