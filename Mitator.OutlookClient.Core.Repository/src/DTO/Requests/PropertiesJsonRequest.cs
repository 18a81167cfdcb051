/*
 * Groups the document properties sent under "properties", using prefixed keys such as "dc:title".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters; 


namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class PropertiesJsonRequest
    {
        /// <summary>
        /// A key containing a colon cannot be a C# name, so each property maps its key explicitly.
        /// </summary>
        [JsonProperty("dc:description")]
        public string Description { get; set; }
        [JsonProperty("file:content")]
        public FileContentJsonRequest Filecontent { get; set; }
        /// <summary>
        /// Each array entry wraps one attachment under "file".
        /// </summary>
        [JsonProperty("files:files")]
        public AttachmentsJsonRequest[] Attachments { get; set; }
        [JsonProperty("dc:title")]
        public string Title { get; set; }
    }
}
