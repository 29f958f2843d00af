/*
 * Formats a TimeSpan as runtime text with ToRuntimeString for string or object targets. The
 * precision comes from the Precision field if it is set, otherwise from the first precision name
 * in the converter parameter, otherwise Hundredths. A zero span or any other input gives an empty
 * string. ConvertBack parses runtime text back into a TimeSpan.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using evdaro.Extensions;
using evdaro.Competition;

namespace evdaro.Wpf.Converters
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        /// <summary>
        /// When this is set, the converter parameter is ignored entirely.
        /// </summary>
        public Precision? Precision = null;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) || targetType == typeof(object))
            {
                if (value is TimeSpan ts)
                {
                    if (ts.Ticks == 0)
                        return ""; //default for empty string

                    if (parameter == null)
                        parameter = "";
                    // The parameter is split on commas, spaces and semicolons. The first word that
                    // Enum.TryParse accepts, ignoring case, wins, and that includes numeric words
                    // such as "2".
                    string[] words = ((string)parameter).Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                    Precision? precision = Precision;
                    if (precision == null)
                    {
                        precision = evdaro.Competition.Precision.Hundredths;
                        foreach (string word in words)
                        {
                            Precision p;
                            if (Enum.TryParse(word, true, out p))
                            {
                                precision = p;
                                break;
                            }
                        }
                    }
                    return ts.ToRuntimeString(precision ?? evdaro.Competition.Precision.Hundredths);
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
                    TimeSpan ts = Time.ParseRuntime(txt).ToTimeSpan();
                    return ts;
                }
                catch (Exception)
                {
                    // Unparseable text becomes a zero TimeSpan instead of raising an error, and a
                    // zero span displays as empty text again.
                    return default(TimeSpan);
                }
            }

            return new Time();
        }
    }
}
