/*
 * Shows Slack's OAuth authorization page in an embedded browser and watches its navigation; when
 * the redirect address is reached, it stops loading, keeps the returned code and reports success
 * only if the state value comes back unchanged.
 */
using System;
using System.Windows;
using OutputUtils;
using System.Web;

namespace Slack.Dialogs {
  /// <summary>Interaction logic for LoginDialog.xaml</summary>
  internal partial class LoginDialog {

    private const string AppID = "YOUR_SLACK_CLIENT_ID";
    private string AuthUrl => $"https://slack.com/oauth/authorize?client_id={AppID}&scope={AuthScopes}&redirect_url={RedirectUrl}&state={_state}";
    public string AuthCode {get; private set;}
    private readonly string _state;
    private const string AuthScopes = "channels:read,groups:read,im:read,team:read,files:write:user,mpim:read,users.profile:read,users:read";
    private const string RedirectUrl = "https://localhost/authorize";

    public LoginDialog() {
      // A new random state for each dialog; the redirect must echo it for the result to count.
      _state = Guid.NewGuid().ToString("N");
      InitializeComponent();
      UtilityMethods.SuppressCookiePersistence(this);
      UtilityMethods.SuppressScriptErrors(Browser);
    }

    private void OnLoaded(object sender, RoutedEventArgs e) {
      Browser.Navigate(AuthUrl);
    }

    private void OnNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e) {
      // Other pages load normally; only the redirect address is intercepted.
      if (!e.Uri.AbsoluteUri.StartsWith(RedirectUrl, StringComparison.OrdinalIgnoreCase)) return;

      e.Cancel = true;
      // An error redirect closes without setting a code or result.
      if (e.Uri.AbsoluteUri.Contains("error")) {
        Close();
        return;
      }

      var q = HttpUtility.ParseQueryString(e.Uri.AbsoluteUri);
      // Parsing the whole URL rather than just its query folds the address and question mark into
      // the first key, so the code is read under that combined key.
      AuthCode = q[$"{RedirectUrl}?code"];
      DialogResult = q["state"] == _state;
      Close();
    }

  } // class
} // ns
