using System.Windows.Controls;
namespace evdaro.Wpf.Extensions;

public static class ButtonTaskExtensions
{
    /// <summary>
    /// Awaits the task with the button disabled, so it cannot be clicked again meanwhile; the
    /// button is enabled again even when the task fails. A null button is allowed.
    /// </summary>
    public static async Task RunAsync(this Task task, Button button)
    {
        if (button != null)
        {
            button.IsEnabled = false;
        }

        try
        {
            await task;
        }
        finally
        {
            if (button != null)
            {
                button.IsEnabled = true;
            }
        }
    }
}
