/*
 * Keeps every presentation text as a public const, which C# copies into each assembly that reads
 * it, so a changed value reaches other assemblies only after they are rebuilt. Some members alias
 * constants from PresentationConstants, GeneralConstants and ModuleConstants, and the PROPERTY_
 * members are nameof expressions over NuxeoPanelViewModel, so those follow their sources. The
 * other literals carry numbered slots such as {0} and {1}; string.Format needs an argument for
 * each slot, and too few arguments throw FormatException.
 */
using Mitator.OutlookClient.Common.Constants;
using Mitator.OutlookClient.Presentation.Constants;
using Mitator.OutlookClient.Presentation.Interaction;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation
{
    /// <summary>
    /// Fixed texts of the presentation layer: log lines, names compared with, and property names.
    /// Texts shown to the user live in the *Res resources instead.
    /// </summary>
    public static class Strings
    {
        #region licence

        /// <summary>
        /// The licence library's product key and public key are the vendor's secrets and are not
        /// part of this project, so they stay empty and the licence check cannot pass.
        /// </summary>
        public const string PROD_KEY = "";
        public const string PUB_KEY = "";

        // Parameter names of the ArgumentNullException thrown for a missing key.
        public const string Logger_QlmLicense_KeyNull = "key";
        /// <summary>
        /// Three separate names, so the ParamName of the thrown exception tells which of the key,
        /// the product key or the public key was missing.
        /// </summary>
        public const string Logger_QlmLicense_ProductKeyNull = "productKey";
        public const string Logger_QlmLicense_PublicKeyNull = "publicKey";
        public const string Logger_QlmLicense_Initial = "Initialising the licence check.";

        /// <summary>
        /// Key of the NuxeoPanelViewRes entry shown while the client is not licensed.
        /// </summary>
        public const string NOTIFICATION_LICENSE_STATUS_UNLICENSED = nameof(NuxeoPanelViewRes.Notifacion_Message_License_Client_Is_Invalid);

        #endregion licence

        #region names and formats

        /// <summary>
        /// Same value as ShortCutUtil.ShortCutTitle and the text BreadcrumbHelper gives untitled
        /// folders, all PresentationConstants.FileBack, so a comparison with any one of them
        /// matches the others.
        /// </summary>
        public const string PARENTFOLDER = PresentationConstants.FileBack;
        /// <summary>
        /// PATH_SEP aliases GeneralConstants.RootParentRef, PAGE aliases TypeLoadingItem and HOME
        /// aliases TypeRoot, the same value as R.RootFolder.
        /// </summary>
        public const string PATH_SEP = GeneralConstants.RootParentRef;
        public const string PAGE = GeneralConstants.TypeLoadingItem;
        public const string HOME = GeneralConstants.TypeRoot;
        /// <summary>
        /// Same text as R.FavoritesTitle, but written as a separate literal, so changing one does
        /// not change the other.
        /// </summary>
        public const string FAVORITES = "Favorites";
        public const string SPACE = " ";
        public const string COPY = "copy";
        public const string MOVE = "move";

        /// <summary>
        /// Extensions include the leading dot, as Path.GetExtension returns them:
        /// Path.GetExtension("a.msg") is ".msg". FILE_EXTENSION_EMAIL_UNSAFE and
        /// FILE_EXTENSION_MSGFILE hold the same value.
        /// </summary>
        public const string FILE_EXTENSION_EMAIL = ".eml";
        public const string FILE_EXTENSION_EMAIL_UNSAFE = ".msg";
        public const string FILE_EXTENSION_MSGFILE = ".msg";
        public const string FILE_EXTENSION_ZIPFILE = ".zip";

        /// <summary>
        /// FileDialog filter syntax: display text, then a bar, then the pattern; further pairs
        /// would be appended after another bar.
        /// </summary>
        public const string DIALOG_FILTER_ALL = "All files (*.*)|*.*";
        /// <summary>
        /// Aliases ModuleConstants.OutlookFileDropName, so checking a drag's data for this format
        /// is the test that separates mail drags from attachment drags.
        /// </summary>
        public const string DATAFORMAT_MAIL_FILTERABLE_FILE = ModuleConstants.OutlookFileDropName;

        /// <summary>
        /// One line per dragged item when links are dragged: {0} title, {1} address.
        /// </summary>
        public const string DRAG_REPO_ITEM_STRING_WITH_URLS = "{0}: {1}";

        /// <summary>
        /// Put between the time and the text of a notification.
        /// </summary>
        public const string NuxeoPanelViewModel_Notification_LockedFunktionality = " - ";

        /// <summary>
        /// Being nameof expressions, these are exactly the property names, e.g. "ConnectionStatus",
        /// suitable for PropertyChangedEventArgs.PropertyName; renaming the property updates them,
        /// and removing it stops the build.
        /// </summary>
        public const string PROPERTY_CONNECTION_STATUS = nameof(NuxeoPanelViewModel.ConnectionStatus);
        public const string PROPERTY_IS_FAVORITEMODE_ACTIVE = nameof(NuxeoPanelViewModel.IsFavoritesModeActive);
        public const string PROPERTY_IS_FAVORITE_RESULT_EMPTY = nameof(NuxeoPanelViewModel.IsFavoritesResultEmpty);
        public const string PROPERTY_IS_LIST_VIEW_HIDDEN = nameof(NuxeoPanelViewModel.IsListViewHidden);
        public const string PROPERTY_IS_LOADINPROGRESS = nameof(NuxeoPanelViewModel.IsLoadInProgress);
        public const string PROPERTY_IS_SEARCHMODE_ACTIVE = nameof(NuxeoPanelViewModel.IsSearchModeActive);
        public const string PROPERTY_IS_SEARCH_RESULT_EMPTY = nameof(NuxeoPanelViewModel.IsSearchResultEmpty);
        public const string PROPERTY_ITEMS = nameof(NuxeoPanelViewModel.Items);
        public const string PROPERTY_LOAD_PROGRESS = nameof(NuxeoPanelViewModel.LoadProgress);
        public const string PROPERTY_SELECTED_ITEMS = nameof(NuxeoPanelViewModel.SelectedItems);
        public const string PROPERTY_SELECTED_LISTVIEW_ITEM = nameof(NuxeoPanelViewModel.SelectedListViewItem);
        public const string PROPERTY_USERNAME = nameof(NuxeoPanelViewModel.Username);

        #endregion names and formats

        #region connection and transfers

        /// <summary>
        /// Lower-case and shorter than Common's Localization.Strings.NotConnected ("Not connected
        /// to the repository."), so the two never compare equal.
        /// </summary>
        public const string NotConnected = "not connected";
        public const string Logger_Nuxeo_Trying_Connection_basic = "Connecting with user name and password.";
        public const string Logger_Nuxeo_Trying_Connection_oauth2 = "Connecting with OAuth2.";
        public const string Logger_Nuxeo_Connection_Error = "Connecting to the repository failed.";
        /// <summary>
        /// The argument lands after "as": formatting with u1 gives "Connected as u1.".
        /// </summary>
        public const string Logger_Nuxeo_Connection_Status_Success_Message = "Connected as {0}.";
        public const string Logger_Nuxeo_Connection_Status_With_Error_Message = "Connection failed: {0}";
        public const string Logger_Nuxeo_NoAccessToken_Found = "No saved access token; showing the sign-in page.";
        public const string Logger_GetBRADERIOToken_Error = "Fetching the licensing access token failed.";
        /// <summary>
        /// Two positional slots: the first argument lands after "of", the second after "errors".
        /// </summary>
        public const string Logger_DisableCertificateCheck_ValidationErrors = "Certificate check is off: accepted the certificate of {0} despite errors {1}.";

        public const string UploadFilesDownLoad_Successfull = "Transfer finished.";
        public const string UploadFilesDownLoad_Aborted = "Transfer aborted.";

        public const string Error_DragObject = "Drag started without items.";
        public const string Error_DragObject_Cancelled = "Download for the drag was cancelled.";
        public const string Error_GetData = "Handing the dragged data over failed.";
        /// <summary>
        /// {0} is the requested data format, e.g. "Dragged data asked for in format FileDrop." with
        /// ModuleConstants.FileDropFormatId.
        /// </summary>
        public const string GetData = "Dragged data asked for in format {0}.";
        public const string Logger_Drag_Save_Error = "Saving the dragged items failed.";
        /// <summary>
        /// No slot and no closing period, unlike the log sentences around it.
        /// </summary>
        public const string NotDownloadableItems = "Items that could not be downloaded";

        #endregion connection and transfers

        #region task pane

        public const string Error_ConnectToServer = "Connecting to the server failed.";
        public const string Error_GetFolderItem = "Loading the folder {0} failed.";
        /// <summary>
        /// Texts of the form "{0} ({1})" take two arguments in that order; formatting this one with
        /// "Report" and "42" gives "Creating a new version of Report (42) failed.".
        /// </summary>
        public const string CreateNewVersion_Exception = "Creating a new version of {0} ({1}) failed.";
        public const string NuxeoPanelViewModel_Notification_SettingsUpdated = "Settings updated; reconnecting.";

        public const string NuxeoPanelViewModel_Error_GetData = "Handling the drop on {0} failed.";
        public const string NuxeoPanelViewModel_Error_AddAttachment = "Adding attachments to {0} ({1}) failed.";
        public const string NuxeoPanelViewModel_Error_AddToFavorites = "Adding {0} ({1}) to the favorites failed.";
        public const string NuxeoPanelViewModel_Error_CreateFolder = "Creating the folder {0} failed.";
        public const string NuxeoPanelViewModel_Error_CreateMSGFiles = "Saving the mails as .msg files failed.";
        public const string NuxeoPanelViewModel_Error_DeleteItems = "Deleting the items failed.";
        public const string NuxeoPanelViewModel_Error_DownloadFile = "Downloading failed.";
        public const string NuxeoPanelViewModel_Error_EditDocument = "Editing {0} failed.";
        public const string NuxeoPanelViewModel_Error_NullReference = "No item to load.";
        public const string NuxeoPanelViewModel_Error_OpenDocument = "Opening the document failed.";
        public const string NuxeoPanelViewModel_Error_RelocateItems = "Copying or moving the items failed.";
        public const string NuxeoPanelViewModel_Error_RemoveFromFavorites = "Removing {0} ({1}) from the favorites failed.";
        /// <summary>
        /// Both replace texts take the document first and the new file second.
        /// </summary>
        public const string NuxeoPanelViewModel_Error_Replace = "Replacing the file of {0} with {1} failed.";
        public const string NuxeoPanelViewModel_Error_ReplaceFileAsync = "Replacing the file of {0} with the dropped {1} failed.";
        public const string NuxeoPanelViewModel_Error_ReplaceFileAsync_BadData = "The dropped data holds no file.";
        /// <summary>
        /// {0} goes between the quotes; the filter text ends with a space after the colon so the
        /// filters can be appended directly, e.g. "Filters used: " + "a, b".
        /// </summary>
        public const string NuxeoPanelViewModel_Error_Search = "Searching for \"{0}\" failed.";
        public const string NuxeoPanelViewModel_Error_Search_UsedFilters = "Filters used: ";
        public const string NuxeoPanelViewModel_Error_ShowFavorites = "Showing the favorites failed.";
        public const string NuxeoPanelViewModel_Error_ShowMetadata = "Showing the metadata of {0} ({1}) failed.";
        public const string NuxeoPanelViewModel_Error_ShowVersions = "Showing the versions of {0} failed.";
        public const string NuxeoPanelViewModel_Error_UploadFiles = "Uploading the files failed.";

        public const string NuxeoPanelViewModel_Exception_Check_Connection = "Reconnecting failed.";
        /// <summary>
        /// These texts put {0} after the first sentence and a space, so formatting with "timeout"
        /// gives "Connection error. timeout".
        /// </summary>
        public const string NuxeoPanelViewModel_Exception_ConnectionException = "Connection error. {0}";
        public const string NuxeoPanelViewModel_Exception_CorruptParent = "The parent of {0} could not be found.";
        /// <summary>
        /// No slot, so it is used as it stands.
        /// </summary>
        public const string NuxeoPanelViewModel_Exception_CurrentContextTrashed = "The current folder was deleted.";
        public const string NuxeoPanelViewModel_Exception_DropIntoNoSuitableFileForReplacement = "The drop holds no file to replace the document's file with.";
        public const string NuxeoPanelViewModel_Exception_ElementTrashed = "The item was deleted. {0}";
        public const string NuxeoPanelViewModel_Exception_HttpStatus = "The server answered with an error. {0}";
        public const string NuxeoPanelViewModel_Exception_PasteException = "Pasting failed.";
        public const string NuxeoPanelViewModel_Exception_Precondition = "The server refused the call. {0}";
        public const string NuxeoPanelViewModel_Exception_Unknown = "Unexpected error. {0}";

        public const string NuxeoPanelViewModel_Verbose_ActionCopyOrMove = "Drop action: {0}.";
        public const string NuxeoPanelViewModel_Verbose_AddAttachment = "Add attachments to {0}.";
        public const string NuxeoPanelViewModel_Verbose_AddToFavorites = "Add {0} ({1}) to the favorites.";
        public const string NuxeoPanelViewModel_Verbose_CancelLoadTriggered = "Cancel of the transfer asked for.";
        public const string NuxeoPanelViewModel_Verbose_CancelTask = "Transfer cancelled.";
        public const string NuxeoPanelViewModel_Verbose_CannotRelocateToTarget = "The items cannot be put into the drop target.";
        public const string NuxeoPanelViewModel_Verbose_CopyCommandNotSuitable = "Copy does not apply to the selection.";
        public const string NuxeoPanelViewModel_Verbose_CreateNewVersionWithDialog = "Create a new version.";
        public const string NuxeoPanelViewModel_Verbose_CutCommandNotSuitable = "Cut does not apply to the selection.";
        public const string NuxeoPanelViewModel_Verbose_DataFormatDragRepoObject = "Drop of repository items.";
        public const string NuxeoPanelViewModel_Verbose_DataFormatFileDrop = "Drop of files.";
        public const string NuxeoPanelViewModel_Verbose_DataFormatMail = "Drop of Outlook mails.";
        public const string NuxeoPanelViewModel_Verbose_DeleteFile = "Delete the temporary file {0}.";
        public const string NuxeoPanelViewModel_Verbose_DownloadingChildren = "Load the children of {0}.";
        /// <summary>
        /// {0} is a count here, e.g. "Drag of 3 items starts.";
        /// NuxeoPanelViewModel_Verbose_ItemsInBuffer works the same way.
        /// </summary>
        public const string NuxeoPanelViewModel_Verbose_DragSourceValid = "Drag of {0} items starts.";
        public const string NuxeoPanelViewModel_Verbose_DropBufferToFolder = "Drop into a folder.";
        public const string NuxeoPanelViewModel_Verbose_DropOn_ReplaceFile = "Replace the file of {0} with {1}.";
        public const string NuxeoPanelViewModel_Verbose_EditDocument = "Edit the document.";
        public const string NuxeoPanelViewModel_Verbose_FlushInvalidTokens = "Drop the refused OAuth tokens and sign in again.";
        public const string NuxeoPanelViewModel_Verbose_Initializing = "Initialising the task pane.";
        /// <summary>
        /// {0} takes the items as one string; a List&lt;T&gt; passed directly would be printed with
        /// its type name, since List&lt;T&gt; does not override ToString.
        /// </summary>
        public const string NuxeoPanelViewModel_Verbose_ItemsDownloadFailed = "Items not downloaded: {0}";
        public const string NuxeoPanelViewModel_Verbose_ItemsInBuffer = "{0} items dropped.";
        /// <summary>
        /// Formatting a bool gives its ToString text, e.g. "Alt held: True.".
        /// </summary>
        public const string NuxeoPanelViewModel_Verbose_KeyboardModifier = "Alt held: {0}.";
        public const string NuxeoPanelViewModel_Verbose_LoadContentAfterConnectingMethod = "Load the content after connecting.";
        public const string NuxeoPanelViewModel_Verbose_NoContentInCurrentContext = "Nothing selected to delete.";
        public const string NuxeoPanelViewModel_Verbose_OpenInBrowser = "Open in the browser.";
        public const string NuxeoPanelViewModel_Verbose_OpenInNuxeoDrive = "Open {0} ({1}) with Drive.";
        public const string NuxeoPanelViewModel_Verbose_OpenWithWopi = "Open {0} ({1}) with Office Online.";
        public const string NuxeoPanelViewModel_Verbose_PasteCommandNotSuitable = "Paste does not apply to the target.";
        public const string NuxeoPanelViewModel_Verbose_RemoveFromFavorites = "Remove {0} ({1}) from the favorites.";
        public const string NuxeoPanelViewModel_Verbose_ReplaceCommand = "Replace the file.";
        public const string NuxeoPanelViewModel_Verbose_ReplaceFileAsync = "Replace the file with the dropped one.";
        public const string NuxeoPanelViewModel_Verbose_SettingsTrigger = "Open the settings.";
        public const string NuxeoPanelViewModel_Verbose_ShowMetadata = "Show the metadata of {0} ({1}).";
        public const string NuxeoPanelViewModel_Verbose_ShowVersions = "Show the versions.";
        public const string NuxeoPanelViewModel_Verbose_TriggerCopy = "Copy.";
        public const string NuxeoPanelViewModel_Verbose_TriggerCreateFolder = "Create a folder.";
        public const string NuxeoPanelViewModel_Verbose_TriggerCut = "Cut.";
        public const string NuxeoPanelViewModel_Verbose_TriggerDelete = "Delete.";
        public const string NuxeoPanelViewModel_Verbose_TriggerDownloadFile = "Download.";
        public const string NuxeoPanelViewModel_Verbose_TriggerPaste = "Paste.";
        public const string NuxeoPanelViewModel_Verbose_TriggerRefresh = "Refresh.";
        public const string NuxeoPanelViewModel_Verbose_TriggerSendAsAttachment = "Send as attachment.";
        /// <summary>
        /// The trigger texts carry no slot, so they are logged as they stand without string.Format.
        /// </summary>
        public const string NuxeoPanelViewModel_Verbose_UploadFileCommand = "Upload files.";

        #endregion task pane
    }
}
