/*
 * Maps a bound collection to Visibility by its item count. Whether a converter parameter is
 * present decides which state counts as visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace evdaro.Wpf.Converters
{
    public class ListToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a parameter, an empty or null collection is Visible and a non-empty one is
            // Collapsed. Any parameter reverses this, so 3 items then give Visible and 0 give
            // Collapsed.
            var trueValue = parameter != null;
            var falseValue = parameter == null;

            Visibility valueIfFalse = falseValue ? Visibility.Visible : Visibility.Collapsed;
            Visibility valueIfTrue = trueValue ? Visibility.Visible : Visibility.Collapsed;

            if (value != null)
            {
                if (value is ICollection collection)
                {
                    return collection.Count == 0 ? valueIfFalse : valueIfTrue;
                }

                // A non-null value that is not an ICollection is Collapsed whatever the parameter.
                return Visibility.Collapsed;
            }
            else
            {
                return valueIfFalse;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
