namespace Mitator.OutlookClient.Presentation.Interaction.Interface
{
    /// <summary>
    /// What the host's ribbon asks of the presentation layer.
    /// </summary>
    public interface IHostInteractor
    {
        void OnAboutClicked();

        void OnHelpClicked();

        void OnSettingsClicked();

        void OnShowSidebarClicked(bool pressed);
    }
}
