/*
 * Holds the message field read from an access token error JSON body.
 */
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    internal class BraderioAccessTokenError
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
