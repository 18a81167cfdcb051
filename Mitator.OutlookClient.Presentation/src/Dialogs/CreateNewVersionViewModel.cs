/*
 * Holds the current major and minor version for the new-version dialog, along with the user's
 * chosen increment in SelectedOption. Its only command, OK, closes the view with a positive
 * result.
 */
using Mitator.OutlookClient.Common.Enum;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class CreateNewVersionViewModel : ViewModelBase
    {
        #region constructors, destructor

        public CreateNewVersionViewModel(int majorVersion, int minorVersion)
        {
            Initialize();
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }

        #endregion constructors, destructor

        #region properties

        

        public IncrementVersion SelectedOption { get; set; }

        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public UICommand OkCommand { get; private set; }

        #endregion properties

        #region methods

        public void Initialize()
        {
            // The command's execute check always returns true, so OK is never disabled.
            OkCommand = new UICommand(OnOkCommand, CanExecuteCommand);
        }

        private bool CanExecuteCommand(object arg)
        {
            return true;
        }

        private void OnOkCommand(object obj)
        {
            CloseView(true);
        }

        #endregion methods
    }
}
