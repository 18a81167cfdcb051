/*
 * Builds a drag payload from repository items that either carries browser links as text or carries
 * temporary file paths, and defers the download until the drop target actually asks for those
 * paths. The constructor sorts the items into downloadable and not-downloadable lists and computes
 * one temp path per downloadable item, in the same order. GetData intercepts the FileDrop request
 * after the mouse is released, shows a progress dialog on its own STA thread, and then reports
 * items that could not be downloaded. The dialog runs at most once per instance. If the dialog is
 * declined or cancelled, the temp paths are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections.Specialized;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation.Dialogs;
using Mitator.OutlookClient.Presentation.Properties;
using DataFormats = System.Windows.Forms.DataFormats;
using DataObject = System.Windows.Forms.DataObject;
using MessageBox = System.Windows.MessageBox;

namespace Mitator.OutlookClient.Presentation.Interaction
{
    /// <summary>
    /// classfor handling the drag and drop operations with files  
    /// </summary>
    public class DragRepoObject : DataObject
    {
        /// <summary>
        /// Files that have file content, plus folders. Index i here matches index i in m_fileArr.
        /// </summary>
        private readonly List<NuxeoRepoItem> m_downloadableItems;
        /// <summary>
        /// Temp paths in the same order as m_downloadableItems, handed to the progress dialog as
        /// its Files.
        /// </summary>
        private readonly string[] m_fileArr;
        /// <summary>
        /// Items that are neither file nor folder; they are listed in a message after the dialog
        /// closes.
        /// </summary>
        private readonly List<NuxeoRepoItem> m_notDownloadableItems;
        /// <summary>
        /// Set in GetData's finally block, even when the dialog throws, so later FileDrop requests
        /// return the paths without showing the dialog again.
        /// </summary>
        private bool m_isAlreadyProcessing;

        /// <summary>
        /// Initializes a new instance of the <see cref="DragRepoObject"/> class.
        /// </summary>
        /// <param name="nuxeoRepoItems">The nuxeo repo items.</param>
        /// <param name="isLinkConvert">if set to <c>true</c> [is link convert].</param>
        public DragRepoObject(List<NuxeoRepoItem> nuxeoRepoItems, bool isLinkConvert)
        {
            // On null or empty input the constructor stops here, so every field and
            // AllDroppedItems stay null and no data format is registered.
            if (nuxeoRepoItems == null || !nuxeoRepoItems.Any())
            {
                Common.Logger.Write(Common.Enum.LogLevel.Info, Strings.Error_DragObject);
                return;
            }
            AllDroppedItems = nuxeoRepoItems;

            // A file without Properties or FileContent lands in neither list, so it is neither
            // downloaded nor reported.
            m_downloadableItems = nuxeoRepoItems.Where(x => (x.IsFile && x.Properties != null && x.Properties.FileContent != null) || x.IsFolder).ToList();
            m_notDownloadableItems = nuxeoRepoItems.Where(x => !x.IsFile && !x.IsFolder).ToList();

            string[] fileArr = new string[m_downloadableItems.Count];
            int i = 0;
            foreach (NuxeoRepoItem item in m_downloadableItems)
            {
                if (item.IsFolder)
                {
                    // Path.GetFileName keeps only the last segment of the title. For example, a
                    // folder titled "Reports" becomes "Reports" plus the zip extension in the temp
                    // directory.
                    fileArr[i] = Path.Combine(Path.GetTempPath(), Path.GetFileName(item.Title) + Strings.FILE_EXTENSION_ZIPFILE);
                }

                // This check is separate from the folder check, so for an item flagged as both,
                // the file-content name overwrites the zip path.
                if (item.IsFile && item.Properties != null && item.Properties.FileContent != null)
                {
                    fileArr[i] = Path.Combine(Path.GetTempPath(), Path.GetFileName(item.Properties.FileContent.Name));
                }

                i++;
            }

            // Store result in final spot
            m_fileArr = fileArr;

            // Registers the object itself under its type name, so a target can retrieve the
            // original DragRepoObject rather than only the text or paths.
            InternalSetData(typeof(DragRepoObject).Name, false, this);

            // Only one of the two payloads is offered: link text for every dropped item, or the
            // temp paths of the downloadable items only.
            if (isLinkConvert)
            {
                var links = GetLinksForRepoItems(nuxeoRepoItems, ConnectionSettings.Instance.Hostname);
                InternalSetData(DataFormats.UnicodeText, false, links);
            }
            else
            {
                InternalSetData(DataFormats.FileDrop, false, fileArr);
            }
        }

        /// <summary>
        /// Gets the file drop list.
        /// </summary>
        internal StringCollection FileDropList => GetFileDropList();

        /// <summary>
        /// Starts the dialog on a new STA thread, passes the thread itself as the parameter, and
        /// blocks the caller with Join until the dialog closes.
        /// </summary>
        [STAThread]
        public void DisplayProcessDialog()
        {
            try
            {
                var thread = new Thread(DisplayDialogInternal);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(thread);
                thread.Join();
            }
            catch (Exception exception)
            {
                Common.Logger.Write(exception, Strings.Logger_Drag_Save_Error);
            }
        }

        /// <summary>
        /// Executes on data access from outside
        /// </summary>
        /// <param name="format"></param>
        /// <param name="autoConvert"></param>
        /// <returns></returns>
        public override object GetData(string format, bool autoConvert)
        {
            Common.Logger.Write(Common.Enum.LogLevel.Info, string.Format(Strings.GetData, format));

            // Returns all files which was dropped
            object returnData = base.GetData(format, autoConvert);

            // Every format other than FileDrop is returned unchanged and never triggers the
            // download.
            if (format != DataFormats.FileDrop)
            {
                return returnData;
            }

            MouseButtons mouseButtons = Control.MouseButtons;

            // A held mouse button means the drag is still under way. The dialog therefore runs
            // only once all buttons are released, the payload holds at least one path, and no
            // earlier request has processed it.
            if (!(returnData is string[]) || ((string[]) returnData).Length == 0
                || mouseButtons != MouseButtons.None || m_isAlreadyProcessing)
            {
                return returnData;
            }

            // Store current cursor
            var oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Blocks here until the progress dialog closes; the message about skipped items
                // always comes after it.
                DisplayProcessDialog();

                if (m_notDownloadableItems.Any())
                {
                    StringBuilder status = new StringBuilder();
                    status.AppendLine(NuxeoPanelViewRes.TextFile);

                    foreach (var item in m_notDownloadableItems)
                    {
                        status.AppendLine(item.Title);
                    }

                    MessageBox.Show(status.ToString(), Strings.NotDownloadableItems, MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                }
            }
            catch (Exception e)
            {
                Common.Logger.Write(e, Strings.Error_GetData);
                // The exception is rethrown after logging; the finally block still restores the
                // cursor and marks the object as processed.
                throw;
            }
            finally
            {
                // Restore cursor
                System.Windows.Forms.Cursor.Current = oldCursor;
                // On multiple calls, the dialog is only shown the first time
                m_isAlreadyProcessing = true;
            }
            // Returns the same paths whatever the dialog result, including paths whose files were
            // deleted after a cancel.
            return returnData;
        }

        /// <summary>
        /// gets all dropped elements
        /// </summary>
        public List<NuxeoRepoItem> AllDroppedItems { get; private set; }

        /// <summary>
        /// gets the browser urls for all nuxeo repo items
        /// </summary>
        /// <param name="nuxeoRepoItems"></param>
        /// <param name="hostname"></param>
        /// <returns></returns>
        internal string GetLinksForRepoItems(List<NuxeoRepoItem> nuxeoRepoItems, string hostname)
        {
            // Builds one formatted line per item from its title and its browser URL. An empty list
            // gives an empty string.
            StringBuilder sb = new StringBuilder();

            foreach (var nuxeoRepoItem in nuxeoRepoItems)
            {
                sb.AppendLine(string.Format(Strings.DRAG_REPO_ITEM_STRING_WITH_URLS, nuxeoRepoItem.Title, NuxeoRepoItemUtil.GetBrowserUrl(hostname, nuxeoRepoItem)));
            }

            return sb.ToString();
        }

        private void DisplayDialogInternal(object parameter)
        {
            // Any parameter that is not a Thread ends the method without showing a dialog.
            var thread = parameter as Thread;
            if (thread == null)
            {
                return;
            }

            DragDropProgressViewModel dragDropModel = new DragDropProgressViewModel
            {
                Files = m_fileArr,
                Items = m_downloadableItems
            };

            try
            {
                var dialogResult = dragDropModel.ShowDialog<DragDropProgressView>(DragDropProgressViewRes.WindowTitle);

                // A null result (dialog closed) or false removes every temp path, including paths
                // of items that did download.
                if (dialogResult == null || !(bool) dialogResult)
                {
                    // Remove all download  files!
                    foreach (var file in m_fileArr)
                    {
                        FileUtil.SafeDeleteFile(file);
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                Common.Logger.Write(ex, Strings.Error_DragObject_Cancelled);
                // Remove all download files
                foreach (var file in m_fileArr)
                {
                    FileUtil.SafeDeleteFile(file);
                }
            }
        }

        private void InternalSetData(string format, bool autoConvert, object data)
        {
            base.SetData(format, autoConvert, data);
        }
    }
}
