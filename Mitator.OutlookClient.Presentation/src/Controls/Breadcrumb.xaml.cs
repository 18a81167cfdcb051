/*
 * Builds a path bar of BreadcrumbButton controls from a list of repository items, where the first
 * item is a home-style root and the rest are folders. Visualize rebuilds pnlPath on every call: it
 * measures buttons from the deepest item backwards until the width runs out, then puts the root
 * and the overflow list button in front. OnRenderSizeChanged calls it again with the stored items,
 * so resizing re-flows the path. BtnList_Click shows the folders that did not fit in a popup
 * dropdown. Every button carries its item as CommandParameter, which both navigation and the
 * hidden-folder lookup rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Controls
{
    /// <summary>
    /// Interaktionslogik für Breadcrumb.xaml
    /// </summary>
    public partial class Breadcrumb
    {
        #region Members
        /// <summary>
        /// One popup is reused for the overflow dropdown, and Visualize closes it at the start of
        /// each call.
        /// </summary>
        private Popup m_popup;
        #endregion
        #region Constructors and Destructors

        public Breadcrumb()
        {
            InitializeComponent();
            // NavigationItems must exist before the first resize, because OnRenderSizeChanged
            // passes it straight to Visualize.
            NavigationItems = new List<NuxeoRepoItem>();
            // With StaysOpen false, the popup closes when the user clicks outside it.
            m_popup = new Popup
            {
                StaysOpen = false
            };
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Buttons copy this command when they are created, so a new value only reaches them on the
        /// next Visualize.
        /// </summary>
        public static readonly DependencyProperty NavigateToCommandProperty = DependencyProperty.Register("NavigateToCommand", typeof(UICommand), typeof(Breadcrumb), new PropertyMetadata(null));
        #endregion

        #region Properties

        public UICommand NavigateToCommand
        {
            get { return (UICommand)GetValue(NavigateToCommandProperty); }
            set { SetValue(NavigateToCommandProperty, value); }
        }

        public List<NuxeoRepoItem> NavigationItems { get; private set; }
        #endregion
        #region Methods

        /// <summary>
        /// isOnlyRendersizeChanged must be true when navigationItems is NavigationItems itself.
        /// Otherwise Clear would empty the shared list before AddRange copies it, and the path
        /// would be left empty.
        /// </summary>
        public void Visualize(List<NuxeoRepoItem> navigationItems, bool isOnlyRendersizeChanged)
        {
            btnList.Visibility = Visibility.Collapsed;
            m_popup.IsOpen = false;

            if (!isOnlyRendersizeChanged)
            {
                NavigationItems.Clear();
                NavigationItems.AddRange(navigationItems);
            }

            pnlPath.Children.Clear();

            // skip only if we dont have any folders and no real width is set yet
            if (ActualWidth == 0 && navigationItems.Count == 0)
            {
                return;
            }

            BreadcrumbButton rootButton = null;
            double totalWidth = 0;

            // Item 0 is always the root. The loop below stops before index 0, so the root is never
            // drawn as a folder.
            NuxeoRepoItem rootItem = NavigationItems.FirstOrDefault();

            if (rootItem != null)
            {
                rootButton = GetRootButton(rootItem);
                rootButton.Measure(pnlPath.RenderSize);
                totalWidth += rootButton.DesiredSize.Width;
            }

            // Walks from the deepest folder towards the root and inserts each button at the front,
            // so the panel keeps path order. Example: ActualWidth 300, root 40, folder widths from
            // the deepest 120, 100, 80. The totals 160 and 260 fit, but 340 reaches 300, so the
            // list button appears and the 80-wide folder and every folder above it are left out.
            for (int i = NavigationItems.Count - 1; i > 0; i--)
            {
                NuxeoRepoItem repoItem = NavigationItems[i];
                BreadcrumbButton button = GetFolderButton(i, repoItem);

                button.Measure(pnlPath.RenderSize);

                if (Math.Floor(totalWidth + button.DesiredSize.Width) >= Math.Floor(ActualWidth))
                {
                    btnList.Visibility = Visibility.Visible;

                    // The deepest folder is added even if it alone overflows;
                    // AddRootButtonAndListButton narrows it afterwards.
                    if (i < (NavigationItems.Count - 1))
                        break;
                }

                pnlPath.Children.Insert(0, button);
                totalWidth += button.DesiredSize.Width;
            }

            if (rootButton != null)
                AddRootButtonAndListButton(rootButton);
        }

        /// <summary>
        /// Every folder except the last item shows an arrow. An empty or null title falls back to
        /// the helper text.
        /// </summary>
        internal BreadcrumbButton GetFolderButton(int i, NuxeoRepoItem repoItem)
        {
            BreadcrumbButton button = new BreadcrumbButton
            {
                Text = !string.IsNullOrEmpty(repoItem.Title) ? repoItem.Title : BreadcrumbHelper.GetTextForObjectWithoutFolderTitle(),
                IsArrowVisible = i < (NavigationItems.Count - 1),
                Command = NavigateToCommand,
                CommandParameter = repoItem
            };

            return button;
        }

        /// <summary>
        /// if the count of the navigation items is not larger than 1, the arrow of the root button will not be shown
        /// </summary>
        /// <param name="rootItem">The root item.</param>
        /// <returns></returns>
        internal BreadcrumbButton GetRootButton(NuxeoRepoItem rootItem)
        {
            // TryFindResource returns null if the home geometry resource is missing, which leaves
            // the root button without an image.
            BreadcrumbButton button = new BreadcrumbButton
            {
                Image = TryFindResource(Properties.Resources.GeometryHome) as System.Windows.Media.Geometry,
                IsArrowVisible = NavigationItems.Count > 1,
                Command = NavigateToCommand,
                CommandParameter = rootItem,
                IsImageVisible = true
            };

            return button;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            Visualize(NavigationItems, true);
        }

        private void AddRootButtonAndListButton(BreadcrumbButton rootButton)
        {
            rootButton.Measure(pnlPath.RenderSize);

            // The deepest folder's width is cut only when it is the sole visible folder; it gets
            // whatever remains after the root and list buttons. Example: grid 200, root 40, list
            // button 30, folder 180. The sum 250 exceeds 200, so the folder gets 130. A negative
            // remainder is clamped to 0.
            if (pnlPath.Children.Count == 1)
            {
                Control lastElement = (Control)pnlPath.Children[0];

                if (Math.Floor(rootButton.DesiredSize.Width + btnList.Width + lastElement.DesiredSize.Width) > Math.Floor(gridPath.ActualWidth))
                {
                    double lastElementWidth = gridPath.ActualWidth - (rootButton.DesiredSize.Width + btnList.Width);
                    lastElement.Width = lastElementWidth > 0 ? lastElementWidth : 0;
                }
            }

            // The root goes to index 0 and the list button to index 1, whether or not the list
            // button is visible.
            pnlPath.Children.Insert(0, rootButton);
            pnlPath.Children.Insert(1, btnList);
        }

        private void BtnList_Click(object sender, RoutedEventArgs e)
        {
            // Starts from every item and removes each one shown by a visible button, including the
            // root, leaving only the folders that Visualize cut off.
            List<NuxeoRepoItem> hiddenFolders = new List<NuxeoRepoItem>(NavigationItems);

            foreach (var child in pnlPath.Children)
            {
                BreadcrumbButton button = child as BreadcrumbButton;

                if (button != null)
                {
                    NuxeoRepoItem folder = button.CommandParameter as NuxeoRepoItem;

                    if (folder != null)
                        hiddenFolders.Remove(folder);
                }
            }

            // Reversed so the dropdown lists the deepest hidden folder first.
            hiddenFolders.Reverse();

            BreadcrumbDropdown breadcrumbDropdown = new BreadcrumbDropdown
            {
                NavigateCommand = NavigateToCommand,
                FoldersSource = hiddenFolders
            };

            m_popup.PlacementTarget = btnList;
            m_popup.Child = breadcrumbDropdown;
            m_popup.IsOpen = true;
        }
        #endregion
    }
}
