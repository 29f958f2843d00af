/*
 * Maps an MledColor bound value to a SolidColorBrush for foreground use. It has the same
 * eleven-color table as the background converter and differs only in its fallback: white for null
 * or non-MledColor values. ConvertBack yields null, so the conversion works toward the view only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using evdaro.Communication.Display.Mled;
 
namespace evdaro.Wpf.Communication.Display.Mled;
 
internal class FdsMledBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is MledColor)
        {
            // An undefined enum value, such as a cast integer outside the table, throws
            // ArgumentOutOfRangeException rather than using the fallback.
            return (MledColor)value switch
            {
                MledColor.Black => new SolidColorBrush(Colors.Black),
                MledColor.Red => new SolidColorBrush(Colors.Red),
                MledColor.Green => new SolidColorBrush(Colors.Green),
                MledColor.Blue => new SolidColorBrush(Colors.Blue),
                MledColor.Yellow => new SolidColorBrush(Colors.Yellow),
                MledColor.Magenta => new SolidColorBrush(Colors.Magenta),
                MledColor.Cyan => new SolidColorBrush(Colors.Cyan),
                MledColor.White => new SolidColorBrush(Colors.White),
                MledColor.Orange => new SolidColorBrush(Colors.Orange),
                MledColor.DeepPink => new SolidColorBrush(Colors.DeepPink),
                MledColor.LightBlue => new SolidColorBrush(Colors.LightBlue),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
 
        // A missing or wrong-typed value paints white.
        return new SolidColorBrush(Colors.White);
    }
 
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return null;
    }
}
