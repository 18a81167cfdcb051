/*
 * Carries the new expanded state with ToggleRow; IsExpanded is fixed at construction because its
 * setter is private.
 */
using System.Windows;

namespace Mitator.OutlookClient.Presentation.Controls
{
    public class ListViewToggleRowEventArgs : RoutedEventArgs
    {
        public ListViewToggleRowEventArgs(RoutedEvent routedEvent, object source, bool expanded) : base(routedEvent, source)
        {
            this.IsExpanded = expanded;
        }

        public bool IsExpanded { get; private set; }
    }
}
