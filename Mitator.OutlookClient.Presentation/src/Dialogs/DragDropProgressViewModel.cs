/*
 * Drives a progress dialog that downloads repository items into the folder of the first path in
 * Files. StartProgress sets the busy flag and a header text, then runs the download on a worker
 * thread. Each status message reported back is appended as a numbered line, and when the download
 * ends the view closes as successful. The cancel command asks the load manager to stop the current
 * load and closes the view as unsuccessful. Files and Items must be filled before StartProgress is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Integration;
using Mitator.OutlookClient.Presentation.Manager;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class DragDropProgressViewModel : ViewModelBase
    {
        #region fields

        private bool m_isLoadInProgress;
        private string m_loadProgress;

        #endregion fields

        #region constructors, destructor

        public DragDropProgressViewModel()
        {
            CancelCommand = new UICommand(OnCancelCommand, CanExecuteCommand);
            Items = new List<NuxeoRepoItem>();
        }

        #endregion constructors, destructor

        #region properties

        public UICommand CancelCommand { get; private set; }

        public string[] Files { get; set; }

        public bool IsLoadInProgress
        {
            get { return m_isLoadInProgress; }

            set
            {
                m_isLoadInProgress = value;
                OnPropertyChanged(nameof(IsLoadInProgress));
            }
        }

        public List<NuxeoRepoItem> Items { get; set; }

        public string LoadProgress
        {
            get { return m_loadProgress; }

            set
            {
                m_loadProgress = value;
                OnPropertyChanged(nameof(LoadProgress));
            }
        }

        #endregion properties

        #region methods

        public async Task StartProgress()
        {
            IsLoadInProgress = true;
            LoadProgress = DragDropProgressViewRes.Text_DownloadingPleaseWait + Environment.NewLine +
                           Environment.NewLine;

            // Only files and folders count toward the total shown in "n/total". For example, 3
            // files, 1 folder and 1 other item give a total of 4.
            var downloadableItemcount = Items.Where(x => x.IsFile || x.IsFolder).ToList().Count;

            var counter = 1;

            // Progress<T> posts this callback to the context captured at construction, normally
            // the UI thread, so counter and LoadProgress are changed there rather than on the
            // worker.
            var progress = new Progress<string>(statusMessage =>
            {
                var progressText = $"{counter}/{downloadableItemcount}: {statusMessage}";
                LoadProgress += progressText + "..." + Environment.NewLine;
                counter++;
            });

            // Only the first path decides the target folder, so Files must hold at least one
            // entry.
            var folder = Path.GetDirectoryName(Files[0]);
            // ConfigureAwait(true) resumes on the captured context, so the flag change and
            // CloseView below run on the UI thread.
            await Task.Run(() => LoadManager.DownloadFilesAsync(DocumentIntegrator.Instance, folder, Items, null, progress))
                .ConfigureAwait(true);            

            IsLoadInProgress = false;
            CloseView(true);
        }

        private bool CanExecuteCommand(object arg)
        {
            return true;
        }

        internal void OnCancelCommand(object obj)
        {
            try
            {
                Logger.Write(LogLevel.Debug, "Canceling file download!");
                LoadProgress = LoadProgress + Environment.NewLine + DragDropProgressViewRes.Text_Canceling + "...";
                LoadManager.CancelCurrentLoad();
            }
            catch (TaskCanceledException ex)
            {
                Logger.Write(LogLevel.Debug, "Task got canceled");
                Logger.Write(LogLevel.Debug, ex.Message);
            }
            finally
            {
                // In the finally block the view closes with a false result, whether or not
                // cancelling raised the caught exception.
                CloseView(false);
            }
        }

        #endregion methods
    }
}
