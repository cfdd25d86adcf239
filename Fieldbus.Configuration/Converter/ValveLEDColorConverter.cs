/*
 * Picks the brush for a valve LED in a WPF multi-binding from two boxed short values, Color and
 * ValveFlash. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Fieldbus.Configuration.Converter
{
    public class ValveLEDColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Null or empty input gives gray, which differs from the light gray returned for unset
            // or unmatched values.
            if (values == null || values.Length == 0)
            {
                return Brushes.Gray;
            }
            else
            {
                return GetLEDColor(values);
            }
        }

        public object[] ConvertBack(object value,
            Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Back conversion always throws, so bindings using this converter must not write back
            // to the source.
            throw new NotSupportedException();
        }

        private SolidColorBrush GetLEDColor(object[] values)
        {
            // Unbound inputs arrive as a placeholder object, so skip the casts and fall back to
            // light gray while either value is unset; the casts require boxed shorts.
            if (!values[0].ToString().Contains("UnsetValue") && !values[1].ToString().Contains("UnsetValue"))
            {
                short Color = (short)values[0];
                short ValveFlash = (short)values[1];

                // For example, Color 1 with ValveFlash 1 gives orange, Color 1 with ValveFlash 0
                // gives purple, Color 2 with ValveFlash 1 gives yellow, and Color 2 with
                // ValveFlash 0 falls through to light gray.
                if (Color == 1)
                {
                    if (ValveFlash == 1)
                    {
                        return Brushes.Orange;
                    }
                    else
                    {
                        return Brushes.Purple;
                    }
                }
                else
                {
                    if (ValveFlash == 1)
                    {
                        return Brushes.Yellow;
                    }
                }
            }
            return Brushes.LightGray;
        }
    }
}
