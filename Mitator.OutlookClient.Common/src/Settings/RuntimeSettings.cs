/*
 * Holds the add-in's window, folder, log-level and list-view column settings as a lazily created
 * singleton that reads from and writes to the RuntimeSettingsConst node of the shared XML settings
 * document handled by SettingsBase. Instance creates the object and calls Load once, and Load
 * fills the properties from attributes of that node and the columns from nested Column elements.
 * When no column is stored, built-in defaults are used and saved. Save re-reads the file,
 * overwrites the attributes, rebuilds the column subtree from ListViewSettings and writes the
 * document back, so callers change properties and then call Save or SaveAndReload.
 */
using System;
using System.Linq;
using System.Xml;
using log4net;
using Microsoft.Office.Core;
using Mitator.OutlookClient.Common.Converter;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Extensions;
using static Mitator.OutlookClient.Common.Constants.SettingsConstants;

namespace Mitator.OutlookClient.Common.Settings
{
    /// <summary>
    ///     Settings, die zur Laufzeit des Addins geladen / verfügbar sind.
    /// </summary>
    public class RuntimeSettings : SettingsBase
    {
        #region CONSTANTS

        /// <summary>
        /// These are the attribute names on the runtime node, and Load and Save must use the same
        /// name for a value to round-trip.
        /// </summary>
        private const string AddinHeight = "Addin_Height";
        private const string AddinVisible = "Addin_Visible";
        private const string AddinWidth = "Addin_Width";
        private const string DockPositionConst = "DockPosition";
        private const string LastFolderUIdConst = "LastFolderUId";
        private const string LastLocalFolderForDownloadConst = "LastLocalFolderForDownload";
        private const string LogLevelConst = "LogLevel";

        #endregion

        #region PRIVATE MEMBERS

        private static RuntimeSettings _instance;
        private int _addinHeight;
        private int _addinWidth;
        private MsoCTPDockPosition _dockPosition;
        private bool _isAddinVisible;
        private string _lastFolderUId;
        private string _lastLocalFolderForDownload;
        /// <summary>
        /// This stays null until Load gets past its document and node checks, which creates an
        /// empty instance when needed.
        /// </summary>
        private ListViewSettings _listViewSettings;
        private LogLevel _logLevel;

        #endregion

        #region PUBLIC ACCESSORS

