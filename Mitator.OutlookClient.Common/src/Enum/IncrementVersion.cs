/*
 * Version increments, minor or major; each Description holds the lower-case text.
 */
using System.ComponentModel;

namespace Mitator.OutlookClient.Common.Enum {
    public enum IncrementVersion {
        [Description("minor")]
        Minor,
        [Description("major")]
        Major
    }
}
