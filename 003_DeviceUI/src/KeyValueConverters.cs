/*
 * Two one-way binding converters turn a numeric value into display text: one appends an mm suffix
 * and the other gives the bare number. Both return null when converting back.
 */
using System;
using System.Windows.Data;

namespace DeviceUI
{
    public class KeyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both the number conversion and ToString use the current culture, so 1.5 can appear
            // as 1,5mm in some locales.
            return System.Convert.ToDouble(value).ToString() + "mm";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    public class KeyShowValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same formatting as KeyValueConverter, without the unit.
            return System.Convert.ToDouble(value).ToString();
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
