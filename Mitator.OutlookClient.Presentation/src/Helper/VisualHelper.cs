/*
 * Provides static WPF visual-tree helpers. GetChildOfType searches an element's descendants for
 * the first one of a given type. The two style setters look up a Style in the application
 * resources and apply it to a control, or to the first Path found inside an element. The class
 * also supplies a fixed background brush for a dark theme.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Mitator.OutlookClient.Presentation.Helper
{
    using System.Windows.Controls;
    using System.Windows.Shapes;

    public static class VisualHelper
    {
        /// <summary>
        /// Depth-first and pre-order, excluding depObj itself, so the whole subtree of an earlier
        /// child is searched before later siblings. Returns null when nothing matches.
        /// </summary>
        public static T GetChildOfType<T>(this DependencyObject depObj)
    where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        public static SolidColorBrush GetBackgroundBrushForDarkTheme()
        {
            // alpha, red, green, blue
            return new SolidColorBrush(Color.FromArgb(255, 56, 56, 56));
        }

        public static void SetStyleForPathChild(UIElement element, string style)
        {
            // Only the first Path found is restyled.
            var path = GetChildOfType<Path>(element);

            if (path != null)
            {
                // FindResource throws when the key is missing; a resource that is not a Style
                // leaves the path unchanged.
                var newStyle = Application.Current.FindResource(style) as Style;

                if (newStyle != null)
                {
                    path.Style = newStyle;
                }
            }
        }

        public static void SetStyleForControl(Control control, string style)
        {
            if (control == null)
            {
                return;
            }

            // The same lookup rules apply here: a missing key throws, and a non-Style resource is
            // ignored.
            var newStyle = Application.Current.FindResource(style) as Style;

            if (newStyle != null)
            {
                control.Style = newStyle;
            }
        }

    }
}
