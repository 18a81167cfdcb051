/*
 * Pairs a document type name with its facet names; both are null when absent.
 */
using System;
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class SubTypesJson
    {
        public string Type { get; set; }
        public string[] Facets { get; set; }
    }
}
