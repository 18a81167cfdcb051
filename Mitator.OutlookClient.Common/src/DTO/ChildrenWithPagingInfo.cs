/*
 * Pairs a list of repository items with their paging state; the constructor creates both, so
 * neither property starts out null.
 */
using System.Collections.Generic;

namespace Mitator.OutlookClient.Common.DTO
{
	public class ChildrenWithPagingInfo
	{
		public ChildrenWithPagingInfo()
		{
			Children = new List<NuxeoRepoItem>();
			this.PagingParameters = new PagingParameters();
		}

		public List<NuxeoRepoItem> Children { get; set; }


		public PagingParameters PagingParameters { get; set; }
	}
}
