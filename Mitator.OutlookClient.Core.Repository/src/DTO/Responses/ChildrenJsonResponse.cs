/*
 * Receives a page of child documents along with paging and error fields, each matched to its JSON
 * key by name, ignoring case.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mitator.OutlookClient.Core.Repository.DTO.Responses
{
    public class ChildrenJsonResponse
    {
        /// <summary>
        /// Entries is null, not an empty list, when the key is absent.
        /// </summary>
        public List<DocumentJsonResponse> Entries { get; set; }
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
        /// <summary>
        /// Missing numeric and boolean keys leave 0 and false, so a HasError of false does not show
        /// that the key was present.
        /// </summary>
        public bool HasError { get; set; }
        public string ErrorMessage { get; set; }
        public long TotalSize { get; set; }
        public long PageIndex { get; set; }
        public long PageCount { get; set; }

    }
}
