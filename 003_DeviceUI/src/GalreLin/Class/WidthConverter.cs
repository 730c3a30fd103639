/*
 * A one-way binding converter that narrows an incoming width by 20 and passes NaN through
 * unchanged; converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace GalreLin.Class
{
    public class WidthConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double width = 0;


            if (value.ToString() == "NaN")
            {
                return value;
            }

            if (value != null)
            {
                // Parsing uses the current culture; for example, a width of 300 becomes 280.
                width = double.Parse(value.ToString()) - 20;
            }
            return width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
