namespace Mitator.OutlookClient.Presentation.Controls
{
    /// <summary>
    /// Handler of ListViewCellPresenter.ToggleRow.
    /// </summary>
    public delegate void ListViewToggleRowHandler(object sender, ListViewToggleRowEventArgs args);
}
