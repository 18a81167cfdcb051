/*
 * Collects optional context data attached to a document: breadcrumb, favorite flag, permissions
 * and allowed subtypes.
 */
using System;
using Newtonsoft.Json;// Install-Package Newtonsoft.Json
using Newtonsoft.Json.Linq; // Install-Package Newtonsoft.Json
using System.Web.Script.Serialization; // install form C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Web.Extensions.dll
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class ContextParametersJson
    {
        public BreadcrumbJson Breadcrumb { get; set; }
        public FavoritesJson Favorites { get; set; }
        /// <summary>
        /// Any of these properties is null when its key is missing from the JSON.
        /// </summary>
        public String[] Permissions { get; set; }
        public SubTypesJson[] SubTypes { get; set; }
    }
}
