/*
 * Reads upload status fields, all as strings, so numeric values such as sizes must be parsed
 * before use.
 */
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class UploadJsonResponse
    {
        public string BatchId { get; set; }
        public string FileIdx { get; set; }
        public string Uploaded { get; set; }
        public string UploadedSize { get; set; }
        public string UploadType { get; set; }
    }
}
