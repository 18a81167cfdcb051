/*
 * Provides a text search box with a filter context menu, a reset button and a back button,
 * reporting user actions to its owner through four events instead of searching itself. Searching
 * runs from the search button or the Return key; reset runs from its button or Escape. Checking
 * filter items rebuilds the selected-filter list from all checked menu items and raises
 * FiltersChanged with it. Hover handlers swap a path style per button, matched by Name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using Image = System.Windows.Controls.Image;

namespace Mitator.OutlookClient.Presentation.Controls
{
	/// <summary>
	/// Interaction logic for SearchBar.xaml
	/// </summary>
	public partial class SearchBar : UserControl
	{
		/// <summary>
		/// Each event is invoked without a null check, so a handler must be attached before the
		/// matching user action can happen.
		/// </summary>
		public event Action<List<DefaultSearchFilter>> FiltersChanged;
		public event Action SearchReset;
		public event Action<string> SearchCalled;
		public event Action BackToSearchResultsCalled;

		public string SearchText { get; set; }
		/// <summary>
		/// Replaced with a new list on each filter change; null until the first FilterChecked call.
		/// </summary>
		public List<DefaultSearchFilter> SelectedDefaultFilters { get; set; }

		public SearchBar()
		{
			InitializeComponent();
		}

		private void ButtonFilter_Click(object sender, RoutedEventArgs e)
		{
			// Opens the filter menu beneath the button on an ordinary click, since a context menu
			// otherwise opens only on right click.
			buttonDefaultFilter.ContextMenu.Placement = PlacementMode.Bottom;
			buttonDefaultFilter.ContextMenu.PlacementTarget = buttonDefaultFilter;
			buttonDefaultFilter.ContextMenu.IsOpen = true;
		}

		private void ButtonResetSearch_Click(object sender, RoutedEventArgs e)
		{
			ResetSearch();
		}

		private void ButtonSearch_Click(object sender, RoutedEventArgs e)
		{
			CallSearch();
		}

		private void CallSearch()
		{
			// Empty text raises nothing, while whitespace-only text still raises SearchCalled.
			if (!string.IsNullOrEmpty(textboxSearchText.Text))
				SearchCalled(textboxSearchText.Text);
		}

		private void FilterChecked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;

			if (menuItem == null)
				return;

			ContextMenu contextMenu = menuItem.Parent as ContextMenu;

			if (contextMenu == null)
				return;

			// The Cast needs every item in the menu to be a MenuItem; the list is rebuilt from all
			// checked items rather than tracking the single one that changed.
			var tags = contextMenu.Items.Cast<MenuItem>()
							   .Where(x => x.IsChecked)
							   .Select(y => y.Tag)
							   .ToList();

			List<DefaultSearchFilter> filters = new List<DefaultSearchFilter>();
			foreach (var tag in tags)
			{
				// Each Tag goes through Convert.ToInt32 and then to the enum: a Tag of "2" becomes
				// the filter with value 2, a null Tag becomes 0, and non-numeric text throws.
				filters.Add((DefaultSearchFilter)Convert.ToInt32(tag));
			}

			// Stored before raising the event so handlers reading SelectedDefaultFilters already
			// see the new list.
			SelectedDefaultFilters = filters;
			FiltersChanged(filters);
		}

		/// <summary>
		/// The text is cleared and focus dropped before SearchReset, so handlers see an empty
		/// box.
		/// </summary>
		private void ResetSearch()
		{
			textboxSearchText.Text = string.Empty;
			Keyboard.ClearFocus();
			SearchReset();
		}

		private void TextboxSearchText_KeyUp(object sender, KeyEventArgs e)
		{
			// Return searches and Escape resets; every other key is ignored.
			if (e.Key == Key.Return)
				CallSearch();
			if (e.Key == Key.Escape)
				ResetSearch();
		}

		private void ButtonBack_Click(object sender, RoutedEventArgs e)
		{
			// Raised every time; the bar keeps no result state of its own.
			BackToSearchResultsCalled();
		}

		private void Button_MouseEnter(object sender, MouseEventArgs e)
		{
			var btn = sender as Button;
			if (btn == null)
				return;
			// Buttons are told apart by Name, so each one needs a distinct name for the right path
			// to change.
			if (btn.Name == buttonSearch.Name)
			{
				buttonSearchPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style; return;
			}
			if (btn.Name == buttonBack.Name)
			{
				buttonBackPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style; return;
			}
			if (btn.Name == buttonResetSearch.Name)
			{
				buttonResetSearchPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style; return;
			}
			if (btn.Name == buttonDefaultFilter.Name)
			{
				buttonDefaultFilterPath.Style = TryFindResource("ImgMouseEnter") as System.Windows.Style;
			}
		}

		private void Button_MouseLeave(object sender, MouseEventArgs e)
		{
			var btn = sender as Button;

			if (btn == null)
				return;
			if (btn.Name == buttonSearch.Name)
			{
				buttonSearchPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style; return;
			}
			if (btn.Name == buttonBack.Name)
			{
				buttonBackPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style; return;
			}
			if (btn.Name == buttonResetSearch.Name)
			{
				buttonResetSearchPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style; return;
			}
			if (btn.Name == buttonDefaultFilter.Name)
			{
				buttonDefaultFilterPath.Style = TryFindResource("ImgMouseLeave") as System.Windows.Style;
			}
		}
	}
}
