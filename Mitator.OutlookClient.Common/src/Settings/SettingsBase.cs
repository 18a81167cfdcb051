using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using log4net;
using Mitator.OutlookClient.Common.Converter;
using Mitator.OutlookClient.Common.Enum;
using static Mitator.OutlookClient.Common.Constants.SettingsConstants;

namespace Mitator.OutlookClient.Common.Settings
{
    public abstract class SettingsBase
    {
        #region CONSTANTS

        /// <summary>
        /// Not used by any code shown here.
        /// </summary>
        private const string SecurityAttributes = "SECURITY_ATTRIBUTES";

        #endregion

        #region PRIVATE MEMBERS

        /// <summary>
        /// One lock for all settings classes, so concurrent saves to the shared file are serialised
        /// within this process.
        /// </summary>
        private static readonly object _saveLock = new object();

        #endregion

        #region PUBLIC ACCESSORS

        public static string SettingsFileName
        {
            get
            {
                return Constants.SettingsConstants.SettingsFileName;
            }
        }

        #endregion

        #region PUBLIC METHODS

        public static string GetSettingsTemplatePath()
        {
            // Looks beside the assembly first, then in the roaming application data folder, then
            // in the folder named by the TempPath variable (else the system temp folder); the last
            // path is returned even if it does not exist.
            var uriPath = new Uri(typeof(Logger).Assembly.CodeBase);

            string settingsPathTemplate = Path.Combine(Path.GetDirectoryName(uriPath.LocalPath), SettingsDefaultSettingsFileName);

            if (!File.Exists(settingsPathTemplate))
            {
                settingsPathTemplate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), SettingsDefaultSettingsFileName);
            }

            if (!File.Exists(settingsPathTemplate))
            {
                settingsPathTemplate = Path.Combine(Environment.GetEnvironmentVariable(TempPath) ?? Path.GetTempPath(), SettingsDefaultSettingsFileName);
            }

