/*
 * Maps one document returned as JSON, covering its identity, location, state flags and timestamp,
 * with context data and a nested properties object.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class DocumentJsonResponse
    {
        public String ChangeToken { get; set; }
        public ContextParametersJson ContextParameters { get; set; }
        /// <summary>
        /// This key needs an explicit name because its hyphen cannot match a C# property name.
        /// </summary>
        [JsonProperty("entity-type")]
        public String EntityType { get; set; }
        public String[] Facets { get; set; }
        /// <summary>
        /// The Boolean flags default to false when their keys are absent.
        /// </summary>
        public Boolean IsCheckedOut { get; set; }
        public Boolean IsProxy { get; set; }
        public Boolean IsTrashed { get; set; }
        public Boolean IsVersion { get; set; }
        /// <summary>
        /// LastModified is a non-nullable DateTime, so by default a JSON null here makes
        /// deserialization fail; the dates in PropertiesJsonResponse are nullable and accept null.
        /// </summary>
        public DateTime LastModified { get; set; }
        public String ParentRef { get; set; }
        public String Path { get; set; }
        public String Repository { get; set; }
        public PropertiesJsonResponse Properties { get; set; }
        public String State { get; set; }
        public String Title { get; set; }
        public String Type { get; set; }
        public String Uid { get; set; }
    }
}
