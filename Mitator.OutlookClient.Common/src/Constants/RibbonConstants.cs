/*
 * Identifiers of the add-in's ribbon tab, its group and five buttons, as fixed strings; any code
 * that matches controls by id must compare against these exact values.
 */
namespace Mitator.OutlookClient.Common.Constants {
    public static class RibbonConstants {
        public const string fAddInTab = "OLAddInTab";
        public const string fAddInGroupNuxeoClient = "OLAddInGroupNuxeoClient";
        public const string fAddInButtonNuxeoMenu = "OLAddInButtonNuxeoMenu";
        public const string fAddInButtonSettings = "OLAddInButtonSettings";
        public const string fAddInButtonToggleSidebar = "OLAddInButtonToggleSidebar";
        public const string fAddInButtonAbout = "OLAddInButtonAbout";
        public const string fAddInButtonHelp = "OLAddInButtonHelp";
    }
}
