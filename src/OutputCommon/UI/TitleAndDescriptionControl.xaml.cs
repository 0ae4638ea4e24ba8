/*
 * User control with title and description inputs whose two bindings share one ValidationRule
 * supplied through a dependency property. When the property receives a rule, the change callback
 * adds that same rule instance to TitleBinding and to DescriptionBinding. As a result, both fields
 * are validated the same way.
 */
using System.Windows;
using System.Windows.Controls;

namespace OutputCommon.UI
{
    /// <summary>
    /// Interaction logic for TitleAndDescriptionControl.xaml
    /// </summary>
    public partial class TitleAndDescriptionControl : UserControl
    {
        #region ValidationRule dependency property

        /// <summary>
        /// The property has no default value, so the callback first runs when a rule is set, either
        /// from XAML or through the wrapper below.
        /// </summary>
        public static readonly DependencyProperty ValidationRuleProperty = DependencyProperty.Register(
                                         "ValidationRule",
                                         typeof(ValidationRule),
                                         typeof(TitleAndDescriptionControl),
                                         new PropertyMetadata(OnValidationRuleChanged));

        private static void OnValidationRuleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TitleAndDescriptionControl titleAndDescriptionControl))
            {
                return;
            }

            // A null new value stops here, so nothing is added to either binding.
            if (!(e.NewValue is ValidationRule validationRule))
            {
                return;
            }

            titleAndDescriptionControl.TitleBinding.ValidationRules.Add(validationRule);
            titleAndDescriptionControl.DescriptionBinding.ValidationRules.Add(validationRule);
        }

        /// <summary>
        /// The CLR wrapper only forwards to GetValue and SetValue, and all the logic stays in the
        /// change callback.
        /// </summary>
        public ValidationRule ValidationRule
        {
            get => (ValidationRule)GetValue(ValidationRuleProperty);
            set => SetValue(ValidationRuleProperty, value);
        }

        #endregion ValidationRule dependency property

        public TitleAndDescriptionControl()
        {
            InitializeComponent();
        }
    }
}
