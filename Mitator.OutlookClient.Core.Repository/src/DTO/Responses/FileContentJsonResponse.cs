/*
 * Reads file content metadata; except for "mime-type", keys are matched by name ignoring case, and
 * Wopi holds one more nested object.
 */
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters; 

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class FileContentJsonResponse
    {
        public object[] AppLinks { get; set; }
        public string Data { get; set; }
        public string Digest { get; set; }
        public string DigestAlgorithm { get; set; }
        public string Encoding { get; set; }
        /// <summary>
        /// Length arrives as text, so parse it before doing arithmetic with it.
        /// </summary>
        public string Length { get; set; }
        /// <summary>
        /// The hyphenated key needs an explicit name to bind.
        /// </summary>
        [JsonProperty("mime-type")]
        public string Mimetype { get; set; }
        public string Name { get; set; }
        public WopiJsonResponse Wopi { get; set; }
    }
}
