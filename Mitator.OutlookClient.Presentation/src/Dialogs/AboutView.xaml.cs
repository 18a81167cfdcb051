/*
 * Code-behind for the about dialog window; it only loads the XAML-defined component tree and is
 * excluded from coverage.
 */
using System.Diagnostics.CodeAnalysis;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    ///     Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : WindowBase
    {
        [ExcludeFromCodeCoverage]
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
