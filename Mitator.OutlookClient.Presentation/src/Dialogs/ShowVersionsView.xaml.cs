/*
 * Builds the version-history dialog in code once the window has loaded. It sets the title from the
 * document title, then shows either a no-versions message in a short window or a scrollable list
 * in a taller one. For each version it adds a bordered two-column grid to the stack panel. Each
 * grid holds eight label/value rows. File versions get a ninth row with a download button, which
 * passes that version to the view model's download command. CreateGrid and CreateTextBlocks supply
 * the layout and the cells of each row.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Presentation.Properties;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// Interaction logic for ShowVersionsView.xaml
    /// </summary>
    public partial class ShowVersionsView : WindowBase
    {
        #region constructors, destructor

        public ShowVersionsView()
        {
            InitializeComponent();
        }

        #endregion constructors, destructor

        #region methods

        /// <summary>
        /// Column 0 sizes to its widest label and column 1 takes the remaining width. Every row is
        /// Auto height, and the row count must cover every index placed later, because WPF puts an
        /// out-of-range row index into the last row.
        /// </summary>
        private Grid CreateGrid(int rows)
        {
            var grid = new Grid()
            {
                 ShowGridLines =  false,
                 Background = Brushes.LightGray,
                 Margin = new Thickness(10.0, 5.0, 5.0, 5.0)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Star) });

            for (var i = 0; i < rows; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            }
            return grid;
        }

     
        /// <summary>
        /// Puts key in column 0 and value in column 1 of the given row. Only the value wraps, so a
        /// long description makes its row taller while the label stays on one line.
        /// </summary>
        private void CreateTextBlocks(Grid grid, string key, string value, int rowNumber, bool bold)
        {
            
            var keyBlock = new TextBlock()
            {
                Text = key,
                Margin = new Thickness(0.0, 5.0, 5.0, 0.0)
            };

            var valueBlock = new TextBlock()
            {
                Text = value,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0.0, 5.0, 5.0, 0.0)
        };

            if (bold)
            {
                keyBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                valueBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            }

            grid.Children.Add(keyBlock);
            grid.Children.Add(valueBlock);
            Grid.SetRow(keyBlock, rowNumber);
            Grid.SetRow(valueBlock, rowNumber);
            Grid.SetColumn(keyBlock, 0);
            Grid.SetColumn(valueBlock, 1);
        }
        #endregion methods

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ShowVersionsViewModel;
            if(viewModel == null)
            {
                return;
            }

            titleTextBox.Text = string.Format(ShowVersionsViewRes.Title_Version_Versions, viewModel.DocumentTitle);
            // The ellipsis shortens a long title on screen, and the tooltip still shows the full
            // title.
            titleTextBox.TextTrimming = TextTrimming.CharacterEllipsis;
            titleTextBox.ToolTip = new ToolTip() { Content =  viewModel.DocumentTitle };

            // The window height is fixed in code: 150 for the empty message and 400 when the list
            // is shown, replacing any earlier Height.
            if(viewModel.DocumentVersions.Count == 0)
            {
                noVersionsTextBox.Visibility = Visibility.Visible;
                versionsScrollViewer.Visibility = Visibility.Collapsed;
                Height = 150;
            } 
            else
            {
                noVersionsTextBox.Visibility = Visibility.Collapsed;
                versionsScrollViewer.Visibility = Visibility.Visible;
                Height = 400;
            }
            
            foreach (var version in viewModel.DocumentVersions)
            {
                // Eight rows hold the fields. A file version gets a ninth row, index 8, for its
                // download button, while any other version uses rows 0 to 7 only.
                var maxRows = 8;
                bool addDownloadButton = false;
                Button downloadButton = null;
                if (version.IsFile)
                {
                    maxRows = 9;
                    addDownloadButton = true;

                    downloadButton = new Button()
                    {
                        Content = ShowVersionsViewRes.Button_Version_Download,
                        Width = 100.0,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Margin = new Thickness(5.0, 10.0, 5.0, 5.0),
                        Command = viewModel.DownloadCommand,
                        CommandParameter = version
                    };
                }
                var border = new Border()
                {
                    BorderBrush = Brushes.DarkGray,
                    BorderThickness = new Thickness(1.0),
                    Margin = new Thickness(5.0, 5.0, 5.0, 5.0),
                    Background = Brushes.LightGray
                };

                var grid = CreateGrid(maxRows);

                // For example, major 2 and minor 3 are shown as "2.3".
                var versionNumber = $"{version.Properties.MajorVersion}.{version.Properties.MinorVersion}";
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_Version, versionNumber, 0, true);
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_State, version.State, 1, false);
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_Last_Modified, version.LastModified.ToLongDateString(), 2, false);
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_Created, version.Properties.Created.ToLongDateString(), 3, false);
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_By, version.Properties.Creator, 4, false);
                // Contributors are joined with ", ", so an empty collection shows an empty value.
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_Contributors, string.Join(", ",version.Properties.Contributors), 5, false);
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_Title, version.Properties.Title, 6, false);
                CreateTextBlocks(grid, ShowVersionsViewRes.Text_Version_Description, version.Properties.Description, 7, false);

                if(addDownloadButton)
                {
                    grid.Children.Add(downloadButton);
                    Grid.SetRow(downloadButton, 8);
                    Grid.SetColumn(downloadButton, 0);
                }
                border.Child = grid;
                versionsStackpanel.Children.Add(border);
            }
            // Activate brings the window to the foreground after all version cards are built.
            Activate();
        }
    }
}
