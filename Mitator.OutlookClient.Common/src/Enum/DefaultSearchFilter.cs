/*
 * Names the default search filters; each Description holds the camel-case text for its member.
 */
using System.ComponentModel;

namespace Mitator.OutlookClient.Common.Enum {
    public enum DefaultSearchFilter {
        [Description("noFolder")]
        NoFolder,
        [Description("mostRecent")]
        MostRecent,
        [Description("onlyValidated")]
        OnlyValidated
    }
}
