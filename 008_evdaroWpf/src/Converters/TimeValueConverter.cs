/*
 * Formats a Time as text and parses it back, with the converter parameter acting as a set of
 * flags. The parameter's words can pick the precision; "totalseconds" selects seconds-only output;
 * and the substring "true" is passed to Time.ToString and to Time.Parse as a runtime flag. The
 * Precision and ShowEmptyForZero properties, set on the converter instance, override the
 * parameter's precision and control how zero is shown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using evdaro.Extensions;
using evdaro.Competition;

namespace evdaro.Wpf.Converters
{
    public class TimeValueConverter : IValueConverter
    {
        /// <summary>
        /// With the default of true a zero Time shows as empty text; set it to false to display
        /// zero through the normal formatting.
        /// </summary>
        public bool ShowEmptyForZero { get; set; } = true;
        /// <summary>
        /// When this is set, precision words in the parameter are ignored, while the "totalseconds"
        /// and "true" checks still apply.
        /// </summary>
        public Precision? Precision { get; set; } = null;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) || targetType == typeof(object))
            {
                if (value is Time t)
                {
                    if (t.Value == 0 && ShowEmptyForZero)
                        return "";

                    if (parameter == null)
                        parameter = "";
                    string parameterText = parameter as string;

                    // For example "Hundredths,true" splits into two words, so the precision is
                    // Hundredths and the runtime flag is on.
                    string[] words = parameterText.Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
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
                    // A case-insensitive substring test, so "TotalSeconds" anywhere in the
                    // parameter switches to ToSecondsString and skips the "true" flag.
                    if (parameterText.ToLower().Contains("totalseconds"))
                        return t.ToSecondsString(precision ?? evdaro.Competition.Precision.Hundredths);

                    // The flag is a substring test too, so any word that contains "true" turns it
                    // on.
                    return t.ToString(precision ?? evdaro.Competition.Precision.Hundredths, parameterText.ToLower().Contains("true"));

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
                    // The same "true" substring test used for display selects runtime parsing, so
                    // one parameter serves both directions.
                    bool forceRuntime = (parameter as string ?? "").ToLower().Contains("true");
                    Time t = Time.Parse(txt, forceRuntime);

                    if (targetType == typeof(object))
                        return t;

                    if (targetType != typeof(Time))
                    {
                        try
                        {
                            // Target types other than Time and object are built through a
                            // constructor that takes a Time. On failure the result is a zero Time
                            // rather than null.
                            t = (Time)Activator.CreateInstance(targetType, new object[] { t });
                        }
                        catch (Exception)
                        {
                            t = new Time();
                        }
                    }
                    return t;
                }
                catch (Exception ex)
                {
                    // Parse errors are rethrown as an ArgumentException, with the original
                    // exception kept as the inner exception.
                    throw new ArgumentException("Invalid argument", ex);
                }

            }

            // A non-string input gives a zero Time.
            return new Time();
        }
    }
}
