/*
 * WPF value converter that yields true when the bound int is greater than Cutoff; converting back
 * is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WSACategory
{
    public class CutoffConverter : IValueConverter
    {
        public int Cutoff
        {
            get;
            set;
        }

        public object Convert(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Non-int values, including null, give false; with Cutoff 5, a value of 7 gives true
            // and 5 gives false.
            if (value is int)
            {
                var i = (int)value;
                return i > this.Cutoff;
            }
            return false;
        }

        public object ConvertBack(object value,
            Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
