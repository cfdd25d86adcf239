using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Fieldbus.DAL.DTO;

namespace Fieldbus.Configuration.Converter
{
    /// <summary>
    /// Colour of an LED in the status and force pages (LEDStatus.Status). Flashing and winking
    /// states show their base colour; with a ConverterParameter the result is instead whether the
    /// state blinks, which StatusLedsUserControl animates.
    /// </summary>
    public class IndicatorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Indicators))
            {
                return Brushes.Gray;
            }

            // "GreenFlashing" -> "Green", "YellowBigWink" -> "Yellow".
            string colour = value.ToString();
            foreach (string suffix in new[] { "Flashing", "BigWink", "SmallWink", "FastWink" })
            {
                colour = colour.Replace(suffix, string.Empty);
            }
            if (parameter != null)
            {
                return colour != value.ToString();
            }
            return (Brush)new BrushConverter().ConvertFromString(colour);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
