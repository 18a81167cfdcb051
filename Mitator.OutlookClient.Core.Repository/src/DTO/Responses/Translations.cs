/*
 * Models one element of the translations list as a locale string plus a Properties object of label
 * strings that Json.NET binds from dotted keys. Each Properties member is filled only when its
 * exact key appears in the JSON, so absent keys leave that label null.
 */
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class Translations
    {
        [JsonProperty(PropertyName = "properties")]
        public Properties Properties { get; set; }

        [JsonProperty(PropertyName = "locale")]
        public string Locale { get; set; }

    }

    public class Properties
    {
        /// <summary>
        /// The dotted names are matched as flat keys rather than nested paths, so the JSON must
        /// hold "label.oi.title" as a single property name.
        /// </summary>
        [JsonProperty(PropertyName = "label.oi.title")]
        public string LabelTitle { get; set; }

        [JsonProperty(PropertyName = "label.oi.created")]
        public string LabelCreated { get; set; }

        [JsonProperty(PropertyName = "label.oi.state")]
        public string LabelState { get; set; }

        [JsonProperty(PropertyName = "label.oi.subjects")]
        public string LabelSubjects { get; set; }

        [JsonProperty(PropertyName = "label.oi.modified")]
        public string LabelModified { get; set; }

        [JsonProperty(PropertyName = "label.oi.lastcontributor")]
        public string LabelLastContributor { get; set; }

        [JsonProperty(PropertyName = "label.oi.version")]
        public string LabelVersion { get; set; }

        [JsonProperty(PropertyName = "label.oi.nature")]
        public string LabelNature { get; set; }

        [JsonProperty(PropertyName = "label.oi.creator")]
        public string LabelCreator { get; set; }

        [JsonProperty(PropertyName = "label.oi.coverage")]
        public string LabelCoverage { get; set; }
    }
    
}
