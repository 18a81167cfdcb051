using System;
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq; 
using System.Web.Script.Serialization; 
using Newtonsoft.Json.Converters;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    /// <summary>
    /// Favorite flag for a document, part of its context parameters.
    /// </summary>
    public class FavoritesJson
    {
        public Boolean IsFavorite { get; set; }
    }
}
