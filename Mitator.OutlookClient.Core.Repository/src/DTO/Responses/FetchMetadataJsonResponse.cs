using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    /// <summary>
    /// The Fetch metadata json response.
    /// </summary>
    public class FetchMetadataJsonResponse
    {
        /// <summary>
        /// Gets or sets the entity type.
        /// </summary>
        [JsonProperty("entity-type")]
        public string EntityType { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
