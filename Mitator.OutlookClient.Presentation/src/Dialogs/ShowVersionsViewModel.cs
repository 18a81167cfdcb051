/*
 * Supplies the version list and title for the version-history dialog, plus two commands. OK closes
 * the view successfully. Download wraps one version in a single-item list and passes it to the
 * action given by the caller. The list is copied at construction, so items the caller later adds
 * to or removes from its own list do not reach the dialog.
 */
using System;
using System.Collections.Generic;

using Mitator.OutlookClient.Common.DTO;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class ShowVersionsViewModel : ViewModelBase
    {
        #region constructors, destructor

        public ShowVersionsViewModel(List<NuxeoRepoItem> documentVersions, string documentTitle,
            Action<List<NuxeoRepoItem>> downloadAction)
        {
            Initialize();
            DocumentTitle = documentTitle;
            DocumentVersions = new List<NuxeoRepoItem>(documentVersions);
            DownloadAction = downloadAction;
        }

        #endregion constructors, destructor

        #region properties

        public string DocumentTitle { get; set; }
        public List<NuxeoRepoItem> DocumentVersions { get; set; }

        public Action<List<NuxeoRepoItem>> DownloadAction { get; set; }

        public UICommand DownloadCommand { get; private set; }
        public UICommand OkCommand { get; private set; }

        #endregion properties

        #region methods

        public void Initialize()
        {
            OkCommand = new UICommand(OnOkCommand, CanExecuteCommand);
            DownloadCommand = new UICommand(OnDownloadCommand, CanExecuteCommand);
        }

        public void OnDownloadCommand(object obj)
        {
            // A parameter that is not a NuxeoRepoItem is ignored, so the action is only called
            // with a list of exactly one version.
            var documentVersion = obj as NuxeoRepoItem;
            if(documentVersion == null)
            {
                return;
            }
            var documentVersions = new List<NuxeoRepoItem>() { documentVersion };
            
            DownloadAction(documentVersions);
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
