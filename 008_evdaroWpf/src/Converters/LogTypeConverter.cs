/*
 * Turns a LogTypes value into the brush used to highlight a log entry. The brushes come from one
 * table, built once in the static constructor and shared by every converter instance. Because of
 * this, every call for the same type returns the same Brush object rather than a new one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using evdaro.Logging;

namespace evdaro.Wpf.Converters
{
    public class LogTypeConverter : IValueConverter
    {
        /// <summary>
        /// Keyed by log type. It is filled only in the static constructor and only read afterwards.
        /// </summary>
        private static Dictionary<LogTypes, Brush> _Brushes;

        static LogTypeConverter()
        {
            LogTypeConverter._Brushes = new();

            // Transparent for Information and Debug leaves those rows without a highlight; Exception
            // and Error share the same dark red.
            LogTypeConverter._Brushes[LogTypes.Information] = new SolidColorBrush(Colors.Transparent);
            LogTypeConverter._Brushes[LogTypes.Success] = new SolidColorBrush(Colors.LightGreen);
            LogTypeConverter._Brushes[LogTypes.Exception] = new SolidColorBrush(Colors.DarkRed);
            LogTypeConverter._Brushes[LogTypes.Error] = new SolidColorBrush(Colors.DarkRed);
            LogTypeConverter._Brushes[LogTypes.Warning] = new SolidColorBrush(Colors.Orange);
            LogTypeConverter._Brushes[LogTypes.Debug] = new SolidColorBrush(Colors.Transparent);
        }

        public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is LogTypes)
            {
                var type = (LogTypes)value;

                // The dictionary indexer throws KeyNotFoundException for any LogTypes value that
                // has no entry.
                return LogTypeConverter._Brushes[type];
            }

            // Anything that is not a LogTypes, including null, gives null, so the target gets no
            // brush.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
