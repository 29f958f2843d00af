/*
 * One-way converter that turns a bound value into the binding's target type. First it rewrites
 * certain value and target pairs itself: strings to Uri, DateTime, Visibility, ImageSource, Brush,
 * Thickness or TimeSpan; Time to DateTime or TimeSpan; and bool to Visibility. It then hands the
 * result to the target type's TypeDescriptor converter, passing the value directly if that
 * converter accepts its type and its ToString text otherwise. Any exception returns the value as
 * it stood at that point, so a failed conversion reaches the binding unconverted. ConvertBack
 * throws.
 */
using evdaro.Competition;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace evdaro.Wpf.Converters
{
    public class UniversalValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is looked up once, before any branch runs, so every case ends in the
            // same ConvertFrom step below.
            TypeConverter converter = TypeDescriptor.GetConverter(targetType);
            try
            {
                if (value is string && (targetType == typeof(Uri)))
                {
                    // new Uri(string) needs an absolute URI, so relative text throws here and the
                    // original string is returned from the catch.
                    value = _toUri(value);
                }
                else if (value is string && targetType == typeof(DateTime))
                {
                    // DateTime.Parse uses the current culture; text it cannot read throws and
                    // comes back as the original string.
                    value = _toDateTime(value);
                }
                else if (value is Time && targetType == typeof(DateTime))
                {
                    value = _timeToDateTime(value);
                }
                else if (value is bool && targetType == typeof(Visibility)) //the bool is a Visiblility so convert it directly
                {
                    value = _toVisibility(value);
                }
                else if (value is string && targetType == typeof(Visibility))
                {
                    //attempting to convert a string directly to a Visibility should still work as the string would equal the name of the
                    //enumeration member, ie. passing "Visible" or "Hidden" or for our purpose "True" and "False"
                    value = _toVisibilityFromString(value);
                }
                else if (value is string && targetType == typeof(ImageSource))
                {
                    // The file is looked up under the process's current directory, and a missing
                    // file gives null.
                    value = _toImageSource(value);
                }
                else if (value is string && targetType == typeof(Brush))
                {
                    value = _toBrush(value);
                }
                else if (value is string && targetType == typeof(Thickness))
                {
                    // A string such as "1;2;3;4" becomes a Thickness; text that cannot be parsed
                    // gives null.
                    value = _toThickness(value);
                }
                else
                {
                    Time t = value as Time;
                    if (t != null && targetType == typeof(TimeSpan))
                    {
                        value = t.ToTimeSpan();
                    }
                    else
                    {
                        string stxt = value as string;
                        if (stxt != null && targetType == typeof(TimeSpan))
                        {
                            int i;
                            // Whole-number text counts as seconds, so "90" becomes 1:30. Other
                            // text goes to TimeSpan.Parse, where "00:01:30" also gives 1:30;
                            // without this check "90" would parse as 90 days.
                            if (int.TryParse(stxt, out i))
                            {
                                value = TimeSpan.FromSeconds(i);
                            }
                            else
                            {
                                value = TimeSpan.Parse(stxt);
                            }
                        }
                    }
                }
                // The brush, thickness and image helpers return null when they fail, and that null
                // ends the conversion here instead of falling back to the raw string.
                if (value == null) return null;
                // Values already converted by a branch still pass through the target type's
                // converter, and unmatched values arrive here unchanged.
                if (converter.CanConvertFrom(value.GetType()))
                {
                    return converter.ConvertFrom(value);
                }
                return converter.ConvertFrom(value.ToString());
            }
            catch (Exception ex)
            {
                return value; //if we could not convert it, return as is: the binding error in the Output window will probably also give a hint to what is going on
            }
        }

        private object _toBrush(object value)
        {

            string s = (string)value;
            try
            {
                // ColorConverter accepts colour names and hex text, so "Red" or "#FF0000" gives a
                // solid red brush; anything else gives null.
                SolidColorBrush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(s));
                return brush;
            }
            catch (Exception) { }
            return null;

        }

        private object _toThickness(object value)
        {

            string s = (string)value;
            try
            {
                ThicknessConverter conv = new ThicknessConverter();

                // Semicolons become commas and the text is parsed with the invariant culture, e.g. "1;2;3;4" is parsed as "1,2,3,4".
                Thickness min = (Thickness)conv.ConvertFromString(null, CultureInfo.InvariantCulture, s.Replace(";", ","));
                return min;
            }
            catch (Exception) { }
            return null;

        }

        private object _toImageSource(object value)
        {


            string filename = (string)value;
            try
            {
                // If the filename is itself a rooted path, Path.Combine returns it unchanged and
                // the current directory is ignored.
                var path = Path.Combine(System.Environment.CurrentDirectory, filename);
                if (File.Exists(path))
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri(path));
                return null;
            }
            catch (Exception) { }
            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private object _toVisibilityFromString(object value)
        {
            //simple conversion
            string f = (string)value;
            // "True" and "Visible" show, "Hidden" hides while keeping layout space, and everything
            // else, "False" included, collapses. All comparisons ignore case.
            if (string.Equals(f, "True", StringComparison.InvariantCultureIgnoreCase) || string.Equals(f, "Visible", StringComparison.InvariantCultureIgnoreCase))
                return Visibility.Visible;
            if (string.Equals(f, "Hidden", StringComparison.InvariantCultureIgnoreCase))
                return Visibility.Hidden;
            return Visibility.Collapsed;
        }
        private object _timeToDateTime(object value)
        {
            Time t = (Time)value;
            return t.ToDateTime();
        }
        private object _toVisibility(object value)
        {
            //boolean to Visibility
            bool isVisible = (bool)value;
            // A bool maps to Visible or Collapsed and never to Hidden.
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private static DateTime _toDateTime(object value)
        {
            // Parsed with the current culture, so the same text can give different dates on
            // different machines.
            return DateTime.Parse((string)value);
        }

        private static Uri _toUri(object value)
        {
            // Every double quote is removed, so a quoted path such as "\"C:\\a.png\"" becomes
            // C:\a.png before it is parsed.
            return new Uri(((string)value).Replace("\"", ""));
        }

    }
}
