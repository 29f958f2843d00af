// Stand-in for the NDI network video output (a device library that can't be had here): it keeps the frame size it is given and sends nothing.
using System;
using System.Windows;

namespace evdaro.Ndi
{
    public enum NdiFramerates
    {
        Fps25,
        PAL = Fps25,
        Fps50
    }

    public interface INdiOutput
    {
        int FrameWidth { get; }
        int FrameHeight { get; }
        int Fps { get; }
        TimeSpan FrameRenderDuration { get; }
        void Start();
        void Stop();
    }

    public class NdiOutput : INdiOutput
    {
        public NdiOutput(NdiFramerates framerate, string name, int frameWidth, int frameHeight, FrameworkElement renderControl)
        {
            FrameWidth = frameWidth;
            FrameHeight = frameHeight;
        }

        public int FrameWidth { get; }
        public int FrameHeight { get; }
        public int Fps { get; }
        public TimeSpan FrameRenderDuration { get; }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
