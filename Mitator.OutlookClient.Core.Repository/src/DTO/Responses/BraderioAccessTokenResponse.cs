using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    /// <summary>
    /// The braderio client login response.
    /// </summary>
    internal class BraderioAccessTokenResponse
    {
        /// <summary>
        /// Gets or sets the clientid.
        /// </summary>
        [JsonProperty("clientid")]
        public string Clientid { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the tokenid.
        /// </summary>
        [JsonProperty("tokenid")]
        public string Tokenid { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the creationtime.
        /// </summary>
        [JsonProperty("creationtime")]
        public long UTCCreationtime { get; set; }

        /// <summary>
        /// Gets or sets the expirationtime.
        /// </summary>
        [JsonProperty("expirationtime")]
        public long UTCExpirationtime { get; set; }
    }
}
