/*
 * Code-behind for a WPF panel that lists repository items in a ListView with a GridView, and
 * passes search, navigation, selection, drag-and-drop and context-menu actions to a
 * NuxeoPanelViewModel taken from DataContext. Nearly every handler returns early when DataContext
 * is not that view model. UserControl_Loaded subscribes to the view model's events, and each
 * navigation context change then redraws the breadcrumb, the paging and the columns from
 * RuntimeSettings. Column widths, column order and sort state go back into RuntimeSettings and are
 * saved as the user resizes, moves or clicks headers. The search bar methods keep the last search
 * text and filters, so later searches reuse them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation.Controls;
using Mitator.OutlookClient.Presentation.Events;
using Mitator.OutlookClient.Presentation.Helper;
using Mitator.OutlookClient.Presentation.Interaction;
using Mitator.OutlookClient.Presentation.Settings;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Point = System.Windows.Point;
using UserControl = System.Windows.Controls.UserControl;

namespace Mitator.OutlookClient.Presentation
{
    [ExcludeFromCodeCoverage]
    public partial class NuxeoPanelView : UserControl
    {
        /// <summary>
        /// Width of the type column while at least one row is expanded (m_expandCount &gt; 0),
        /// otherwise the standard width below; SetListViewColumns and OnToggleRow both pick between
        /// the two.
        /// </summary>
        private const int typeWidthExpanded = 60;
        private const int typeWidthStandard = 40;

        /// <summary>
        /// Nested dispatcher frame pushed when focus enters the context menu and ended when focus
        /// leaves it; null until the first push has run.
        /// </summary>
        private DispatcherFrame _frame;

        /// <summary>
        /// Filters sent with every simple search. SearchBar_filtersChanged stores the list it is
        /// given as is, and SearchBar_resetSearch empties it.
        /// </summary>
        private List<DefaultSearchFilter> m_CurrentDefaultFilters;
        /// <summary>
        /// Drop target chosen in the most recent DragOver; ListView_Drop uses it and then sets it
        /// back to null.
        /// </summary>
        private NuxeoRepoItem m_dropTarget;
        /// <summary>
        /// Number of rows whose type cell is expanded. OnToggleRow raises and lowers it, and it is
        /// set to zero on each navigation context change.
        /// </summary>
        private int m_expandCount;
        /// <summary>
        /// Cached column settings; null or empty means they have not been loaded or written yet.
        /// </summary>
        private ListViewSettings m_listViewSettings;
        /// <summary>
        /// Last text passed to SearchBar_searchCalled, reused when going back to results or
        /// changing filters.
        /// </summary>
        private string m_SimpleSearchText;
        /// <summary>
        /// Position of the last non-right mouse press, relative to the window root, used as the
        /// drag origin.
        /// </summary>
        private Point m_start;

        public NuxeoPanelView()
        {
            InitializeComponent();

            // A header dragged to a new place raises a Move action here, which
            // OnGridViewCollectionChanged saves as the new column order.
            gridView.Columns.CollectionChanged += OnGridViewCollectionChanged;
            m_CurrentDefaultFilters = new List<DefaultSearchFilter>();
        }

        /// <summary>
        /// Clears the stored text and filters before the view model resets, so a later
        /// back-to-results or filter change searches with null text and no filters.
        /// </summary>
        public void SearchBar_resetSearch()
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            m_CurrentDefaultFilters.Clear();
            m_SimpleSearchText = null;

            viewModel.ResetSimpleSearch();
        }

        /// <summary>
        /// The text is stored so that going back to results and filter changes rerun the same query
        /// with the current filters.
        /// </summary>
        public void SearchBar_searchCalled(string searchText)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            m_SimpleSearchText = searchText;
            viewModel.StartSimpleSearch(searchText, m_CurrentDefaultFilters, false);
        }

        /// <summary>
        /// Reruns the stored query unchanged; before any search the text is still null.
        /// </summary>
        internal void SearchBar_BackToSearchResultsCalled()
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            viewModel.StartSimpleSearch(m_SimpleSearchText, m_CurrentDefaultFilters, false);
        }

        /// <summary>
        /// Only the filters change; the last search text is sent again with the new list.
        /// </summary>
        internal void SearchBar_filtersChanged(List<DefaultSearchFilter> filters)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            m_CurrentDefaultFilters = filters;
            viewModel.StartSimpleSearch(m_SimpleSearchText, filters, false);
        }

        /// <summary>
        /// Folders, and the favorites entry matched by its title, are opened as navigation targets;
        /// every other item is shown.
        /// </summary>
        private static void CallDefaultCommand(NuxeoPanelViewModel viewModel, NuxeoRepoItem nuxeoRepoItem)
        {
            if (nuxeoRepoItem.IsFolder || nuxeoRepoItem.Title == R.FavoritesTitle)
            {
                viewModel.OpenFolder(nuxeoRepoItem);
            }
            else
            {
                viewModel.ShowItem(nuxeoRepoItem);
            }
        }

        /// <summary>
        /// Hit-tests the point and, when the visual hit is not a T, walks up the visual parents to
        /// the nearest T. A click on a TextBlock inside a row, for example, resolves to its
        /// ListViewItem. Returns null when nothing is hit or no ancestor is a T.
        /// </summary>
        private static T GetTrackedUIElement<T>(UIElement control, Point point) where T : class
        {
            var hitTestResult = VisualTreeHelper.HitTest(control, point);
            var result = hitTestResult?.VisualHit as T;

            if (result == null && hitTestResult != null)
                for (var elem = hitTestResult.VisualHit as DependencyObject;
                    elem != null;
                    elem = VisualTreeHelper.GetParent(elem))
                {
                    if (!(elem is T relevantElement)) continue;
                    result = relevantElement;
                    break;
                }

            return result;
        }

        /// <summary>
        /// When several items are selected and the left button goes down on one of them without
        /// Ctrl or Shift alone, the press is marked handled so the ListView does not collapse the
        /// selection on press. With three items selected, pressing on the second keeps all three,
        /// which lets them be dragged together. ListView_PreviewMouseUp narrows the selection on
        /// release instead.
        /// </summary>
        private static void PreventUnselecting(object sender, MouseButtonEventArgs e, NuxeoPanelViewModel viewModel)
        {
            var listView = sender as UIElement;
            var listViewItem = GetTrackedUIElement<ListViewItem>(listView, e.GetPosition(listView));
            var itemUnderClick = listViewItem?.DataContext as NuxeoRepoItem;

            if (itemUnderClick == null)
                return;

            var selectedItems = viewModel.SelectedItems;
            if (selectedItems != null && selectedItems.Count > 1 && selectedItems.Contains(itemUnderClick) &&
                Keyboard.Modifiers != ModifierKeys.Control &&
                Keyboard.Modifiers != ModifierKeys.Shift &&
                e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Adds one PropertyChanged handler to each current column and passes only ActualWidth
        /// changes to OnHeaderWidthChanged. SetListViewColumns calls it right after creating a
        /// fresh set of columns.
        /// </summary>
        private void AddActualWidthChangedEventToColumns()
        {
            for (var i = 0; i < gridView.Columns.Count; i++)
                ((INotifyPropertyChanged) gridView.Columns[index: i]).PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == @"ActualWidth")
                        OnHeaderWidthChanged(sender, e);
                };
        }

        /// <summary>
        /// Writes the panel size to RuntimeSettings and saves on every size change, but only once
        /// the control is loaded. Convert.ToInt32 rounds half to even, so a width of 120.5 is
        /// stored as 120.
        /// </summary>
        private void Addin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var panel = sender as NuxeoPanelView;
            if (panel == null || !IsLoaded)
                return;

            var settings = RuntimeSettings.Instance;
            settings.Addin_Width = Convert.ToInt32(panel.ActualWidth);
            settings.Addin_Height = Convert.ToInt32(panel.ActualHeight);
            settings.SaveAndReload();
        }

        /// <summary>
        /// A hidden column gets width 0.
        /// </summary>
        private int GetColumnWidth(ListViewColumnSetting setting)
        {
            if (!setting.IsVisible)
                return 0;

            return setting.Width;
        }

        /// <summary>
        /// The drop target is the item under the cursor, or the current folder when the cursor is
        /// over empty list space. DragDropUtil picks the effect from the data, the modifier keys,
        /// whether favorites or search mode is active, and that target.
        /// </summary>
        private void ListView_DragOver(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            var currentPosition = e.GetPosition(sender as IInputElement);

            var listViewItem = GetTrackedUIElement<ListViewItem>(sender as UIElement, currentPosition);
            var dropTarget = listViewItem?.DataContext as NuxeoRepoItem;

            m_dropTarget = dropTarget ?? viewModel.CurrentContext;

            e.Effects = DragDropUtil.GetDragDropEffect(e.Data, Keyboard.Modifiers,
                viewModel.IsFavoritesModeActive || viewModel.IsSearchModeActive, m_dropTarget);
            e.Handled = true;
        }

        /// <summary>
        /// Drops onto the target picked in the preceding DragOver, not one found again at the drop
        /// point.
        /// </summary>
        private void ListView_Drop(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            viewModel.DropBufferData(e.Data, m_dropTarget);
            m_dropTarget = null;
        }

        /// <summary>
        /// Only a ListViewItem holding a NuxeoRepoItem counts; items of the root folder type are
        /// ignored, and all others run the default open or show command.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            NuxeoPanelViewModel viewModel;
            if ((viewModel = DataContext as NuxeoPanelViewModel) == null)
                return;

            var listView = sender as UIElement;
            var listViewItem = GetTrackedUIElement<ListViewItem>(listView, e.GetPosition(listView));
            if (listViewItem?.Content == null)
                return;

            if (!(listViewItem.Content is NuxeoRepoItem nuxeoItem) || nuxeoItem.Type == R.RootFolder)
                return;

            CallDefaultCommand(viewModel, nuxeoItem);
        }

        /// <summary>
        /// Hit-tests the whole control. Unless Ctrl or Shift alone is held, a press whose visual
        /// hit does not have exactly the ListBoxItem runtime type clears the selection.
        /// </summary>
        private void ListView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var mouseClickTarget = VisualTreeHelper.HitTest(this, e.GetPosition(this));

            if (mouseClickTarget.VisualHit.GetType() != typeof(ListBoxItem) &&
                Keyboard.Modifiers != ModifierKeys.Control &&
                Keyboard.Modifiers != ModifierKeys.Shift)
                listView.UnselectAll();
        }

        private void ListView_MouseMove(object sender, MouseEventArgs e)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            var element = sender as UIElement;
            if (element == null)
                return;

            // Taken relative to the same root as m_start in ListView_PreviewMouseDown, so the
            // difference is the distance moved since the press.
            var mousePos = e.GetPosition(null);
            var difference = m_start - mousePos;
            var isThumb = e.OriginalSource as FrameworkElement is Thumb;

            // A drag starts once either axis passes its system threshold. Moves that start on a
            // Thumb, such as a column header gripper, are ignored, as are moves while the context
            // menu is open.
            if (e.LeftButton == MouseButtonState.Pressed &&
                (Math.Abs(difference.X) > SystemParameters.MinimumHorizontalDragDistance ||
                 Math.Abs(difference.Y) > SystemParameters.MinimumVerticalDragDistance) &&
                !isThumb &&
                !listViewContextMenu.IsOpen)
            {
                // With nothing selected there is nothing to drag, so no drag is registered.
                if (listView.SelectedItems.Count == 0)
                    return;

                // Every selected item is cast to NuxeoRepoItem and passed with the position inside
                // the sender and the current modifier keys.
                var selectedItems = listView.SelectedItems.Cast<NuxeoRepoItem>().ToList();
                viewModel.RegisterDragStart(element, e.GetPosition(element), Keyboard.Modifiers, selectedItems);
            }
        }

        /// <summary>
        /// Right-button presses return early, so they neither move the drag origin nor go through
        /// PreventUnselecting.
        /// </summary>
        private void ListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
                return;

            m_start = e.GetPosition(null);

            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            PreventUnselecting(sender, e, viewModel);
        }

        private void ListView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only the left button's release narrows the selection.
            if (e.ChangedButton != MouseButton.Left)
                return;

            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            var listView = sender as UIElement;
            var listViewItem = GetTrackedUIElement<ListViewItem>(listView, e.GetPosition(listView));
            var itemUnderClick = listViewItem?.DataContext as NuxeoRepoItem;

            if (itemUnderClick == null) return;

            // Counterpart of PreventUnselecting. With items A, B and C selected, pressing and
            // releasing on B without Ctrl or Shift leaves only B selected, the same result as a
            // plain click but applied on release.
            var selectedItems = viewModel.SelectedItems;
            if (selectedItems != null && selectedItems.Count > 1 && selectedItems.Contains(itemUnderClick) &&
                Keyboard.Modifiers != ModifierKeys.Control &&
                Keyboard.Modifiers != ModifierKeys.Shift)
            {
                this.listView.SelectedItems.Clear();
                this.listView.SelectedItems.Add(itemUnderClick);
            }
        }

        /// <summary>
        /// Copies the ListView selection into viewModel.SelectedItems, replacing the whole list on
        /// each change; if the sender is any other control the list ends up empty.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null) return;

            var items = new List<NuxeoRepoItem>();
            if (sender == listView) items.AddRange(listView.SelectedItems.Cast<NuxeoRepoItem>());

            viewModel.SelectedItems.Clear();
            viewModel.SelectedItems.AddRange(items);
        }

        /// <summary>
        /// Refreshes the menu from the view model first, so separator visibility is computed from
        /// the updated state.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            viewModel.UpdateContextMenu();
            SetSeparatorVisibility(viewModel);
        }

        /// <summary>
        /// When focus enters an element whose logical parent is the context menu, a callback is
        /// queued that pushes a nested DispatcherFrame. That loop keeps processing messages, and
        /// the callback does not return, until OnLostFocusEvent sets Continue to false.
        /// </summary>
        private void OnGotFocusEvent(object sender, RoutedEventArgs e)
        {
            if (LogicalTreeHelper.GetParent((DependencyObject) e.OriginalSource) == listViewContextMenu)
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new DispatcherOperationCallback(
                        unused =>
                        {
                            _frame = new DispatcherFrame();
                            Dispatcher.PushFrame(_frame);
                            return null;
                        }), null);
        }

        /// <summary>
        /// Only Move actions are saved, with their old and new index; the Clear and Add calls in
        /// SetListViewColumns do not write settings here.
        /// </summary>
        private void OnGridViewCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                return;
            WriteListViewSettingsToSettingsFile(e.OldStartingIndex, e.NewStartingIndex);
        }

        /// <summary>
        /// On the first width change with no cached settings, the full column set is written and
        /// cached and no width is recorded. Later changes find the setting by header name and store
        /// the rounded ActualWidth.
        /// </summary>
        private void OnHeaderWidthChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_listViewSettings == null || !m_listViewSettings.Settings.Any())
            {
                WriteListViewSettingsToSettingsFile();
                m_listViewSettings = RuntimeSettings.Instance.ListViewSettings;
                return;
            }

            if (!(sender is GridViewColumn headerColumn))
                return;

            if (!(headerColumn.Header is ListViewColumnSetting headerSetting))
                return;

            var relevantSetting = m_listViewSettings.Settings.FirstOrDefault(x => x.HeaderName == headerSetting.HeaderName);

            if (relevantSetting == null)
                return;

            // A visible column resized below 10 pixels gets its Width set back to 10; the value
            // saved below is still read from ActualWidth at this point.
            if (relevantSetting.IsVisible && headerColumn.ActualWidth < 10)
                headerColumn.Width = 10;

            relevantSetting.Width = Convert.ToInt32(headerColumn.ActualWidth);
            RuntimeSettings.Instance.ListViewSettings = m_listViewSettings;
            RuntimeSettings.Instance.Save();
        }

        /// <summary>
        /// Clicks come either from the ListViewHeader built in SetListViewColumns (setting in
        /// DataContext) or from a plain GridViewColumnHeader (setting in Content).
        /// </summary>
        private void OnListColumnClicked(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            ListViewHeader header;
            ListViewColumnSetting headerColumn = null;
            if ((header = sender as ListViewHeader) != null)
            {
                headerColumn = header.DataContext as ListViewColumnSetting;
            }
            else if (sender is GridViewColumnHeader gridViewColumnHeader)
            {
                headerColumn = gridViewColumnHeader.Content as ListViewColumnSetting;
            }

            // Type, share link alias and icon columns are not sortable. Each click moves through
            // None, Ascending, Descending and back to None, then sorts the children and saves the
            // order.
            if (headerColumn != null && headerColumn.HeaderName != R.HeaderType &&
                headerColumn.HeaderName != R.HeaderShareLinkAlias && headerColumn.HeaderName != R.HeaderIcon)
            {
                Logger.Write(LogLevel.Debug, $"Sorting outlook list by {headerColumn.HeaderName}");
                if (headerColumn.SortOrder == System.Windows.Forms.SortOrder.None)
                    headerColumn.SortOrder = System.Windows.Forms.SortOrder.Ascending;
                else if (headerColumn.SortOrder == System.Windows.Forms.SortOrder.Ascending)
                    headerColumn.SortOrder = System.Windows.Forms.SortOrder.Descending;
                else
                    headerColumn.SortOrder = System.Windows.Forms.SortOrder.None;
                viewModel.SortChildren(headerColumn.HeaderName, headerColumn.SortOrder);
                WriteSortOrderToSettings(headerColumn.HeaderName, headerColumn.SortOrder);
            }
        }

        /// <summary>
        /// The expand count is reset before SetListViewColumns runs, so the type column is rebuilt
        /// at the standard width.
        /// </summary>
        private void OnListContextChanged(object sender, EventArgs args)
        {
            m_expandCount = 0;

            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            var navigationItems = viewModel.GetNavigationItems();
            breadcrumbNavigation.Visualize(navigationItems.ToList(), false);

            var pagingParameters = viewModel.GetCurrentPagingParameters();
            paging.Visualize(pagingParameters);

            SetListViewColumns();
        }

        private void OnLostFocusEvent(object sender, RoutedEventArgs e)
        {
            if (LogicalTreeHelper.GetParent((DependencyObject) e.OriginalSource) == listViewContextMenu)
            {
                // Ends the nested loop started in OnGotFocusEvent. _frame is assigned only inside
                // that queued callback, so it is still null when focus leaves before that has run.
                if (_frame != null)
                    _frame.Continue = false;
            }
        }

        private void OnNotificationsChanged(object sender, NotificationsEventArgs e)
        {
            notificationArea.Visualize(e);
        }

        /// <summary>
        /// Counts expanded type cells and sizes every column whose Header is this cell's column
        /// definition object. Two rows expanded give a count of 2 and width 60; collapsing one
        /// leaves 1 and still 60; collapsing both gives 0 and width 40. The view model is told of
        /// the toggle afterwards.
        /// </summary>
        private void OnToggleRow(object sender, ListViewToggleRowEventArgs args)
        {
            var viewModel = DataContext as NuxeoPanelViewModel;
            if (viewModel == null)
                return;

            var cell = sender as ListViewCellPresenter;
            if (cell == null || cell.ColumnDefinition == null) return;

            var correspondingColumns =
                (listView.View as GridView).Columns.Where(listed => listed.Header == cell.ColumnDefinition);

            if (cell.IsExpanded)
                m_expandCount++;
            else
                m_expandCount--;

            var width = m_expandCount > 0 ? typeWidthExpanded : typeWidthStandard;

            foreach (var correspondingColumn in correspondingColumns)
                correspondingColumn.Width = width;

            var item = cell.DataContext as NuxeoRepoItem;
            viewModel.ToggleListItem(item, cell.IsExpanded);
        }

        /// <summary>
        /// When Value is true, passes true to commandBar.Visualize and disables the search bar and
        /// the list. Breadcrumb and paging are cleared whatever the value.
        /// </summary>
        private void OnViewDisable(object sender, EventArgs<bool> args)
        {
            if (!(DataContext is NuxeoPanelViewModel))
                return;

            if (args.Value)
            {
                commandBar.Visualize(true);
                searchBar.IsEnabled = false;
                listView.IsEnabled = false;
            }

            breadcrumbNavigation.Visualize(new List<NuxeoRepoItem>(), false);
            paging.Visualize(null);
        }

        /// <summary>
        /// Undoes the disabling done in OnViewDisable; breadcrumb and paging stay empty until the
        /// next navigation context change redraws them.
        /// </summary>
        private void OnViewEnable(object sender, EventArgs args)
        {
            if (!(DataContext is NuxeoPanelViewModel))
                return;

            commandBar.Visualize(false);
            searchBar.IsEnabled = true;
            listView.IsEnabled = true;
        }

        /// <summary>
        /// Reloads settings and, when any exist, rebuilds the columns from the visible settings
        /// ordered by Position. Each column gets a ListViewHeader header that reports clicks and a
        /// ListViewCellPresenter cell that reports row toggles. The type column takes its width
        /// from the expand count, and every other column from its setting.
        /// </summary>
        private void SetListViewColumns()
        {
            m_listViewSettings = RuntimeSettings.Instance.ListViewSettings;

            // With no stored settings, the existing columns stay as they are, with the width
            // handlers they already have.
            if (m_listViewSettings != null && m_listViewSettings.Settings.Any())
            {
                gridView.Columns.Clear();

                foreach (var s in m_listViewSettings.Settings.Where(x => x.IsVisible).OrderBy(x => x.Position).ToList())
                {
                    var isType = s.HeaderName == R.HeaderType;
                    var width = typeWidthStandard;
                    if (isType && m_expandCount > 0)
                        width = typeWidthExpanded;

                    var column = new GridViewColumn
                    {
                        Header = s,
                        Width = isType ? width : GetColumnWidth(s)
                    };

                    var headerFactory = new FrameworkElementFactory(typeof(ListViewHeader));
                    column.HeaderTemplate = new DataTemplate(typeof(ListViewColumnSetting));
                    // Passing true makes the click handler run even after the header has marked
                    // the event handled.
                    headerFactory.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnListColumnClicked), true);
                    headerFactory.SetValue(ListViewHeader.IsTextVisibleProperty, !isType);
                    headerFactory.SetValue(ListViewHeader.TextProperty, s.HeaderName);
                    headerFactory.SetValue(ListViewHeader.SortOrderProperty, s.SortOrder);

                    column.HeaderTemplate.VisualTree = headerFactory;
                    // Each template is sealed once its visual tree is set and is not changed after
                    // that.
                    column.HeaderTemplate.Seal();

                    var cellFactory = new FrameworkElementFactory(typeof(ListViewCellPresenter));
                    cellFactory.AddHandler(ListViewCellPresenter.ToggleRowEvent,
                        new ListViewToggleRowHandler(OnToggleRow), true);
                    cellFactory.SetValue(ListViewCellPresenter.ColumnDefinitionProperty, s);

                    column.CellTemplate = new DataTemplate(typeof(NuxeoRepoItem)) {VisualTree = cellFactory};

                    column.CellTemplate.Seal();

                    gridView.Columns.Add(column);
                }

                // Width handlers are attached only after every column has been added.
                AddActualWidthChangedEventToColumns();
            }
        }

        /// <summary>
        /// Computes visibility for seven menu groups. Separator n is worked out from group n−1 and
        /// every later group, so separator 6 depends only on groups 5 and 6.
        /// </summary>
        private void SetSeparatorVisibility(NuxeoPanelViewModel viewModel)
        {
            var group0 = ContextMenuSeparatorVisibilityHelper.IsGroup0Visible(viewModel);
            var group1 = ContextMenuSeparatorVisibilityHelper.IsGroup1Visible(viewModel);
            var group2 = ContextMenuSeparatorVisibilityHelper.IsGroup2Visible(viewModel);
            var group3 = ContextMenuSeparatorVisibilityHelper.IsGroup3Visible(viewModel);
            var group4 = ContextMenuSeparatorVisibilityHelper.IsGroup4Visible(viewModel);
            var group5 = ContextMenuSeparatorVisibilityHelper.IsGroup5Visible(viewModel);
            var group6 = ContextMenuSeparatorVisibilityHelper.IsGroup6Visible(viewModel);

            contextMenuSeparator1.Visibility = ContextMenuSeparatorVisibilityHelper.GetSeparator1Visibility(group0, group1, group2, group3, group4, group5, group6);
            contextMenuSeparator2.Visibility = ContextMenuSeparatorVisibilityHelper.GetSeparator2Visibility(group1, group2, group3, group4, group5, group6);
            contextMenuSeparator3.Visibility = ContextMenuSeparatorVisibilityHelper.GetSeparator3Visibility(group2, group3, group4, group5, group6);
            contextMenuSeparator4.Visibility = ContextMenuSeparatorVisibilityHelper.GetSeparator4Visibility(group3, group4, group5, group6);
            contextMenuSeparator5.Visibility = ContextMenuSeparatorVisibilityHelper.GetSeparator5Visibility(group4, group5, group6);
            contextMenuSeparator6.Visibility = ContextMenuSeparatorVisibilityHelper.GetSeparator6Visibility(group5, group6);
        }

        /// <summary>
        /// Events are subscribed on the DataContext present at load time; a view model assigned
        /// later is not subscribed here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            m_listViewSettings = RuntimeSettings.Instance.ListViewSettings;

            if (DataContext is NuxeoPanelViewModel viewModel)
            {
                viewModel.NavigationContextChanged += OnListContextChanged;
                viewModel.NotificationsChanged += OnNotificationsChanged;
                viewModel.ViewDisable += OnViewDisable;
                viewModel.ViewEnable += OnViewEnable;
            }
        }

        /// <summary>
        /// Reads the current settings in order, applies the optional move, then numbers Position
        /// from 0. Columns [Name, Date, Size] moved from 0 to 2 become [Date, Size, Name] with
        /// positions 0, 1 and 2. The move applies only when both indexes are given.
        /// </summary>
        private void WriteListViewSettingsToSettingsFile(int? oldStartingIndex = null, int? newStartingIndex = null)
        {
            if (!(listView.View is GridView))
                return;
            var settings =
                ListViewColumnSettingsParser.GetCurrentListViewSettingsInOrder();
            if (oldStartingIndex.HasValue && newStartingIndex.HasValue)
                settings.Settings.Move(oldStartingIndex.Value, newStartingIndex.Value);
            for (var i = 0; i < settings.Settings.Count; i++)
                settings.Settings[i].Position = i;

            RuntimeSettings.Instance.ListViewSettings.Settings = settings.Settings;
            RuntimeSettings.Instance.Save();
        }

        /// <summary>
        /// Keeps one sorted column. The first other column with Ascending or Descending is reset to
        /// None, the named column gets the new order, and the settings are saved; nothing is saved
        /// when there are no settings or no column has that header name.
        /// </summary>
        private void WriteSortOrderToSettings(string headerName, System.Windows.Forms.SortOrder order)
        {
            var currentSettings = ListViewColumnSettingsParser.GetCurrentListViewSettingsInOrder();

            if (currentSettings == null || !currentSettings.Settings.Any())
                return;

            var relevantSetting = currentSettings.Settings.FirstOrDefault(x => x.HeaderName == headerName);
            if (relevantSetting == null)
                return;

            var sortColumn = currentSettings.Settings.FirstOrDefault(x =>
                (x.SortOrder == System.Windows.Forms.SortOrder.Ascending ||
                 x.SortOrder == System.Windows.Forms.SortOrder.Descending) &&
                x.HeaderName != relevantSetting.HeaderName);

            if (sortColumn != null)
                sortColumn.SortOrder = System.Windows.Forms.SortOrder.None;

            relevantSetting.SortOrder = order;
            RuntimeSettings.Instance.ListViewSettings.Settings = currentSettings.Settings;
            RuntimeSettings.Instance.Save();
        }
    }
}
