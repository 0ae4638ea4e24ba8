/*
 * Modal sign-in dialog that shows caller-supplied texts and a logo and hands the sign-in work to
 * an OAuth sign-in context. The sign-in button launches sign-in, or forces reauthorization if the
 * user is already signed in. The context's UserSignedIn event then sets DialogResult to true. The
 * handler is subscribed in the constructor and removed in OnClosing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TechSmith.ExtensibilityFramework.Plugins;

namespace OutputCommon.UI
{
    /// <summary>
    /// Interaction logic for SolvofenSignInDialog.xaml
    /// </summary>
    internal sealed partial class SolvofenSignInDialog : Window
    {
        private readonly ISignInContext<OAuthAuthenticationInfo> _signInContext;

        public SolvofenSignInDialog(
            ISignInContext<OAuthAuthenticationInfo> signInContext,
            string windowTitle,
            string headerText,
            string bodyText,
            string signInButtonText,
            string cancelButtonText,
            Uri logoUri)
        {
            // The context is checked before InitializeComponent, so a null context fails before
            // any UI is built.
            _signInContext = signInContext ?? throw new ArgumentException("signInContext is null");

            InitializeComponent();

            TitleTextBlock.Text = windowTitle;
            HeaderTextBlock.Text = headerText;
            BodyTextBlock.Text = bodyText;
            SignInButton.Content = signInButtonText;
            CloseButton.Content = cancelButtonText;
            // A null logoUri makes the BitmapImage constructor throw.
            Logo.Source = new BitmapImage(logoUri);

            _signInContext.UserSignedIn += OnUserSignedIn;
        }

        private void SignInClicked(object sender, RoutedEventArgs e)
        {
            if (_signInContext.IsSignedIn())
            {
                _signInContext.ForceReauthorization();
                return;
            }

            _signInContext.LaunchSignIn();
        }

        private void OnUserSignedIn(object sender, EventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removing the handler stops a later sign-in on the shared context from setting
            // DialogResult on a closed window.
            _signInContext.UserSignedIn -= OnUserSignedIn;
        }
    }
}
