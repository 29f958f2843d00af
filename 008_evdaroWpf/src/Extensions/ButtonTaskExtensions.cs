using System.Windows.Controls;
using evdaro.Extensions;
namespace evdaro.Wpf.Extensions;

public static class ButtonTaskExtensions
{
    /// <summary>
    /// Awaits the task with the button disabled, so it cannot be clicked again meanwhile; the
    /// button is enabled again even when the task fails.
    /// </summary>
    public static Task RunAsync(this Task task, Button button)
    {
        return task.RunAsync(() => button.IsEnabled = false, () => button.IsEnabled = true);
    }
}
