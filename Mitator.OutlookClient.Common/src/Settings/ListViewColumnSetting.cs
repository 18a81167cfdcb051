/*
 * Describes one list view column's header, visibility, position, sort order and width for
 * serialization. The DataMember names fix the stored keys, so renaming a property keeps the
 * format.
 */
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Mitator.OutlookClient.Common.Settings
{
	[DataContract]
	public class ListViewColumnSetting
	{
		[DataMember(Name = "headername")]
		public string HeaderName { get; set; }

		[DataMember(Name = "isVisible")]
		public bool IsVisible { get; set; }

		[DataMember(Name = "position")]
		public int Position { get; set; }

		[DataMember(Name = "sortOrder")]
		public SortOrder SortOrder { get; set; }

		[DataMember(Name = "width")]
		public int Width { get; set; }
	}
}
