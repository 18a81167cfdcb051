/*
 * Code-behind for the name-input dialog that moves keyboard focus to the name text box once the
 * window has loaded, so the user can type at once.
 */
using System.Windows;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// Interaction logic for NameInputView.xaml
    /// </summary>
    public partial class NameInputView : WindowBase
    {
        #region constructors, destructor

        public NameInputView()
        {
            InitializeComponent();
        }

        #endregion constructors, destructor

        #region methods

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            textBoxName.Focus();
        }

        #endregion methods
    }
}
