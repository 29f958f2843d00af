using System;
using System.Globalization;
using System.Windows.Data;

namespace evdaro.Wpf.Converters;

/// <summary>
/// Shows an int in a control that holds a nullable double (UpDown); back, the value is rounded and
/// an empty value gives 0.
/// </summary>
public class IntToNullableDoubleConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is int i ? (double?)i : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is double d ? (int)System.Math.Round(d) : 0;
    }
}
