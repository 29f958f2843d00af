using System;
using System.Windows.Media;

namespace evdaro.Decklink
{
    /// <summary>
    /// CompositionTarget.Rendering can fire more than once for the same frame. FrameUpdating is
    /// raised once per rendered frame: only when the rendering time has moved on.
    /// </summary>
    public static class CompositionTargetEx
    {
        private static TimeSpan _lastRenderingTime = TimeSpan.MinValue;
        private static EventHandler<RenderingEventArgs> _frameUpdating;

        public static event EventHandler<RenderingEventArgs> FrameUpdating
        {
            add
            {
                if (_frameUpdating == null)
                    CompositionTarget.Rendering += CompositionTarget_Rendering;
                _frameUpdating += value;
            }
            remove
            {
                _frameUpdating -= value;
                if (_frameUpdating == null)
                    CompositionTarget.Rendering -= CompositionTarget_Rendering;
            }
        }

        private static void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            var args = (RenderingEventArgs)e;
            if (args.RenderingTime == _lastRenderingTime)
                return;
            _lastRenderingTime = args.RenderingTime;
            _frameUpdating?.Invoke(sender, args);
        }
    }
}
