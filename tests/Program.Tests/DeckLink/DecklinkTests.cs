using evdaro.Decklink;
using Xunit;

namespace Program.Tests.DeckLink;

public class DecklinkTests
{
    [Fact]
    public void GetDevicesDecklinkOutput_NoCardInstalled_ReturnsEmptyList()
    {
        // Assumes a machine with no DeckLink card; with a card installed the list is not empty.
        var devices = DecklinkHelper.GetDevicesDecklinkOutput();

        Assert.Empty(devices);
    }
}
