/*
 * Code-behind for the new-version dialog. After the window loads, it reads the current major and
 * minor numbers from its view model and labels the two radio buttons with the version each choice
 * would produce. It preselects the minor option.
 */
using System.Windows;

using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateNewVersionView.xaml
    /// </summary>
    public partial class CreateNewVersionView : WindowBase
    {
        #region constructors, destructor

        public CreateNewVersionView()
        {
            InitializeComponent();
        }

        #endregion constructors, destructor

        #region methods

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as CreateNewVersionViewModel;
            if(viewModel == null)
            {
                return;
            }

            // For example, with version 2.3 this button reads "2.4" and the major button below
            // reads "3.0", each followed by its localized text.
            MinorRadioButton.Content = $"{viewModel.MajorVersion}.{viewModel.MinorVersion + 1} {NewVersionViewRes.MinorVersionText}";
            MinorRadioButton.IsChecked = true;

            MajorRadioButton.Content = $"{viewModel.MajorVersion + 1}.0 {NewVersionViewRes.MajorVersionText}";
        }
        #endregion methods
    }
}
