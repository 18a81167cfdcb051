/*
 * Migrates user settings on a version change by copying the settings file of the newest earlier
 * add-in version, found in the same directory as the current user settings file, to the current
 * version's file name. MigrateSettings drives the steps, GetSettingsPath searches the directory
 * and builds the source path, and GetLatestPatchVersion reads versions out of the file names. Any
 * exception along the way is logged and ends the migration.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mitator.OutlookClient.Common.Enum;
using static Mitator.OutlookClient.Common.Constants.SettingsConstants;

namespace Mitator.OutlookClient.Common.Settings
{
    public static class SettingsUtil
    {
        public static void MigrateSettings()
        {
            try
            {
                Logger.Write(LogLevel.Error, string.Format(MigrationOfSettingsFromVersionStarted, Assembly.GetExecutingAssembly().GetName().Version.ToString()));
                var userSettingsPath = SettingsBase.GetUserSettingsPath();
                var settingsPath = GetSettingsPath(new Version(Assembly.GetExecutingAssembly().GetName().Version.ToString(3)), userSettingsPath);
                if (settingsPath == null)
                {
                    Logger.Write(LogLevel.Error, MigrationOfSettingsAborted);
                    return;
                }

                Logger.Write(LogLevel.Error, string.Format(MigrationOfSettingsStarted, settingsPath));

                // File.Copy does not overwrite, so when the current version's file already exists
                // it throws and the catch logs the error.
                File.Copy(settingsPath, userSettingsPath);
            }
            catch (Exception ex)
            {
                Logger.Write(ex, ErrorMigrationOfSettings);
            }
        }

        /// <summary>
        /// For example, a current version of 2.1.3 with files Name-2.0.5, Name-2.1.0 and Name-2.1.3
        /// yields 2.1.0, because only versions strictly below the current one count. The text after
        /// the first '-' of each name is parsed, and names whose text does not parse are skipped.
        /// </summary>
        internal static Version GetLatestPatchVersion(Version currentAddinVersion, string[] filePath)
        {
            Version latestPatchVersion = null;

            if (filePath == null || !filePath.Any())
            {
                return null;
            }

            foreach (var currentPathString in filePath)
            {
                Version fileVersion;
                if (Version.TryParse(Path.GetFileNameWithoutExtension(currentPathString).Split('-')[1], out fileVersion))
                {
                    if (fileVersion.CompareTo(currentAddinVersion) < 0)
                    {
                        // The found version is replaced when none has been found yet or when this
                        // file's version is newer.
                        if (latestPatchVersion != null && latestPatchVersion.CompareTo(fileVersion) < 0 ||
                            latestPatchVersion == null)
                            latestPatchVersion = fileVersion;
                    }
                }
            }
            return latestPatchVersion;
        }

        private static string GetSettingsPath(Version currentAddinVersion, string userSettingsPath)
        {
            if (currentAddinVersion == null || string.IsNullOrEmpty(userSettingsPath))
            {
                return null;
            }

            if (currentAddinVersion.Major == 1 && currentAddinVersion.Minor == 0 && currentAddinVersion.Build == 0)
            {
                return null; // FirstRun, there where no other Settings deployed to migrate
            }

            string searchDirectory = Path.GetDirectoryName(userSettingsPath);
            // The search uses the same directory as the current user settings file and matches
            // every settings file name ending in .xml, including the current version's own file,
            // which GetLatestPatchVersion then excludes.
            string[] files = Directory.GetFiles(searchDirectory,
                string.Format("{0}*.xml", SettingsBase.SettingsFileName));
            if (!files.Any())
            {
                return null; // no patch level addin versions found
            }

            Version latestPatchVersion = GetLatestPatchVersion(currentAddinVersion, files);
            if (latestPatchVersion == null)
            {
                return null;
            }

            // The source name is rebuilt from the chosen version with the same format that
            // GetUserSettingsPath uses.
            return Path.Combine(searchDirectory, string.Format(XmlFileNameStructure,
                SettingsBase.SettingsFileName, latestPatchVersion.ToString()));
        }
    }
}
