/*
 * Plain holder for paging and result-count state plus an error flag and message. No member derives
 * or checks another, so whoever fills it must keep the indexes, counts and flags consistent.
 */
namespace Mitator.OutlookClient.Common.DTO
{
	public class PagingParameters
	{
		public bool IsPaginable { get; set; }

		public long ResultsCount { get; set; }

		public long PageSize { get; set; }

		public long MaxPageSize { get; set; }

		public long ResultsCountLimit { get; set; }

		public long CurrentPageSize { get; set; }

		public long CurrentPageIndex { get; set; }

		public long CurrentPageOffset { get; set; }

		public long NumberOfPages { get; set; }

		public bool IsNextPageAvailable { get; set; }

		public bool IsLastPageAvailable { get; set; }

		public bool IsSortable { get; set; }

		public bool HasError { get; set; }

		public string ErrorMessage { get; set; }

		public long TotalSize { get; set; }

		public long PageIndex { get; set; }

		public long PageCount { get; set; }

	}
}
