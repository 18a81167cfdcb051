/*
 * Wraps a single attachment under the JSON key "file"; PropertiesJsonRequest holds an array of
 * these.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class AttachmentsJsonRequest
    {
        [JsonProperty("file")]
        public object Attachment { get; set; }
    }
}
