/*
 * Binding converter that shows the runtime type name of the bound value, or "Null" for null;
 * converting back always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Screens.Designer.Layout;

public class TypeNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value?.GetType().Name ?? "Null";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
