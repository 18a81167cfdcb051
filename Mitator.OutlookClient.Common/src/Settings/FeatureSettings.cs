/*
 * Keeps the feature switches and the language in one shared instance, read from and written to
 * this class's node of the XML settings document. Instance creates the object and loads it on
 * first use. Load and Save get the document and node the same way and return early, leaving values
 * unchanged, when either is missing. Save writes all five values and passes the document to
 * SaveSettings, and SaveAndReload loads them back into the shared instance.
 */
using System.Xml;

namespace Mitator.OutlookClient.Common.Settings
{
  public class FeatureSettings : SettingsBase
  {
    private static FeatureSettings m_Instance;
    /// <summary>
    /// These are the setting names in the node, and Load and Save must use the same string for a
    /// value to round-trip.
    /// </summary>
    private const string C_EDIT_WITH_NUXEODRIVE = "EditWithNuxeoDrive";
    private const string C_EDIT_WITH_OO = "EditWithOfficeOnline";
    private const string C_EXTRACT_EMAIL_ATTACHMENTS = "ExtractEmailAttachments";
    private const string C_LANGUAGE = "Language";
    private const string C_SHOW_ADDIN_ON_NEWITEM = "ShowAddinInNewItems";

    public static FeatureSettings Instance
    {
      get
      {
        if (m_Instance == null)
        {
          m_Instance = new FeatureSettings();
          // Load runs before the instance is returned, so callers see the stored values on first
          // access.
          m_Instance.Load();
        }
        return m_Instance;
      }
    }

    private bool m_IsEditWithNuxeoDriveEnabled;

    public bool IsEditWithNuxeoDriveEnabled
    {
      get { return m_IsEditWithNuxeoDriveEnabled; }
      set { m_IsEditWithNuxeoDriveEnabled = value; }
    }

    private bool m_IsEditWithOfficeOnlineEnabled;

    public bool IsEditWithOfficeOnlineEnabled
    {
      get { return m_IsEditWithOfficeOnlineEnabled; }
      set { m_IsEditWithOfficeOnlineEnabled = value; }
    }

    private bool m_IsExtractEmailAttachmentsEnabled;

    public bool IsExtractEmailAttachmentsEnabled
    {
      get { return m_IsExtractEmailAttachmentsEnabled; }
      set { m_IsExtractEmailAttachmentsEnabled = value; }
    }

    private bool m_IsShowAddinInNewItemsEnabled;

    public bool IsShowAddinInNewItemsEnabled
    {
      get { return m_IsShowAddinInNewItemsEnabled; }
      set { m_IsShowAddinInNewItemsEnabled = value; }
    }

    private string m_Language;

    public string Language
    {
      get { return m_Language; }
      set { m_Language = value; }
    }

    public override void Load()
    {
      var document = LoadSettings();
      if (document == null)
        return;
      var myNode = GetMyNode(document);
      if (myNode == null)
        return;
      bool isEditWithNdriveEnabled;
      // When a value is absent, the two edit options default to off, while attachment extraction
      // and showing the add-in in new items default to on. Text that is not a valid boolean gives
      // false, even where the default is true.
      bool.TryParse(GetSettingValue(myNode, C_EDIT_WITH_NUXEODRIVE, bool.FalseString), out isEditWithNdriveEnabled);
      IsEditWithNuxeoDriveEnabled = isEditWithNdriveEnabled;

      bool isEditWithOfficeOnlineEnabled;
      bool.TryParse(GetSettingValue(myNode, C_EDIT_WITH_OO, bool.FalseString), out isEditWithOfficeOnlineEnabled);
      IsEditWithOfficeOnlineEnabled = isEditWithOfficeOnlineEnabled;

      bool isExtractEmailAttachmentsEnabled;
      bool.TryParse(GetSettingValue(myNode, C_EXTRACT_EMAIL_ATTACHMENTS, bool.TrueString), out isExtractEmailAttachmentsEnabled);
      IsExtractEmailAttachmentsEnabled = isExtractEmailAttachmentsEnabled;

      bool isShowAddinInNewItemsEnabled;
      bool.TryParse(GetSettingValue(myNode, C_SHOW_ADDIN_ON_NEWITEM, bool.TrueString), out isShowAddinInNewItemsEnabled);
      IsShowAddinInNewItemsEnabled = isShowAddinInNewItemsEnabled;

      // Language falls back to the resource default only when no value is found, and otherwise it
      // is used as read, with no check.
      Language = GetSettingValue(myNode, C_LANGUAGE, Localization.Resources.FeatureSettings_Language_Default);
    }

    public override void Save()
    {
      var document = LoadSettings();
      if (document == null)
        return;
      var myNode = GetMyNode(document);
      if (myNode == null)
        return;
      // Booleans are written in lowercase, and bool.TryParse in Load reads them back regardless of
      // case.
      SetSettingValue(myNode, C_EDIT_WITH_NUXEODRIVE, IsEditWithNuxeoDriveEnabled.ToString().ToLowerInvariant());
      SetSettingValue(myNode, C_EDIT_WITH_OO, IsEditWithOfficeOnlineEnabled.ToString().ToLowerInvariant());
      SetSettingValue(myNode, C_EXTRACT_EMAIL_ATTACHMENTS, IsExtractEmailAttachmentsEnabled.ToString().ToLowerInvariant());
      SetSettingValue(myNode, C_SHOW_ADDIN_ON_NEWITEM, IsShowAddinInNewItemsEnabled.ToString().ToLowerInvariant());
      SetSettingValue(myNode, C_LANGUAGE, Language);

      SaveSettings(document);
    }

    public override void SaveAndReload()
    {
      Save();
      // The shared Instance is reloaded, not this object, where the two differ.
      Instance.Load();
    }

    protected override XmlNode GetMyNode(XmlDocument document)
    {
      return SafeGetNode(GetSettingsNode(document), Localization.Resources.FeatureSettings_Element);
    }
  }
}
