using System.Windows;
using OutputCommon.DataTypes;
using WPFCommonViewModel.ViewModel;
using System.Windows.Controls;

namespace OutputCommon.UI
{
    /// <summary>
    /// Wrapper class to be used to show the <see cref="CommonPluginWindow"/> to mimic the MessageBox behavior.
    /// </summary>
    public class CommonPluginMessageBoxWrapper
    {
        /// <summary>
        /// Shows, and waits for the user to close, a message box with the specified format.
        /// </summary>
        /// <remarks>
        /// <para>
        ///     Aligns with the general convention used throughout native Win32 and .NET Framework applications of using:
        ///     <list type="bullet">
        ///         <item>Header as a short and concise description as to what has happened</item>
        ///         <item>Message to state more detailed information and/or what should be done about the event</item>
        ///         <item>Primary button text usually being up to the user's personal preference, "OK" is preferred if no personal disposition; but making an action-specific phrase would also be favorable</item>
        ///         <item>Secondary button text, being a button that diverts from the normal path of the primary/default action usually giving an option to Cancel/No/etc.</item>
        ///         <item>Optional hyperlinkUrl that a user can follow by clicking on to open resolving information</item>
        ///     </list>
        /// </para>
        /// </remarks>
        /// <param name="header">The text to be displayed in the message box window's header.</param>
        /// <param name="message">The text to be displayed in the message box window's content.</param>
        /// <param name="image">
        ///     The image to be displayed in the message box window's content.
        ///     <note>
        ///         <para>For more information <see cref="MessageBoxImageEnum"/></para>
        ///     </note>
        /// </param>
        /// <param name="primaryButtonText">
        ///     The text to be displayed in the message box window's positive/primary action button.
        /// </param>
        /// <param name="secondaryButtonText">
        ///     Optional, the text to be displayed in the message box window's negative/secondary action button.
        /// </param>
        /// <param name="hyperlink">
        ///     Optional, URL string of the hyperlink to displayed in the message box window.
        /// </param>
        /// <returns>
        /// True to indicate the user clicked the primary button; otherwise false.
        /// </returns>
        public static bool ShowModal(string header, string message, MessageBoxImageEnum image, string primaryButtonText, string secondaryButtonText = null, string hyperlink = null)
        {
            // The header becomes the window title, and an empty header leaves the title unset. A
            // null or empty button text hides that button.
            var messageBoxContent = new MessageBoxContent(header, message, image, primaryButtonText, secondaryButtonText, hyperlink);

            var dialogResult = CommonPluginWindow.ShowCommonPluginMessageBox(messageBoxContent);

            // Closing the window without pressing a button gives a null result, which counts as
            // false here, the same as pressing the secondary button.
            return dialogResult.GetValueOrDefault();
        }
    }
}
