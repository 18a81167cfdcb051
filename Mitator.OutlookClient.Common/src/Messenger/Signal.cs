/*
 * Enumerates the signal kinds, numbered 0 to 4 in declaration order, used to tag messenger
 * messages.
 */
namespace Mitator.OutlookClient.Common.Messenger {
    public enum Signal {
        SettingsReloadWithoutParameters,
        OAuthTokensRefreshedWithParameters,
        UserReloadWithParameters,
        ReloadContentWithoutParameters,
        ResetOAuthConnectionWithoutParameters
    }
    
}
