/*
 * Two-way converter between Time and time-of-day text. Convert uses ToTimeOfDayString at the first
 * Precision named in the converter parameter, or Hundredths if none is named, and gives empty text
 * for a zero Time, for non-Time values and for non-text targets. ConvertBack parses with
 * Time.ParseTimeOfDay, and it returns the shared static DefaultTime for empty text, for non-string
 * input and when building a derived target type fails.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using evdaro.Extensions;
using evdaro.Competition;

namespace evdaro.Wpf.Converters
{
    public class TimeToTimeOfDayStringConverter : IValueConverter
    {
        /// <summary>
        /// Static and shared, so changing DefaultTime changes what every instance returns for empty
        /// or unusable input.
        /// </summary>
        private static Time defaultTime = new Time();
        public static Time DefaultTime
        {
            get { return TimeToTimeOfDayStringConverter.defaultTime; }
            set { TimeToTimeOfDayStringConverter.defaultTime = value; }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) || targetType == typeof(object))
            {
                if (value is Time t)
                {
                    // A zero Value displays as empty text, which ConvertBack turns into
                    // DefaultTime rather than null.
                    if (t == null || t.Value == 0)
                        return "";

                    if (parameter == null)
                        parameter = "";
                    // The parameter is split on commas, spaces and semicolons, and the first word
                    // that parses as a Precision wins; for example "Hundredths" selects
                    // Hundredths.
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
                    return t.ToTimeOfDayString(precision);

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
                    // Unlike the runtime and difference converters, clearing the text gives
                    // DefaultTime here, not null.
                    if (txt.IsNullOrEmpty())
                        return DefaultTime;

                    // Text that ParseTimeOfDay rejects reaches the outer catch and is rethrown as
                    // an ArgumentException.
                    Time t = Time.ParseTimeOfDay(txt);
                    if (targetType == typeof(object))
                        return t;

                    if (targetType != typeof(Time))
                    {
                        try
                        {
                            // The target type must take a Time in its constructor and must itself
                            // be a Time; if either fails, DefaultTime is used instead.
                            t = (Time)Activator.CreateInstance(targetType, new object[] { t });
                        }
                        catch (Exception)
                        {
                            t = DefaultTime;
                        }
                    }
                    return t;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Invalid argument", ex);
                }

            }

            return DefaultTime;
        }
    }
}
