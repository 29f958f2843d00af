using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace Screens.Controls;

/// <summary>
/// Element that reacts asynchronously when the screen state changes.
/// </summary>
public interface IScreensElement
{
    string XamlFilename { get; set; }

    Task OnStateChangedAsync(States previous, States current);

    /// <summary>
    /// A packet addressed to this element, such as a method call. Elements without methods ignore
    /// it.
    /// </summary>
    Task OnPacketReceivedAsync(Screens.Packets.BaseLayoutPacket packet) => Task.CompletedTask;
}
