using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace Fieldbus.Configuration.Converter
{
    /// <summary>
    /// IO-Link process data text (one character a byte) and the device's process data length as
    /// the byte values, as the process data window shows them: at least that many values.
    /// </summary>
    public class ProcessDataBytesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] bytes = Encoding.GetEncoding(28591).GetBytes(values[0] as string ?? string.Empty);
            int length = values[1] is byte ? (byte)values[1] : 0;
            return string.Join(" ", bytes.Concat(new byte[Math.Max(0, length - bytes.Length)]));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
