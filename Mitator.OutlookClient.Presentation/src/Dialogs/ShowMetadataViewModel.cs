/*
 * Carries an HTML string, fixed at construction, for the metadata dialog to display. It has no
 * commands or change notifications.
 */
namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class ShowMetadataViewModel : ViewModelBase
    {
        #region constructors, destructor

        public ShowMetadataViewModel(string htmlText)
        {
            HtmlText = htmlText;
        }

        #endregion constructors, destructor

        #region properties

        public string HtmlText { get; private set; }

        #endregion properties
    }
}
