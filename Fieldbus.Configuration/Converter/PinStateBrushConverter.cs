using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Fieldbus.Configuration.Converter
{
    /// <summary>
    /// Colour of a port pin from PortConfigViewModel.UIBrush*: -1 an undefined pin, 0 off, any
    /// other value (live value 1, or a non-zero IO-Link status) on.
    /// </summary>
    public class PinStateBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int))
            {
                return Brushes.Transparent;
            }

            int state = (int)value;
            if (state == -1)
            {
                return Brushes.Transparent;
            }
            return state == 0 ? Brushes.LightGray : Brushes.LimeGreen;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
