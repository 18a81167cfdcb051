/*
 * Shapes an operation body from a Params object, a string input and a free-form JSON context.
 */
using Newtonsoft.Json;// Install-Package Newtonsoft.Json
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;


namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class OperationJsonRequest
    {
        [JsonProperty("params")]
        public Params Params { get; set; }
        [JsonProperty("input")]
        public string Input { get; set; }
        /// <summary>
        /// A JObject lets callers pass any context keys, and it is written out as nested JSON.
        /// </summary>
        [JsonProperty("context")]
        public Newtonsoft.Json.Linq.JObject Context { get; set; }
    }
    /// <summary>
    /// Every parameter is a string, so properties, increment, doctype and lang are all written as
    /// JSON strings, never as numbers or objects.
    /// </summary>
    public class Params
    {
        [JsonProperty("properties")]
        public string Properties { get; set; }
        [JsonProperty("increment")]
        public string Increment { get; set; }
        [JsonProperty("doctype")]
        public string DocType { get; set; }
        [JsonProperty("lang")]
        public string Lang { get; set; }
    }
}
