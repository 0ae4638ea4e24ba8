using System;
using System.Windows;
using System.Windows.Controls;
using WPFCommonViewModel.Command;
using OutputCommon.DataTypes;

namespace OutputCommon.UI
{
    /// <summary>
    /// Class that encapsulates the Header, Image, Message, and Button/Action UI and Logic for a MessageBox.
    /// </summary>
    /// <note type="remarks">Inherits the <see cref="CommonPluginWindowContent"/> class.</note>
    public partial class MessageBoxContent : CommonPluginWindowContent
    {
        /// <summary>
        /// This path skips InitializeComponent and sets no ViewModel.
        /// </summary>
        protected MessageBoxContent() { }

        /// <summary>
        /// Information/Warning/Error message window class to display in a <see cref="CommonPluginWindow"/>.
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

        public MessageBoxContent(string header, string message, MessageBoxImageEnum messageImage, string primaryButtonText, string secondaryButtonText = null, string hyperlinkUrl = null)
        {
            // InitializeComponent runs before the ViewModel is assigned, so the XAML bindings
            // resolve as soon as DataContext is set.
            InitializeComponent();

            ViewModel = new MessageBoxViewModel(header, message, messageImage, primaryButtonText, secondaryButtonText, hyperlinkUrl);
        }
        
    }
}
