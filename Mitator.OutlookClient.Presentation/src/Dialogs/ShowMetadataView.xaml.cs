/*
 * Code-behind for the metadata dialog. When the window loads, it takes the HTML prepared by its
 * view model and renders it in the browser control with NavigateToString, so no file or URL is
 * loaded. Any other DataContext leaves the browser empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// Interaction logic for ShowMetadataView.xaml
    /// </summary>
    public partial class ShowMetadataView : WindowBase
    {
        #region fields

        private ShowMetadataViewModel m_ViewModel;

        #endregion fields

        #region constructors, destructor

        public ShowMetadataView()
        {
            InitializeComponent();
        }

        #endregion constructors, destructor

        #region methods

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            m_ViewModel = DataContext as ShowMetadataViewModel;
            if (m_ViewModel == null)
            {
                return;
            }
            showMetadataBrowser.NavigateToString(m_ViewModel.HtmlText);
        }
        #endregion methods
    }
}
