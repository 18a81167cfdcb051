namespace Mitator.OutlookClient.Presentation.Manager.License
{
    /// <summary>
    /// Result of a licence check; Unknown when no key could be checked.
    /// </summary>
    public enum LicenseStatus
    {
        Unknown,
        Valid,
        Expired,
        Invalid
    }
}
