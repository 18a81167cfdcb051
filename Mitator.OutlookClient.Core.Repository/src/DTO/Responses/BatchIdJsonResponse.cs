namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    /// <summary>
    /// The Batch id json response.
    /// </summary>
    public class BatchIdJsonResponse
    {
        /// <summary>
        /// Gets or sets the batch id.
        /// </summary>
        public string BatchId { get; set; }
    }
}
