/*
 * Reads a document's prefixed properties, each bound by an explicit key because a colon cannot be
 * part of a C# name.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters; 

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class PropertiesJsonResponse
    {
        /// <summary>
        /// Each array element wraps one attachment's content under "file".
        /// </summary>
        [JsonProperty("files:files")]
        public AttachmentsJsonResponse[] Attachments { get; set; }
        /// <summary>
        /// Dates are nullable, so a JSON null or a missing key gives null instead of failing; for
        /// example, "dc:created": null leaves Created as null.
        /// </summary>
        [JsonProperty("dc:created")]
        public DateTime? Created { get; set; }
        [JsonProperty("dc:creator")]
        public string Creator { get; set; }
        [JsonProperty("dc:lastContributor")]
        public String LastContributor { get; set; }
        [JsonProperty("dc:contributors")]
        public string[] Contributors { get; set; }
        [JsonProperty("dc:coverage")]
        public string Coverage { get; set; }
        [JsonProperty("dc:description")]
        public string Description { get; set; }
        /// <summary>
        /// Unlike PropertiesJsonRequest, this binds "file:content" to the full metadata type
        /// FileContentJsonResponse rather than to upload references.
        /// </summary>
        [JsonProperty("file:content")]
        public FileContentJsonResponse Filecontent { get; set; }
        /// <summary>
        /// The version numbers are nullable ints, so a missing version can be told apart from
        /// version 0.
        /// </summary>
        [JsonProperty("uid:major_version")]
        public int? MajorVersion { get; set; }
        [JsonProperty("uid:minor_version")]
        public int? MinorVersion { get; set; }
        [JsonProperty("dc:modified")]
        public DateTime? Modified { get; set; }
        [JsonProperty("dc:nature")]
        public string Nature { get; set; }
        [JsonProperty("dc:subjects")]
        public string[] Subjects { get; set; }
        [JsonProperty("dc:title")]
        public string Title { get; set; }
        [JsonProperty("mail:messageId")]
        public string MailintegrationmessageId { get; set; }
    }
}
