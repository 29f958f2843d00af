/*
 * Carries a settings-loaded notification: the file name, an optional caller tag, and the settings
 * before and after, typed as object so one event-args type serves any settings class.
 */
using System;

namespace evdaro.Settings;

public class SettingsLoadedEventArgs : EventArgs
{
    private string _filename;
    private object _tag;
    private object _oldSettings;
    private object _newSettings;

    public string Filename
    {
        get { return _filename; }
        set { _filename = value; }
    }


    public object Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }


    public object OldSettings
    {
        get { return _oldSettings; }
        set { _oldSettings = value; }
    }


    public object NewSettings
    {
        get { return _newSettings; }
        set { _newSettings = value; }
    }
}
