using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Screens.Exchange;

/// <summary>
/// Converts a boolean to a visibility. 
/// </summary>
/// <remarks>
/// True = Visible. 
/// The ConverterParameter allows additional options, Visible or Invisible, to render them hidden instead of collapsed. Can also be used to specify the inverse as well as inverse Hidden instead of Collapsed.
/// </remarks>
public class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool inverse = false;
        Visibility inverseVisibility = Visibility.Collapsed;

        // The parameter splits on comma or space, so "True,Hidden" gives inverse with Hidden.
        // Later tokens override earlier ones.
        var parameters = (parameter != null ? parameter.ToString() : "").Split(new[] { ",", " " }, StringSplitOptions.None);

        foreach (var p in parameters)
        {
            if (bool.TryParse(p, out bool r))
                inverse = r;

            if (Enum.TryParse(p, out Visibility v))
                inverseVisibility = v;
        }

        if (value is bool boolValue)
        {
            if (!inverse)
                return boolValue ? Visibility.Visible : inverseVisibility;
            else
                return boolValue ? inverseVisibility : Visibility.Visible;
        }

        // Visibility input returns a bool, which is what lets ConvertBack reuse Convert.
        if (value is Visibility visibilityValue)
        {
            if (!inverse)
                return visibilityValue == Visibility.Visible;
            else
                return visibilityValue != Visibility.Visible;
        }

        // Any other input, such as null, gives Visible, or the chosen hidden state when inverse.
        return inverse ? inverseVisibility : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Convert(value, targetType, parameter, culture);
    }
}
