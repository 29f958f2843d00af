using System;
using System.Globalization;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

/// <summary>
/// Shows a decimal in a control that holds a nullable double (UpDown); back, an empty value gives 0.
/// </summary>
public class DecimalToNullableDoubleConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is decimal m ? (double?)(double)m : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is double d ? (decimal)d : 0m;
    }
}
