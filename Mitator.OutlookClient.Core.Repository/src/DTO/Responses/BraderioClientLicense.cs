using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    /// <summary>
    /// The braderio client license response.
    /// </summary>
    internal class BraderioClientLicense
    {
        /// <summary>
        /// Gets or sets the licenseid.
        /// </summary>
        [JsonProperty("licenseid")]
        public string LicenseId { get; set; }

        /// <summary>
        /// Gets or sets the license string.
        /// </summary>
        [JsonProperty("licensestring")]
        public string LicenseString { get; set; }
    }
}
