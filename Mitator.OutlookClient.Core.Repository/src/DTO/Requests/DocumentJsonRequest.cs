/*
 * Describes a document to be sent as JSON, with its descriptive fields nested in a
 * PropertiesJsonRequest under "properties".
 */
using System;
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters; 


namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class DocumentJsonRequest
    {
        /// <summary>
        /// The hyphen in "entity-type" cannot appear in a C# name, so the attribute maps the key
        /// explicitly.
        /// </summary>
        [JsonProperty("entity-type")]
        public string EntityType { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("uid")]
        public string Uid { get; set; }
        [JsonProperty("repository")]
        public string Repository { get; set; }
        [JsonProperty("properties")]
        public PropertiesJsonRequest Properties { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
