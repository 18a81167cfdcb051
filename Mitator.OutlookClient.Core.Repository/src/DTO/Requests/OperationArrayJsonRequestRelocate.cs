/*
 * Shapes an operation body from three parts: a ParamsRelocate object under "params", the input as
 * a single string, and an arbitrary JSON context.
 */
using Newtonsoft.Json;// Install-Package Newtonsoft.Json
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class OperationArrayJsonRequestRelocate
    {
        [JsonProperty("params")]
        public ParamsRelocate Params { get; set; }
        /// <summary>
        /// Unlike OperationArrayJsonRequest, "input" here is one string rather than an array.
        /// </summary>
        [JsonProperty("input")]
        public string Docs { get; set; }
        /// <summary>
        /// A JObject is written as its own JSON subtree, so any keys can be passed without a
        /// matching class.
        /// </summary>
        [JsonProperty("context")]
        public Newtonsoft.Json.Linq.JObject Context { get; set; }
    }
    public class ParamsRelocate
    {
        [JsonProperty("target")]
        public string Target { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
