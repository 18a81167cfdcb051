/*
 * Holds the server connection values in one shared instance and moves them to and from this
 * class's node of the XML settings document. The first read of Instance creates the object and
 * calls Load. Load and Save each get the document from LoadSettings and the node from GetMyNode,
 * and stop without changing anything if either is null. Save writes every field into the node and
 * hands the document to SaveSettings, and SaveAndReload then reads it all back into the shared
 * instance.
 */
using System.Xml;

namespace Mitator.OutlookClient.Common.Settings
{
	public class ConnectionSettings : SettingsBase
	{
		#region Properties

		/// <summary>
		/// These strings are the setting names inside the node, so changing one makes Load miss
		/// values written under the old name.
		/// </summary>
		private const string C_HOSTNAME = "Hostname";
		private const string C_DISABLE_SERVERCERTIFICATECHECK = "DisableServerCertificateCheck";
		private const string C_OAUTH2_ACCESSTOKEN = "OAuth2AccessToken";
		private const string C_OAUTH2_CLIENTID = "OAuth2ClientId";
		private const string C_OAUTH2_REFRESHTOKEN = "OAuth2RefreshToken";
		private const string C_PASSWORD_OBFUSCATED = "PasswordObfuscated";
		private const string C_TYPE = "Type";
		private const string C_USERNAME = "Username";
		private const string C_HIDE_SCRIPTS = "HideScripts";
		#endregion Properties

		private static ConnectionSettings m_Instance;

		/// <summary>
		/// The instance is built lazily: the first access loads it from the document, and later
		/// accesses return the same object without reading again.
		/// </summary>
		public static ConnectionSettings Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new ConnectionSettings();
					m_Instance.Load();
				}
				return m_Instance;
			}
		}

		private string m_Hostname;

		public string Hostname
		{
			get { return m_Hostname; }
			set { m_Hostname = value; }
		}

		private bool m_IsCertificateCheckDisabled;

		public bool IsCertificateCheckDisabled
		{
			get { return m_IsCertificateCheckDisabled; }
			set { m_IsCertificateCheckDisabled = value; }
		}

		private string m_OAuth2AccessToken;

		public string OAuth2AccessToken
		{
			get { return m_OAuth2AccessToken; }
			set { m_OAuth2AccessToken = value; }
		}

		private string m_OAuth2RefreshToken;

		public string OAuth2RefreshToken
		{
			get { return m_OAuth2RefreshToken; }
			set { m_OAuth2RefreshToken = value; }
		}

		private string m_OAuthClientId;

		public string OAuthClientId
		{
			get { return m_OAuthClientId; }
			set { m_OAuthClientId = value; }
		}

		private bool m_IsHideScripts;
		public bool IsHideScripts
		{
			get
			{
				return m_IsHideScripts;
			}
			set
			{
				m_IsHideScripts = value;
			}
		}

		private string m_PasswordObfuscated;

		public string PasswordObfuscated
		{
			get { return m_PasswordObfuscated; }
			set { m_PasswordObfuscated = value; }
		}

		private string m_Type;

		public string Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		private string m_Username;

		public string Username
		{
			get { return m_Username; }
			set { m_Username = value; }
		}

		public override void Load()
		{
			var document = LoadSettings();
			if (document == null)
				return;
			var myNode = GetMyNode(document);
			if (myNode == null)
				return;
			bool isCertCheckDisabled;
			// A missing value falls back to the given default, but a value bool.TryParse can't
			// read leaves false. An unreadable HideScripts value therefore gives false, even
			// though its default is true.
			bool.TryParse(GetSettingValue(myNode, C_DISABLE_SERVERCERTIFICATECHECK, bool.FalseString), out isCertCheckDisabled);
			IsCertificateCheckDisabled = isCertCheckDisabled;
			bool isHideScripts;
			bool.TryParse(GetSettingValue(myNode, C_HIDE_SCRIPTS, bool.TrueString), out isHideScripts);
			IsHideScripts = isHideScripts;
			Hostname = GetSettingValue(myNode, C_HOSTNAME);
			OAuth2AccessToken = GetSettingValue(myNode, C_OAUTH2_ACCESSTOKEN);
			OAuth2RefreshToken = GetSettingValue(myNode, C_OAUTH2_REFRESHTOKEN);
			OAuthClientId = GetSettingValue(myNode, C_OAUTH2_CLIENTID);
			PasswordObfuscated = GetSettingValue(myNode, C_PASSWORD_OBFUSCATED);
			Type = GetSettingValue(myNode, C_TYPE, Localization.Resources.WholeNumber);
			Username = GetSettingValue(myNode, C_USERNAME);
		}

		public override void Save()
		{
			var document = LoadSettings();
			if (document == null)
				return;
			var myNode = GetMyNode(document);
			if (myNode == null)
				return;
			SetSettingValue(myNode, C_HOSTNAME, Hostname);
			SetSettingValue(myNode, C_OAUTH2_ACCESSTOKEN, OAuth2AccessToken);
			SetSettingValue(myNode, C_OAUTH2_REFRESHTOKEN, OAuth2RefreshToken);
			SetSettingValue(myNode, C_OAUTH2_CLIENTID, OAuthClientId);
			SetSettingValue(myNode, C_PASSWORD_OBFUSCATED, PasswordObfuscated);
			SetSettingValue(myNode, C_TYPE, Type);
			SetSettingValue(myNode, C_USERNAME, Username);

			// Booleans are stored as lowercase "true" or "false", and because bool.TryParse
			// ignores case, Load reads them back.
			SetSettingValue(myNode, C_DISABLE_SERVERCERTIFICATECHECK, IsCertificateCheckDisabled.ToString().ToLowerInvariant());
			SetSettingValue(myNode, C_HIDE_SCRIPTS, IsHideScripts.ToString().ToLowerInvariant());
			SaveSettings(document);
		}

		public override void SaveAndReload()
		{
			Save();
			// This reloads the shared Instance, not this object, so a separately created
			// ConnectionSettings keeps its own values after the call.
			Instance.Load();
		}

		protected override XmlNode GetMyNode(XmlDocument document)
		{
			// The node is looked up by its resource name under the document's settings node.
			return SafeGetNode(GetSettingsNode(document), Localization.Resources.ConnectionSettings_Element);
		}
	}
}
