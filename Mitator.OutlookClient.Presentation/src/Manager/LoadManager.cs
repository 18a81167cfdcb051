using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Integration.Interface;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Manager
{
    /// <summary>
    /// operations for loading files from or to Nuxeo. mostly used for drag and drop operations with the nuxeo repository tree
    /// </summary>
    public static class LoadManager
    {
        // fields
        private static CancellationTokenSource m_LoadCancellationTokenSource;

        // operations
        /// <summary>
        /// cancels the current download operation crated wih "DownloadFiles"
        /// </summary>
        public static void CancelCurrentLoad()
        {
            m_LoadCancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// downloads a file from Nuxeo async using the connected credentials. event can be triggered after download, progress value is saved in the FileDownloadStatus
        /// </summary>
        /// <param name="documentIntegrator">document integration layer</param>
        /// <param name="folder">path</param>
        /// <param name="items">list of NuxeoRepoItems</param>
        /// <param name="onSuccess">after execution event callback</param>
        /// <param name="progress"></param>
        public static async Task<List<NuxeoRepoItem>> DownloadFilesAsync(IDocumentIntegrator documentIntegrator, string folder, List<NuxeoRepoItem> items, Delegate onSuccess, IProgress<string> progress)
        {
            m_LoadCancellationTokenSource = new CancellationTokenSource();
            var failedDownloads = new List<NuxeoRepoItem>();
            try
            {
                var files = items.Where(item => !item.IsFolder).ToList();
                var folders = items.Except(files).ToList();
                failedDownloads.AddRange(await Task.Run(() => documentIntegrator.DownloadFiles(folder, files, progress, m_LoadCancellationTokenSource),
                    m_LoadCancellationTokenSource.Token));
                failedDownloads.AddRange(await Task.Run(() => documentIntegrator.DownloadFolders(folder, folders, progress, m_LoadCancellationTokenSource),
                    m_LoadCancellationTokenSource.Token));

                Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.UploadFilesDownLoad_Successfull);
                if (onSuccess != null)
                {
                    ThisAddinPresentation.Dispatcher.Invoke(onSuccess);
                }
            }
            catch (TaskCanceledException)
            {
                Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.UploadFilesDownLoad_Aborted);
                throw;
            }

            return failedDownloads;
        }

        /// <summary>
        /// upload Attachments (async, most likely called by drag and drop)
        /// </summary>
        /// <param name="documentIntegrator">document integration layer</param>
        /// <param name="files"></param>
        /// <param name="targetContext">our target context for upload</param>
        /// <param name="onSuccess">after execution event callback</param>
        /// <param name="progress"></param>
        public static async Task<List<string>> UploadAttachmentsAsync(IDocumentIntegrator documentIntegrator, List<string> files, NuxeoRepoItem targetContext, Delegate onSuccess, IProgress<string> progress)
        {
            m_LoadCancellationTokenSource = new CancellationTokenSource();
            var failedUploads = new List<string>();
            try
            {
                failedUploads.AddRange(await Task.Run(() => documentIntegrator.AddAttachments(files, targetContext, progress, m_LoadCancellationTokenSource, GeneralSettingsModel.Instance.EmailAttachmentsExtractionEnabled),
                    m_LoadCancellationTokenSource.Token));

                if (onSuccess != null)
                {
                    // cooldown to allow successfully completed upload
                    Thread.Sleep(Common.Constants.GeneralConstants.IndexingWaitTimeInMilliseconds);
                    ThisAddinPresentation.Dispatcher.Invoke(onSuccess);
                }
            }
            catch (TaskCanceledException)
            {
                // cooldown to allow successfully completed upload
                Thread.Sleep(Common.Constants.GeneralConstants.IndexingWaitTimeInMilliseconds);
                Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.UploadFilesDownLoad_Aborted);
                throw;
            }

            return failedUploads;
        }

        /// <summary>
        /// upload Files (async, most likely called by drag and drop)
        /// </summary>
        /// <param name="documentIntegrator">document integration layer</param>
        /// <param name="files"></param>
        /// <param name="targetContext">our target context for upload</param>
        /// <param name="onSuccess">after execution event callback</param>
        /// <param name="progress"></param>
        public static async Task<List<string>> UploadFilesAsync(IDocumentIntegrator documentIntegrator, List<string> files, NuxeoRepoItem targetContext, Delegate onSuccess, IProgress<string> progress)
        {
            m_LoadCancellationTokenSource = new CancellationTokenSource();
            var failedUploads = new List<string>();

            var emailFiles = files.Where(item => Path.GetExtension(item).Equals(Strings.FILE_EXTENSION_EMAIL, StringComparison.OrdinalIgnoreCase) || Path.GetExtension(item).Equals(Strings.FILE_EXTENSION_MSGFILE, StringComparison.OrdinalIgnoreCase)).ToList();
            var otherFiles = files.Except(emailFiles).ToList();
            try
            {
                failedUploads.AddRange(await Task.Run(() => documentIntegrator.UploadEmails(emailFiles, targetContext, progress, m_LoadCancellationTokenSource, GeneralSettingsModel.Instance.EmailAttachmentsExtractionEnabled),
                    m_LoadCancellationTokenSource.Token));
                failedUploads.AddRange(await Task.Run(() => documentIntegrator.UploadFiles(otherFiles, targetContext, progress, m_LoadCancellationTokenSource),
                    m_LoadCancellationTokenSource.Token));
                Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.UploadFilesDownLoad_Successfull);
                if (onSuccess != null)
                {
                    // cooldown to allow successfully completed upload
                    Thread.Sleep(Common.Constants.GeneralConstants.IndexingWaitTimeInMilliseconds);
                    ThisAddinPresentation.Dispatcher.Invoke(onSuccess);
                }
            }
            catch (TaskCanceledException)
            {
                // cooldown to allow successfully completed upload
                Thread.Sleep(Common.Constants.GeneralConstants.IndexingWaitTimeInMilliseconds);
                Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.UploadFilesDownLoad_Aborted);
                throw;
            }

            return failedUploads;
        }
    }
}
