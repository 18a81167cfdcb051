/*
 * Holds a list view's column settings as one serializable list stored under the key "settings".
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Mitator.OutlookClient.Common.Settings
{
	[DataContract]
	public class ListViewSettings
	{
		/// <summary>
		/// New instances start with an empty collection rather than null.
		/// </summary>
		public ListViewSettings()
		{
			Settings = new ObservableCollection<ListViewColumnSetting>();
		}

		[DataMember(Name = "settings")]
		public ObservableCollection<ListViewColumnSetting> Settings { get; set; }
	}
}
