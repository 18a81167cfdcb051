/*
 * Names four facet strings as shared constants, so every check spells them identically.
 */
namespace Mitator.OutlookClient.Common.Constants {
    public static class FacetConstants {
        public const string Folderish = "Folderish";
        public const string NotCollectionMember = "NotCollectionMember";
        public const string Versionable = "Versionable";
        public const string Mail = "Mail";
    }
}
