/*
 * Describes file content as JSON for an update, with every property named explicitly so the keys
 * written out do not depend on C# casing.
 */
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class FileContentJsonRequestForUpdate
    {
        /// <summary>
        /// Typed as object[], so Json.NET writes each element according to its runtime type.
        /// </summary>
        [JsonProperty("appLinks")]
        public object[] AppLinks { get; set; }
        [JsonProperty("data")]
        public string Data { get; set; }
        [JsonProperty("digest")]
        public string Digest { get; set; }
        [JsonProperty("digestAlgorithm")]
        public string DigestAlgorithm { get; set; }
        [JsonProperty("encoding")]
        public string Encoding { get; set; }
        /// <summary>
        /// Length is a string, so a size must be turned into text before it is assigned.
        /// </summary>
        [JsonProperty("length")]
        public string Length { get; set; }
        [JsonProperty("mime-type")]
        public string Mimetype { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
