/*
 * Holds the document entries of a breadcrumb; Entries has no attribute, so Json.NET matches it by
 * name, ignoring case.
 */
using Newtonsoft.Json;// Install-Package Newtonsoft.Json
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class BreadcrumbJson
    {
        public DocumentJsonResponse[] Entries { get; set; }
    }
}
