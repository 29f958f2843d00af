using System.Text.Json;
using evdaro.Communication;
using evdaro.Communication.Display;
using evdaro.Communication.Display.TagHeuer;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Daldemex;
using Xunit;

namespace Program.Tests.Timing;

public class SettingsConverterTests
{
    [Fact]
    public void TimingSettingsComeBackAsTheirOwnType()
    {
        // The converter gets every timing settings type so it can rebuild the concrete type behind
        // each interface entry.
        var options = new JsonSerializerOptions { Converters = { new JsonTimingSettingsConverter(ITimingSettings.GetAllTimingSettingsTypes()) } };
        var settings = (DaldemexTimyPcTimerTimingSettings)TimingSettings.CreateTimingSettings(typeof(DaldemexTimyPcTimerTimingSettings));
        settings.UseChannelWithThreeLetters = true;
        settings.Layer = Layer.TcpClient;
        settings.TcpClient.RemotePort = 4711;
        settings.LineEnd = [13, 10];

        var json = JsonSerializer.Serialize(new List<ITimingSettings> { settings }, options);
        var back = Assert.IsType<DaldemexTimyPcTimerTimingSettings>(Assert.Single(JsonSerializer.Deserialize<List<ITimingSettings>>(json, options)!));
        // ExpectStarForBib and Baudrate are never set here; true and 9600 must come from the
        // type's own defaults.
        Assert.Equal((true, true, Layer.TcpClient, 4711, 9600), (back.UseChannelWithThreeLetters, back.ExpectStarForBib, back.Layer, back.TcpClient.RemotePort, back.Serial.Baudrate));
        Assert.Equal([13, 10], back.LineEnd);
    }

    [Fact]
    public void DisplaySettingsComeBackAsTheirOwnType()
    {
        var options = new JsonSerializerOptions { Converters = { new JsonDisplaySettingsConverter() } };
        var settings = new Hl980DisplaySettings { ModulesHorizontal = 6, Intensity = Hl980Intensity.Dark };

        // Serializing as IDisplaySettings makes System.Text.Json pick the interface converter.
        var json = JsonSerializer.Serialize<IDisplaySettings>(settings, options);
        var back = Assert.IsType<Hl980DisplaySettings>(JsonSerializer.Deserialize<IDisplaySettings>(json, options));
        // BigColumns and LineBegin are not set either; 16 and 0x02 come from the HL980 defaults.
        Assert.Equal((6, Hl980Intensity.Dark, 16), (back.ModulesHorizontal, back.Intensity, back.BigColumns));
        Assert.Equal([0x02], back.LineBegin);
    }
}
