/*
 * Holds an array of document entries, bound to Entries by name, ignoring case.
 */
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters; 

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class RelocateJson
    {
        public DocumentJsonResponse[] Entries { get; set; }
    }
}
