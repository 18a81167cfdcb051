/*
 * Holds the server host, client id and cookie-reset flag for the OAuth sign-in dialog. It builds
 * the authorization-code request URL and holds the code taken from the redirect, which only code
 * in this assembly can set. CloseView is exposed publicly so the view can end the dialog.
 */
using System.Web;
using System.Text;


namespace Mitator.OutlookClient.Presentation.Dialogs
{
    public class OAuthViewModel : ViewModelBase
    {
        #region constructors, destructor

        public OAuthViewModel(string hostname, string clientId, bool resetCookies)
        {
            ClientId = clientId;
            Hostname = hostname;
            ResetCookies = resetCookies;
        }

        #endregion constructors, destructor

        #region properties

        public string OAuth2Url
        {
            get { return "/oauth2/authorize"; }
        }

        public string AuthorizationCode { get; internal set; }

        public string ClientId { get; set; }

        public string Hostname { get; set; }
               

        public bool ResetCookies { get; set; }

        #endregion properties

        #region methods

        public void CloseView(bool isSuccessful)
        {
            base.CloseView(isSuccessful);
        }

        public string GetOAuthUri(string hostname, string clientId)
        {
            // Either value missing yields null instead of a URL.
            if(string.IsNullOrEmpty(hostname) || string.IsNullOrEmpty(clientId))
            {
                return null;
            }

            // Trailing slashes are trimmed so that a hostname ending in '/' does not produce
            // "//oauth2/authorize".
            StringBuilder sb = new StringBuilder(hostname.TrimEnd('/'));
            sb.Append(OAuth2Url);
            // The response type, redirect URI and scope are fixed, so only the client id varies
            // between requests.
            sb.Append($"?response_type=code&client_id={clientId}&redirect_uri=http://localhost/nuxeo/oauth&scope=r");

            return sb.ToString();
        }
        #endregion methods
    }
}
