/*
 * Lets callers enable or disable the command bar's seven named buttons together, covering upload,
 * new folder, delete, root, refresh and the show and hide favorites buttons. It holds no state of
 * its own, so the enabled state of each button is whatever the last call to Visualize set.
 */
using System.Windows.Controls;

namespace Mitator.OutlookClient.Presentation.Controls
{
    public partial class CommandBar : UserControl
    {
        #region Constructors

        public CommandBar()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The flag is inverted into IsEnabled, so Visualize(true) greys out all seven buttons and
        /// Visualize(false) enables them again. Any other controls in the bar keep their current
        /// state.
        /// </summary>
        public void Visualize(bool disable)
        {
            if (disable)
            {
                this.uploadFileBtn.IsEnabled = false;
                this.newFolderBtn.IsEnabled = false;
                this.deleteBtn.IsEnabled = false;
                
                this.rootBtn.IsEnabled = false;
                this.refreshBtn.IsEnabled = false;
                this.showFavoritesBtn.IsEnabled = false;
                this.hideFavoritesBtn.IsEnabled = false;
            }
            else
            {
                this.uploadFileBtn.IsEnabled = true;
                this.newFolderBtn.IsEnabled = true;
                this.deleteBtn.IsEnabled = true;

                this.rootBtn.IsEnabled = true;
                this.refreshBtn.IsEnabled = true;
                this.showFavoritesBtn.IsEnabled = true;
                this.hideFavoritesBtn.IsEnabled = true;
            }
        }

        #endregion
    }
}
