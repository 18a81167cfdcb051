/*
 * Popup content that lists the hidden breadcrumb folders. FoldersSource holds the items to show,
 * and NavigateCommand is the command used to navigate to one of them; Breadcrumb sets both when it
 * opens the overflow list.
 */
using System.Windows;
using System.Windows.Controls;
using Mitator.OutlookClient.Common.DTO;

namespace Mitator.OutlookClient.Presentation.Controls
{
    /// <summary>
    /// Interaktionslogik für BreadcrumbDropdown.xaml
    /// </summary>
    public partial class BreadcrumbDropdown
    {
        #region Constructors and Destructors

        public BreadcrumbDropdown()
        {
            InitializeComponent();
        }
        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty FoldersSourceProperty = DependencyProperty.Register("FoldersSource", typeof(object), typeof(BreadcrumbDropdown), new PropertyMetadata(null));
        #endregion

        #region Properties

        public object FoldersSource
        {
            get { return GetValue(FoldersSourceProperty); }
            set { SetValue(FoldersSourceProperty, value); }
        }

        /// <summary>
        /// A plain property with no change notification, so changes made after the dropdown is
        /// shown are not announced to bindings.
        /// </summary>
        public UICommand NavigateCommand { get; set; }
        #endregion
    }
}
