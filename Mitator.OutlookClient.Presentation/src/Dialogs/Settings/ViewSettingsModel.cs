/*
 * Holds the editable order, visibility and widths of the list view columns for the settings
 * dialog, backed by RuntimeSettings. LoadProperties reads the stored columns sorted by Position,
 * and the move commands reorder the ObservableCollection in place. SetProperties writes the
 * current order back as new Position values and saves. The Is…Enabled properties tell which moves
 * the selected column allows, and UpdateButtons re-announces them after every move or selection
 * change. No move up or to the top can land on index 0.
 */
using Mitator.OutlookClient.Common;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Mitator.OutlookClient.Presentation.Dialogs.Settings
{
    public class ViewSettingsModel : SettingsModelExtender
    {
        /// <summary>
        /// Created lazily by Instance; every user shares this one object.
        /// </summary>
        private static ViewSettingsModel m_instance;

        private ObservableCollection<ListViewColumnSetting> m_ListViewSettings;

        private ListViewColumnSetting m_selectedColumn;

        public ViewSettingsModel()
        {
            LoadProperties();

            ResetCommand = new UICommand(OnReset, CanExecuteCommand);
            ResetToDefaultCommand = new UICommand(OnResetToDefault, CanExecuteCommand);
            MoveDownCommand = new UICommand(OnMoveDown, CanExecuteCommand);
            MoveUpCommand = new UICommand(OnMoveUp, CanExecuteCommand);
            MoveTopCommand = new UICommand(OnMoveTop, CanExecuteCommand);
            MoveBottomCommand = new UICommand(OnMoveBottom, CanExecuteCommand);
        }

        public static ViewSettingsModel Instance
        {
            // The first read creates the instance, whose constructor loads the stored columns.
            get { return m_instance ?? (m_instance = new ViewSettingsModel()); }
        }

        /// <summary>
        /// Follows the same rule as IsMoveDownEnabled; both are false when nothing is selected.
        /// </summary>
        public bool IsMoveBottomEnabled
        {
            get
            {
                bool isEnabled = false;

                if (m_selectedColumn != null)
                    isEnabled = IsMoveDownOrBottomEnabled();

                return isEnabled;
            }
        }

        public bool IsMoveDownEnabled
        {
            get
            {
                bool isEnabled = false;

                if (m_selectedColumn != null)
                    isEnabled = IsMoveDownOrBottomEnabled();

                return isEnabled;
            }
        }

        /// <summary>
        /// Up and Top both require an index of 2 or more. Example: at index 1 both are false; at
        /// index 3, Up moves the column to 2 and Top moves it to 1.
        /// </summary>
        public bool IsMoveTopEnabled
        {
            get { return IsSelectedColumnIndexGreaterOne(); }
        }

        public bool IsMoveUpEnabled
        {
            get { return IsSelectedColumnIndexGreaterOne(); }
        }

        public ObservableCollection<ListViewColumnSetting> ListViewSettings
        {
            get { return m_ListViewSettings; }
            set
            {
                m_ListViewSettings = value;
                OnPropertyChanged(nameof(ListViewSettings));
            }
        }

        public UICommand MoveBottomCommand { get; private set; }
        public UICommand MoveDownCommand { get; private set; }
        public UICommand MoveTopCommand { get; private set; }
        public UICommand MoveUpCommand { get; private set; }
        public UICommand ResetCommand { get; private set; }
        public UICommand ResetToDefaultCommand { get; private set; }

        public ListViewColumnSetting SelectedColumn
        {
            get { return m_selectedColumn; }
            set
            {
                m_selectedColumn = value;
                OnPropertyChanged(nameof(SelectedColumn));
                // Button states depend on the selected column's index, so they are re-announced on
                // every selection change.
                UpdateButtons();
            }
        }

        public override void LoadProperties()
        {
            RuntimeSettings.Instance.Load();
            // Reloads from storage first, so any unsaved reordering is discarded.
            List<ListViewColumnSetting> orderedList = RuntimeSettings.Instance.ListViewSettings.Settings.OrderBy(x => x.Position).ToList();
            ListViewSettings = new ObservableCollection<ListViewColumnSetting>(orderedList);
        }

        public override void SetProperties()
        {
            ObservableCollection<ListViewColumnSetting> settings = new ObservableCollection<ListViewColumnSetting>();

            for (int i = 0; i < ListViewSettings.Count; i++)
            {
                int width = 0;

                // A visible column of width 10 or less is stored as 100 wide, while a hidden
                // column keeps its width. Example: a visible width of 5 becomes 100; a hidden
                // width of 5 stays 5.
                if (ListViewSettings[i].IsVisible && ListViewSettings[i].Width <= 10)
                {
                    width = 100;
                }
                else
                {
                    width = ListViewSettings[i].Width;
                }

                // Position is taken from the index in the current list, so the order shown in the
                // dialog becomes the stored order.
                settings.Add(new ListViewColumnSetting
                {
                    HeaderName = ListViewSettings[i].HeaderName,
                    IsVisible = ListViewSettings[i].IsVisible,
                    SortOrder = ListViewSettings[i].SortOrder,
                    Width = width,
                    Position = i
                });
            }

            // Newly built objects replace the stored list; the entries of ListViewSettings
            // themselves are not written back.
            RuntimeSettings.Instance.ListViewSettings.Settings = settings;
            RuntimeSettings.Instance.Save();
        }

        private bool CanExecuteCommand(object arg)
        {
            return true;
        }

        private bool IsMoveDownOrBottomEnabled()
        {
            // The column whose header equals ColumnIcon, compared ignoring case, can never
            // move down or to the bottom.
            bool isEnabled = !Constants.PresentationConstants.ColumnIcon.Equals(m_selectedColumn.HeaderName, StringComparison.InvariantCultureIgnoreCase);

            // The last column cannot move further down, nor can a selection that is no longer in
            // the list, where IndexOf gives -1.
            if (isEnabled && ListViewSettings != null)
                isEnabled = ListViewSettings.IndexOf(m_selectedColumn) >= 0 && ListViewSettings.IndexOf(m_selectedColumn) < (ListViewSettings.Count - 1);

            return isEnabled;
        }

        private bool IsSelectedColumnIndexGreaterOne()
        {
            // A result of -1, 0 or 1 from IndexOf all give false.
            return m_selectedColumn != null && ListViewSettings != null && ListViewSettings.IndexOf(m_selectedColumn) > 1;
        }

        private void OnMoveBottom(object obj)
        {
            int selectedColumnIndex = ListViewSettings.IndexOf(m_selectedColumn);
            // Move keeps the same object, so SelectedColumn still points at it and UpdateButtons
            // reads its new index. Example: five columns with the selection at index 2. Bottom
            // moves it to 4, after which Down and Bottom turn false.
            ListViewSettings.Move(selectedColumnIndex, ListViewSettings.Count - 1);
            UpdateButtons();
        }

        private void OnMoveDown(object obj)
        {
            int selectedColumnIndex = ListViewSettings.IndexOf(m_selectedColumn);
            ListViewSettings.Move(selectedColumnIndex, selectedColumnIndex + 1);
            UpdateButtons();
        }

        private void OnMoveTop(object obj)
        {
            int selectedColumnIndex = ListViewSettings.IndexOf(m_selectedColumn);
            // Top targets index 1, not 0, so the first column stays in place.
            ListViewSettings.Move(selectedColumnIndex, 1);
            UpdateButtons();
        }

        private void OnMoveUp(object obj)
        {
            int selectedColumnIndex = ListViewSettings.IndexOf(m_selectedColumn);
            ListViewSettings.Move(selectedColumnIndex, selectedColumnIndex - 1);
            UpdateButtons();
        }

        private void OnReset(object obj)
        {
            LoadProperties();
            // Clearing the selection through the property also refreshes the button states.
            SelectedColumn = null;
        }

        private void OnResetToDefault(object obj)
        {
            // The default settings replace the list but are not stored until SetProperties runs.
            List<ListViewColumnSetting> orderedList = RuntimeSettings.Instance.GetDefaultListViewSettings().Settings.OrderBy(x => x.Position).ToList();
            ListViewSettings = new ObservableCollection<ListViewColumnSetting>(orderedList);
            SelectedColumn = null;
        }

        private void UpdateButtons()
        {
            // Raised after each move because the enabled states depend on the selected column's
            // index, which the move changed.
            OnPropertyChanged(nameof(IsMoveTopEnabled));
            OnPropertyChanged(nameof(IsMoveBottomEnabled));
            OnPropertyChanged(nameof(IsMoveUpEnabled));
            OnPropertyChanged(nameof(IsMoveDownEnabled));
        }
    }
}
