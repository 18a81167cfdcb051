/*
 * Starts the view model's progress work when the window loads. If the window is closed while
 * loading is still in progress, the close is routed through the view model's cancel command
 * together with the closing event args.
 */
using System.ComponentModel;
using System.Windows;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    ///     Interaction logic for DragDropProgressView.xaml
    /// </summary>
    public partial class DragDropProgressView : WindowBase
    {
        public DragDropProgressView()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var context = DataContext as DragDropProgressViewModel;
            if (context == null)
            {
                return;
            }

            context.StartProgress();
        }

        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            var context = DataContext as DragDropProgressViewModel;
            if (context == null)
            {
                return;
            }

            if (context.IsLoadInProgress)
            {
                // Passing the CancelEventArgs lets the view model act on the pending close.
                context.OnCancelCommand(e);
            }
        }
    }
}
