/*
 * Enums naming the input box's possible results and its button layouts, including two custom
 * buttons.
 */
using evdaro.Wpf.Localization;
using evdaro.Wpf.Themes;
using System.Windows;

namespace evdaro.Wpf.Dialogs;

public enum InputBoxResults
{
    Ok,
    Cancel,
    Button1,
    Button2,
    None,
}

public enum InputBoxTypes
{
    OkCancel,
    Custom
}
