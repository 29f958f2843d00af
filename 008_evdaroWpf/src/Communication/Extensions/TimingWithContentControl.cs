/*
 * Connects an ITiming source to a control through the shared content-control connection display
 * base.
 */
using System.Windows.Controls;
using evdaro.Communication.Timing;

namespace evdaro.Wpf.Communication.Extensions;

public class TimingWithContentControl : CommunicationWithContentControl
{
    public TimingWithContentControl(ITiming timing, Control element)
        : base(timing, element)
    {
    }
}
