/*
 * Two-way converter between Time and runtime text. Convert uses ToRuntimeString at the first
 * Precision named in the converter parameter, or Hundredths if none is named, and it gives empty
 * text for a zero Time, for non-Time values and for targets other than string or object.
 * ConvertBack parses with Time.ParseRuntime and can wrap the result in a derived target type.
 * DefaultTime is static state shared by all instances.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using evdaro.Extensions;
using evdaro.Competition;

namespace evdaro.Wpf.Converters
{
    public class TimeToRuntimeStringConverter : IValueConverter
    {
        /// <summary>
        /// Static, so a value assigned through DefaultTime is seen by every instance.
        /// </summary>
        private static Time defaultTime = new Time();
        public static Time DefaultTime
        {
            get { return TimeToRuntimeStringConverter.defaultTime; }
            set { TimeToRuntimeStringConverter.defaultTime = value; }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) || targetType == typeof(object))
            {
                if (value is Time t)
                {
                    // A zero Value shows as empty text, so an unset time leaves the field blank.
                    if (t == null || t.Value == 0)
                        return "";

                    if (parameter == null)
                        parameter = "";
                    // Words are split on commas, spaces and semicolons, and the first one that
                    // parses as a Precision, ignoring case or given as a number, is used.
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
                    return t.ToRuntimeString(precision);

                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string txt = value as string;

            if (txt != null)
            {
                try
                {
                    // Empty text maps back to null rather than to a zero Time.
                    if (txt.IsNullOrEmpty())
                        return null;

                    // Text that ParseRuntime rejects ends in the outer catch and is rethrown as an
                    // ArgumentException.
                    Time t = Time.ParseRuntime(txt);
                    if (targetType == typeof(object))
                        return t;

                    if (targetType != typeof(Time))
                    {
                        try
                        {
                            // The target type must have a constructor that takes a Time and must
                            // itself be a Time. Otherwise the exception is caught and null is
                            // returned instead.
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
                    throw new ArgumentException("Invalid argument", ex);
                }

            }

            // Only a non-string input reaches this line, and it yields a new zero Time.
            return new Time();
        }
    }
}
