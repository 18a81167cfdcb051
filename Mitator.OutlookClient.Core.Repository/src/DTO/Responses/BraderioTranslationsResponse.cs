/*
 * Holds a Json.NET response whose "translationsList" array fills Translations, each carrying a
 * locale and labels.
 */
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class BraderioTranslationsResponse
    {

        [JsonProperty (PropertyName = "translationsList")]
        public Translations[] Translations { get; set; }
    }
}
