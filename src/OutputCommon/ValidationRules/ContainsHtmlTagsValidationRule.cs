/*
 * WPF validation rule that fails any text containing '<' or '>'. It reports the message held in an
 * ErrorMessageContainer.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using WPFCommonControls.ExtensionMethods;

namespace OutputCommon.ValidationRules
{
    /// <summary>
    /// Used to verify if input text has html tags
    /// </summary>
    public class ContainsHtmlTagsValidationRule : ValidationRule
    {
        /// <summary>
        /// The message sits on a FrameworkElement so it can be a bindable dependency property,
        /// which a ValidationRule itself cannot hold.
        /// </summary>
        public ErrorMessageContainer ErrorMessageContainer { get; set; } = new ErrorMessageContainer();

        private static readonly char[] _htmlTagChars = { '<', '>' };

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null or non-string values become empty text and pass. For example, "a<b" fails
            // because IndexOfAny returns 1, and "a b" passes.
            var text = (value as string) ?? string.Empty;

            return (text.IndexOfAny(_htmlTagChars) >= 0)
                ? new ValidationResult(false, ErrorMessageContainer.ErrorMessage)
                : new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// ErrorMessage defaults to an empty string, so a failed check reports an empty message unless
    /// one is set.
    /// </summary>
    public class ErrorMessageContainer : FrameworkElement
    {
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ErrorMessage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register("ErrorMessage", typeof(string), typeof(ErrorMessageContainer), new PropertyMetadata(string.Empty));
    }
}
