/*
 * Three one-way WPF value converters: one picks an alternating background Style from an integer
 * index, and two map the integer 1 to opposite Visibility values so paired elements show one or
 * the other. Each ConvertBack throws NotSupportedException, so two-way bindings to these
 * converters fail.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalvaRia.ObteRix
{
    public class BGConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int, because null or any other type throws when unboxed.
            // Parity picks the style: 4 gives BGStyles_0 and 3 gives BGStyles_1, and since -3 % 2
            // is -1, negative odd indexes also get BGStyles_1.
            int index = (int)value;
            Style style = new Style();
            // A new element has no parent, so TryFindResource finds only application-level and
            // theme resources, and an absent key returns null.
            FrameworkElement frameworkElement = new FrameworkElement();
            style = (Style)frameworkElement.TryFindResource("BGStyles_0");
            if (index % 2 == 0)
                style = (Style)frameworkElement.TryFindResource("BGStyles_0");
            else
                style = (Style)frameworkElement.TryFindResource("BGStyles_1");
            return style;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class ImportZipPackageVisbleConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index;
            // Only the int 1 shows and other ints collapse; null or a non-int value falls through
            // to Visible.
            if (value is int)
            {
                index = (int)value;
                if (index == 1)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class SelectClassVisbleConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int index;
            // This is the inverse of the import converter for ints, but here a null or non-int
            // value collapses.
            if (value is int)
            {
                index = (int)value;
                if (index == 1)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