            return settingsPathTemplate;
        }

        public static string GetUserSettingsPath()
        {
            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // The file name carries the three-part assembly version, so each build version has its
            // own file and older ones are picked up by migration.
            string fileName = string.Format(XmlFileNameStructure, SettingsFileName, currentVersion.ToString(3));

            // Falls back to the system temp folder when the environment variable is unset or
            // empty.
            string directoryPath = Environment.GetEnvironmentVariable(TempPath);
            if (string.IsNullOrEmpty(directoryPath))
            {
                directoryPath = Path.GetTempPath();
            }

            return Path.Combine(directoryPath, fileName);
        }

        /// <summary>
        /// Lädt ein Settings Dokument an der angegebenen Stelle
        /// </summary>
        /// <param name="path">Der Pfad in dem sich das Settings Dokument befindet</param>
        /// <returns>Das geöffnete Settings Dokument oder null, wenn es zu einem Fehler kam.</returns>
        public static XmlDocument SafeLoadSettings(string path)
        {
            var document = new XmlDocument();
            XmlDeclaration declaration = document.CreateXmlDeclaration(XmlVersion, StandardEncodingUtf8, null);
            try
            {
                // Any read or parse error gives null; unlike LoadSettings, no fallback document is
                // built.
                LoadIntoDocument(path, document, declaration);
            }
            catch (Exception exception)
            {
                Logger.Write(exception, DasSettingsDokumentKonntNichtGeladenUnbestimmt);
                return null;
            }
            return document;
        }

        public virtual bool IsDefined()
        {
            return true;
        }

        #endregion

        #region ABSTRACT METHODS

        public abstract void Load();

        public abstract void Save();

        public abstract void SaveAndReload();

        /// <summary>
        /// Gibt den Runtime Node des übergebenen XML Dokuments zurück
        /// </summary>
        /// <param name="document">Das XML Dokument, aus dem der Inhalt gelesen werden soll</param>
        /// <returns>Der gefundene Node</returns>
        protected abstract XmlNode GetMyNode(XmlDocument document);

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Liefert das Node, das alle Einstellungen enthält
        /// </summary>
        /// <param name="document">XML document</param>
        /// <returns>Settings</returns>
        protected static XmlNode GetSettingsNode(XmlDocument document)
        {
            XmlNode result = null;
            if (document == null)
            {
                return result;
            }

            // Remove a root element with a different name.
            if (document.DocumentElement != null && string.Equals(document.DocumentElement.Name, UserSettingsConst) == false)
            {
                document.RemoveChild(document.DocumentElement);
            }

            XmlNode usersettingsNode = SafeGetNode(document, UserSettingsConst);

            // Several sections may exist; only the one whose section attribute equals XmlVersion
            // is used, and a missing one is created.
            foreach (XmlNode node in usersettingsNode.ChildNodes)
            {
                if (string.Compare(node.Name, XmlDatabaseConst, true) == 0)
                {
                    XmlAttribute attribute = node.Attributes[SectionConst];
                    if (attribute != null && attribute.Value.Trim() == XmlVersion)
                    {
                        result = node;
                        break;
                    }
                }
            }

            if (result == null)
            {
                result = document.CreateNode(XmlNodeType.Element, XmlDatabaseConst, null);
                usersettingsNode.AppendChild(result);
                XmlAttribute attribute = document.CreateAttribute(SectionConst);
                attribute.Value = XmlVersion;
                result.Attributes.Append(attribute);
            }

            return result;
        }

        /// <summary>
        /// Liefert den String - Wert eines Xml - Knoten
        /// </summary>
        /// <param name="node">Xml Knoten</param>
        /// <param name="key">Schlüssel</param>
        /// <param name="defaultValue">Standardwert</param>
        /// <returns>String - Wert, den der Schlüssel hat</returns>
        protected static string GetSettingValue(XmlNode node, string key, string defaultValue)
        {
            string result = null;
            if (node != null)
            {
                XmlAttribute attributes = node.Attributes[key];
                if (attributes != null)
                {
                    result = attributes.Value;
                }
            }
            // An empty attribute counts as missing and yields the default; the result is never
            // null.
            if (string.IsNullOrEmpty(result))
            {
                result = defaultValue;
            }
            return result ?? string.Empty;
        }

        /// <summary>
        /// Liefert den String - Wert eines Xml - Knoten
        /// </summary>
        /// <param name="node">Xml Knoten</param>
        /// <param name="key">Schlüssel</param>
        /// <returns>String - Wert, den der Schlüssel hat</returns>
        protected static string GetSettingValue(XmlNode node, string key)
        {
            return GetSettingValue(node, key, null);
        }

        /// <summary>
        /// Lädt die Settings.
        /// </summary>
        protected static XmlDocument LoadSettings()
        {
            var document = new XmlDocument();

            XmlDeclaration declaration = document.CreateXmlDeclaration(XmlVersion, StandardEncodingUtf8, null);
            string path = GetUserSettingsPath();
            if (!File.Exists(path))
            {
                document.AppendChild(declaration);
                return document;
            }

            try
            {
                LoadIntoDocument(path, document, declaration);
            }
            catch (Exception ex)
            {
                // A corrupt file does not stop loading; the document is returned with at most a
                // declaration and is overwritten on the next save.
                HandleFileLoadException(document, declaration, path, ex);
            }

            return document;
        }

        /// <summary>
        /// Sicheres Holen eines Knoten, erzeugt Knoten wenn nicht vorhanden.        
        /// </summary>
        /// <param name="parent">Elternknoten</param>
        /// <param name="name">Knoten - Name</param>
        /// <returns>Der gefundene oder erzeugte Knoten</returns>
        protected static XmlNode SafeGetNode(XmlNode parent, string name)
        {
            XmlNode result = null;

            if (parent == null)
            {
                return result;
            }

            // The name is treated as an XPath relative to the parent, so names must be plain
            // element names.
            XmlNode node = parent.SelectSingleNode(name);
            if (node != null)
            {
                result = node;
            }
            else
            {
                // An XmlDocument has no OwnerDocument, so it is used directly when it is the
                // parent.
                XmlDocument document = parent is XmlDocument ? (XmlDocument)parent : parent.OwnerDocument;

                if (document != null)
                {
                    result = document.CreateNode(XmlNodeType.Element, name, null);
                    parent.AppendChild(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Speichert ein Settings Dokument am Default Speicherort.
        /// </summary>
        /// <param name="document">Das zu speichernde Settings Dokument</param>
        protected static void SaveSettings(XmlDocument document)
        {
            if (document == null)
            {
                return;
            }

            lock (_saveLock)
            {
                string path = GetUserSettingsPath();

                try
                {
                    document.Save(path);
                    return;
                }
                catch (IOException ex)
                {
                    string message = "Es konnte nicht erfolgreich in die Settings geschrieben werden";
                    // The stack trace is only checked to choose a more specific log message; the
                    // retry happens either way.
                    if (string.IsNullOrEmpty(ex.StackTrace) == false && ex.StackTrace.ToUpper().Contains("BackupEa".ToUpper()))
                    {
                        message += ", die temporären Settings könnten gelöscht worden sein. Neue Settings können angelegt werden";
                    }
                    Logger.Write(LogLevel.Error, message);

                    // Erneuter Versuch nach ein paar Sekunden
                    System.Threading.Thread.Sleep(3000);
                    try
                    {
                        document.Save(path);
                    }
                    catch (IOException)
                    {
                        Logger.Write(LogLevel.Error, "Das Schreiben in die Settings ist fehlgeschlagen.");
                    }
                }
            }
        }

        /// <summary>
        /// Set settings value.
        /// </summary>
        /// <param name="node">The parent node.</param>
        /// <param name="key">The settings key.</param>
        /// <param name="value">The value for the key.</param>
        protected static void SetSettingValue(XmlNode node, string key, string value)
        {
            if (node == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            // Appending an attribute whose name already exists replaces the old one, so repeated
            // saves do not pile up duplicates.
            XmlAttribute attributes = node.OwnerDocument.CreateAttribute(key);
            attributes.Value = value;
            node.Attributes.Append(attributes);
        }

        private static void HandleFileLoadException(XmlDocument document, XmlDeclaration declaration, string path, Exception ex)
        {
            string message = "Das Settings XML file konnte nicht gelesen werden.";
            if (string.IsNullOrEmpty(ex.StackTrace) == false && ex.StackTrace.ToUpper().Contains("BackupEa".ToUpper()))
            {
                message += string.Format(", das temporäre File '{0}' wurde gelöscht.", path);
            }

            Logger.Write(LogLevel.Error, message);

            bool foundDecl = false;
            // Stops at the first declaration; the flag holds whether the last node checked was
            // one.
            foreach (var childNode in document.ChildNodes)
            {
                foundDecl = childNode is XmlDeclaration;

                if (foundDecl)
                {
                    break;
                }
            }

            if (!foundDecl)
            {
                document.AppendChild(declaration);
            }
        }

        private static void LoadIntoDocument(string path, XmlDocument document, XmlDeclaration declaration)
        {
            string xml = File.ReadAllText(path);
            // An empty file leaves the document without nodes and without a declaration.
            if (!string.IsNullOrEmpty(xml))
            {
                // Adds a declaration when the file text does not begin with one, e.g. a file saved
                // without one.
                if (!xml.StartsWith("<?xml"))
                {
                    string declarationString = $"<?xml {declaration.InnerText}?>";
                    xml = xml.Insert(0, declarationString);
                }
                document.LoadXml(xml);
            }
        }

        #endregion
    }
}
