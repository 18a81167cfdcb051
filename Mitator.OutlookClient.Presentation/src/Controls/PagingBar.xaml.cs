/*
 * Shows first, previous, next and last paging buttons plus a page counter, driven by the
 * PagingParameters passed to Visualize. Every call first collapses all controls, then reveals each
 * one only when the parameters allow it, so the bar reflects only the latest state. The
 * mouse-enter and mouse-leave handlers swap the style of the path inside the hovered button
 * between two named resources, picking the path by comparing the sender's Name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mitator.OutlookClient.Common.DTO;

namespace Mitator.OutlookClient.Presentation.Controls
{
	/// <summary>
	/// Interaction logic for PagingBar.xaml
	/// </summary>
	public partial class PagingBar : System.Windows.Controls.UserControl
	{
		public PagingBar()
		{
			InitializeComponent();
			// Starts fully collapsed, so nothing shows until Visualize is called.
			this.HideControls();
		}

		public void Visualize(PagingParameters pagingParms)
		{
			// Resetting first keeps buttons shown for an earlier page from staying visible; null
			// parameters leave the bar fully collapsed.
			this.HideControls();
			if (pagingParms == null)
				return;
			if (pagingParms.IsLastPageAvailable)
			{
				this.btnLast.IsEnabled = true;
				this.btnLast.Visibility = Visibility.Visible;
			}
			if (pagingParms.IsNextPageAvailable)
			{
				this.btnNext.IsEnabled = true;
				this.btnNext.Visibility = Visibility.Visible;
			}
			// The index is zero-based, so first and previous appear on every page after the first.
			if (pagingParms.CurrentPageIndex > 0L)
			{
				this.btnFirst.IsEnabled = true;
				this.btnFirst.Visibility = Visibility.Visible;
			}
			if (pagingParms.CurrentPageIndex > 0L)
			{
				this.btnPrevious.Visibility = Visibility.Visible;
				this.btnPrevious.IsEnabled = true;
			}
			// The counter shows only when there are two or more pages, converting the zero-based
			// index to one-based: index 2 of 5 pages displays "3 / 5".
			if (pagingParms.NumberOfPages > 1L)
			{
				this.textBlockPageNumber.Text = (pagingParms.CurrentPageIndex + 1L).ToString() + " / " + pagingParms.NumberOfPages;
				this.textBlockPageNumber.Visibility = Visibility.Visible;
			}
		}

		private void Btn_MouseEnter(object sender, MouseEventArgs e)
		{
			var btn = sender as Button;
			
			if (btn == null)
				return;
			if (btn.Name == btnFirst.Name)
			{
				// TryFindResource returns null when the key is not found, so the cast then leaves
				// the path with no explicit style.
				btnFirstPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style; return;
			}
			if (btn.Name == btnLast.Name)
			{
				btnLastPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style; return;
			}
			if (btn.Name == btnNext.Name)
			{
				btnNextPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style; return;
			}
			if (btn.Name == btnPrevious.Name)
			{
				btnPreviousPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style;
			}
		}

		private void Btn_MouseLeave(object sender, MouseEventArgs e)
		{
			var btn = sender as Button;
			
			if (btn == null)
				return;
			if (btn.Name == btnFirst.Name)
			{
				btnFirstPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style; return;
			}
			if (btn.Name == btnLast.Name)
			{
				btnLastPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style; return;
			}
			if (btn.Name == btnNext.Name)
			{
				btnNextPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style; return;
			}
			if (btn.Name == btnPrevious.Name)
			{
				btnPreviousPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style;
			}
		}

		/// <summary>
		/// Only Visibility changes here; IsEnabled keeps whatever an earlier Visualize set.
		/// </summary>
		private void HideControls()
		{
			this.textBlockPageNumber.Visibility = Visibility.Collapsed;
			this.btnLast.Visibility = Visibility.Collapsed;
			this.btnFirst.Visibility = Visibility.Collapsed;
			this.btnNext.Visibility = Visibility.Collapsed;
			this.btnPrevious.Visibility = Visibility.Collapsed;
		}
	}
}
