using System.ComponentModel;

namespace Mitator.OutlookClient.Common.Enum {
    /// <summary>
    /// Members run from 0 to 3, Debug to Error, in rising severity; None (debug off) comes last.
    /// </summary>
    public enum LogLevel {
        [Description("Debug")]
        Debug,
        [Description("Info")]
        Info,
        [Description("Warning")]
        Warning,
        [Description("Error")]
        Error,
        [Description("None")]
        None
    }
}
