/*
 * Passes its port settings to the Communication base unchanged.
 */
using evdaro.Communication;

namespace evdaro.Screens
{
    public class ScreensPort : evdaro.Communication.Communication
    {
        public ScreensPort(ScreensPortSettings settings) : base(settings)
        {
        }
    }
}
