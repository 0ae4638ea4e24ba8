/*
 * Turns a MessageBoxImageEnum binding value into a WPF image source for one of four system icons:
 * error, warning, question or information. Null, values of another type, None and any unlisted
 * enum value all return DependencyProperty.UnsetValue, so the binding uses its fallback or the
 * target's default instead of an image.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using OutputCommon.DataTypes;
using WPFCommonControls.ExtensionMethods;

namespace OutputCommon.Converters
{
    /// <summary>
    /// Converts <see cref="MessageBoxImageEnum"/> to an image source
    /// </summary>
    public class MessageBoxImageEnumToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Each call builds a new image, for example Warning goes through SystemIcons.Warning, then
        /// ToBitmap, then ConvertToImageSource.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) 
            { 
                return DependencyProperty.UnsetValue; 
            }

            MessageBoxImageEnum image;

            // The type check and the cast happen together, so anything other than a
            // MessageBoxImageEnum takes the UnsetValue path below.
            if (value is MessageBoxImageEnum requestedImage)
            {
                image = requestedImage;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }

            // Return the appropriate icon
            return image switch
            {
                MessageBoxImageEnum.None => DependencyProperty.UnsetValue,
                MessageBoxImageEnum.Error => SystemIcons.Error.ToBitmap().ConvertToImageSource(),
                MessageBoxImageEnum.Warning => SystemIcons.Warning.ToBitmap().ConvertToImageSource(),
                MessageBoxImageEnum.Question => SystemIcons.Question.ToBitmap().ConvertToImageSource(),
                MessageBoxImageEnum.Information => SystemIcons.Information.ToBitmap().ConvertToImageSource(),
                _ => DependencyProperty.UnsetValue,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
