/*
 * Shows an element only while a bound enum value equals the enum member named by the converter
 * parameter. ConvertBack writes that named member back to the source.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter?.ToString();

            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // A null value yields UnsetValue, as does a value that is not a defined member, such
            // as an undeclared number cast to the enum.
            if (value == null || Enum.IsDefined(value.GetType(), value) == false)
            {
                return DependencyProperty.UnsetValue;
            }

            // The parameter is parsed as a member name of the value's own enum type. With value
            // Edit, parameter "Edit" gives Visible and "View" gives Collapsed. A name the enum
            // lacks makes Enum.Parse throw.
            return Enum.Parse(value.GetType(), parameterString).Equals(value)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter?.ToString();

            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // The incoming value is not read. The source always receives the member named by the
            // parameter, parsed into the binding's target type.
            return Enum.Parse(targetType, parameterString);
        }
    }
}
