/*
 * Computes record offsets for paging from PagingParameters, and each method returns 0 for null
 * parameters.
 */
using Mitator.OutlookClient.Common.DTO;

namespace Mitator.OutlookClient.Common.Manager
{
    public static class PagingManager
    {
        #region PUBLIC METHODS

        public static long GetLastPageOffset(PagingParameters currentPagingParameters)
        {
            if (currentPagingParameters == null)
            {
                return 0;
            }

            // This is the offset of the first record on the last page, e.g. 5 pages of 20 gives (5
            // - 1) * 20 = 80.
            return (currentPagingParameters.NumberOfPages - 1) * currentPagingParameters.PageSize;
        }

        public static long GetNextPageOffset(PagingParameters currentPagingParameters)
        {
            if (currentPagingParameters == null)
            {
                return 0;
            }
            // The compound assignment also stores the result in CurrentPageOffset, e.g. 40 + 20
            // makes both the field and the return value 60.
            return currentPagingParameters.CurrentPageOffset += currentPagingParameters.PageSize;
        }

        public static long GetPreviousPageOffset(PagingParameters currentPagingParameters)
        {
            if (currentPagingParameters == null)
            {
                return 0;
            }
            long previousPageOffset = currentPagingParameters.CurrentPageOffset - currentPagingParameters.PageSize;
            // The stored offset is left unchanged, and results below zero or exactly 1 become 0,
            // e.g. offset 10 with page size 20 gives 0.
            if (previousPageOffset < 0 || previousPageOffset == 1)
            {
                previousPageOffset = 0;
            }

            return previousPageOffset;
        }
        #endregion
    }
}
