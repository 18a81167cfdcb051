/*
 * Code-behind for the edit-document dialog. After loading, it copies the view model's Name into
 * the name box, focuses it and selects all text, so typing replaces the old name. Any other
 * DataContext leaves the box untouched.
 */
using System.Windows;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// Interaction logic for EditDocumentView.xaml
    /// </summary>
    public partial class EditDocumentView : WindowBase
    {
        #region constructors, destructor

        public EditDocumentView()
        {
            InitializeComponent();
        }

        #endregion constructors, destructor

        #region methods

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as EditDocumentViewModel;
            if (viewModel == null)
            {
                return;
            }
            textBoxName.Text = viewModel.Name;
            textBoxName.Focus();
            textBoxName.SelectAll();
        }

        #endregion methods
    }
}