        /// <summary>
        /// Die Instanz des RuntimeSettings Singleton
        /// </summary>
        public static RuntimeSettings Instance
        {
            get
            {
                // First access creates the singleton and loads it immediately; when Load returns
                // early the fields keep their type defaults, e.g. Addin_Height is 0 rather than
                // 400.
                if (_instance == null)
                {
                    _instance = new RuntimeSettings();
                    _instance.Load();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Lädt die Höhe des letzten verwendeten Addin Fensters aus den Runtime Settings.
        /// </summary>
        public int Addin_Height
        {
            get { return _addinHeight; }
            set { _addinHeight = value; }
        }

        /// <summary>
        /// Lädt die Breite des letzten verwendeten Addin Fensters aus den Runtime Settings.
        /// </summary>
        public int Addin_Width
        {
            get { return _addinWidth; }
            set { _addinWidth = value; }
        }

        /// <summary>
        /// Die Andockposition des Addin Fensters.
        /// </summary>
        public MsoCTPDockPosition DockPosition
        {
            get { return _dockPosition; }
            set { _dockPosition = value; }
        }

        /// <summary>
        /// Gibt an, ob das Addin geöffnet ist oder nicht.
        /// </summary>
        public bool IsAddinVisible
        {
            get { return _isAddinVisible; }
            set { _isAddinVisible = value; }
        }

        /// <summary>
        /// Der letzte vom Anwender im Addin Fenster ausgewählte Ordner
        /// </summary>
        public string LastFolderUId
        {
            get { return _lastFolderUId; }
            set { _lastFolderUId = value; }
        }

        /// <summary>
        /// Das lokale Verzeichnis, in das die Dateien zuletzt heruntergeladen wurden.
        /// </summary>
        public string LastLocalFolderForDownload
        {
            get { return _lastLocalFolderForDownload; }
            set { _lastLocalFolderForDownload = value; }
        }

        /// <summary>
        /// Alle Settings, der ListView im Addin-Browser-Fenster
        /// </summary>
        public ListViewSettings ListViewSettings
        {
            get { return _listViewSettings; }
            set { _listViewSettings = value; }
        }

        /// <summary>
        /// Gibt den eingestellten Log-Level an
        /// </summary>
        public LogLevel LogLevel
        {
            get { return _logLevel; }
            set { _logLevel = value; }
        }

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Gibt die Standardeinstellungen für die Anzeige der Vorgaenge in der ListView zurück
        /// </summary>
        /// <returns>Standardeinstellungen für die Anzeige der Vorgaenge in der ListView zurück</returns>
        public ListViewSettings GetDefaultListViewSettings()
        {
            // Positions run 0 to 7 in the listed order and every column starts visible and
            // unsorted; widths are in pixels, e.g. Title gets 300.
            return new ListViewSettings
            {
                Settings =
                {
                    GetNewSetting(FilesListviewHeaderNames.Icon.GetDescription(), true, 0, System.Windows.Forms.SortOrder.None, 40),
                    GetNewSetting(FilesListviewHeaderNames.Title.GetDescription(), true, 1, System.Windows.Forms.SortOrder.None, 300),
                    GetNewSetting(FilesListviewHeaderNames.State.GetDescription(), true, 2, System.Windows.Forms.SortOrder.None, 100),
                    GetNewSetting(FilesListviewHeaderNames.Version.GetDescription(), true, 3, System.Windows.Forms.SortOrder.None, 80),
                    GetNewSetting(FilesListviewHeaderNames.Creator.GetDescription(), true, 4, System.Windows.Forms.SortOrder.None, 120),
                    GetNewSetting(FilesListviewHeaderNames.Created.GetDescription(), true, 5, System.Windows.Forms.SortOrder.None, 120),
                    GetNewSetting(FilesListviewHeaderNames.LastContributor.GetDescription(), true, 6, System.Windows.Forms.SortOrder.None, 120),
                    GetNewSetting(FilesListviewHeaderNames.Modified.GetDescription(), true, 7, System.Windows.Forms.SortOrder.None, 120)
                }
            };
        }

        /// <summary>
        /// Lädt die Runtime Settings.
        /// </summary>
        public override void Load()
        {
            XmlDocument document = LoadSettings();
            if (document == null)
            {
                return;
            }

            XmlNode node = GetMyNode(document);
            if (node == null)
            {
                return;
            }

            // Load can run again through SaveAndReload, so an existing list is reused but emptied;
            // ReadListViewSettings only appends, and without the Clear each reload would add every
            // column again.
            if (ListViewSettings == null || ListViewSettings.Settings == null)
            {
                ListViewSettings = new ListViewSettings();
            }
            ListViewSettings.Settings.Clear();

            // A missing attribute comes back from GetSettingValue as an empty string, not null.
            LastFolderUId = GetSettingValue(node, LastFolderUIdConst);
            LastLocalFolderForDownload = GetSettingValue(node, LastLocalFolderForDownloadConst);
            // A missing or non-numeric value falls back to 400, e.g. "abc" gives 400 while "520"
            // gives 520.
            Addin_Height = GetIntSetting(AddinHeight, 400, node);
            Addin_Width = GetIntSetting(AddinWidth, 400, node);
            string dockPosition = GetSettingValue(node, DockPositionConst);
            // DockPosition and LogLevel are only assigned when their attribute has text; otherwise
            // they keep their current value, which on first load is the field's default.
            if (!string.IsNullOrEmpty(dockPosition))
            {
                DockPosition = (MsoCTPDockPosition)TypeConverter.ToEnum(typeof(MsoCTPDockPosition), dockPosition, MsoCTPDockPosition.msoCTPDockPositionRight);
            }
            string logLevel = GetSettingValue(node, LogLevelConst);
            if (!string.IsNullOrEmpty(logLevel))
            {
                LogLevel = (LogLevel)TypeConverter.ToEnum(typeof(LogLevel), logLevel, LogLevel.Error);
            }
            bool isAddinVisible;
            // An absent or empty attribute reads as "True", so the add-in starts visible, while a
            // present but unparsable value makes TryParse yield false; parsing ignores case, so
            // the lowercase text Save writes reads back.
            bool.TryParse(GetSettingValue(node, AddinVisible, bool.TrueString), out isAddinVisible);
            IsAddinVisible = isAddinVisible;
            ReadListViewSettings(node);
            // An empty column list, whether the node is missing or every Column lacks a header
            // name, is replaced by the defaults. Save writes them so the next load finds them, and
            // it also writes all other properties with the values just loaded.
            if (!this.ListViewSettings.Settings.Any())
            {
                Logger.Write(LogLevel.Error, "Listview Einstellungen in den Settings nicht gefunden. Die ListView wird mit Standardwerten initialisiert.");
                this.ListViewSettings = GetDefaultListViewSettings();
                Save();
            }
        }

        /// <summary>
        /// Speichert die Einstellungen der letzten Nutzung (Addin-Höhe, Addin-Breite, Sichtbarkeit, Andockposition, Log-Level und ListView-Einstellungen)
        /// </summary>
        public override void Save()
        {
            // The file is read again here rather than kept from Load, so sections of the shared
            // document written since then survive; GetMyNode then finds or creates the runtime
            // node in this fresh copy.
            XmlDocument document = LoadSettings();
            // Settings Node (ApplicationSettings, das die Nutzerdaten enthaelt)
            XmlNode settings = GetMyNode(document);
            if (settings == null)
            {
                return;
            }

            // SetSettingValue appends a new attribute, and XmlAttributeCollection.Append replaces
            // any existing attribute of the same name, so each key keeps one value.
            SetSettingValue(settings, LastFolderUIdConst, LastFolderUId);
            SetSettingValue(settings, LastLocalFolderForDownloadConst, LastLocalFolderForDownload);
            SetSettingValue(settings, AddinHeight, Addin_Height.ToString());
            SetSettingValue(settings, AddinWidth, Addin_Width.ToString());
            // The value is written lowercase, e.g. "true", which Load's bool.TryParse accepts.
            SetSettingValue(settings, AddinVisible, IsAddinVisible.ToString().ToLowerInvariant());
            SetSettingValue(settings, DockPositionConst, DockPosition.ToString());
            SetSettingValue(settings, LogLevelConst, LogLevel.ToString());

            // The stored column subtree is dropped and rebuilt from ListViewSettings, so columns
            // removed in memory also disappear from the file.
            var columnNode = settings.SelectSingleNode(LastListViewSettingsConst);
            if (columnNode != null)
            {
                settings.RemoveChild(columnNode);
            }

            // The shape written is LastListViewSettingsConst, then ColumnsUsed, then one Column
            // element per setting carrying header name, width, visibility, sort order and position
            // attributes.
            columnNode = settings.AppendChild(document.CreateElement(LastListViewSettingsConst));
            XmlNode columnSubNode = columnNode.AppendChild(document.CreateElement(ColumnsUsed));

            foreach (ListViewColumnSetting listViewColumnSetting in ListViewSettings.Settings)
            {
                // Column Node mit Attribut Header Name erstellen.
                XmlNode subNodeChild = columnSubNode.AppendChild(document.CreateElement(Column));
                XmlAttribute headerNameAttr = subNodeChild.Attributes.Append(document.CreateAttribute(HeaderName));
                XmlAttribute widthAttr = subNodeChild.Attributes.Append(document.CreateAttribute(WidthConst));
                XmlAttribute selectedAttr = subNodeChild.Attributes.Append(document.CreateAttribute(IsVisibleConst));
                XmlAttribute sortDirAttr = subNodeChild.Attributes.Append(document.CreateAttribute(SortDirConst));
                XmlAttribute positionAttr = subNodeChild.Attributes.Append(document.CreateAttribute(PositionConst));
                selectedAttr.Value = listViewColumnSetting.IsVisible.ToString().ToLowerInvariant();
                positionAttr.Value = listViewColumnSetting.Position.ToString();
                widthAttr.Value = listViewColumnSetting.Width.ToString();
                headerNameAttr.Value = listViewColumnSetting.HeaderName;
                // SortOrder is written by name, e.g. "Ascending", which GetListViewColumnSetting
                // parses back while ignoring case.
                sortDirAttr.Value = listViewColumnSetting.SortOrder.ToString();
            }

            // Only this call reaches the disk; SaveSettings locks, retries once after three
            // seconds on an IOException, and logs rather than throws if that retry fails too.
            SaveSettings(document);
        }

        /// <summary>
        /// Saves and reloads the current Runtime Settings
        /// </summary>
        public override void SaveAndReload()
        {
            // The save comes first so that Load reads the file just written; the reload goes
            // through Instance, which on the singleton is this same object.
            Save();
            Instance.Load();
        }

        /// <summary>
        /// Gibt den Runtime Node des übergebenen XML Dokuments les settings Dokuments zurück
        /// </summary>
        /// <param name="document">Das XML Dokument, aus dem der Inhalt gelesen werden soll</param>
        /// <returns>Der gefundene oder erzeugte Runtime Node</returns>
        protected override XmlNode GetMyNode(XmlDocument document)
        {
            // GetSettingsNode picks or creates the settings section under the user-settings root,
            // and SafeGetNode picks or creates the runtime child; nodes created here live only in
            // memory until SaveSettings runs.
            return SafeGetNode(GetSettingsNode(document), RuntimeSettingsConst);
        }

        private static ListViewColumnSetting GetListViewColumnSetting(XmlNode subNodeChild, XmlAttribute xmlAttribute)
        {
            // These are the defaults for a column whose attributes are missing or unparsable:
            // visible and 80 pixels wide, while Position and SortOrder keep their initial values.
            var listViewColumnSetting = new ListViewColumnSetting
            {
                HeaderName = xmlAttribute.Value,
                IsVisible = true,
                Width = 80
            };
            XmlAttribute selectedAttr = subNodeChild.Attributes[IsVisibleConst];
            bool isVisible;
            // Each attribute overrides the default only when it is present and parsable, e.g.
            // Width="abc" leaves 80 while Width="150" gives 150.
            if (selectedAttr != null && bool.TryParse(selectedAttr.Value, out isVisible))
            {
                listViewColumnSetting.IsVisible = isVisible;
            }
            XmlAttribute positionAttr = subNodeChild.Attributes[PositionConst];
            int position;
            if (positionAttr != null && int.TryParse(positionAttr.Value, out position))
            {
                listViewColumnSetting.Position = position;
            }
            int width;
            // The null-conditional read passes null for a missing attribute, and int.TryParse
            // returns false on null, which keeps the default.
            if (int.TryParse(subNodeChild.Attributes[WidthConst]?.Value, out width))
            {
                listViewColumnSetting.Width = width;
            }
            XmlAttribute sortDirAttr = subNodeChild.Attributes[SortDirConst];
            System.Windows.Forms.SortOrder result;
            // Parsing ignores case, so "ascending" and "Ascending" both work, and Enum.TryParse
            // also accepts numeric text such as "1".
            if (sortDirAttr != null && System.Enum.TryParse(sortDirAttr.Value, true, out result))
            {
                listViewColumnSetting.SortOrder = result;
            }
            return listViewColumnSetting;
        }

        private static ListViewColumnSetting GetNewSetting(string headerName, bool isVisible,
            int position, System.Windows.Forms.SortOrder sortOrder, int width)
        {
            return new ListViewColumnSetting
            {
                HeaderName = headerName,
                IsVisible = isVisible,
                Position = position,
                SortOrder = sortOrder,
                Width = width
            };
        }

        /// <summary>
        /// Returns defaultValue when the attribute is missing, empty or not an int, e.g. "12px"
        /// gives the default.
        /// </summary>
        private int GetIntSetting(string key, int defaultValue, XmlNode node)
        {
            string valueString = GetSettingValue(node, key);
            int value;
            if (!string.IsNullOrEmpty(valueString) && int.TryParse(valueString, out value))
            {
                return value;
            }

            return defaultValue;
        }

        private void ReadListViewSettings(XmlNode settingsNode)
        {
            if (settingsNode == null)
            {
                return;
            }

            // Without the list-view node nothing is added, which leads Load to install the
            // defaults and save them.
            var listViewSettingsNode = settingsNode.SelectSingleNode(LastListViewSettingsConst);
            if (listViewSettingsNode == null)
            {
                return;
            }
            // Columns are read from where Save writes them: Column elements under ColumnsUsed.
            XmlNodeList subNodeColumns = listViewSettingsNode.SelectNodes(ListViewSetting);
            if (subNodeColumns == null || subNodeColumns.Count == 0)
            {
                return;
            }

            foreach (XmlNode subNodeColumn in subNodeColumns)
            {
                // Columns without a non-empty header name are skipped, and the rest are appended
                // in document order, which is the order Save wrote them.
                XmlAttribute headerNameAttr = subNodeColumn.Attributes[HeaderName];
                if (headerNameAttr != null && !string.IsNullOrEmpty(headerNameAttr.Value))
                {
                    var setting = GetListViewColumnSetting(subNodeColumn, headerNameAttr);
                    ListViewSettings.Settings.Add(setting);
                }
            }
        }
        #endregion
    }
}
