/*
 * Chooses Basic or OAuth authentication, with fixed values 0 and 1.
 */
namespace Mitator.OutlookClient.Common.Enum {
    public enum ConnectionType {
        Basic = 0,
        OAuth = 1
    }
}
