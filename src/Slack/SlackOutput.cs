/*
 * Shares a finished file to a Slack conversation from inside the host application.
 * PrepareOutputAsync runs first: it requires a signed-in account, showing a sign-in dialog when
 * needed, and then shows the share dialog, whose choices are written to an XML preferences file in
 * the settings directory. OutputAsync then reads those preferences, uploads the first file through
 * SlackApi, and builds a success result that links to the conversation. If the upload fails, it
 * turns SlackApi's last stored error into a cancelled or failed result. SolvofenApi and SlackApi
 * share one WebRequestRetryer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OutputCommon.UI;
using OutputUtils;
using PluginResources = Slack.Properties.Resources;
using Slack.Dialogs;
using TechSmith.ExtensibilityFramework;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;
using System.Windows.Interop;
using System.Windows;

namespace Slack
{
    internal sealed class SlackOutput : TechSmithOutput
    {
        /// <summary>
        /// Name of the preferences file kept inside the plugin's settings directory.
        /// </summary>
        private const string XmlFileName = "SlackSettings.xml";

        private readonly ISignInContext<OAuthAuthenticationInfo> _signInContext;
        private readonly PreferencesManager<Preferences> _prefsManager;
        private readonly SolvofenApi _solvofenApi;
        private readonly SlackApi _slackApi;

        public SlackOutput(TechSmithPlugin plugin, IAppContextProvider appContextProvider, string moduleId) :
                            base(plugin, appContextProvider, moduleId)
        {
            _signInContext = appContextProvider.GetContext<ISignInContext<OAuthAuthenticationInfo>>();
            var protocolContext = appContextProvider.GetContext<IProtocolContext>();
            string xmlPath = Path.Combine(SettingsDirectory, XmlFileName);
            _prefsManager = new PreferencesManager<Preferences>(xmlPath);

            // One retryer instance serves both API objects, so they share the same error title and
            // retry handling.
            var requestRetryer = new WebRequestRetryer(PluginContext, PluginResources.ErrorConnectingToSlackTitle);
            _solvofenApi = new SolvofenApi(PluginContext.GetProductName(), _signInContext, protocolContext, requestRetryer);
            // No client is passed, so SlackApi builds its own HttpClientWrapper.
            _slackApi = new SlackApi(requestRetryer);
        }

        public override bool CanCancel => true;

        public override bool CanReportProgress => true;

        protected override Task<bool> PrepareOutputAsync(string suggestedFileName, IEnumerable<FileMetadata> files, bool promptlessOutput)
        {
            // The && short-circuits, so the share dialog is never shown when sign-in is declined.
            bool signedIn = SignInToSolvofenAccount();
            bool dialogClosed = signedIn && ShowShareDialog();
            return Task.FromResult(dialogClosed);
        }

        protected override async Task<OutputResultInfo> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            // Only the first file is sent; First throws if the sequence is empty.
            FileMetadata selectedFile = files.First();
            var fileName = Path.GetFileName(selectedFile.FilePath);
            Preferences prefs = _prefsManager.Preferences;
            // The channel id and message come from the preferences saved by ShowShareDialog during
            // PrepareOutputAsync.
            bool success = await _slackApi.SendFileAsync(selectedFile, fileName, prefs.SelectedChannel.Id, prefs.Message, listener, cancelToken).ConfigureAwait(false);
            // Cancellation is checked before success, so a cancel request returns a cancelled
            // result even if the upload finished.
            if (cancelToken.IsCancellationRequested)
            {
                return CancelledResult;
            }

            if (!success)
            {
                return ReturnCancelOrFailedIfErrorOccured();
            }

            // This single link is used to open the conversation, as clipboard text and as the
            // output location.
            string url = $"https://slack.com/app_redirect?channel={prefs.SelectedChannel.Id}&team={prefs.SelectedWorkspace.Id}&tab=messages";
            return new OutputResultInfo()
            {
                Result = OutputResult.Success,
                Message = string.Format(CultureInfo.InvariantCulture, PluginResources.DoneMessage, prefs.SelectedChannel.Name),
                OpenOutputDestinationAction = () =>
                {
                    // UseShellExecute lets the system open the URL with its default handler
                    // instead of treating it as an executable.
                    ProcessStartInfo startInfo = new(url) { UseShellExecute = true };
                    Process.Start(startInfo);
                },
                ClipboardData = url,
                OutputLocations = new List<string>(1) { url }
            };
        }

        /// <summary>
        /// Returns true with no UI when an account is already signed in; otherwise the result is
        /// whether the dialog closed with true.
        /// </summary>
        private bool SignInToSolvofenAccount()
        {
            if (_signInContext.IsSignedIn())
            {
                return true;
            }

            var signInDialog = new SolvofenSignInDialog(
                _signInContext,
                PluginResources.ShareWindowTitle,
                PluginResources.SolvofenSignInHeaderText,
                PluginResources.SolvofenSignInBodyText,
                PluginResources.SignInButtonText,
                PluginResources.CancelButtonText,
                new Uri("pack://application:,,,/Slack;component/Resources/SlackLogo.png"));

            var windowInteropHelper = new WindowInteropHelper(signInDialog);
            // Setting the owner to the host window keeps the dialog attached to the host while it
            // is modal.
            windowInteropHelper.Owner = PluginContext.GetParentWindowHwnd();

            bool? signedIn = signInDialog.ShowDialog();
            if (signedIn == true)
            {
                // Brings the host window back to the front after a successful sign-in.
                NativeMethods.SetForegroundWindow(PluginContext.GetParentWindowHwnd());
            }

            return signedIn == true;
        }

        private bool ShowShareDialog()
        {
            // The view model is disposed when this method returns, after its values have been
            // copied into preferences.
            using var viewModel = new ShareDialogViewModel(_solvofenApi, _slackApi, _prefsManager);
            bool? result = CommonPluginDialog.ShowCommonPluginDialog(new ShareDialogContent(viewModel), PluginContext.GetParentWindowHwnd());
            // Only Share (a true result) saves choices and continues; any other close stops the output.
            if (result != true)
            {
                return false;
            }

            // Choices are copied and written to disk only on Share, so closing the dialog any
            // other way leaves the saved preferences unchanged.
            _prefsManager.Preferences.SelectedWorkspace = viewModel.SelectedWorkspace;
            _prefsManager.Preferences.SelectedChannel = viewModel.SelectedChannelProvider.SelectedChannel;
            _prefsManager.Preferences.DestinationType = viewModel.DestinationType;
            _prefsManager.Preferences.Message = viewModel.Message;
            _prefsManager.Write();

            return true;
        }

        private OutputResultInfo ReturnCancelOrFailedIfErrorOccured()
        {
            // GetLastError clears the stored text, so it can be read only once per failure. Any
            // SlackApi failure that stored empty or no text ends here as cancelled.
            bool errorOccurred = _slackApi.GetLastError(out string error);
            if (!errorOccurred)
            {
                // The request was cancelled from the progress screen.
                return CancelledResult;
            }

            switch (error)
            {
                // A not_authed error is reported as a cancel and keeps the saved preferences.
                case "not_authed":
                    return CancelledResult;
                case "token_revoked":
                case "invalid_auth":
                case "account_inactive":
                case "missing_scope":
                    // Their credentials are bad or removed. Reset them.
                    _prefsManager.ResetPreferences();
                    // Other error codes fall through and keep the saved preferences.
                    break;
            }

            // The raw Slack error code is inserted into the localized error message.
            return FailedResult(string.Format(CultureInfo.InvariantCulture, PluginResources.Error, error));
        }
    }
}
