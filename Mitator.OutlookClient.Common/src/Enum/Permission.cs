/*
 * Lists eight permission kinds with sequential values 0 to 7, each Description matching its member
 * name.
 */
using System.ComponentModel;

namespace Mitator.OutlookClient.Common.Enum
{
    public enum Permission {
        [Description("Read")]
        Read,
        [Description("Write")]
        Write,
        /// <summary>
        /// This is not a flags enum: ReadWrite is its own value 2, not Read combined with Write.
        /// </summary>
        [Description("ReadWrite")]
        ReadWrite,
        [Description("ReadProperties")]
        ReadProperties,
        [Description("WriteProperties")]
        WriteProperties,
        [Description("ReadVersion")]
        ReadVersion,
        [Description("WriteVersion")]
        WriteVersion,
        [Description("Remove")]
        Remove
    }
    
}
