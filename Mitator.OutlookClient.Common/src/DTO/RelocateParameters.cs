/*
 * Collects repository items together with a KeepSource flag. Reset sets the flag back to false and
 * empties the list while keeping the same list instance.
 */
using System.Collections.Generic;

namespace Mitator.OutlookClient.Common.DTO
{
	public class RelocateParameters
	{
		/// <summary>
		/// The given items are copied into a new list, so later changes to the caller's list don't
		/// reach Items; null gives an empty list.
		/// </summary>
		public RelocateParameters(List<NuxeoRepoItem> nuxeoRepoItems = null)
		{
			Items = new List<NuxeoRepoItem>();
			if (nuxeoRepoItems != null)
			{
				Items.AddRange(nuxeoRepoItems);
			}
		}

		public List<NuxeoRepoItem> Items { get; private set; }

		public bool KeepSource { get; set; }

		public void Reset()
		{
			this.KeepSource = false;
			this.Items.Clear();
		}
	}
}
