/*
 * Carries a list of strings that is written as the JSON array "input".
 */
using Newtonsoft.Json;// Install-Package Newtonsoft.Json
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;


namespace Mitator.OutlookClient.Core.Repository.DTO.Requests
{
    public class OperationArrayJsonRequest
    {
        /// <summary>
        /// Each element becomes one string in that array, and Json.NET keeps the element order.
        /// </summary>
        [JsonProperty("input")]
        public string[] Items { get; set; }
    }
}
