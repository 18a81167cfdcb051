/*
 * Reads the list view column layout held in RuntimeSettings. It can return a new ListViewSettings
 * with the columns ordered by Position, or return the first column that has a sort direction. The
 * runtime list itself is never reordered.
 */
using System.Linq;
using System.Windows.Forms;
using Mitator.OutlookClient.Common.Settings;

namespace Mitator.OutlookClient.Presentation.Settings
{
    public static class ListViewColumnSettingsParser
    {
        public static ListViewSettings GetCurrentListViewSettingsInOrder()
        {
            // OrderBy is stable and runs lazily during the loop below. Columns with equal Position
            // keep their stored order, e.g. positions 2, 0, 2 become 0, 2, 2 with the two 2s in
            // their original sequence.
            var models = RuntimeSettings.Instance.ListViewSettings.Settings.OrderBy(x => x.Position);
            var newSettings = new ListViewSettings();
            foreach (var item in models)
            {
                newSettings.Settings.Add(item);
            }
            return newSettings;
        }

        /// <summary>
        /// Columns with SortOrder.None are skipped. If several columns are sorted, the first in
        /// stored order wins, not the lowest Position. If none is sorted, the default value is
        /// returned.
        /// </summary>
        public static ListViewColumnSetting GetSortedColumn()
        {
            var sortedColumn =
                RuntimeSettings.Instance.ListViewSettings.Settings.FirstOrDefault(x =>
                    x.SortOrder == SortOrder.Ascending || x.SortOrder == SortOrder.Descending);
            return sortedColumn;
        }
    }
}
