using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace WSACategory
{
    /// <summary>
    /// Gives the width left for a textbox on a row. For a 300 row and a 50 Border: 300 - 50 - 37 =
    /// 213. Without a Border, 35 is assumed: 228. The result never goes below 0.
    /// </summary>
    class RegularWidthConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // find the width of other UI items on the row
            //  35 = ActualWidth of parameter -- when measured
            //  37 = space between textbox and edge of containing panel (both sides)
            if (value is double)
            {
                double ValueWidth = 35;
                if (parameter is Border)
                {
                    ValueWidth = ((Border)parameter).ActualWidth;
                }
                double retVal = ((double)value) - ValueWidth - 37;
                if (retVal > 0)
                    return retVal;
                else
                    return 0;
            }
            else
                return value;
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
