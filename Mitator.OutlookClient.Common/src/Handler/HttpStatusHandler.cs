/*
 * Turns an HTTP status into an exception: 412 raises PreconditionFailedException with the caller's
 * message, and any code outside 200–299 raises HttpStatusException naming the code.
 */
using System.Net;
using Mitator.OutlookClient.Common.Exceptions;

namespace Mitator.OutlookClient.Common.Handler
{
    public static class HttpStatusHandler
    {
        public static void HandleHttpError(HttpStatusCode statusCode, string message = null)
        {
            // This is checked before the success range so that 412 gets its own exception type.
            if (statusCode == HttpStatusCode.PreconditionFailed)
            {
                throw new PreconditionFailedException(message);
            }

            if (!IsSuccessStatusCode(statusCode))
            {
                throw new HttpStatusException(string.Format("Request was not successful. Status code: {0}", statusCode));
            }
        }

        internal static bool IsSuccessStatusCode(HttpStatusCode statusCode)
        {
            return (int)statusCode >= 200 && (int)statusCode <= 299;
        }
    }
}
