/*
 * Drives the WPF panel that browses a Nuxeo repository inside Outlook. It holds the current
 * folder, the listed Items, the selection, paging and sort state, and turns UI commands,
 * drag-and-drop and messenger signals into calls on IDocumentIntegrator. Every listing follows one
 * path: a placeholder loading row is shown, the server query runs on the thread pool, Items is
 * replaced with the result, and NavigationContextChanged is raised through the dispatcher. The
 * panel is in folder browsing, search (IsSearchModeActive) or favorites (IsFavoritesModeActive)
 * mode, and sorting, paging and ReloadCurrentContext re-run the query of the active mode. Uploads,
 * downloads and replacements share IsLoadInProgress as a guard, most changing commands wait a
 * fixed indexing delay before reloading, and failures funnel into HandleException, which logs,
 * raises NotificationsChanged and for some exception types reconnects or passes a retry action on.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Constants;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Extensions;
using Mitator.OutlookClient.Common.Manager;
using Mitator.OutlookClient.Common.Messenger;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Integration;
using Mitator.OutlookClient.Integration.Interface;
using Mitator.OutlookClient.Presentation.Controls;
using Mitator.OutlookClient.Presentation.Dialogs;
using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Events;
using Mitator.OutlookClient.Presentation.Helper;
using Mitator.OutlookClient.Presentation.Interaction;
using Mitator.OutlookClient.Presentation.Manager;
using Mitator.OutlookClient.Presentation.Manager.License;
using Mitator.OutlookClient.Presentation.Properties;
using Mitator.OutlookClient.Presentation.Settings;
using MsgReader.Outlook;
using MsgReader.Rtf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WinForms = System.Windows.Forms;

namespace Mitator.OutlookClient.Presentation
{
    /// <summary>
    /// Both constructors end in Initialize, which must have run before any command or bound
    /// property is used, because it creates every command object and the Items and SelectedItems
    /// collections.
    /// </summary>
    public class NuxeoPanelViewModel : ViewModelBase
    {
        #region member

        /// <summary>
        /// Every server call of the panel goes through this integrator. It is fixed at construction
        /// and is also handed on to LoadManager and EmailDuplicationManager, so they work against
        /// the same instance.
        /// </summary>
        private readonly IDocumentIntegrator m_documentIntegrator;
        private string m_connectionStatus;
        /// <summary>
        /// Backing delegates of the four events. Each raiser copies its field into a local before
        /// invoking it, so an unsubscribe between the null check and the call cannot leave a null
        /// delegate.
        /// </summary>
        private EventHandler m_contextChangedHandler;
        /// <summary>
        /// The folder whose children are listed. It starts out null, is set by
        /// GetChildrenAndFillItems and GetRootAsync, is refetched by ReloadCurrentContext, and
        /// serves as the default drop, paste, upload and create-folder target.
        /// </summary>
        private NuxeoRepoItem m_currentContext;
        /// <summary>
        /// Paging state of the favorites list, kept apart from m_CurrentPagingParameters so
        /// browsing favorites leaves folder and search paging alone. It is null until the first
        /// FetchAllFavorites result and is then replaced by each result.
        /// </summary>
        private PagingParameters m_CurrentFavoritesPagingParameters;
        /// <summary>
        /// Paging state shared by folder listings and search. Each server result overwrites it, the
        /// page commands change its CurrentPageOffset in place before re-querying, and
        /// StartSimpleSearch sets it to null to start a new search at the server's first page.
        /// </summary>
        private PagingParameters m_CurrentPagingParameters;
        /// <summary>
        /// Filters and string of the last search, kept so paging and sorting can repeat exactly the
        /// same search; ResetSimpleSearch clears both.
        /// </summary>
        private List<DefaultSearchFilter> m_currentSearchFilters;
        private string m_currentSearchString;
        /// <summary>
        /// null means no explicit sort. It is filled from the persisted column settings on the
        /// first load and replaced by SortChildren; listings, searches and favorites queries all
        /// pass it on.
        /// </summary>
        private SortParameters m_CurrentSortParameters;
        /// <summary>
        /// Stays null until AssignUser runs on the login signal; the Nuxeo Drive visibility rule
        /// and OnOpenInNuxeoDrive read it.
        /// </summary>
        private NuxeoRepoItem m_currentUser;
        private bool m_isFavoritesModeActive;
        private bool m_isFavoritesResultEmpty;
        /// <summary>
        /// Written through the two empty-result setters as well as directly, so whichever of them
        /// was assigned last decides whether the list view is hidden.
        /// </summary>
        private bool m_isListViewHidden;
        /// <summary>
        /// Guard for long transfers: UploadFiles, DownloadFiles, ReplaceFileAsync,
        /// RegisterDragStart and OnSendAsAttachment refuse to start while it is set, and
        /// OnCancelLoad only acts when it is set.
        /// </summary>
        private bool m_isLoadInProgress;
        private bool m_isSearchModeActive;
        private bool m_isSearchResultEmpty;
        private ObservableCollection<NuxeoRepoItem> m_Items;
        private string m_loadProgress;
        private EventHandler<NotificationsEventArgs> m_notificationsChangedHandler;
        /// <summary>
        /// The panel's own clipboard for copy, cut and paste. OnCopyCommand and OnCutCommand reset
        /// and refill it, KeepSource tells a copy from a move, OnPasteCommand consumes it, and
        /// deletions remove their items from it.
        /// </summary>
        private RelocateParameters m_relocateParameters;
        private List<NuxeoRepoItem> m_selectedItems;
        private NuxeoRepoItem m_selectedListViewItem;
        private string m_username;
        private EventHandler<Events.EventArgs<bool>> m_viewDisableHandler;
        private EventHandler m_viewEnableHandler;
        /// <summary>
        /// Counts PreconditionFailedException cases in HandleException; the third one resets it to
        /// 0 and gives up with a notification. OnReconnect also sets it back to 0.
        /// </summary>
        private int m_retries = 0;

        #endregion member

        #region Konstruktoren

        /// <summary>
        /// Production constructor: it takes the shared DocumentIntegrator instance and subscribes
        /// to three messenger signals, so a settings change reconnects, a login hands over the user
        /// item, and a reload signal loads content.
        /// </summary>
        public NuxeoPanelViewModel()
        {
            m_documentIntegrator = DocumentIntegrator.Instance;

            // Initializierung
            Initialize();

            // Register for Messenger actions
            Action actionOnSettingsUpdated = ConnectionReload;
            // UserReloadWithParameters passes the user item as its first parameter. It is kept
            // for the Nuxeo Drive menu checks.
            Action<object[]> actionOnLogin = AssignUser;
            Action actionOnLoginSuccess = LoadContentAfterConnecting;

            // Signal mapping: SettingsReloadWithoutParameters runs ConnectionReload,
            // UserReloadWithParameters runs AssignUser, and ReloadContentWithoutParameters runs
            // LoadContentAfterConnecting.
            Messenger.Instance.Register(Signal.SettingsReloadWithoutParameters, this, actionOnSettingsUpdated);
            Messenger.Instance.Register(Signal.UserReloadWithParameters, this, actionOnLogin);
            Messenger.Instance.Register(Signal.ReloadContentWithoutParameters, this, actionOnLoginSuccess);
        }

        /// <summary>
        /// Takes the integrator from the caller and registers no messenger signals, so an instance
        /// built this way never reacts to settings, login or reload signals by itself. Connection
        /// checks read ConnectorIntegrator.Instance in either case.
        /// </summary>
        public NuxeoPanelViewModel(IDocumentIntegrator documentIntegrator, IConnectorIntegrator connectorIntegrator)
        {
            m_documentIntegrator = documentIntegrator;

            // Initializierung
            Initialize();
        }

        #endregion Konstruktoren

        #region Properties

        public string ConnectionStatus
        {
            get { return m_connectionStatus; }

            set
            {
                m_connectionStatus = value;
                OnPropertyChanged(Strings.PROPERTY_CONNECTION_STATUS);
            }
        }

        /// <summary>
        /// Read-only view of m_currentContext; it changes only through the loading methods, never
        /// through a setter.
        /// </summary>
        public NuxeoRepoItem CurrentContext
        {
            get { return m_currentContext; }
        }

        public bool IsFavoritesModeActive
        {
            get
            {
                return m_isFavoritesModeActive;
            }

            set
            {
                m_isFavoritesModeActive = value;
                OnPropertyChanged(Strings.PROPERTY_IS_FAVORITEMODE_ACTIVE);
            }
        }

        public bool IsFavoritesResultEmpty
        {
            get
            {
                return m_isFavoritesResultEmpty;
            }

            set
            {
                // Setting this also sets IsListViewHidden to the same value, so an empty favorites
                // result hides the list and clearing the flag shows it again.
                m_isFavoritesResultEmpty = value;
                IsListViewHidden = value;
                OnPropertyChanged(Strings.PROPERTY_IS_FAVORITE_RESULT_EMPTY);
            }
        }

        public bool IsListViewHidden
        {
            get
            {
                return m_isListViewHidden;
            }

            set
            {
                m_isListViewHidden = value;
                OnPropertyChanged(Strings.PROPERTY_IS_LIST_VIEW_HIDDEN);
            }
        }

        public bool IsLoadInProgress
        {
            get { return m_isLoadInProgress; }

            set
            {
                m_isLoadInProgress = value;
                OnPropertyChanged(Strings.PROPERTY_IS_LOADINPROGRESS);
            }
        }

        public bool IsSearchModeActive
        {
            get
            {
                return m_isSearchModeActive;
            }

            set
            {
                m_isSearchModeActive = value;
                OnPropertyChanged(Strings.PROPERTY_IS_SEARCHMODE_ACTIVE);
            }
        }

        public bool IsSearchResultEmpty
        {
            get
            {
                return m_isSearchResultEmpty;
            }

            set
            {
                // Same coupling as the favorites flag: an empty search hides the list view, and
                // resetting the flag to false makes it visible again.
                m_isSearchResultEmpty = value;
                IsListViewHidden = value;
                OnPropertyChanged(Strings.PROPERTY_IS_SEARCH_RESULT_EMPTY);
            }
        }

        /// <summary>
        /// Liste der zugriffbaren Elemente für den Nutzer unter dem übergeordneten Wurzelverzeichnis.
        /// </summary>
        public ObservableCollection<NuxeoRepoItem> Items
        {
            get { return m_Items; }

            set
            {
                // Loaders assign a fresh collection instead of mutating the old one, and this
                // notification is what lets the bound list pick it up; ToggleListItem and
                // ClearItemsAndAddLoadingItem edit the existing collection in place instead.
                m_Items = value;
                OnPropertyChanged(Strings.PROPERTY_ITEMS);
            }
        }

        public string LoadProgress
        {
            get { return m_loadProgress; }

            set
            {
                m_loadProgress = value;
                OnPropertyChanged(Strings.PROPERTY_LOAD_PROGRESS);
            }
        }

        public List<NuxeoRepoItem> SelectedItems
        {
            get
            {
                return m_selectedItems;
            }

            set
            {
                m_selectedItems = value;
                OnPropertyChanged(Strings.PROPERTY_SELECTED_ITEMS);
            }
        }

        public NuxeoRepoItem SelectedListViewItem
        {
            get
            {
                return m_selectedListViewItem;
            }

            set
            {
                m_selectedListViewItem = value;
                OnPropertyChanged(Strings.PROPERTY_SELECTED_LISTVIEW_ITEM);
            }
        }

        public string Username
        {
            get { return m_username; }

            set
            {
                // Every assignment, including the one in Initialize, writes the name back into
                // ConnectionSettings and calls SaveAndReload, so setting it is never only a UI
                // change.
                m_username = value;
                OnPropertyChanged(Strings.PROPERTY_USERNAME);
                ConnectionSettings.Instance.Username = m_username;
                ConnectionSettings.Instance.SaveAndReload();
            }
        }

        #region UI Commands

        /// <summary>
        /// Toolbar and navigation commands, created in Initialize with CanExecuteCommand, which
        /// always answers true; whether an action may run is checked inside each handler.
        /// </summary>
        public UICommand BreadcrumbCommand { get; private set; }
        public UICommand CancelLoadCommand { get; private set; }
        public UICommand FirstPageCommand { get; private set; }
        public UICommand GetRootCommand { get; private set; }
        public UICommand HideFavoritesCommand { get; private set; }
        public UICommand LastPageCommand { get; private set; }
        public UICommand NextPageCommand { get; private set; }
        public UICommand PreviousPageCommand { get; private set; }
        public UICommand ReconnectCommand { get; private set; }
        public UICommand RefreshCommand { get; private set; }
        public UICommand SettingsCommand { get; private set; }
        public UICommand ShowFavoritesCommand { get; private set; }
        public UICommand ToggleDebugCommand { get; private set; }

        #endregion UI Commands

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised through the dispatcher after a folder listing, root listing, search or favorites
        /// load has replaced Items.
        /// </summary>
        public event EventHandler NavigationContextChanged
        {
            add { m_contextChangedHandler += value; }

            remove { m_contextChangedHandler -= value; }
        }

        /// <summary>
        /// Raised by ShowNotification for every message; a null text is how ClearNotification
        /// removes the current one.
        /// </summary>
        public event EventHandler<NotificationsEventArgs> NotificationsChanged
        {
            add { m_notificationsChangedHandler += value; }

            remove { m_notificationsChangedHandler -= value; }
        }

        /// <summary>
        /// The bool argument is the complete flag of DisableView; ConnectionReload passes true when
        /// the license is not valid, and HandleException does so when a token fetch returns an
        /// error text.
        /// </summary>
        public event EventHandler<Events.EventArgs<bool>> ViewDisable
        {
            add { m_viewDisableHandler += value; }

            remove { m_viewDisableHandler -= value; }
        }

        public event EventHandler ViewEnable
        {
            add { m_viewEnableHandler += value; }

            remove { m_viewEnableHandler -= value; }
        }

        #endregion Events

        #region Commands

        #region Instance Commands

        /// <summary>
        /// Context menu commands. UpdateContextMenu sets their IsVisible, and most handlers
        /// re-check the same MenuVisibilityManager rule before acting, so a stale menu cannot run
        /// an action on an unsuitable selection.
        /// </summary>
        public UIContextCommand AddAttachmentCommand { get; private set; }
        public UIContextCommand AddToFavoritesCommand { get; private set; }
        public UIContextCommand CopyCommand { get; private set; }
        public UIContextCommand CreateFolderCommand { get; private set; }
        public UIContextCommand CreateNewVersionCommand { get; private set; }
        public UIContextCommand CutCommand { get; private set; }
        public UIContextCommand DeleteCommand { get; private set; }
        public UIContextCommand DownloadFileCommand { get; private set; }
        public UIContextCommand EditDocumentCommand { get; private set; }
        public UIContextCommand NoActionCommand { get; private set; }
        public UIContextCommand OpenInBrowserCommand { get; private set; }
        public UIContextCommand OpenInNuxeoDriveCommand { get; private set; }
        public UIContextCommand OpenWithWopiCommand { get; private set; }
        public UIContextCommand PasteCommand { get; private set; }
        public UIContextCommand RemoveFromFavoritesCommand { get; private set; }
        public UIContextCommand ReplaceCommand { get; private set; }
        public UIContextCommand SendAsAttachmentCommand { get; private set; }
        public UIContextCommand SendAsLinkCommand { get; private set; }
        public UIContextCommand ShowMetadataCommand { get; private set; }
        public UIContextCommand ShowVersionsCommand { get; private set; }
        public UIContextCommand UploadFileCommand { get; private set; }

        #endregion Instance Commands

        #endregion Commands

        #region Methods

        /// <summary>
        /// Entry point for drops on the panel. A folder target receives the buffer as new or
        /// relocated items and then reloads if it is the current folder; a document target has its
        /// content replaced and is then offered a new version. Being async void, it catches every
        /// exception itself and offers itself as the retry action.
        /// </summary>
        public async void DropBufferData(IDataObject buffer, NuxeoRepoItem dropTarget)
        {
            try
            {
                if (buffer != null)
                {
                    if (dropTarget == null)
                    {
                        // Dropping onto empty list space gives no target item, so the current
                        // folder takes its place.
                        dropTarget = m_currentContext;
                    }

                    if (dropTarget.IsFolder)
                    {
                        DropBufferToFolder(buffer, dropTarget, () =>
                        {
                            DisableProgressBarAndReloadContent(dropTarget);
                        });
                    }
                    else
                    {
                        // Activates the current Outlook explorer window before ReplaceFileAsync
                        // shows its confirmation box; both null-conditional steps let this be
                        // skipped when there is no application or explorer.
                        ThisAddinPresentation.Application?.ActiveExplorer()?.Activate();
                        if (await ReplaceFileAsync(buffer, dropTarget))
                        {
                            // The item is fetched again after the replacement so the version
                            // dialog starts from the server's current major and minor version
                            // instead of the values on the dropped-on row.
                            NuxeoRepoItem refreshedDropTarget = m_documentIntegrator.GetItemForUid(dropTarget.Uid);
                            // Invoke runs the modal version dialog on the dispatcher thread.
                            ThisAddinPresentation.Dispatcher.Invoke(() =>
                            {
                                CreateNewVersionWithDialog(new List<NuxeoRepoItem> { refreshedDropTarget });
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HandleException(e, string.Format(Strings.NuxeoPanelViewModel_Error_GetData, dropTarget), () => DropBufferData(buffer, dropTarget));
            }
        }

        public PagingParameters GetCurrentPagingParameters()
        {
            return m_CurrentPagingParameters;
        }

        /// <summary>
        /// Returns the breadcrumb path for the current folder. In the HOME and FAVORITES views the
        /// path is only the repository root, found as the parent of the first root child; otherwise
        /// the integrator builds it from Uid and ParentRef. A RangeException is logged as a corrupt
        /// parent and yields an empty array.
        /// </summary>
        public NuxeoRepoItem[] GetNavigationItems()
        {
            try
            {
                if (m_currentContext.Type == Strings.HOME || m_currentContext.Type == Strings.FAVORITES)
                {
                    List<NuxeoRepoItem> rootChildren = m_documentIntegrator.GetRootChildren().Children;
                    // With no root children, or when the parent lookup returns null, this special
                    // case falls through to the normal breadcrumb query.
                    if (rootChildren.Any() && rootChildren.FirstOrDefault() != null)
                    {
                        NuxeoRepoItem parentRootItem = m_documentIntegrator.GetItemForUid(rootChildren.FirstOrDefault().ParentRef);
                        if (parentRootItem != null)
                        {
                            return new[] { parentRootItem };
                        }
                    }
                }

                return m_documentIntegrator.GetBreadcrumb(m_currentContext.Uid, m_currentContext.ParentRef);
            }
            catch (RangeException rangeException)
            {
                Logger.Write(rangeException, string.Format(Strings.NuxeoPanelViewModel_Exception_CorruptParent, m_currentContext.Title));
            }

            return new NuxeoRepoItem[0];
        }

        /// <summary>
        /// Creates every command, resets Items and SelectedItems to empty collections and starts an
        /// empty clipboard. Both constructors call it, so the view can bind to the commands right
        /// after construction.
        /// </summary>
        public void Initialize()
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_Initializing);

            #region UI Commmands anlegen

            // Create UI Commands
            GetRootCommand = new UICommand(OnGetRoot, CanExecuteCommand);
            // Each UICommand pairs a handler with CanExecuteCommand, which never blocks execution.
            CancelLoadCommand = new UICommand(OnCancelLoad, CanExecuteCommand);
            RefreshCommand = new UICommand(OnRefresh, CanExecuteCommand);
            SettingsCommand = new UICommand(OnSettings, CanExecuteCommand);
            BreadcrumbCommand = new UICommand(OnBreadcrumbClicked, CanExecuteCommand);
            ShowFavoritesCommand = new UICommand(OnShowFavorites, CanExecuteCommand);
            HideFavoritesCommand = new UICommand(OnHideFavorites, CanExecuteCommand);
            ReconnectCommand = new UICommand(OnReconnect, CanExecuteCommand);
            FirstPageCommand = new UICommand(OnFirstPageCommand, CanExecuteCommand);
            LastPageCommand = new UICommand(OnLastPageCommand, CanExecuteCommand);
            NextPageCommand = new UICommand(OnNextPageCommand, CanExecuteCommand);
            PreviousPageCommand = new UICommand(OnPreviousPageCommand, CanExecuteCommand);

            CreateFolderCommand = new UIContextCommand(OnCreateFolderCommand, CanExecuteCommand);
            UploadFileCommand = new UIContextCommand(OnUploadFileCommand, CanExecuteCommand);
            DeleteCommand = new UIContextCommand(OnDeleteCommand, CanExecuteCommand);
            EditDocumentCommand = new UIContextCommand(OnEditDocumentCommand, CanExecuteCommand);
            ShowVersionsCommand = new UIContextCommand(OnShowVersionsCommand, CanExecuteCommand);
            CreateNewVersionCommand = new UIContextCommand(OnCreateNewVersionCommand, CanExecuteCommand);
            DownloadFileCommand = new UIContextCommand(OnDownloadFileCommand, CanExecuteCommand);
            ReplaceCommand = new UIContextCommand(OnReplaceCommand, CanExecuteCommand);
            OpenInBrowserCommand = new UIContextCommand(OnOpenInBrowser, CanExecuteCommand);
            OpenInNuxeoDriveCommand = new UIContextCommand(OnOpenInNuxeoDrive, CanExecuteCommand);
            OpenWithWopiCommand = new UIContextCommand(OnOpenWithWopi, CanExecuteCommand);
            // A menu entry without action: its execute delegate is null and its predicate always
            // answers false; UpdateContextMenu still decides whether it is visible.
            NoActionCommand = new UIContextCommand(null, obj => false);
            AddToFavoritesCommand = new UIContextCommand(OnAddToFavorites, CanExecuteCommand);
            RemoveFromFavoritesCommand = new UIContextCommand(OnRemoveFromFavorites, CanExecuteCommand);
            SendAsAttachmentCommand = new UIContextCommand(OnSendAsAttachment, CanExecuteCommand);
            SendAsLinkCommand = new UIContextCommand(OnSendAsLink, CanExecuteCommand);
            AddAttachmentCommand = new UIContextCommand(OnAddAttachment, CanExecuteCommand);
            ShowMetadataCommand = new UIContextCommand(OnShowMetadataCommand, CanExecuteCommand);
            CopyCommand = new UIContextCommand(OnCopyCommand, CanExecuteCommand);
            CutCommand = new UIContextCommand(OnCutCommand, CanExecuteCommand);
            PasteCommand = new UIContextCommand(OnPasteCommand, CanExecuteCommand);

            #endregion UI Commmands anlegen

            // Username
            Username = ConnectionSettings.Instance.Username;

            // Neu erstellen:
            Items = new ObservableCollection<NuxeoRepoItem>();
            // SelectedItems starts as an empty list rather than null, so the visibility rules and
            // handlers can read it before the view reports a selection.
            SelectedItems = new List<NuxeoRepoItem>();

            m_relocateParameters = new RelocateParameters();
        }

        /// <summary>
        /// Stores the new sort, with SortOrder.None clearing it to null, and re-runs the query of
        /// the active mode. Favorites and folder listings keep their paging state; search passes
        /// isPagingAction false, so StartSimpleSearch drops the paging parameters and the sorted
        /// hits start again at the first page.
        /// </summary>
        public void SortChildren(string columnName, WinForms.SortOrder sortOrder)
        {
            // Setze diese Sortierung für Messages fest
            if (sortOrder == WinForms.SortOrder.None)
            {
                m_CurrentSortParameters = null;
            }
            else
            {
                m_CurrentSortParameters = new SortParameters
                {
                    SortColumn = columnName,
                    SortOrder = sortOrder
                };
            }

            if (IsFavoritesModeActive)
            {
                // Führe Suche erneut aus
                OnShowFavorites(null);
            }
            else if (IsSearchModeActive)
            {
                // Führe Suche erneut aus
                StartSimpleSearch(m_currentSearchString, m_currentSearchFilters, false);
            }
            else
            {
                GetChildrenAndFillItems(m_currentContext, m_CurrentPagingParameters, m_CurrentSortParameters);
            }
        }

        /// <summary>
        /// Expands or collapses the attachments of a listed document as extra rows directly below
        /// it in Items.
        /// </summary>
        public void ToggleListItem(NuxeoRepoItem nuxeoRepoItem, bool expand)
        {
            int index = Items.IndexOf(nuxeoRepoItem);
            // Returns without change when the item is not in Items or has no attachments.
            if (index < 0 || nuxeoRepoItem.Properties.Attachments == null || !nuxeoRepoItem.Properties.Attachments.Any())
            {
                return;
            }

            // Rows go in at consecutive positions after the parent: a document at index 3 with two
            // attachments gets them at 4 and 5, in attachment order.
            if (expand)
            {
                foreach (dynamic attachment in nuxeoRepoItem.Properties.Attachments)
                {
                    index++;

                    // The first attachment that is not a NuxeoFileContent ends the expansion; rows
                    // already inserted for earlier attachments stay in the list.
                    if (!(attachment is NuxeoRepoItem.NuxeoFileContent content))
                    {
                        return;
                    }

                    // Each row is a new item flagged IsAttachment that carries only the
                    // attachment's name and data, so it has no Uid of its own.
                    NuxeoRepoItem child = new NuxeoRepoItem
                    {
                        Title = content.Name,
                        IsAttachment = true,
                        Properties = new NuxeoRepoItem.NuxeoPropertiesItem
                        {
                            FileContent = new NuxeoRepoItem.NuxeoFileContent
                            {
                                Data = content.Data,
                                Name = content.Name
                            }
                        }
                    };

                    Items.Insert(index, child);
                }
            }
            else
            {
                // Collapsing removes as many rows after the parent as the document has
                // attachments, relying on those rows being the ones a previous expansion inserted.
                for (int i = 0; i < nuxeoRepoItem.Properties.Attachments.Count; i++)
                {
                    Items.RemoveAt(index + 1);
                }
            }
        }

        /// <summary>
        /// Shows a single placeholder row while a query runs; its Type PAGE is what HandleException
        /// uses to recognize and remove the placeholder after a connection failure.
        /// </summary>
        internal void ClearItemsAndAddLoadingItem()
        {
            Items.Clear();
            Items.Add(GetLoadingItem());
        }

        /// <summary>
        /// Serves as the completion callback of transfers. It always clears IsLoadInProgress; a
        /// null target stops there, and otherwise it reloads only when the target is the current
        /// folder, so an upload into a subfolder leaves the listing as it is.
        /// </summary>
        internal void DisableProgressBarAndReloadContent(NuxeoRepoItem reloadTarget)
        {
            IsLoadInProgress = false;

            if (reloadTarget == null)
            {
                return;
            }

            if (m_currentContext == reloadTarget)
            {
                ReloadCurrentContext();
            }
        }

        /// <summary>
        /// Returns the flags to plain folder browsing; IsFavoritesResultEmpty is not reset here,
        /// only the two mode flags and the search empty flag.
        /// </summary>
        internal void DisableSearchAndFavoritesProperties()
        {
            IsSearchModeActive = false;
            IsSearchResultEmpty = false;
            IsFavoritesModeActive = false;
        }

        /// <summary>
        /// Lädt die übergeordneten Repository-Items des zu ladenden Items herunter. Diese werden in die Collection Items gezogen.
        /// Das aktuelle Item wird als CurrentContext gespeichert.
        /// </summary>
        /// <param name="nuxeoRepoItem"></param>
        internal async void GetChildrenAndFillItems(NuxeoRepoItem nuxeoRepoItem, PagingParameters pagingParameters = null, SortParameters sortParameters = null)
        {
            // Loads one folder into Items and makes it the current context. A null item is only
            // logged, and nothing changes.
            if (nuxeoRepoItem == null)
            {
                Logger.Write(LogLevel.Error, Strings.NuxeoPanelViewModel_Error_NullReference);

                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_DownloadingChildren, nuxeoRepoItem.Title));

            try
            {
                // The PARENTFOLDER row built by GetChildrenAsync, or an item without permissions,
                // is replaced by the full item fetched by Uid, so the new context carries its real
                // title, ParentRef and permissions.
                if (nuxeoRepoItem.Title == Strings.PARENTFOLDER || !nuxeoRepoItem.Permission.Any())
                {
                    await Task.Run(() => nuxeoRepoItem = m_documentIntegrator.GetItemForUid(nuxeoRepoItem.Uid));
                }

                // Items now holds only the loading row until the query below returns.
                ClearItemsAndAddLoadingItem();

                // GetChildrenAsync also overwrites m_CurrentPagingParameters with the paging of
                // this result.
                Items = await Task.Run(() => GetChildrenAsync(nuxeoRepoItem, pagingParameters, sortParameters));

                // LastFolderUId is written only when the folder changes, so paging or re-sorting
                // the same folder does not rewrite the settings file.
                if (m_currentContext?.Uid != nuxeoRepoItem?.Uid)
                {
                    SaveLastUidToSettings(nuxeoRepoItem);
                }

                // The context switches only after the children arrived; a failure above leaves the
                // previous context in place.
                m_currentContext = nuxeoRepoItem;

                // The event is raised on the dispatcher, and skipped entirely when there is no
                // dispatcher.
                if (ThisAddinPresentation.Dispatcher != null)
                {
                    await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnListContextChanged(EventArgs.Empty);
                    }));
                }
            }
            catch (Exception ex)
            {
                // The retry action repeats the same folder with the same paging and sort.
                HandleException(ex, null, () => GetChildrenAndFillItems(nuxeoRepoItem, pagingParameters, sortParameters));
            }
        }

        /// <summary>
        /// Queries one page of children and returns them as a new collection. For an item titled
        /// PARENTFOLDER the children of its ParentRef are listed without paging; otherwise those of
        /// its own Uid with the given paging. Example: a folder with ParentRef P and children A and
        /// B yields [PARENTFOLDER (Uid P), A, B].
        /// </summary>
        internal async Task<ObservableCollection<NuxeoRepoItem>> GetChildrenAsync(NuxeoRepoItem nuxeoRepoItem, PagingParameters pagingParameters = null, SortParameters sortParameters = null)
        {
            ChildrenWithPagingInfo childrenWithPagingInfos = new ChildrenWithPagingInfo();

            await Task.Run(() => childrenWithPagingInfos = nuxeoRepoItem.Title == Strings.PARENTFOLDER
                   ? m_documentIntegrator.GetChildren(nuxeoRepoItem.ParentRef, null, sortParameters)
                   : m_documentIntegrator.GetChildren(nuxeoRepoItem.Uid, pagingParameters, sortParameters));

            List<NuxeoRepoItem> children = childrenWithPagingInfos.Children;
            // Side effect: the shared paging state now describes this result, which the page
            // commands read next.
            m_CurrentPagingParameters = childrenWithPagingInfos.PagingParameters;

            // No up-row is added when ParentRef is empty or is the path separator.
            if (!string.IsNullOrEmpty(nuxeoRepoItem.ParentRef) && nuxeoRepoItem.ParentRef != Strings.PATH_SEP)
            {
                NuxeoRepoItem parentItem = await Task.Run(() => m_documentIntegrator.GetItemForUid(nuxeoRepoItem.ParentRef));

                // The up-row copies facets, permissions and subtypes from the real parent so
                // checks that read these fields see the parent's values; its Uid is the parent's
                // Uid.
                NuxeoRepoItem parent = new NuxeoRepoItem
                {
                    Title = Strings.PARENTFOLDER,
                    Uid = nuxeoRepoItem.ParentRef,
                    Facets = parentItem.Facets,
                    Permission = parentItem.Permission,
                    SubTypes = parentItem.SubTypes
                };

                children.Insert(0, parent);
            }

            return new ObservableCollection<NuxeoRepoItem>(children);
        }

        /// <summary>
        /// Lists the root children; GetRootAsync sets the current context to their common parent.
        /// On failure it hands itself to HandleException as the retry action.
        /// </summary>
        internal async void GetRootAndFillItems()
        {
            ClearItemsAndAddLoadingItem();

            // Lade das "Start-Element", die drüber liegenden Ebenen winden später nachgeladen.
            try
            {
                Items = await Task.Run(() => GetRootAsync());

                if (ThisAddinPresentation.Dispatcher != null)
                {
                    await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnListContextChanged(EventArgs.Empty);
                    }));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, null, () => GetRootAndFillItems());
            }
        }

        /// <summary>
        /// Runs the root query with m_CurrentSortParameters, loading the saved sort first if none
        /// is set, and updates the shared paging state. The root item is derived as the parent of
        /// the first child, becomes m_currentContext and is saved as last folder; with no children
        /// the context stays as it was.
        /// </summary>
        internal async Task<ObservableCollection<NuxeoRepoItem>> GetRootAsync(SortParameters sortParameters = null)
        {
            List<NuxeoRepoItem> children = null;

            if (m_CurrentSortParameters == null)
            {
                m_CurrentSortParameters = GetSavedSortParameters();
            }

            // This root query runs on the calling thread; GetRootAndFillItems calls the method
            // through Task.Run.
            ChildrenWithPagingInfo childrenWithPagingInfos = m_documentIntegrator.GetRootChildren(m_CurrentSortParameters);
            children = childrenWithPagingInfos.Children;
            m_CurrentPagingParameters = childrenWithPagingInfos.PagingParameters;

            if (children.Any() && children.FirstOrDefault() != null)
            {
                NuxeoRepoItem root = null;
                await Task.Run(() => root = m_documentIntegrator.GetItemForUid(children.FirstOrDefault().ParentRef));

                if (root != null)
                {
                    SaveLastUidToSettings(root);
                    m_currentContext = root;
                }
            }

            return new ObservableCollection<NuxeoRepoItem>(children);
        }

        /// <summary>
        /// Shows content after a connection is made: the last visited folder when one was saved,
        /// otherwise the root. A ConnectionException is reported and then rethrown to the caller;
        /// any other failure is reported and falls back to the root listing.
        /// </summary>
        internal void LoadContentAfterConnecting()
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_LoadContentAfterConnectingMethod);

            if (!CheckConnectionAndDisplayInfo())
            {
                return;
            }

            // Setze die gespeicherten Sortparameter
            if (m_CurrentSortParameters == null)
            {
                m_CurrentSortParameters = GetSavedSortParameters();
            }

            if (!string.IsNullOrEmpty(RuntimeSettings.Instance.LastFolderUId))
            {
                try
                {
                    // This folder lookup runs synchronously on the calling thread; only the
                    // listing itself is posted to the dispatcher.
                    NuxeoRepoItem folder = m_documentIntegrator.GetItemForUid(RuntimeSettings.Instance.LastFolderUId);
                    ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GetChildrenAndFillItems(folder, null, m_CurrentSortParameters);
                    }));
                }
                catch (ConnectionException ex)
                {
                    // ConnectionReload calls this method inside its own try block, so the rethrown
                    // exception reaches its catch and is handled there once more.
                    HandleException(ex, Strings.Error_ConnectToServer, null);
                    throw;
                }
                catch (Exception ex)
                {
                    HandleException(ex, string.Format(Strings.Error_GetFolderItem, RuntimeSettings.Instance.LastFolderUId), () => LoadContentAfterConnecting());
                    // A saved folder that cannot be fetched leads to the root listing instead.
                    GetRootAndFillItems();
                }
            }
            else
            {
                GetRootAndFillItems();
            }
        }

        /// <summary>
        /// Leaves favorites mode and lists the folder from its first page with the current sort;
        /// search mode flags are not changed here.
        /// </summary>
        internal void OpenFolder(NuxeoRepoItem nuxeoRepoItem)
        {
            IsFavoritesModeActive = false;
            GetChildrenAndFillItems(nuxeoRepoItem, null, m_CurrentSortParameters);
        }

        /// <summary>
        /// Startet einen Drag-Vorgang, insofern die angeklickte Maus-Cursor-Position auf einem gültigen ListViewItem liegt.
        /// Übergibt aus Performance-Gründen die aktuelle Maus-Position und die aktuelle Maus-Tastatur-Kombination.
        /// </summary>
        /// <param name="dragSource"></param>
        /// <param name="mousePosition"></param>
        /// <param name="keyboardModifier"></param>
        /// <param name="selectedItems"></param>
        internal void RegisterDragStart(DependencyObject dragSource, Point mousePosition, ModifierKeys keyboardModifier, List<NuxeoRepoItem> selectedItems)
        {
            // Only start drag operation if inital check is successful
            if (!ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext).Any())
            {
                // The drag does not start when the valid-item filter of the current selection is
                // empty.
                return;
            }

            if (dragSource != null && SelectedItems != null && SelectedItems.Any())
            {
                // While a transfer runs, the user gets an information box instead of a drag.
                if (IsLoadInProgress)
                {
                    MessageBox.Show(NuxeoPanelViewRes.TextLoadAlreadyInProgress, NuxeoPanelViewRes.CaptionLoadInProgress, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_DragSourceValid, SelectedItems.Count));

                // Only Alt alone counts: Alt combined with Shift compares unequal and gives false.
                // The flag travels inside the DragRepoObject to the drop side.
                bool isAltSet = keyboardModifier == ModifierKeys.Alt;
                Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_KeyboardModifier, isAltSet.ToString()));

                // The buffer is built from the selectedItems argument, filtered against the
                // current folder like the check above.
                DragRepoObject selectedItemBuffer = new DragRepoObject(
                    ListViewUtil.GetValidItemsForOperation(selectedItems, m_currentContext),
                    isAltSet);

                // DoDragDrop returns only when the drag operation ends; IsLoadInProgress is
                // cleared afterwards.
                DragDrop.DoDragDrop(dragSource, selectedItemBuffer, DragDropEffects.Copy | DragDropEffects.Move);

                IsLoadInProgress = false;
            }
        }

        /// <summary>
        /// Leaves search mode and shows the current folder again; it does nothing when disconnected
        /// or not searching.
        /// </summary>
        internal void ResetSimpleSearch()
        {
            if (!CheckConnectionAndDisplayInfo() || !IsSearchModeActive)
            {
                return;
            }

            IsSearchResultEmpty = false;
            IsSearchModeActive = false;
            m_currentSearchString = null;
            m_currentSearchFilters = new List<DefaultSearchFilter>();

            // The flags are cleared before the reload is posted, because ReloadCurrentContext
            // returns immediately while IsSearchModeActive is true.
            ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
            {
                ReloadCurrentContext();
            }));
        }

        /// <summary>
        /// Opens an item: folders are listed, files are opened through the integrator, and other
        /// documents open in the browser at the configured HostUrl. Open failures become a
        /// notification without a retry action.
        /// </summary>
        internal void ShowItem(NuxeoRepoItem nuxeoRepoItem)
        {
            if (nuxeoRepoItem.IsFolder)
            {
                OpenFolder(nuxeoRepoItem);
            }
            else
            {
                try
                {
                    if (nuxeoRepoItem.IsFile)
                    {
                        m_documentIntegrator.OpenDocument(nuxeoRepoItem);
                    }
                    else
                    {
                        m_documentIntegrator.OpenInBrowser(ConnectionSettingsModel.Instance.HostUrl, nuxeoRepoItem);
                    }
                }
                catch (Exception e)
                {
                    HandleException(e, Strings.NuxeoPanelViewModel_Error_OpenDocument, null);
                }
            }
        }

        /// <summary>
        /// Runs a basic search and shows the hits. An empty search string or a missing connection
        /// ends it before any state changes.
        /// </summary>
        internal async void StartSimpleSearch(string searchString, List<DefaultSearchFilter> filters, bool isPagingAction)
        {
            if (string.IsNullOrEmpty(searchString))
            {
                return;
            }

            if (!CheckConnectionAndDisplayInfo())
            {
                return;
            }

            // Paging is kept only for a paging action within a running search. A new search
            // (isPagingAction false) sets it to null so the server starts at the first page; a
            // page command passes true after changing the offset, and that offset is then sent.
            if (((!IsSearchModeActive && string.IsNullOrEmpty(m_currentSearchString)) || !isPagingAction))
            {
                m_CurrentPagingParameters = null;
            }

            // Search and favorites exclude each other: favorites mode and its empty flag are
            // cleared before search mode is set.
            IsFavoritesModeActive = false;
            IsFavoritesResultEmpty = false;

            IsSearchModeActive = true;
            m_currentSearchString = searchString;
            m_currentSearchFilters = filters;
            IsSearchResultEmpty = false;
            try
            {
                ClearItemsAndAddLoadingItem();

                // The sort of the current listing applies to the search too.
                ChildrenWithPagingInfo childrenWithPagingInfo = await Task.Run(() => m_documentIntegrator.ExecuteBasicSearch(searchString, filters, m_CurrentPagingParameters, m_CurrentSortParameters));
                m_CurrentPagingParameters = childrenWithPagingInfo.PagingParameters;

                // With no hits Items keeps only the loading row, and the list view is hidden
                // through IsSearchResultEmpty.
                if (!childrenWithPagingInfo.Children.Any())
                {
                    IsSearchResultEmpty = true;
                }
                else
                {
                    Items = new ObservableCollection<NuxeoRepoItem>(childrenWithPagingInfo.Children);
                }

                if (ThisAddinPresentation.Dispatcher != null)
                {
                    await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnListContextChanged(EventArgs.Empty);
                    }));
                }
            }
            catch (Exception ex)
            {
                // The search string and each filter description are logged before the generic
                // handling.
                Logger.Write(LogLevel.Error, string.Format(Strings.NuxeoPanelViewModel_Error_Search, searchString));
                StringBuilder stringBuilder = new StringBuilder(Strings.NuxeoPanelViewModel_Error_Search_UsedFilters);
                foreach (DefaultSearchFilter searchFilter in filters)
                {
                    stringBuilder.Append(searchFilter.GetDescription() + Strings.SPACE);
                }

                Logger.Write(LogLevel.Error, stringBuilder.ToString());

                HandleException(ex, Strings.NuxeoPanelViewModel_Error_Search, () => StartSimpleSearch(searchString, filters, isPagingAction));
            }
        }

        /// <summary>
        /// Recomputes IsVisible of every context command from the selection, the current folder,
        /// the active mode, the settings and the clipboard. Some rules receive a lambda, so the
        /// valid-item list is built only when the rule asks for it; IsSearchModeActive ||
        /// IsFavoritesModeActive is passed wherever a rule depends on not being in a plain folder
        /// listing.
        /// </summary>
        internal void UpdateContextMenu()
        {
            CreateFolderCommand.IsVisible = MenuVisibilityManager.ShowCreateFolder(m_currentContext, SelectedItems, IsSearchModeActive || IsFavoritesModeActive);
            EditDocumentCommand.IsVisible = MenuVisibilityManager.ShowEditDocument(SelectedItems);
            DeleteCommand.IsVisible = MenuVisibilityManager.ShowDelete(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            CreateNewVersionCommand.IsVisible = MenuVisibilityManager.ShowCreateNewVersion(SelectedItems, true);
            DownloadFileCommand.IsVisible = MenuVisibilityManager.ShowDownloadFile(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            ReplaceCommand.IsVisible = MenuVisibilityManager.ShowReplace(SelectedItems);
            OpenInBrowserCommand.IsVisible = MenuVisibilityManager.ShowOpenInBrowser(SelectedItems, m_currentContext, IsSearchModeActive || IsFavoritesModeActive);
            OpenInNuxeoDriveCommand.IsVisible = MenuVisibilityManager.ShowEditInNuxeoDrive(SelectedItems, m_currentUser, GeneralSettingsModel.Instance.NuxeoDriveEnabled);
            OpenWithWopiCommand.IsVisible = MenuVisibilityManager.ShowEditInWopi(SelectedItems, GeneralSettingsModel.Instance.WopiEnabled);
            UploadFileCommand.IsVisible = MenuVisibilityManager.ShowUpload(m_currentContext, SelectedItems, IsSearchModeActive || IsFavoritesModeActive);
            NoActionCommand.IsVisible = MenuVisibilityManager.ShowNoAction(m_currentContext, SelectedItems, IsSearchModeActive || IsFavoritesModeActive, m_relocateParameters);
            AddToFavoritesCommand.IsVisible = MenuVisibilityManager.ShowAddToFavorites(SelectedItems);
            AddAttachmentCommand.IsVisible = MenuVisibilityManager.ShowAddAttachment(ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            RemoveFromFavoritesCommand.IsVisible = MenuVisibilityManager.ShowRemoveFromFavorites(SelectedItems);
            SendAsAttachmentCommand.IsVisible = MenuVisibilityManager.ShowSendAsAttachment(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            SendAsLinkCommand.IsVisible = MenuVisibilityManager.ShowSendAsLink(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            ShowVersionsCommand.IsVisible = MenuVisibilityManager.ShowVersions(SelectedItems);
            ShowMetadataCommand.IsVisible = MenuVisibilityManager.ShowMetadata(SelectedItems);
            CopyCommand.IsVisible = MenuVisibilityManager.ShowCopy(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            CutCommand.IsVisible = MenuVisibilityManager.ShowCut(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
            PasteCommand.IsVisible = MenuVisibilityManager.ShowPaste(m_relocateParameters, SelectedItems, m_currentContext, IsSearchModeActive || IsFavoritesModeActive);
        }

        private void AssignUser(object[] parameters)
        {
            // parameters[0] must be a NuxeoRepoItem; the cast throws for any other type.
            m_currentUser = (NuxeoRepoItem)parameters[0];
        }

        /// <summary>
        /// Every command uses this predicate, so can-execute never blocks a command; each handler
        /// checks its own preconditions.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// Checks the shared ConnectorIntegrator; when it or its connection is missing or not
        /// connected, an info notification is shown and false tells the caller to stop.
        /// </summary>
        private bool CheckConnectionAndDisplayInfo()
        {
            if (ConnectorIntegrator.Instance == null || ConnectorIntegrator.Instance.Connection == null || !ConnectorIntegrator.Instance.Connection.IsConnected)
            {
                Logger.Write(LogLevel.Debug, NuxeoPanelViewRes.Notification_NotConnected);

                ShowNotification(NuxeoPanelViewRes.Notification_NotConnected, LogLevel.Info);

                return false;
            }

            return true;
        }

        private void ClearNotification()
        {
            ShowNotification(null, LogLevel.Info);
        }

        /// <summary>
        /// Rebuilds the connection after a settings change or on reconnect. Missing credentials for
        /// the configured type, user name or stored password for Basic and the client id for OAuth,
        /// open the settings dialog instead. After connecting, the license state decides between
        /// enabling the view and loading content, or disabling it completely with an unlicensed
        /// notification.
        /// </summary>
        private void ConnectionReload()
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Notification_SettingsUpdated);

            try
            {
                // Any earlier notification is removed before the new attempt.
                ClearNotification();

                if ((ConnectionSettingsModel.Instance.ConnectionType == ConnectionType.Basic &&
                     (string.IsNullOrEmpty(ConnectionSettings.Instance.Username) ||
                      string.IsNullOrEmpty(ConnectionSettings.Instance.PasswordObfuscated))) ||
                    (ConnectionSettingsModel.Instance.ConnectionType == ConnectionType.OAuth &&
                     string.IsNullOrEmpty(ConnectionSettings.Instance.OAuthClientId)))
                {
                    OnSettings(null);
                    return;
                }

                // Verbindung wiederaufbauen
                ConnectionManager.Instance.Connect(ConnectionSettingsModel.Instance);

                // The license state is read on the dispatcher thread and compared with
                // LicenseStatus.Valid.
                if (ThisAddinPresentation.Dispatcher.Invoke(() => Manager.License.LicenseManager.Instance.GetLicenseState()) == LicenseStatus.Valid)
                {
                    // Ansicht wieder freigeben
                    EnableView();

                    // Sobald die Verbindung erfolgreich ist, wird versucht, Elemente im Stammverzeichnis zu laden.
                    LoadContentAfterConnecting();
                }
                else
                {
                    DisableView(true);

                    LogLevel notificationLevel = LogLevel.Error;
                    // Notifications begin with the local time and the same fixed prefix that
                    // HandleException uses.
                    string notificationMessage =
                        DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + NuxeoPanelViewRes.ResourceManager.GetString(Strings.NOTIFICATION_LICENSE_STATUS_UNLICENSED);

                    ThisAddinPresentation.Dispatcher.Invoke(() => ShowNotification(notificationMessage, notificationLevel));
                }
            }
            catch (Exception ex)
            {
                // Errors of the whole reconnect, including a ConnectionException rethrown by
                // LoadContentAfterConnecting, end here with ConnectionReload as retry action.
                HandleException(ex, string.Empty, () => ConnectionReload());
            }
        }

        /// <summary>
        /// Creates a new version of the first of the given items. Nothing happens when the version
        /// rule rejects the items or the dialog closes without OK; otherwise the option is sent to
        /// the server, the indexing delay passes and the current context reloads.
        /// </summary>
        private async void CreateNewVersionWithDialog(List<NuxeoRepoItem> targetItems)
        {
            if (!MenuVisibilityManager.ShowCreateNewVersion(targetItems, true))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_CreateNewVersionWithDialog);

            // The dialog is seeded with the first item's major and minor version.
            CreateNewVersionViewModel createNewVersionViewModel = new CreateNewVersionViewModel(targetItems[0].Properties.MajorVersion, targetItems[0].Properties.MinorVersion);
            bool? dialogResult = createNewVersionViewModel.ShowDialog<CreateNewVersionView>(string.Format(NewVersionViewRes.WindowTitle, targetItems[0].Title));

            if (dialogResult == null || !(bool)dialogResult)
            {
                return;
            }

            try
            {
                await Task.Run(() => m_documentIntegrator.CreateNewVersion(targetItems[0], createNewVersionViewModel.SelectedOption));

                // A fixed pause on a pool thread so the reload that follows comes after the
                // indexing delay without blocking the UI thread.
                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));

                await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => ReloadCurrentContext()));
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.CreateNewVersion_Exception, targetItems[0], createNewVersionViewModel.SelectedOption), () => CreateNewVersionWithDialog(targetItems));
            }
        }

        /// <summary>
        /// Runs on the dispatcher: stops the progress display, empties the list and raises
        /// ViewDisable, passing complete on unchanged.
        /// </summary>
        private void DisableView(bool complete)
        {
            ThisAddinPresentation.Dispatcher.Invoke(() =>
                {
                    IsLoadInProgress = false;
                    Items.Clear();
                    OnViewDisable(new Events.EventArgs<bool>(complete));
                }
            );
        }

        /// <summary>
        /// Downloads the given items into a local folder the user picks. The PARENTFOLDER row is
        /// dropped from the list first, and if nothing else remains the method ends.
        /// </summary>
        private async void DownloadFile(List<NuxeoRepoItem> selectedItems)
        {
            if (!MenuVisibilityManager.ShowDownloadFile(() => ListViewUtil.GetValidItemsForOperation(selectedItems, m_currentContext)))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerDownloadFile);

            string targetFolder = string.Empty;

            List<NuxeoRepoItem> filteredForParentFolder = new List<NuxeoRepoItem>();
            filteredForParentFolder.AddRange(selectedItems);
            filteredForParentFolder.RemoveAll(item => item.Title == Strings.PARENTFOLDER);

            if (!filteredForParentFolder.Any())
            {
                return;
            }

            // The folder dialog opens again until the user picks a folder that exists or cancels;
            // the last chosen folder is preselected, and only a valid choice is saved as the new
            // default.
            while (true)
            {
                using (WinForms.FolderBrowserDialog folderBrowserDialog = new WinForms.FolderBrowserDialog())
                {
                    // Read Last Used Folder
                    folderBrowserDialog.SelectedPath = RuntimeSettings.Instance.LastLocalFolderForDownload;
                    if (folderBrowserDialog.ShowDialog() == WinForms.DialogResult.OK)
                    {
                        targetFolder = folderBrowserDialog.SelectedPath;
                    }
                    else
                    {
                        return;
                    }
                }

                if (!Directory.Exists(targetFolder))
                {
                    continue;
                }

                // Save selected path as last used
                RuntimeSettings.Instance.LastLocalFolderForDownload = targetFolder;
                RuntimeSettings.Instance.SaveAndReload();

                break;
            }

            // The completion callback passes null, so it only clears the progress flag and no
            // folder reloads after a download.
            await DownloadFiles(filteredForParentFolder, () =>
                                {
                                    DisableProgressBarAndReloadContent(null);
                                }, targetFolder);
        }

        /// <summary>
        /// Transfers the items through LoadManager on a pool thread. It refuses to start while
        /// another load runs; on the success path this method does not clear IsLoadInProgress
        /// itself but leaves that to onSuccess. Items LoadManager could not download are named in
        /// one warning, folders first and then files.
        /// </summary>
        private async Task DownloadFiles(List<NuxeoRepoItem> items, Action onSuccess, string targetFolder)
        {
            if (IsLoadInProgress)
            {
                MessageBox.Show(NuxeoPanelViewRes.TextLoadAlreadyInProgress, NuxeoPanelViewRes.CaptionLoadInProgress, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            try
            {
                IsLoadInProgress = true;

                // Prüfe Gültigkeit vor möglichen Authentifikationsdialog; Aktualisiere ggf. Token
                ConnectionManager.Instance.UpdateBRADERIOAccessToken();

                // Progress<T> posts each report to the synchronization context it was created on,
                // so LoadProgress is set on the calling UI thread.
                var progress = new Progress<string>(
                   file =>
                   {
                       LoadProgress = string.Format(NuxeoPanelViewRes.TextDownloading, file) + Strings.PARENTFOLDER;
                   });

                List<NuxeoRepoItem> notDownloadedItems = await Task.Run(
                   () => LoadManager.DownloadFilesAsync(m_documentIntegrator, targetFolder, items, onSuccess, progress));

                if (notDownloadedItems.Any())
                {
                    // Some Items could not be Downloaded -> Aggregate Infos for Notification
                    IEnumerable<NuxeoRepoItem> notDownloadedFolders = notDownloadedItems.Where(item => item.IsFolder).ToList();
                    // Splitting by IsFolder lets the warning list folders and files under separate
                    // headings.
                    IEnumerable<NuxeoRepoItem> notDownloadedNonFolders = notDownloadedItems.Where(item => !item.IsFolder).ToList();

                    StringBuilder sb = new StringBuilder();

                    if (notDownloadedFolders.Any())
                    {
                        sb.AppendLine(NuxeoPanelViewRes.TextFolder);
                        foreach (NuxeoRepoItem notDownloadedFolder in notDownloadedFolders)
                        {
                            sb.AppendLine(notDownloadedFolder.Title);
                        }
                    }

                    if (notDownloadedNonFolders.Any())
                    {
                        sb.AppendLine(NuxeoPanelViewRes.TextFile);
                        foreach (NuxeoRepoItem notDownloadedNonFolder in notDownloadedNonFolders)
                        {
                            sb.AppendLine(notDownloadedNonFolder.Title);
                        }
                    }

                    string notification = string.Format(NuxeoPanelViewRes.Notification_Download, sb.ToString());

                    ShowNotification(notification, LogLevel.Warning);
                }
            }
            catch (TaskCanceledException e)
            {
                // A cancellation from OnCancelLoad is only logged: the progress is stopped and the
                // current folder reloaded, without a notification.
                Logger.Write(LogLevel.Error, e.Message);
                ThisAddinPresentation.Dispatcher.Invoke(() =>
                {
                    DisableProgressBarAndReloadContent(m_currentContext);
                });
            }
            catch (Exception ex)
            {
                ThisAddinPresentation.Dispatcher.Invoke(() =>
                {
                    DisableProgressBarAndReloadContent(m_currentContext);
                });

                // Errors stop the progress and reload first, then report with a retry of the same
                // download.
                HandleException(ex, Strings.NuxeoPanelViewModel_Error_DownloadFile,
                   async () => await DownloadFiles(items, onSuccess, targetFolder));
            }
        }

        /// <summary>
        /// Decides what a drop on a folder carries, checking in this order: mail attachments, items
        /// dragged within the panel, files from the file system, and mails dragged from Outlook.
        /// The first matching format wins, and a buffer with none of them is ignored.
        /// </summary>
        private async void DropBufferToFolder(IDataObject buffer, NuxeoRepoItem dropTarget, Action onSuccess)
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_DropBufferToFolder);

            if (InboxHelper.IsMailAttachment(buffer))
            {
                List<string> selectedFilesPathList = InboxHelper.GetAttachmentsFromBuffer(buffer);
                // Attachment paths from the buffer are uploaded into the target like ordinary
                // files.
                await UploadFiles(dropTarget, onSuccess, selectedFilesPathList.ToArray());
            }
            else if (buffer.GetDataPresent(typeof(DragRepoObject).Name))
            {
                await HandleCopyAndMove(buffer, dropTarget);
            }
            else if (buffer.GetDataPresent(DataFormats.FileDrop))
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_DataFormatFileDrop);

                // A file drop is ignored as a whole when the data is not a string array, is empty,
                // or contains any folder.
                if (!(buffer.GetData(DataFormats.FileDrop) is string[] filePathArr) || !filePathArr.Any() || FileUtil.GetFoldersFromFileArray(filePathArr).Any())
                {
                    return;
                }

                await HandleFileUpload(filePathArr, dropTarget, onSuccess);
            }
            else if (buffer.GetDataPresent(Strings.DATAFORMAT_MAIL_FILTERABLE_FILE))
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_DataFormatMail);

                await HandleMailUpload(dropTarget, onSuccess);
            }
        }

        private void EnableView()
        {
            ThisAddinPresentation.Dispatcher.Invoke(() =>
                {
                    OnViewEnable(EventArgs.Empty);
                }
            );
        }

        /// <summary>
        /// Placeholder row; its Type PAGE marks it for HandleException, and its title is the
        /// localized loading text.
        /// </summary>
        private NuxeoRepoItem GetLoadingItem()
        {
            return new NuxeoRepoItem
            {
                Type = Strings.PAGE,
                Title = NuxeoPanelViewRes.TextLoading
            };
        }

        /// <summary>
        /// Reads the persisted list view column marked as sorted; null means no sort was saved.
        /// </summary>
        private SortParameters GetSavedSortParameters()
        {
            ListViewColumnSetting sortedColumn = ListViewColumnSettingsParser.GetSortedColumn();
            if (sortedColumn != null)
            {
                return new SortParameters
                {
                    SortColumn = sortedColumn.HeaderName,
                    SortOrder = sortedColumn.SortOrder
                };
            }

            return null;
        }

        /// <summary>
        /// Regelt den Fluss der buffer-Daten für CopyMove Aktionen
        /// </summary>
        private async Task HandleCopyAndMove(IDataObject buffer, NuxeoRepoItem dropTarget)
        {
            // Handles a drop of panel items onto a folder: Ctrl held at the moment of the drop
            // makes it a copy, otherwise the items are moved.
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_DataFormatDragRepoObject);

            try
            {
                DragRepoObject dragRepoItemBuffer = DragDropUtil.GetBufferDropData(buffer);

                if (dragRepoItemBuffer != null)
                {
                    RelocateParameters relocParams = new RelocateParameters(dragRepoItemBuffer.AllDroppedItems) { KeepSource = Keyboard.Modifiers.HasFlag(ModifierKeys.Control) };

                    // A target refused by CanRelocateToTarget ends the drop with only a debug log
                    // entry.
                    if (!RelocateUtil.CanRelocateToTarget(relocParams.Items, IsSearchModeActive || IsFavoritesModeActive, dropTarget, relocParams.KeepSource))
                    {
                        Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_CannotRelocateToTarget);
                        return;
                    }

                    Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_ActionCopyOrMove, relocParams.KeepSource ? Strings.COPY : Strings.MOVE));

                    Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_ItemsInBuffer, relocParams.Items.Count));
                    List<NuxeoRepoItem> relocatedItems = await Task.Run(() =>
                        {
                            return m_documentIntegrator.RelocateItems(relocParams, dropTarget);
                        }
                    );

                    // Only a partial result produces a warning; see
                    // HandleNotificationForRelocatedItems.
                    HandleNotificationForRelocatedItems(relocatedItems, relocParams);

                    await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));

                    // After a move the listing may have lost items, so the view always reloads; a
                    // copy reloads only when it landed in the folder being shown.
                    if (!relocParams.KeepSource || (relocParams.KeepSource && dropTarget == m_currentContext))
                    {
                        await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(
                            () =>
                            {
                                ReloadCurrentContext();
                            }));
                    }
                }
            }
            catch (Exception e)
            {
                HandleException(e, Strings.NuxeoPanelViewModel_Error_RelocateItems, async () => await HandleCopyAndMove(buffer, dropTarget));
            }
        }

        /// <summary>
        /// Central error path: it picks a message by exception type, logs it and shows it as an
        /// Error notification. HttpStatusException, ConnectionException, ElementTrashedException
        /// and other types get a timestamped message; UnauthorizedStatusException under OAuth
        /// flushes both tokens and reconnects; PreconditionFailedException hands the retry action
        /// to ConnectionManager, the only case that uses the action parameter.
        /// </summary>
        private void HandleException(Exception ex, string additionalMessage, Action action)
        {
            string notificationMessage = string.Empty;

            LogLevel notificationLevel = LogLevel.Error;

            if (ex is HttpStatusException httpException)
            {
                notificationMessage = DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + NuxeoPanelViewRes.Notification_Error_HttpStatusException;

                Logger.Write(httpException, string.Format(Strings.NuxeoPanelViewModel_Exception_HttpStatus, additionalMessage));
            }
            else if (ex is ConnectionException connectionException)
            {
                notificationMessage = DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + NuxeoPanelViewRes.Notification_Error_ConnectionException;

                Logger.Write(connectionException, string.Format(Strings.NuxeoPanelViewModel_Exception_ConnectionException, additionalMessage));

                // A list holding exactly one PAGE row still shows the loading placeholder, so it
                // is emptied after the connection failure.
                if (Items != null && Items.Count == 1 && Items[0].Type == Strings.PAGE)
                {
                    Items.Clear();
                }
            }
            else if (ex is ElementTrashedException elementTrashedException)
            {
                notificationMessage = DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + NuxeoPanelViewRes.Notification_Error_ItemRemoved;

                Logger.Write(elementTrashedException, string.Format(Strings.NuxeoPanelViewModel_Exception_ElementTrashed, additionalMessage));

                // The reload removes the trashed element from the listing; the message is still
                // shown afterwards.
                ReloadCurrentContext();
            }
            else if (ex is UnauthorizedStatusException)
            {
                // Outside OAuth this case changes nothing; in both cases the closing
                // ShowNotification call receives an empty text.
                if (ConnectionSettingsModel.Instance.ConnectionType.Equals(ConnectionType.OAuth))
                {
                    Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_FlushInvalidTokens);
                    ConnectionSettingsModel.Instance.AccessToken = null;
                    ConnectionSettingsModel.Instance.RefreshToken = null;
                    ConnectionSettingsModel.Instance.SaveAndReloadSettings();

                    ConnectionManager.Instance.Connect(ConnectionSettingsModel.Instance);
                }
            }
            else if (ex is PreconditionFailedException)
            {
                // Worked count: the first and second failures (m_retries 1 and 2) try to fetch a
                // new token with the retry action; the third (3 > 2) resets the counter to 0,
                // shows a notification and stops.
                m_retries++;
                if (m_retries > 2)
                {
                    m_retries = 0;
                    notificationMessage = DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + NuxeoPanelViewRes.Notification_Error_PreconditionFailed;

                    Logger.Write(ex, string.Format(Strings.NuxeoPanelViewModel_Exception_Precondition, additionalMessage));

                    ShowNotification(notificationMessage, notificationLevel);

                    return;
                }

                // A null return ends the handling without a notification; any other text is shown
                // after the view is disabled completely.
                string returnMessage = ConnectionManager.Instance.FetchBRADERIOAccessToken(action);

                if (returnMessage != null)
                {
                    DisableView(true);
                    notificationMessage = DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + returnMessage;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Unhandled Exception

                notificationMessage = DateTime.Now.ToLongTimeString() + Strings.NuxeoPanelViewModel_Notification_LockedFunktionality + NuxeoPanelViewRes.Notification_Error_Unhandled;

                Logger.Write(ex, string.Format(Strings.NuxeoPanelViewModel_Exception_Unknown, additionalMessage));
            }

            ShowNotification(notificationMessage, notificationLevel);
        }

        /// <summary>
        /// Uploads dropped files after checking any mail files among them for duplicates on the
        /// server. The user may abort the whole drop in that check; paths returned as skipped are
        /// left out, and if nothing remains no upload starts.
        /// </summary>
        private async Task HandleFileUpload(string[] filePathArr, NuxeoRepoItem dropTarget, Action onSuccess)
        {
            // Falls es sich um Dateien handelt, wird eine Prüfung auf potenzielle Mails durchgeführt, welche ggf. entfernt werden.
            List<string> emailDropEntries = filePathArr.GetEmailsFromFiles();
            List<string> skippedEmails = new List<string>();

            if (emailDropEntries.Any())
            {
                skippedEmails = EmailDuplicationManager.GetSkippedEmails(emailDropEntries, m_documentIntegrator, out bool abortByUser);

                if (abortByUser)
                {
                    return;
                }
            }

            // Unterscheidung zwischen gedropten Mails und Dateien:
            if (skippedEmails.Any())
            {
                List<string> remainingFiles = new List<string>();
                // Example: a drop of a.pdf, m1 and m2 with m2 skipped uploads a.pdf and m1.
                foreach (string filePath in filePathArr)
                {
                    // Füge Element hinzu, wenn es kein Duplikat ist
                    if (!skippedEmails.Contains(filePath))
                    {
                        remainingFiles.Add(filePath);
                    }
                }

                if (remainingFiles.Any())
                {
                    await UploadFiles(dropTarget, onSuccess, remainingFiles.ToArray());
                }
            }
            else
            {
                await UploadFiles(dropTarget, onSuccess, filePathArr);
            }
        }

        private async Task HandleMailUpload(NuxeoRepoItem dropTarget, Action onSuccess)
        {
            // Falls es sich um Mails handelt, wird zunächst die MSG-Datei für die Mail erzeugt
            try
            {
                // The selected Outlook items are saved as temporary MSG files. They are deleted
                // after the upload, and skipped or aborted ones right away.
                List<string> msgFiles = InboxHelper.SaveInboxItemsAsMsg(InboxHelper.GetSelectedInboxItems());

                // Skipped mails are removed and deleted before abortByUser is looked at, so their
                // temporary files go in either case.
                List<string> skippedEmails = EmailDuplicationManager.GetSkippedEmails(msgFiles, m_documentIntegrator, out bool abortByUser);
                if (skippedEmails.Any())
                {
                    foreach (string skippedMailPath in skippedEmails)
                    {
                        msgFiles.Remove(skippedMailPath);
                        // Mails with the same subject share one file, which stays while one is uploaded.
                        if (!msgFiles.Contains(skippedMailPath))
                        {
                            FileUtil.SafeDeleteFile(skippedMailPath);
                        }
                    }
                }

                if (abortByUser || !msgFiles.Any())
                {
                    // An abort or an empty remainder deletes every temporary file still in the
                    // list.
                    msgFiles.ForEach(FileUtil.SafeDeleteFile);
                    return;
                }

                // Hochladen der Mails
                await UploadFiles(dropTarget, onSuccess, msgFiles.ToArray());

                // Temporäre MSG Files entfernen
                foreach (string mailFile in msgFiles)
                {
                    Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_DeleteFile, mailFile));
                    FileUtil.SafeDeleteFile(mailFile);
                }
            }
            catch (Exception e)
            {
                // Failures here are reported without a retry action.
                HandleException(e, Strings.NuxeoPanelViewModel_Error_CreateMSGFiles, null);
            }
        }

        /// <summary>
        /// Warns only when the number of relocated items differs from the number requested: 3
        /// requested and 2 relocated gives a warning worded as copied or moved, and equal counts
        /// stay silent.
        /// </summary>
        private void HandleNotificationForRelocatedItems(List<NuxeoRepoItem> relocatedItems, RelocateParameters relocParams)
        {
            if (relocatedItems.Count == relocParams.Items.Count)
            {
                return;
            }

            string notification = string.Format(NuxeoPanelViewRes.Notification_Relocate, relocParams.KeepSource
                                                                                                       ? NuxeoPanelViewRes.Text_Copied
                                                                                                       : NuxeoPanelViewRes.Text_Moved);
            ShowNotification(notification, LogLevel.Warning);
        }

        /// <summary>
        /// Raised after a list load; subscribers read the new Items and CurrentContext.
        /// </summary>
        private void OnListContextChanged(EventArgs args)
        {
            var handler = m_contextChangedHandler;
            handler?.Invoke(this, args);
        }

        private void OnViewDisable(Events.EventArgs<bool> args)
        {
            var handler = m_viewDisableHandler;
            handler?.Invoke(this, args);
        }

        private void OnViewEnable(EventArgs args)
        {
            var handler = m_viewEnableHandler;
            handler?.Invoke(this, args);
        }

        /// <summary>
        /// Reloads whatever the active mode shows. Search mode is left alone, since a search is
        /// repeated only through StartSimpleSearch; a missing connection object triggers
        /// ConnectionReload first; favorites mode refetches favorites. In folder mode the current
        /// folder is fetched again before its children are listed.
        /// </summary>
        private void ReloadCurrentContext()
        {
            if (IsSearchModeActive)
            {
                return;
            }

            if (ConnectorIntegrator.Instance.Connection == null)
            {
                ConnectionReload();
            }

            if (!CheckConnectionAndDisplayInfo())
            {
                return;
            }

            if (IsFavoritesModeActive)
            {
                // Reload Favorites
                OnShowFavorites(null);
                return;
            }

            try
            {
                // if CurrentContext is deleted while downloading children -> exception
                m_currentContext = m_documentIntegrator.GetItemForUid(m_currentContext.Uid);
            }
            catch (ElementTrashedException ex)
            {
                ShowNotification(NuxeoPanelViewRes.Notification_Error_ItemRemoved, LogLevel.Error);

                Logger.Write(ex, Strings.NuxeoPanelViewModel_Exception_CurrentContextTrashed);

                // When the current folder was trashed the user is told and the root is listed
                // instead.
                GetRootAndFillItems();

                return;
            }

            // Lade Elemente
            ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { GetChildrenAndFillItems(m_currentContext, null, m_CurrentSortParameters); }));
        }

        /// <summary>
        /// Replaces the content of a dropped-on document with the dropped file. It returns true
        /// only after the server replacement and the indexing pause; a running load, an unsuitable
        /// target, a No or Cancel answer, a buffer without a file name or a failure give false.
        /// </summary>
        private async Task<bool> ReplaceFileAsync(IDataObject buffer, NuxeoRepoItem dropTarget)
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_ReplaceFileAsync);

            if (IsLoadInProgress)
            {
                MessageBox.Show(NuxeoPanelViewRes.TextLoadAlreadyInProgress, NuxeoPanelViewRes.CaptionLoadInProgress, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            List<NuxeoRepoItem> selectedItems = new List<NuxeoRepoItem> { dropTarget };
            // The target must pass both the replace rule and the new-version rule, because
            // DropBufferData offers a new version right after a successful replacement.
            bool isSuitableForReplacement = MenuVisibilityManager.ShowReplace(selectedItems) && MenuVisibilityManager.ShowCreateNewVersion(selectedItems, false);

            if (!isSuitableForReplacement)
            {
                Logger.Write(LogLevel.Error, Strings.NuxeoPanelViewModel_Exception_DropIntoNoSuitableFileForReplacement);
                return false;
            }

            // Frage, ob Element ersetzt werden soll
            MessageBoxResult dialogResult = MessageBox.Show(string.Format(NuxeoPanelViewRes.Text_DropOn_ReplaceFile_Confirmation, dropTarget.Title), NuxeoPanelViewRes.Caption_DropOn_ReplaceFile, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (dialogResult == MessageBoxResult.No || dialogResult == MessageBoxResult.Cancel)
            {
                return false;
            }

            // Überprüfe Datei
            string fileName = DragDropUtil.GetFilenameFromBuffer(buffer);
            if (string.IsNullOrEmpty(fileName))
            {
                Logger.Write(LogLevel.Error, Strings.NuxeoPanelViewModel_Error_ReplaceFileAsync_BadData);
                return false;
            }

            // Ersetze die Datei
            try
            {
                // The progress flag is set only around the server call and cleared on both
                // outcomes.
                IsLoadInProgress = true;
                Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_DropOn_ReplaceFile, dropTarget.Title, fileName));
                await Task.Run(() => m_documentIntegrator.ReplaceFile(dropTarget, fileName));
                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));
                IsLoadInProgress = false;
            }
            catch (Exception ex)
            {
                // Beende Processring und Zeige Fehlermeldung an
                IsLoadInProgress = false;

                // Error handling runs on the dispatcher; the retry action calls this method again
                // and ignores its bool result.
                ThisAddinPresentation.Dispatcher.Invoke(() =>
                {
                    HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_ReplaceFileAsync, dropTarget, fileName), () => ReplaceFileAsync(buffer, dropTarget));
                });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Persists the folder so LoadContentAfterConnecting can open it again after the next
        /// connect.
        /// </summary>
        private void SaveLastUidToSettings(NuxeoRepoItem nuxeoRepoItem)
        {
            RuntimeSettings.Instance.LastFolderUId = nuxeoRepoItem.Uid;
            RuntimeSettings.Instance.SaveAndReload();
        }

        /// <summary>
        /// A null text is how ClearNotification removes the current message; subscribers get both
        /// text and level.
        /// </summary>
        private void ShowNotification(string notificationText, LogLevel notificationLevel)
        {
            var handler = m_notificationsChangedHandler;
            handler?.Invoke(this, new NotificationsEventArgs(notificationText, notificationLevel));
        }

        /// <summary>
        /// Uploads local files to dropTarget through LoadManager, as documents or, with
        /// addFilesAsAttachments, as attachments of that document. It refuses to start during
        /// another load, and failed paths come back from LoadManager and are listed in a warning.
        /// On cancellation or error the progress stops and the target reloads if it is the current
        /// folder; errors are then handled with a retry of the same call.
        /// </summary>
        private async Task UploadFiles(NuxeoRepoItem dropTarget, Action onSuccess, string[] filePathArr, bool addFilesAsAttachments = false)
        {
            if (IsLoadInProgress)
            {
                MessageBox.Show(NuxeoPanelViewRes.TextLoadAlreadyInProgress, NuxeoPanelViewRes.CaptionLoadInProgress, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            try
            {
                IsLoadInProgress = true;

                // Prüfe Gültigkeit vor möglichen Authentifikationsdialog; Aktualisiere ggf. Token
                ConnectionManager.Instance.UpdateBRADERIOAccessToken();

                var progress = new Progress<string>(
                   file =>
                   {
                       LoadProgress = string.Format(NuxeoPanelViewRes.TextUploading, file) + Strings.PARENTFOLDER;
                   });

                List<string> notUploadedItems;
                if (addFilesAsAttachments)
                {
                    notUploadedItems = await Task.Run(
                        () => LoadManager.UploadAttachmentsAsync(m_documentIntegrator, filePathArr.ToList(), dropTarget,
                            onSuccess, progress));
                }
                else
                {
                    notUploadedItems = await Task.Run(
                        () => LoadManager.UploadFilesAsync(m_documentIntegrator, filePathArr.ToList(), dropTarget,
                            onSuccess, progress));
                }

                if (notUploadedItems.Any())
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string notUploadedItem in notUploadedItems)
                    {
                        sb.AppendLine(notUploadedItem);
                    }

                    string notification = string.Format(NuxeoPanelViewRes.Notification_Upload, sb.ToString());

                    // The warning is raised on the dispatcher thread, since this code may continue
                    // on a pool thread after the await.
                    ThisAddinPresentation.Dispatcher.Invoke(() =>
                        ShowNotification(notification, LogLevel.Warning));
                }
            }
            catch (TaskCanceledException e)
            {
                Logger.Write(LogLevel.Error, e.Message);
                await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DisableProgressBarAndReloadContent(dropTarget);
                }));
            }
            catch (Exception e)
            {
                await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DisableProgressBarAndReloadContent(dropTarget);
                }));

                ThisAddinPresentation.Dispatcher.Invoke(() =>
                    HandleException(e, Strings.NuxeoPanelViewModel_Error_UploadFiles, async () => await UploadFiles(dropTarget, onSuccess, filePathArr, addFilesAsAttachments)));
            }
        }

        /// <summary>
        /// Keeps the clipboard from pasting items that no longer exist. Items requested for
        /// deletion and not in notDeletedItems are removed from relocateParameters.Items by Uid;
        /// deleting A, B and C with B failing removes A and C and keeps B. Empty input or an empty
        /// clipboard changes nothing.
        /// </summary>
        internal void RemoveDeletedItemsFromClipboard(List<NuxeoRepoItem> itemsToDelete, List<NuxeoRepoItem> notDeletedItems, RelocateParameters relocateParameters)
        {
            if (!itemsToDelete.Any() || relocateParameters == null || relocateParameters.Items == null || !relocateParameters.Items.Any())
            {
                return;
            }

            foreach (var item in itemsToDelete.Where(x => !notDeletedItems.Any(y => x.Uid == y.Uid)).ToList())
            {
                relocateParameters.Items.RemoveAll(x => x.Uid == item.Uid);
            }
        }

        #region UI Commands

        /// <summary>
        /// Adds files picked in a dialog as attachments to the first selected document; the
        /// completion callback reloads the current folder.
        /// </summary>
        private async void OnAddAttachment(object obj)
        {
            if (!MenuVisibilityManager.ShowAddAttachment(SelectedItems))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_AddAttachment, SelectedItems[0].Title));

            try
            {
                string[] attachments;

                using (WinForms.OpenFileDialog openFileDialog = new WinForms.OpenFileDialog())
                {
                    openFileDialog.Multiselect = true;
                    openFileDialog.RestoreDirectory = true;
                    openFileDialog.Filter = Strings.DIALOG_FILTER_ALL;
                    if (openFileDialog.ShowDialog() == WinForms.DialogResult.OK)
                    {
                        attachments = openFileDialog.FileNames;
                    }
                    else
                    {
                        return;
                    }
                }

                await UploadFiles(SelectedItems[0], () => DisableProgressBarAndReloadContent(m_currentContext), attachments, true);

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));
            }
            catch (Exception ex)
            {
                // The message reads FileContent.Name of the first item, empty when it has no file
                // content.
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_AddAttachment, SelectedItems[0].Properties.FileContent?.Name, SelectedItems[0].Uid),
                   () => OnAddAttachment(obj));
            }
        }

        /// <summary>
        /// Marks the first selected item as favorite. The reload after the try block runs whether
        /// the call succeeded or failed.
        /// </summary>
        private async void OnAddToFavorites(object obj)
        {
            if (!MenuVisibilityManager.ShowAddToFavorites(SelectedItems))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_AddToFavorites, SelectedItems[0].Title, SelectedItems[0].Uid));

            try
            {
                await Task.Run(() => m_documentIntegrator.AddToFavorites(SelectedItems[0]));

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_AddToFavorites, SelectedItems[0].Properties.FileContent?.Name, SelectedItems[0].Uid), () => OnAddToFavorites(obj));
            }

            await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
        }

        /// <summary>
        /// The clicked breadcrumb entry arrives as the command parameter; anything that is not a
        /// NuxeoRepoItem is ignored. Search and favorites are left before the folder is listed.
        /// </summary>
        private void OnBreadcrumbClicked(object obj)
        {
            if (!CheckConnectionAndDisplayInfo() || !(obj is NuxeoRepoItem nuxeoRepoItem))
            {
                return;
            }

            DisableSearchAndFavoritesProperties();

            ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    GetChildrenAndFillItems(nuxeoRepoItem, null, m_CurrentSortParameters);
                }));
        }

        /// <summary>
        /// Cancels the running LoadManager transfer only while IsLoadInProgress is set; a
        /// TaskCanceledException thrown by the cancel call itself is only logged.
        /// </summary>
        private void OnCancelLoad(object obj)
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_CancelLoadTriggered);

            if (!IsLoadInProgress)
            {
                return;
            }

            try
            {
                LoadManager.CancelCurrentLoad();
            }
            catch (TaskCanceledException ex)
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_CancelTask);
                Logger.Write(LogLevel.Debug, ex.Message);
            }
        }

        /// <summary>
        /// Copy and cut only fill the internal clipboard; nothing reaches the server until paste.
        /// KeepSource true marks a copy, which keeps the clipboard for further pastes.
        /// </summary>
        private void OnCopyCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowCopy(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext)))
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_CopyCommandNotSuitable);
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerCopy);

            List<NuxeoRepoItem> items = ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext);
            m_relocateParameters.Reset();
            m_relocateParameters.Items.AddRange(items);
            m_relocateParameters.KeepSource = true;
        }

        /// <summary>
        /// Asks for a name and creates the folder inside the current folder; closing the dialog
        /// without OK creates nothing.
        /// </summary>
        private async void OnCreateFolderCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowCreateFolder(m_currentContext, SelectedItems, IsSearchModeActive || IsFavoritesModeActive))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerCreateFolder);

            NameInputViewModel nameInputViewModel = new NameInputViewModel();
            bool? dialogResult = nameInputViewModel.ShowDialog<NameInputView>(NameInputViewRes.WindowTitle);

            // If User does not want to take any action
            if (dialogResult == null || !(bool)dialogResult)
            {
                return;
            }

            try
            {
                // Folder erzeugen
                await Task.Run(() => m_documentIntegrator.CreateFolder(nameInputViewModel.Foldername, m_currentContext));

                // Wartezeit für ASync-Prozesse einbauen => Betrifft das Aktualisieren des Folders.
                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));

                // Element nachladen
                await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_CreateFolder, nameInputViewModel.Foldername), () => OnCreateFolderCommand(obj));
            }
        }

        /// <summary>
        /// CreateNewVersionWithDialog checks suitability itself and uses only the first selected
        /// item.
        /// </summary>
        private void OnCreateNewVersionCommand(object obj)
        {
            CreateNewVersionWithDialog(SelectedItems);
        }

        /// <summary>
        /// Same as copy but with KeepSource false, which makes the paste a move and empties the
        /// clipboard after it.
        /// </summary>
        private void OnCutCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowCut(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext)))
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_CutCommandNotSuitable);
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerCut);

            List<NuxeoRepoItem> items = ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext);
            m_relocateParameters.Reset();
            m_relocateParameters.Items.AddRange(items);
            m_relocateParameters.KeepSource = false;
        }

        /// <summary>
        /// Deletes the valid selected items after confirmation; the text names the item when only
        /// one is deleted, and only Yes continues. Items that could not be deleted come back and
        /// are named in a warning, the others leave the clipboard, and the view reloads.
        /// </summary>
        private async void OnDeleteCommand(object obj)
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerDelete);

            if (!MenuVisibilityManager.ShowDelete(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext)))
            {
                return;
            }

            List<NuxeoRepoItem> itemsToDelete = ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext);

            if (!itemsToDelete.Any())
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_NoContentInCurrentContext);
                return;
            }

            // Confirmation by User
            MessageBoxResult confirmationResult =
                MessageBox.Show(
                    itemsToDelete.Count == 1
                        ? string.Format(NuxeoPanelViewRes.Text_DeleteOneItem, itemsToDelete[0].Title)
                        : NuxeoPanelViewRes.Text_DeleteMultipleItems,
                    NuxeoPanelViewRes.Caption_DeleteItemsMessagebox, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            if (confirmationResult == MessageBoxResult.No || confirmationResult == MessageBoxResult.Cancel)
            {
                return;
            }

            try
            {
                List<NuxeoRepoItem> notDeletedItems = await Task.Run(() => m_documentIntegrator.DeleteItems(itemsToDelete));

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));

                if (notDeletedItems.Any())
                {
                    StringBuilder sb = new StringBuilder();

                    foreach (NuxeoRepoItem item in notDeletedItems)
                    {
                        sb.AppendLine(item.Title);
                    }

                    string notification = string.Format(NuxeoPanelViewRes.Notification_Delete, sb.ToString());

                    ShowNotification(notification, LogLevel.Warning);
                }

                // Remove from clipboard (prevents, delete -> paste into new context)
                RemoveDeletedItemsFromClipboard(itemsToDelete, notDeletedItems, m_relocateParameters);

                // Reload
                await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
            }
            catch (Exception ex)
            {
                HandleException(ex, Strings.NuxeoPanelViewModel_Error_DeleteItems, () => OnDeleteCommand(obj));
            }
        }

        private void OnDownloadFileCommand(object obj)
        {
            DownloadFile(SelectedItems);
        }

        /// <summary>
        /// Edits title and description of the first selected document. The item is fetched fresh so
        /// the dialog starts from server values, with an empty description when Properties is null.
        /// Closing without OK returns before the reload; a failure is handled and still reloads.
        /// </summary>
        private async void OnEditDocumentCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowEditDocument(SelectedItems))
            {
                return;
            }

            try
            {
                NuxeoRepoItem repoItem = m_documentIntegrator.GetItemForUid(SelectedItems[0].Uid);

                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_EditDocument);

                string descriptionText = string.Empty;
                if (repoItem.Properties != null)
                {
                    descriptionText = repoItem.Properties.Description;
                }

                EditDocumentViewModel editDocumentInputViewModel = new EditDocumentViewModel(repoItem.Title, descriptionText);
                bool? dialogResult = editDocumentInputViewModel.ShowDialog<EditDocumentView>(EditDocumentViewRes.Window_Title);

                // Keine unvollständige Änderung bewirken
                if (dialogResult == null || !(bool)dialogResult)
                {
                    return;
                }

                await Task.Run(() => m_documentIntegrator.EditDocument(repoItem, editDocumentInputViewModel.Name, editDocumentInputViewModel.Description));

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_EditDocument, SelectedItems[0].Title), () => OnEditDocumentCommand(obj));
            }

            await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
        }

        /// <summary>
        /// Sets the offset to 0 in place and re-runs the active query with paging kept; outside
        /// search mode this is the current folder listing.
        /// </summary>
        private void OnFirstPageCommand(object obj)
        {
            m_CurrentPagingParameters.CurrentPageOffset = 0;

            if (IsSearchModeActive)
            {
                StartSimpleSearch(m_currentSearchString, m_currentSearchFilters, true);
            }
            else
            {
                GetChildrenAndFillItems(m_currentContext, m_CurrentPagingParameters, m_CurrentSortParameters);
            }
        }

        private void OnGetRoot(object obj)
        {
            if (!CheckConnectionAndDisplayInfo())
            {
                return;
            }

            DisableSearchAndFavoritesProperties();
            GetRootAndFillItems();
        }

        private void OnHideFavorites(object obj)
        {
            IsFavoritesResultEmpty = false;
            IsFavoritesModeActive = false;

            ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ReloadCurrentContext();
                }
            ));
        }

        /// <summary>
        /// Acts only when the last paging result reported a last page; PagingManager computes the
        /// offset from the current paging state.
        /// </summary>
        private void OnLastPageCommand(object obj)
        {
            if (!m_CurrentPagingParameters.IsLastPageAvailable)
            {
                return;
            }

            m_CurrentPagingParameters.CurrentPageOffset = PagingManager.GetLastPageOffset(m_CurrentPagingParameters);

            if (IsSearchModeActive)
            {
                StartSimpleSearch(m_currentSearchString, m_currentSearchFilters, true);
            }
            else
            {
                GetChildrenAndFillItems(m_currentContext, m_CurrentPagingParameters, m_CurrentSortParameters);
            }
        }

        /// <summary>
        /// Acts only when a next page was reported; the new offset comes from PagingManager and the
        /// active query runs again with it.
        /// </summary>
        private void OnNextPageCommand(object obj)
        {
            if (!m_CurrentPagingParameters.IsNextPageAvailable)
            {
                return;
            }

            m_CurrentPagingParameters.CurrentPageOffset = PagingManager.GetNextPageOffset(m_CurrentPagingParameters);

            if (IsSearchModeActive)
            {
                StartSimpleSearch(m_currentSearchString, m_currentSearchFilters, true);
            }
            else
            {
                GetChildrenAndFillItems(m_currentContext, m_CurrentPagingParameters, m_CurrentSortParameters);
            }
        }

        /// <summary>
        /// Opens the single selected item, or the current folder when several items or the up-row
        /// are selected.
        /// </summary>
        private void OnOpenInBrowser(object obj)
        {
            if (!MenuVisibilityManager.ShowOpenInBrowser(SelectedItems, m_currentContext, IsSearchModeActive || IsFavoritesModeActive))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_OpenInBrowser);

            NuxeoRepoItem targetContext = null;

            if (SelectedItems.Count == 1 && SelectedItems[0].Title != Strings.PARENTFOLDER)
            {
                targetContext = SelectedItems[0];
            }
            else
            {
                targetContext = m_currentContext;
            }

            m_documentIntegrator.OpenInBrowser(ConnectionSettingsModel.Instance.HostUrl, targetContext);
        }

        /// <summary>
        /// The current user's Uid goes along with the request, so this reads m_currentUser set by
        /// the login signal.
        /// </summary>
        private void OnOpenInNuxeoDrive(object obj)
        {
            if (!MenuVisibilityManager.ShowEditInNuxeoDrive(SelectedItems, m_currentUser, GeneralSettingsModel.Instance.NuxeoDriveEnabled))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_OpenInNuxeoDrive, SelectedItems[0].Properties.FileContent.Name, SelectedItems[0].Uid));

            m_documentIntegrator.OpenInNuxeoDrive(SelectedItems[0], m_currentUser.Uid);
        }

        /// <summary>
        /// Opens the first selected document through WOPI when the setting enables it and the rule
        /// allows it.
        /// </summary>
        private void OnOpenWithWopi(object obj)
        {
            if (!MenuVisibilityManager.ShowEditInWopi(SelectedItems, GeneralSettingsModel.Instance.WopiEnabled))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_OpenWithWopi, SelectedItems[0].Properties.FileContent.Name, SelectedItems[0].Uid));

            m_documentIntegrator.OpenWithWopi(SelectedItems[0]);
        }

        /// <summary>
        /// Relocates the clipboard items into the target ListViewUtil picks from selection and
        /// current folder. A cut is cleared after pasting so it cannot be moved twice, while a copy
        /// stays for further pastes; the view reloads after any move and after a copy into the
        /// shown folder.
        /// </summary>
        private async void OnPasteCommand(object obj)
        {
            if (m_relocateParameters == null || !m_relocateParameters.Items.Any() || !MenuVisibilityManager.ShowPaste(m_relocateParameters, SelectedItems, m_currentContext, IsSearchModeActive || IsFavoritesModeActive))
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_PasteCommandNotSuitable);
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerPaste);

            try
            {
                NuxeoRepoItem target = ListViewUtil.GetTargetForPasteAction(SelectedItems, m_currentContext);
                List<NuxeoRepoItem> relocatedItems = await Task.Run(() =>
                        {
                            return m_documentIntegrator.RelocateItems(m_relocateParameters, target);
                        }
                    );

                HandleNotificationForRelocatedItems(relocatedItems, m_relocateParameters);

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));

                if (!m_relocateParameters.KeepSource || (m_relocateParameters.KeepSource && target == m_currentContext))
                {
                    await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
                }

                // Clear Clipboard
                if (!m_relocateParameters.KeepSource)
                {
                    m_relocateParameters.Reset();
                }
            }
            catch (Exception e)
            {
                HandleException(e, Strings.NuxeoPanelViewModel_Exception_PasteException, () => OnPasteCommand(obj));
            }
        }

        /// <summary>
        /// PagingManager.GetPreviousPageOffset computes the new offset from the current one before
        /// the active query runs again.
        /// </summary>
        private void OnPreviousPageCommand(object obj)
        {
            m_CurrentPagingParameters.CurrentPageOffset = PagingManager.GetPreviousPageOffset(m_CurrentPagingParameters);

            if (IsSearchModeActive)
            {
                StartSimpleSearch(m_currentSearchString, m_currentSearchFilters, true);
            }
            else
            {
                GetChildrenAndFillItems(m_currentContext, m_CurrentPagingParameters, m_CurrentSortParameters);
            }
        }

        /// <summary>
        /// Manual reconnect: the precondition retry counter starts again from zero before
        /// ConnectionReload.
        /// </summary>
        private void OnReconnect(object obj)
        {
            try
            {
                m_retries = 0;
                ConnectionReload();
            }
            catch (Exception ex)
            {
                HandleException(ex, Strings.NuxeoPanelViewModel_Exception_Check_Connection, () => OnReconnect(obj));
            }
        }

        /// <summary>
        /// Refresh is refused with a notification when disconnected; otherwise the active mode
        /// reloads.
        /// </summary>
        private void OnRefresh(object obj)
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerRefresh);

            if (!CheckConnectionAndDisplayInfo())
            {
                return;
            }

            ReloadCurrentContext();
        }

        /// <summary>
        /// Removes the first selected item from the favorites; the reload after the try block runs
        /// whether the call succeeded or failed.
        /// </summary>
        private async void OnRemoveFromFavorites(object obj)
        {
            if (!MenuVisibilityManager.ShowRemoveFromFavorites(SelectedItems))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_RemoveFromFavorites, SelectedItems[0].Title, SelectedItems[0].Uid));

            try
            {
                await Task.Run(() => m_documentIntegrator.RemoveFromFavorites(SelectedItems[0]));

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_RemoveFromFavorites, SelectedItems[0].Properties.FileContent?.Name, SelectedItems[0].Uid),
                   () => OnRemoveFromFavorites(obj));
            }

            await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
        }

        /// <summary>
        /// Replaces the first selected document's content with one chosen file. Cancelling the
        /// dialog returns without a reload; after an attempt the view reloads whether it failed or
        /// not.
        /// </summary>
        private async void OnReplaceCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowReplace(SelectedItems))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_ReplaceCommand);

            // Show File Dialog to get target file to upload
            string selectedFile;
            using (WinForms.OpenFileDialog openFileDialog = new WinForms.OpenFileDialog())
            {
                openFileDialog.Multiselect = false;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Filter = Strings.DIALOG_FILTER_ALL;
                if (openFileDialog.ShowDialog() == WinForms.DialogResult.OK)
                {
                    selectedFile = openFileDialog.FileName;
                }
                else
                {
                    return;
                }
            }

            if (string.IsNullOrEmpty(selectedFile))
            {
                return;
            }

            try
            {
                await Task.Run(() => m_documentIntegrator.ReplaceFile(SelectedItems[0], selectedFile));

                await Task.Run(() => Thread.Sleep(GeneralConstants.IndexingWaitTimeInMilliseconds));
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_Replace, SelectedItems[0], selectedFile), () => OnReplaceCommand(obj));
            }

            await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(() => { ReloadCurrentContext(); }));
        }

        /// <summary>
        /// Downloads the valid selected items to local paths and opens a new Outlook mail with them
        /// attached. Unlike the other transfers it returns silently during another load. An item
        /// whose path comes back empty failed; those are named in a warning and left out of the
        /// mail.
        /// </summary>
        private async void OnSendAsAttachment(object obj)
        {
            if (!MenuVisibilityManager.ShowSendAsAttachment(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext)))
            {
                return;
            }

            if (IsLoadInProgress)
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_TriggerSendAsAttachment);

            var progress = new Progress<string>(
                    file =>
                    {
                        LoadProgress = string.Format(NuxeoPanelViewRes.TextAttaching, file) + Strings.PARENTFOLDER;
                    });

            CancellationTokenSource loadCancellationTokenSource = new CancellationTokenSource();

            IsLoadInProgress = true;

            try
            {
                List<Tuple<NuxeoRepoItem, string>> itemFilePathMapping =
                   await Task.Run(
                       () =>
                          m_documentIntegrator.DownloadItemAndReturnPath(ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext), progress, loadCancellationTokenSource));

                IEnumerable<Tuple<NuxeoRepoItem, string>> notDownloadedItems =
                   itemFilePathMapping.Where(x => string.IsNullOrEmpty(x.Item2));

                if (notDownloadedItems.Any())
                {
                    // Some Items could not be Downloaded -> Aggregate Infos for Notification

                    StringBuilder sb = new StringBuilder();

                    foreach (Tuple<NuxeoRepoItem, string> item in notDownloadedItems)
                    {
                        sb.AppendLine(item.Item1.Title);
                    }

                    string notification = string.Format(NuxeoPanelViewRes.Notificiation_Attachments, sb.ToString());

                    ShowNotification(notification, LogLevel.Warning);

                    Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_ItemsDownloadFailed, sb.ToString()));
                }

                // Create Outlook Message With Attachments, the downloaded files are using
                InboxHelper.CreateNewMailWithAttachments(itemFilePathMapping.Where(x => !string.IsNullOrEmpty(x.Item2)).ToList());
            }
            catch (TaskCanceledException e)
            {
                Logger.Write(LogLevel.Error, e.Message);
            }
            catch (Exception ex)
            {
                // Cleared before the error is handled, so a retry after a new token is not blocked.
                IsLoadInProgress = false;
                HandleException(ex, Strings.NuxeoPanelViewModel_Error_DownloadFile, () => OnSendAsAttachment(obj));
            }
            finally
            {
                // The finally block clears the flag on every path, including cancellation.
                IsLoadInProgress = false;
            }
        }

        /// <summary>
        /// Builds a new mail with links to the valid selected items from the configured host name;
        /// nothing is downloaded.
        /// </summary>
        private void OnSendAsLink(object obj)
        {
            if (!MenuVisibilityManager.ShowSendAsLink(() => ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext)))
            {
                return;
            }

            InboxHelper.CreateNewMailWithLinks(ConnectionSettings.Instance.Hostname, ListViewUtil.GetValidItemsForOperation(SelectedItems, m_currentContext));
        }

        /// <summary>
        /// Opens the modal settings dialog; ConnectionReload also calls this with null when
        /// credentials are missing.
        /// </summary>
        private void OnSettings(object obj)
        {
            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_SettingsTrigger);

            // open dialog
            SettingsViewModel settingsViewModel = new SettingsViewModel();
            settingsViewModel.ShowDialog<SettingsView>(SettingsViewRes.Window_Title);
        }

        /// <summary>
        /// Lists the favorites with their own paging state and the current sort, leaving search
        /// mode first. When there are none, IsFavoritesResultEmpty hides the list view, the loading
        /// row stays in Items and NavigationContextChanged is not raised.
        /// </summary>
        private async void OnShowFavorites(object obj)
        {
            if (!CheckConnectionAndDisplayInfo())
            {
                return;
            }

            IsFavoritesModeActive = true;
            IsSearchModeActive = false;
            IsSearchResultEmpty = false;

            try
            {
                ClearItemsAndAddLoadingItem();

                ChildrenWithPagingInfo childrenWithPagingInfo = await Task.Run(() => m_documentIntegrator.FetchAllFavorites(m_CurrentFavoritesPagingParameters, m_CurrentSortParameters));
                m_CurrentFavoritesPagingParameters = childrenWithPagingInfo.PagingParameters;

                if (!childrenWithPagingInfo.Children.Any())
                {
                    IsFavoritesResultEmpty = true;
                    return;
                }

                Items = new ObservableCollection<NuxeoRepoItem>(childrenWithPagingInfo.Children);

                if (ThisAddinPresentation.Dispatcher != null)
                {
                    await ThisAddinPresentation.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            OnListContextChanged(EventArgs.Empty);
                        }));
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, Strings.NuxeoPanelViewModel_Error_ShowFavorites, () => OnShowFavorites(obj));
            }
        }

        private async void OnShowMetadataCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowMetadata(SelectedItems))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, string.Format(Strings.NuxeoPanelViewModel_Verbose_ShowMetadata, SelectedItems[0].Title, SelectedItems[0].Uid));

            try
            {
                // The two-letter UI language code is passed to FetchMetadataHtml together with the
                // first selected item.
                string lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                ShowMetadataViewModel viewModel = new ShowMetadataViewModel(await Task.Run(() =>
                        m_documentIntegrator.FetchMetadataHtml(SelectedItems[0], lang)));
                viewModel.ShowDialog<ShowMetadataView>(ShowMetadataViewRes.WindowTitle);
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_ShowMetadata, SelectedItems[0].Properties.FileContent?.Name, SelectedItems[0].Uid),
                   () => OnShowMetadataCommand(obj));
            }
        }

        private async void OnShowVersionsCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowVersions(SelectedItems))
            {
                return;
            }

            try
            {
                Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_ShowVersions);

                // The versions dialog receives DownloadFile as its download callback, so
                // downloading a version goes through the same folder picker and guards.
                ShowVersionsViewModel viewModelData =
                    new ShowVersionsViewModel((await Task.Run(() => m_documentIntegrator.FetchDocumentVersions(SelectedItems[0].Uid))).Children, SelectedItems[0].Title, (items) => DownloadFile(items));

                viewModelData.ShowDialog<ShowVersionsView>(ShowVersionsViewRes.WindowTitle);
            }
            catch (Exception ex)
            {
                HandleException(ex, string.Format(Strings.NuxeoPanelViewModel_Error_ShowVersions, SelectedItems[0]), () => OnShowVersionsCommand(obj));
            }
        }

        /// <summary>
        /// Uploads files picked in a dialog into the current folder. Files with either mail
        /// extension are checked for duplicates first; skipped ones are removed, and an abort or an
        /// empty remainder ends without an upload.
        /// </summary>
        private async void OnUploadFileCommand(object obj)
        {
            if (!MenuVisibilityManager.ShowUpload(m_currentContext, SelectedItems, IsSearchModeActive || IsFavoritesModeActive))
            {
                return;
            }

            Logger.Write(LogLevel.Debug, Strings.NuxeoPanelViewModel_Verbose_UploadFileCommand);

            using (WinForms.OpenFileDialog openFileDialogSelectFile = new WinForms.OpenFileDialog())
            {
                openFileDialogSelectFile.Multiselect = true;
                openFileDialogSelectFile.RestoreDirectory = true;
                openFileDialogSelectFile.Filter = Strings.DIALOG_FILTER_ALL;
                if (openFileDialogSelectFile.ShowDialog() == WinForms.DialogResult.OK)
                {
                    string[] filePathArr = openFileDialogSelectFile.FileNames;

                    if (filePathArr == null || !filePathArr.Any())
                    {
                        return;
                    }

                    // Falls es sich um Dateien handelt, wird eine Prüfung auf potenzielle Mails durchgeführt, welche ggf. entfernt werden.
                    List<string> emailDropEntries = filePathArr.Where(item => (Path.GetExtension(item).Equals(Strings.FILE_EXTENSION_EMAIL, StringComparison.OrdinalIgnoreCase) || Path.GetExtension(item).Equals(Strings.FILE_EXTENSION_EMAIL_UNSAFE, StringComparison.OrdinalIgnoreCase))).ToList();

                    // The duplicate check runs here even when no mail files were picked, then with
                    // an empty list.
                    List<string> skippedEmails = EmailDuplicationManager.GetSkippedEmails(emailDropEntries, m_documentIntegrator, out bool abortByUser);

                    List<string> remainingFiles = filePathArr.ToList();

                    // Unterscheidung zwischen gedropten Mails und Dateien:
                    if (skippedEmails.Any())
                    {
                        foreach (string skippedMailPath in skippedEmails)
                        {
                            remainingFiles.Remove(skippedMailPath);
                        }
                    }

                    string[] remainingFilePathArr = remainingFiles.ToArray();

                    if (abortByUser || !remainingFilePathArr.Any())
                    {
                        return;
                    }

                    // The completion callback reloads the current folder, which is also the upload
                    // target.
                    await UploadFiles(m_currentContext, () => DisableProgressBarAndReloadContent(m_currentContext), remainingFilePathArr);
                }
            }
        }

        #endregion UI Commands

        #endregion Methods
    }
}
