/*
 * Two-way converter between Time and difference text. Convert formats with ToDifferenceString at
 * the first Precision named in the converter parameter, or Hundredths if none is named.
 * ConvertBack parses with Time.ParseRuntime and can wrap the result in a derived target type.
 * DefaultTime is static, so it is shared by every instance, and Convert returns it when the target
 * is neither string nor object.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using evdaro.Extensions;
using evdaro.Competition;

namespace evdaro.Wpf.Converters
{
    public class TimeToDifftimeStringConverter : IValueConverter
    {
        /// <summary>
        /// Static, so assigning DefaultTime anywhere changes the value every instance returns.
        /// </summary>
        private static Time defaultTime = new Time();
        public static Time DefaultTime
        {
            get { return TimeToDifftimeStringConverter.defaultTime; }
            set { TimeToDifftimeStringConverter.defaultTime = value; }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) || targetType == typeof(object))
            {
                if (value is Time t)
                {
                    // A zero Value displays as empty text rather than as a zero difference.
                    if (t == null || t.Value == 0)
                        return "";

                    if (parameter == null)
                        parameter = "";
                    // Split on commas, spaces and semicolons; for example "x; hundredths" gives
                    // Hundredths, because the first word that parses ignoring case is used.
                    string[] words = ((string)parameter).Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                    Precision precision = evdaro.Competition.Precision.Hundredths;
                    foreach (string word in words)
                    {
                        Precision p;
                        if (Enum.TryParse(word, true, out p))
                        {
                            precision = p;
                            break;
                        }
                    }
                    return t.ToDifferenceString(precision);

                }
                // A string target bound to something other than a Time shows empty text.
                return "";
            }
            // For any other target type the Time object itself is returned, not text.
            return DefaultTime; //default for difftime
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string txt = value as string;

            if (txt != null)
            {
                try
                {
                    // Empty text maps to null, which clears the bound property.
                    if (txt.IsNullOrEmpty())
                        return null;

                    Time t = Time.ParseRuntime(txt);
                    if (targetType == typeof(object))
                        return t;

                    if (targetType != typeof(Time))
                    {
                        try
                        {
                            // Other target types are built through a constructor that takes a
                            // Time. If that constructor is missing, fails, or gives an object that
                            // is not a Time, the result is null.
                            t = (Time)Activator.CreateInstance(targetType, new object[] { t });
                        }
                        catch (Exception)
                        {
                            t = null;
                        }
                    }
                    return t;
                }
                catch (Exception ex)
                {
                    // Parse errors come out as an ArgumentException, with the original exception
                    // kept as the inner exception.
                    throw new ArgumentException("Invalid argument", ex);
                }

            }

            // A non-string input yields a fresh Time, not DefaultTime.
            return new Time();
        }
    }
}
