/*
 * Enums for the message box: which button closed it, which standard or custom button set it shows,
 * and which icon it displays.
 */
using evdaro.Wpf.Localization;
using evdaro.Wpf.Themes;
using System.Windows;

namespace evdaro.Wpf.Dialogs;

public enum MessageBoxResults
{
    Ok,
    Cancel,
    Yes,
    No,
    Button1,
    Button2,
    Button3,
    None,
}

public enum MessageBoxTypes
{
    Ok,
    OkCancel,
    YesNo,
    YesNoCancel,
    Custom,
}

public enum MessageBoxIcons
{
    None,
    Information,
    Warning,
    Error,
    Question,
    Success,
}
