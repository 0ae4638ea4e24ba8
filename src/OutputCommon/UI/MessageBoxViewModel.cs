using OutputCommon.DataTypes;
using WPFCommonViewModel.Command;
using System.Diagnostics;

namespace OutputCommon.UI
{
    /// <summary>
    /// ViewModel class that controls the state of a <see cref="MessageBoxContent"/> UI and its Hyperlink/OK/Cancel/Close actions.
    /// </summary>
    /// <note type="remarks">Inherits the <see cref="CommonPluginWindowViewModel"/> class.</note>
    public class MessageBoxViewModel : CommonPluginWindowViewModel
    {
        /// <summary>
        /// Exposed command for binding to the <see cref="MessageBoxContent"/> Hyperlink label/text action with the <see cref="HyperlinkUrl"/>.
        /// </summary>
        public RelayCommand LaunchHyperlinkCommand { get; private set; }

        /// <summary>
        /// ViewModel class that controls the state of a <see cref="MessageBoxContent"/> UI and its Hyperlink/OK/Cancel/Close actions.
        /// </summary>
        /// <remarks>
        /// You should call <see cref="OutputCommon.UI.CommonPluginWindow.ShowCommonPluginMessageBox"/> to properly
        /// display this window within a theming consistent <see cref="CommonPluginWindow"/>.
        /// </remarks>
        /// <param name="header">The text to be displayed in the window's header.</param>
        /// <param name="message">The text to be displayed in the window's content.</param>
        /// <param name="messageImage">
        ///     The image to be displayed in the window's content.
        ///     <note>
        ///         <para>For more information <see cref="MessageBoxImageEnum"/></para>
        ///     </note>
        /// </param>
        /// <param name="primaryButtonText">
        ///     The text to be displayed in the window's positive/primary action button.
        /// </param>
        /// <param name="secondaryButtonText">
        ///     Optional, the text to be displayed in the window's negative/secondary action button.
        /// </param>
        /// <param name="hyperlinkUrl">
        ///     Optional, URL string of the hyperlink to displayed in the message box window.
        /// </param>
        public MessageBoxViewModel(string header, string message, MessageBoxImageEnum messageImage, string primaryButtonText, string secondaryButtonText = null, string hyperlinkUrl = null)
        {
            // If a non empty/null header was been provided actually set it as the Title for the MessageBoxContent
            if (!string.IsNullOrEmpty(header))
            {
                WindowTitle = header;
            }

            // Always set the content message and the image
            MessageText = message;
            ImageSource = messageImage;

            // If a non empty/null primary button text was provided enable the button and set the passed text
            if (!string.IsNullOrEmpty(primaryButtonText))
            {
                ShowPrimaryActionButton = true;
                PrimaryButtonText = primaryButtonText;
            }

            // If a non empty/null secondary button text was provided enable the button and set the passed text
            if (!string.IsNullOrEmpty(secondaryButtonText))
            {
                ShowSecondaryActionButton = true;
                SecondaryButtonText = secondaryButtonText;
            }

            // If a non empty/null hyperlinkUrl was provide setup the hookup
            if (!string.IsNullOrEmpty(hyperlinkUrl))
            {
                ShowHyperlink = true;
                HyperlinkUrl = hyperlinkUrl;
                LaunchHyperlinkCommand = new RelayCommand(GoToURL, () => true);
            }
        }

        /// <summary>
        /// The image to be displayed in the message box window's content.
        /// </summary>
        public MessageBoxImageEnum ImageSource { get; set; }

        /// <summary>
        /// The text to be displayed in the message box window's content.
        /// </summary>
        public string MessageText { get; set; }

        /// <summary>
        /// Flag indicating whether the <see cref="OutputCommon.UI.CommonPluginWindow"/> should display the message box hyperlink.
        /// </summary>
        public bool ShowHyperlink { get; set; }

        /// <summary>
        /// The URL string of the hyperlink to displayed in the <see cref="MessageBoxContent"/>.
        /// </summary>
        public string HyperlinkUrl { get; set; }

        /// <summary>
        /// Method to execute for navigating to a URL based on the <see cref="HyperlinkUrl"/>.
        /// <note type="implement">Leverages the System's Process.Start to let the user initiate opening a browser-based (or other URL-native) app to navigate to the
        /// given destination URL.</note>
        /// </summary>
        public void GoToURL()
        {
            // The URL goes to the shell, which opens it with whatever handler is registered for
            // it. A malformed value throws here.
            Process.Start(new ProcessStartInfo(HyperlinkUrl) { UseShellExecute = true });
        }
    }

}
