/*
 * Renders one cell of a list view for the NuxeoRepoItem in DataContext, in the column described by
 * ColumnDefinition. On Loaded it decides which visuals the cell shows: the loading animation, the
 * item icon with an expand arrow, or text only. It then fills the text through SetCellText, which
 * falls back to GetCellTextForProperty for ordinary rows. Clicking the image panel flips
 * IsExpanded for items with attachments, which rotates the arrow and raises the ToggleRow event
 * carrying the new state. Both DataContext and ColumnDefinition must be set by the time Loaded
 * fires, or the cell keeps its XAML defaults.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Settings;
using Mitator.OutlookClient.Presentation.Helper;

namespace Mitator.OutlookClient.Presentation.Controls
{
    public partial class ListViewCellPresenter
    {
        #region Private Fields

        /// <summary>
        /// Left margin applied to the image panel of attachment rows, shifting their icon 30 units
        /// to the right.
        /// </summary>
        private const int m_marginAttachment = 30;
        /// <summary>
        /// Backing field for IsExpanded; it starts false and is only changed through the IsExpanded
        /// setter.
        /// </summary>
        private bool m_expanded;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewCellPresenter"/> class.
        /// </summary>
        public ListViewCellPresenter()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Direct routing means the event is raised only on this presenter and does not bubble, so
        /// handlers must be attached to the presenter itself through ToggleRow.
        /// </summary>
        public static readonly RoutedEvent ToggleRowEvent =
            EventManager.RegisterRoutedEvent("ToggleRow", RoutingStrategy.Direct, typeof(ListViewToggleRowHandler), typeof(ListViewCellPresenter));

        public event ListViewToggleRowHandler ToggleRow
        {
            add { this.AddHandler(ListViewCellPresenter.ToggleRowEvent, value); }
            remove { this.RemoveHandler(ListViewCellPresenter.ToggleRowEvent, value); }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// HeaderName of this setting selects both the visuals chosen in ContentControl_Loaded and
        /// the property read for the cell text.
        /// </summary>
        public static readonly DependencyProperty ColumnDefinitionProperty =
            DependencyProperty.Register("ColumnDefinition", typeof(ListViewColumnSetting), typeof(ListViewCellPresenter));

        public ListViewColumnSetting ColumnDefinition
        {
            get { return (ListViewColumnSetting)GetValue(ColumnDefinitionProperty); }
            set { SetValue(ColumnDefinitionProperty, value); }
        }

        public bool IsExpanded
        {
            get { return this.m_expanded; }
            // Every assignment, even one that repeats the current value, re-applies the rotation
            // and raises ToggleRow.
            set
            {
                this.m_expanded = value;

                // The arrow turns 45 degrees when expanded and returns to 0 when collapsed.
                var angle = this.m_expanded ? 45 : 0;

                imgExpand.LayoutTransform = new RotateTransform(angle);

                var args = new ListViewToggleRowEventArgs(ToggleRowEvent, this, this.m_expanded);

                RaiseEvent(args);
            }
        }

        #endregion

        /// <summary>
        /// Gets the cell text for property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="nuxeoRepoItem">The nuxeo repo item.</param>
        /// <returns></returns>
        internal static string GetCellTextForProperty(string propertyName, NuxeoRepoItem nuxeoRepoItem)
        {

            // State and Version are resolved before the reflection lookup because neither is read
            // by name from Properties: State comes from the item itself and Version is composed.
            if (propertyName == "State")
            {
                return nuxeoRepoItem.State;
            }

            if (propertyName == "Version")
            {
                return GetVersionString(nuxeoRepoItem);
            }

            // Looks up a public property on the runtime type of Properties whose name matches the
            // header exactly, including case; an unknown header yields empty text.
            PropertyInfo p = nuxeoRepoItem.Properties.GetType().GetProperty(propertyName);
            if (p == null)
            {
                return string.Empty;
            }

            // String's handeled through overrides in the object model
            string value = p.GetValue(nuxeoRepoItem.Properties, null) as string;
            if (value != null)
            {
                return value;
            }

            // DateTime values need to be casted
            DateTime? dateTime = p.GetValue(nuxeoRepoItem.Properties, null) as DateTime?;
            if (dateTime != null)
            {
                // Uses the current culture's short date pattern, so no time part is shown.
                return dateTime.Value.ToString("d");
            }

            // Only non-empty string arrays produce text; an empty array or a value of any other
            // type falls through to the empty string.
            string[] arrayValue = p.GetValue(nuxeoRepoItem.Properties, null) as string[];

            if (arrayValue != null && arrayValue.Any())
            {
                StringBuilder joinedValues = new StringBuilder();
                foreach (string entry in arrayValue)
                {
                    joinedValues.Append(entry).Append(";");
                }

                // Drops the trailing separator, so ["a","b"] first builds "a;b;" and ends as
                // "a;b".
                joinedValues.Remove(joinedValues.Length - 1, 1);
                return joinedValues.ToString();
            }

            return string.Empty;
        }

        internal static string GetVersionString(NuxeoRepoItem nuxeoRepoItem)
        {
            // Only items carrying the Versionable facet get a version. For example, major 1, minor
            // 2 and checked out gives "1.2 (checked-out)".
            if (nuxeoRepoItem.Facets.Contains("Versionable"))
            {
                StringBuilder versionBuilder = new StringBuilder();
                versionBuilder.Append(nuxeoRepoItem.Properties.MajorVersion.ToString()).Append(".").Append(nuxeoRepoItem.Properties.MinorVersion.ToString());

                if (nuxeoRepoItem.IsCheckedOut)
                {
                    versionBuilder.Append(" (checked-out)");
                }

                return versionBuilder.ToString();
            }

            return string.Empty;
        }

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            ListViewColumnSetting columnDef = this.ColumnDefinition;

            // Leaves the cell untouched when the data is not a NuxeoRepoItem or no column is set.
            if (!(this.DataContext is NuxeoRepoItem repoItem) || columnDef == null)
            {
                return;
            }

            if (columnDef.HeaderName == "Icon")
            {
                // Items of type PAGE show only the loading animation in the icon column; icon,
                // arrow and text are hidden.
                if (repoItem.Type == Strings.PAGE)
                {
                    this.imgLoadingAnimation.Visibility = Visibility.Visible;
                    this.imgIcon.Visibility = Visibility.Collapsed;
                    this.imgExpand.Visibility = Visibility.Collapsed;
                    this.lblText.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.imgLoadingAnimation.Visibility = Visibility.Collapsed;
                    this.imgIcon.Data = ListViewUtil.GetListViewImage(repoItem);
                    this.lblText.Visibility = Visibility.Collapsed;
                    // The arrow appears only for items with attachments, matching
                    // PnlImage_MouseLeftButtonDown, which toggles only those.
                    this.imgExpand.Visibility = repoItem.HasAttachments ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                // Non-icon columns hide both images, so only the label can show there.
                this.imgExpand.Visibility = Visibility.Collapsed;
                this.imgIcon.Visibility = Visibility.Collapsed;
            }

            this.SetCellText(columnDef, repoItem);

            // For "(no subject)" rows, SetCellText already empties the text in other columns;
            // collapsing the label there also removes its layout space.
            if (repoItem.Title == "(no subject)" && columnDef.HeaderName != "Title")
            {
                this.lblText.Visibility = Visibility.Collapsed;
            }

            if (repoItem.IsAttachment)
            {
                this.pnlImage.Margin = new Thickness(ListViewCellPresenter.m_marginAttachment, 0, 0, 0);
            }
        }

        private void PnlImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(this.DataContext is NuxeoRepoItem repoItem))
            {
                return;
            }

            // Toggling goes through the IsExpanded setter, so each click on an item with
            // attachments both rotates the arrow and raises ToggleRow.
            if (repoItem.HasAttachments)
            {
                this.IsExpanded = !this.IsExpanded;
            }
        }

        private void SetCellText(ListViewColumnSetting columnDef, NuxeoRepoItem repoItem)
        {
            // Rows with no subject, attachment rows, loader rows and the parent folder row (which
            // has no Properties) show only their Title, in the Title column, and empty text
            // everywhere else.
            if (repoItem.Title == "(no subject)" || repoItem.IsAttachment || repoItem.Type == Strings.PAGE ||
                repoItem.Title == ShortCutUtil.ShortCutTitle)
            {
                if (columnDef.HeaderName == "Title")
                {
                    this.lblText.Text = repoItem.Title;
                }
                else
                {
                    this.lblText.Text = string.Empty;
                }
            }
            else
            {
                // Ordinary rows read their value by the column's header name.
                this.lblText.Text = GetCellTextForProperty(columnDef.HeaderName, repoItem);
            }
        }
    }
}
