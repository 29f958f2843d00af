/*
 * Maps a bound value to Visible or Collapsed for one-way bindings. A non-null value counts as
 * visible unless its type has a rule of its own, and a non-null converter parameter inverts the
 * result. ConvertBack throws.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace evdaro.Wpf.Converters
{
    public class ObjectToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null starts as Collapsed and any other value as Visible. The type branches below
            // then override this, so a double 0.0, for example, stays Visible.
            Visibility visibility = Visibility.Collapsed;
            if (value != null)
                visibility = Visibility.Visible;

            if (value is bool)
            {
                bool b = (bool)value;
                visibility = b ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value is string txt)
            {
                if (txt == null)
                    visibility = Visibility.Collapsed;
                else if (txt.Trim() == "")
                    visibility = Visibility.Collapsed;

                // Empty or whitespace text collapses, "true" or "1" shows, and "false" or "0"
                // collapses, ignoring case. Any other non-empty text, such as "abc", stays
                // Visible.
                if (txt.Equals("true", StringComparison.InvariantCultureIgnoreCase) || txt.Equals("1", StringComparison.InvariantCultureIgnoreCase))
                    visibility = Visibility.Visible;
                else if (txt.Equals("false", StringComparison.InvariantCultureIgnoreCase) || txt.Equals("0", StringComparison.InvariantCultureIgnoreCase))
                    visibility = Visibility.Collapsed;
            }
            else if (value is int)
            {
                int i = (int)value;
                // Only positive numbers show, so 0 and negative values collapse.
                visibility = i > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value is long)
            {
                long l = (long)value;
                visibility = l > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value is IList l)
            {
                // Any IList, arrays included, shows only when it has at least one element.
                visibility = l.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }

            // Check the parameter and reverse the Visibility if it is not null
            if (parameter != null)
            {
                // Any parameter inverts, even "false" or an empty string. For example, 5 with
                // parameter "x" gives Collapsed, and null with any parameter gives Visible.
                visibility = visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
