/*
 * Maps a JSON object's "url" field onto Url during Json.NET deserialization.
 */
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class ThumbnailJson
    {
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
                
    }
}
