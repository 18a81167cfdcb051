/*
 * Holds one string read from the JSON key that matches Edit.
 */
namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class WopiJsonResponse
    {
        public string Edit { get; set; }
    }
}
