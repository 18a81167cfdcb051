/*
 * Backs the duplicate-document dialog. It holds a copy of the conflicting items, the host used for
 * their links and the mail title. Its Continue and Skip commands record the chosen resolve action
 * in ResolveAction and close the view. IsApplyAllChecked carries the checkbox state with change
 * notification.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Mitator.OutlookClient.Common.DTO;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class DocumentConflictViewModel : ViewModelBase
    {
        public DocumentConflictViewModel(List<NuxeoRepoItem> duplicates, string mailTitle, string host)
        {
            // Commands are created before the other properties are set, and both report they can
            // always execute.
            Initialize();
            // Copies the list, so later changes to the caller's list do not alter the shown items.
            Duplicates = new List<NuxeoRepoItem>(duplicates);
            Host = host;
            MailTitle = mailTitle;
        }

        public UICommand ContinueCommand { get; private set; }

        public List<NuxeoRepoItem> Duplicates { get; private set; }

        public string Host { get; set; }

        private BitmapSource m_imgSource;
        public BitmapSource ImgSource
        {
            get
            {
                // Created lazily from the system warning icon on first access and cached for later
                // reads.
                if (m_imgSource == null)
                {
                    m_imgSource = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Warning.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                return m_imgSource;
            }
        }

        private bool m_IsApplyAllChecked;

        public bool IsApplyAllChecked
        {
            get
            {
                return m_IsApplyAllChecked;
            }
            set
            {
                m_IsApplyAllChecked = value;
                OnPropertyChanged(nameof(IsApplyAllChecked));
            }
        }

        public string MailTitle { get; set; }

        /// <summary>
        /// Stays at the enum's default value until Continue or Skip runs.
        /// </summary>
        public DocumentConflictResolveAction ResolveAction { get; set; }

        public UICommand SkipCommand { get; private set; }

        public void Initialize()
        {
            ContinueCommand = new UICommand(OnContinueCommand, CanExecuteCommand);
            SkipCommand = new UICommand(OnSkipCommand, CanExecuteCommand);
        }

        private bool CanExecuteCommand(object arg)
        {
            return true;
        }

        private void OnContinueCommand(object obj)
        {
            ResolveAction = DocumentConflictResolveAction.Continue;
            // Both commands close the view the same way; only ResolveAction tells them apart.
            CloseView(true);
        }


        private void OnSkipCommand(object obj)
        {
            ResolveAction = DocumentConflictResolveAction.Skip;
            CloseView(true);
        }
    }
}
