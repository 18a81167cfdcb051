namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// The choice made in the document conflict dialog; None until a command runs.
    /// </summary>
    public enum DocumentConflictResolveAction
    {
        None,
        Continue,
        Skip,
        Cancel
    }
}
