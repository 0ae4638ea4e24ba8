/*
 * Hosts a WebView2 browser for Slack's OAuth sign-in and captures the authorization code. On load
 * the browser engine is set up; if that fails, the user sees an error and the window closes.
 * Otherwise the browser opens the authorize page. Each navigation is checked, and reaching the
 * redirect address stores the code and closes the window for the caller to read.
 */
using Microsoft.Web.WebView2.Core;
using OutputUtils;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Reflection;

namespace Slack.Windows
{
    /// <summary>
    /// This window appears when a user logs in
    /// </summary>
    public partial class LoginWindow : Window
    {
        /// <summary>
        /// Remains null unless the redirect was reached before the window closed.
        /// </summary>
        public string AuthorizationCode { get; private set; }
        private readonly string _webView2Cache;
        private readonly string _productName;

        public LoginWindow(string settingsDirectory, string productName)
        {
            Title = Properties.Resources.LoginWindowTitle;
            _webView2Cache = Path.Combine(settingsDirectory, "WebView2Cache");
            _productName = productName;

            InitializeComponent();
            this.SuppressCookiePersistence();
        }

        private async Task<bool> InitializeWebView()
        {
            string pluginDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
                // Trick it into showing login page instead of having SmartScreenProtection complain about
                // downloading from an unknown site
                string commandLineArgs = "--disable-features=msSmartScreenProtection";
                CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions(commandLineArgs);

                // A null browser folder selects the installed WebView2 runtime; user data goes to
                // the cache folder.
                var environment = await CoreWebView2Environment.CreateAsync(null, _webView2Cache, options);
                if (environment == null) return false;
                await Browser.EnsureCoreWebView2Async(environment);
                // Lets pages load files from the plugin's folder through the virtual host name
                // LocalFiles.
                Browser.CoreWebView2?.SetVirtualHostNameToFolderMapping("LocalFiles", pluginDirectory, CoreWebView2HostResourceAccessKind.Allow);
            }
            catch
            {
                // Any setup failure reports false, so OnLoaded shows the error and closes.
                return false;
            }
            return true;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (await InitializeWebView())
            {
                // The redirect_uri must match the prefix tested in OnSourceChanged, or the code is
                // never captured.
                Browser.Source = new Uri($"https://slack.com/oauth/v2/authorize?client_id=YOUR_SLACK_CLIENT_ID&user_scope=channels:read,groups:read,im:read,team:read,files:write,mpim:read,users.profile:read,users:read&redirect_uri=https://slackapp.example/slack/oauth_redirect");
            }
            else
            {
                MessageBox.Show(Properties.Resources.ErrorWebView2InitializeFailed, _productName, MessageBoxButton.OK);
                Close();
            }
        }

        private void OnSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
        {
            string src = Browser.Source.ToString();
            if (src.StartsWith($"https://slackapp.example/slack/oauth_redirect"))
            {
                // ex: https://slackapp.example/slack/oauth_redirect?code={SLACK_AUTH_CODE}
                NameValueCollection query = System.Web.HttpUtility.ParseQueryString(src);
                // ParseQueryString gets the whole address, so the first key includes everything
                // before the first equals sign; for a redirect ending in ?code=abc&state=x, this
                // key yields abc.
                AuthorizationCode = query["https://slackapp.example/slack/oauth_redirect?code"];
                Close();
            }
        }
    }
}
