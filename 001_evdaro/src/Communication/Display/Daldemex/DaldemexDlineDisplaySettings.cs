/*
 * Builds default settings for this board: line-based serialization over a serial port at 2400
 * baud, with the other serial values left at their defaults. The result is returned as the base
 * DisplaySettings type.
 */
using evdaro.Communication.Serial;

namespace evdaro.Communication.Display.Daldemex
{
    [Serializable]
    public class DaldemexDlineDisplaySettings : DisplaySettings
    {
        public static DisplaySettings GetDefaultSettings()
        {
            return new DaldemexDlineDisplaySettings()
            {
                Serialization = Serialization.Lines,
                Layer = Layer.Serial,
                Serial = new SerialPortSettings()
                {
                    Baudrate = 2400,
                }
            };
        }
    }
}
