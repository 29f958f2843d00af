/*
 * Binds Escape to Clear and F1 to Show for the app's ScreensClient. When a binding fires, its
 * command text is parsed into the Commands enum and dispatched.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

class ScreensKeyboardBindings : evdaro.Wpf.CommandBindings.KeyboardBindings
{
    private ScreensClient.App app;

    public enum Commands
    {
       Clear,
       Show
    }

    public ScreensKeyboardBindings()
    {
        app = Application.Current as ScreensClient.App;
    }

    public override List<evdaro.Wpf.CommandBindings.KeyboardBinding> GetDefaultBindings()
    {
        return new List<evdaro.Wpf.CommandBindings.KeyboardBinding>
        {
            new evdaro.Wpf.CommandBindings.KeyboardBinding(this, "Clear", "Clear", Key.Escape),
            new evdaro.Wpf.CommandBindings.KeyboardBinding(this, "Show", "Show", Key.F1)
        };
    }

    public override void OnProcessBinding(evdaro.Wpf.CommandBindings.KeyboardBinding binding)
    {
        // Enum.Parse throws for any text that is not a member name. The defaults use "Clear" and
        // "Show", which match exactly.
        Commands commands = (Commands)Enum.Parse(typeof(Commands), binding.Command);

        switch (commands)
        {
            case Commands.Clear:
                app.ScreensClient.Clear();
                break;
            case Commands.Show:
                app.ScreensClient.Show();
                break;
        }
    }
}
