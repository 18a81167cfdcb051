/*
 * Carries a Windows Forms sort direction with the column name to sort by.
 */
using System.Windows.Forms;

namespace Mitator.OutlookClient.Common.DTO
{
    public class SortParameters
    {
        public SortOrder SortOrder { get; set; }
        public string SortColumn { get; set; }
    }
}
