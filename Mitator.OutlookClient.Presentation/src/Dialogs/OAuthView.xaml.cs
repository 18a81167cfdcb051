using System;
using System.Reflection;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Mitator.OutlookClient.Presentation.Dialogs.Settings;
using Mitator.OutlookClient.Presentation.Interaction;

namespace Mitator.OutlookClient.Presentation.Dialogs
{
    /// <summary>
    /// Interaction logic for OAuthView.xaml
    /// </summary>
    public partial class OAuthView : WindowBase
    {
        #region fields

        private OAuthViewModel m_ViewModel;

        #endregion fields

        #region constructors, destructor

        public OAuthView()
        {
            InitializeComponent();
        }

        #endregion constructors, destructor

        #region methods

        /// <summary>
        /// Method hides the JavaScript errors in the WebBrowser control
        /// </summary>
        /// <param name="wb">The WebBrowser control to set</param>
        /// <param name="Hide">Whether or not to hide the errors</param>
        public void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            // Reads the non-public browser field of WebBrowser by reflection and sets Silent on it
            // through late-bound invocation. If the field is missing or the browser has not been
            // created yet, nothing happens.
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2",
                BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi == null)
            {
                return;
            }

            object browser = fi.GetValue(wb);
            if (browser == null)
            {
                return;
            }

            browser.GetType().InvokeMember("Silent",
                BindingFlags.SetProperty,
                null,
                browser, new object[] { Hide });
        }

        /// <summary>
        /// Runs after every navigation. It reapplies the script-error setting, then looks for a
        /// "code" query parameter. The first navigation that carries one stores it and closes the
        /// dialog with success.
        /// </summary>
        private void AuthBrowser_Navigated(object sender, NavigationEventArgs args)
        {
            HideScriptErrors(authBrowser, ConnectionSettingsModel.Instance.IsHideScripts);
            // For example, a query of "?code=abc&state=x" yields "abc".
            var code = HttpUtility.ParseQueryString(args.Uri.Query).Get("code");
            if (!string.IsNullOrEmpty(code))
            {
                m_ViewModel.AuthorizationCode = code;
                m_ViewModel.CloseView(true);
            }
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            m_ViewModel = DataContext as OAuthViewModel;
            if (m_ViewModel == null)
            {
                return;
            }

            // Cookie persistence is suppressed before the first navigation, and only when
            // ResetCookies is set.
            if (m_ViewModel.ResetCookies)
            { 
                WinInetHelper.SuppressCookiePersist();
            }

            // GetOAuthUri returns null when the hostname or client id is empty; there is then
            // nothing to sign in to, and the dialog closes without a code.
            var uri = m_ViewModel.GetOAuthUri(m_ViewModel.Hostname, m_ViewModel.ClientId);
            if (uri == null)
            {
                m_ViewModel.CloseView(false);
                return;
            }

            authBrowser.Navigate(uri);
        }

        #endregion methods
    }
}
