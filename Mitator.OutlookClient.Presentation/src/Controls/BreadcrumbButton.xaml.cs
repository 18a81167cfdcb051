/*
 * Defines the dependency properties that configure one breadcrumb segment: an optional geometry
 * icon, its text, and whether the icon and trailing arrow show. Hover handlers swap resource
 * styles on the arrow, icon and text between an entered look and a left look. Double clicks are
 * marked handled. Breadcrumb sets all of these properties when it builds the path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mitator.OutlookClient.Presentation.Controls
{
    /// <summary>
    /// Interaktionslogik für BreadcrumbButton.xaml
    /// </summary>
    public partial class BreadcrumbButton
    {
        #region Constructors and Destructors

        public BreadcrumbButton()
        {
            InitializeComponent();
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// These properties are registered without metadata, so the booleans default to false and
        /// Image and Text to null until set.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(System.Windows.Media.Geometry), typeof(BreadcrumbButton));
        public static readonly DependencyProperty IsArrowVisibleProperty = DependencyProperty.Register("IsArrowVisible", typeof(bool), typeof(BreadcrumbButton));
        public static readonly DependencyProperty IsImageVisibleProperty = DependencyProperty.Register("IsImageVisible", typeof(bool), typeof(BreadcrumbButton));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(BreadcrumbButton));
        #endregion

        #region Properties

        public System.Windows.Media.Geometry Image
        {
            get { return (System.Windows.Media.Geometry)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool IsArrowVisible
        {
            get { return (bool)GetValue(IsArrowVisibleProperty); }
            set { SetValue(IsArrowVisibleProperty, value); }
        }

        public bool IsImageVisible
        {
            get { return (bool)GetValue(IsImageVisibleProperty); }
            set { SetValue(IsImageVisibleProperty, value); }
        }

        public string Text
        {
            // Convert.ToString turns a null value into an empty string, so callers of Text never
            // receive null.
            get { return Convert.ToString(GetValue(TextProperty)); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        #region Methods

        private void This_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // If a style resource cannot be found, TryFindResource yields null and the element's
            // Style is cleared.
            iconArrowPath.Style = TryFindResource(Properties.Resources.StyleBreadcrumbHoverEntered) as Style;
            iconPath.Style = TryFindResource(Properties.Resources.StyleBreadcrumbHoverEntered) as Style;
            textBlockButtonText.Style = TryFindResource(Properties.Resources.StyleBreadcrumbTextBlockForeground) as Style;
        }

        private void This_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Mirrors the enter handler; here the text switches to the gray foreground style.
            iconArrowPath.Style = TryFindResource(Properties.Resources.StyleBreadcrumbHoverLeft) as Style;
            iconPath.Style = TryFindResource(Properties.Resources.StyleBreadcrumbHoverLeft) as Style;
            textBlockButtonText.Style = TryFindResource(Properties.Resources.StyleBreadcrumbTextBlockForegroundGray) as Style;
        }

        /// <summary>
        /// Ignore double click on button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void This_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Because the event is marked handled, handlers that skip handled events do not act on
            // the double click.
            e.Handled = true;
        }
        #endregion
    }
}
