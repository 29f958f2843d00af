/*
 * Sends a WPF element's rendered image to a DeckLink card as live video. Start finds the card by
 * index, picks the display mode matching the chosen format, enables output, creates one reusable
 * BGRA frame and hooks Render to CompositionTargetEx.FrameUpdating. Each Render draws the element
 * into a bitmap, copies its pixels straight into the frame's memory and displays the frame
 * synchronously. Stop unhooks rendering and disables output, and a failed send also unhooks
 * rendering.
 */
using DeckLinkAPI;
using evdaro.Logging;
using evdaro.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace evdaro.Decklink
{
    public class DecklinkOutput
    {
        private string _deviceName;
        public string DeviceName { get { return _deviceName; } private set { _deviceName = value; } }
        private string _deviceModel;
        public string DeviceModel { get { return _deviceModel; } private set { _deviceModel = value; } }

        private IDeckLink _deckLink;
        private IDeckLinkOutput _deckLinkOutput;
        private int _cardIndex;
        private DecklinkOutputFormats _format;
        private FrameworkElement _renderControl;
        private bool _started;

#pragma warning disable 649 // CS0649 warns about never assigned fields, but COM will do that for us.
        /// <summary>
        /// Filled by GetFrameRate in Start with the duration of one frame and the time units per
        /// second, which the Framerate calculation divides.
        /// </summary>
        private long _frameDuration;
        private long _timeScale;
#pragma warning restore 649

        private int _frameWidth;
        public int FrameWidth { get { return _frameWidth; } private set { _frameWidth = value; } }
        private int _frameHeight;
        public int FrameHeight { get { return _frameHeight; } private set { _frameHeight = value; } }
        private uint _framerate;
        public uint Framerate { get { return _framerate; } private set { _framerate = value; } }

        /// <summary>
        /// _frameBytes points into _frame's pixel memory and is obtained once in Start. _backBuffer
        /// is created on the first Render and reused afterwards.
        /// </summary>
        private IntPtr _frameBytes;
        private IDeckLinkMutableVideoFrame _frame;
        private RenderTargetBitmap _backBuffer;

        private DateTime FpsMeasurement = DateTime.MinValue;
        public int FpsRendering;
        private int _framesPerSecond;
        public int FramesPerSecond { get { return _framesPerSecond; } private set { _framesPerSecond = value; } }
        private FrameworkElement RenderControl { get { return _renderControl; } set { _renderControl = value; } }

        public DecklinkOutput(int cardIndex, DecklinkOutputFormats format, FrameworkElement renderControl)
        {
            _cardIndex = cardIndex;
            _format = format;
            RenderControl = renderControl;
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            Render();
        }

        /// <summary>
        /// Render needs _frame, _frameBytes and _deckLinkOutput to be set. This holds because Start
        /// subscribes the handler only after assigning them.
        /// </summary>
        void Render()
        {
            DateTime now = DateTime.Now;
            // Compares only the clock's Second field. For example, frames stamped 10:00:07.1 to
            // 10:00:07.9 count together, and the first frame at 10:00:08 publishes that count and
            // starts the next one.
            if (now.Second != FpsMeasurement.Second)
            {
                FramesPerSecond = FpsRendering;
                FpsRendering = 0;
                FpsMeasurement = now;
            }
            FpsRendering++;

            // get image stride
            int rowBytes = _frame.GetRowBytes();

            if (_backBuffer == null) // per-frame allocations are bad!
                _backBuffer = new RenderTargetBitmap(
                    FrameWidth, FrameHeight, 96, 96, PixelFormats.Pbgra32);

            // Clear wipes the previous frame's content, because Render draws on top of whatever
            // the bitmap already holds.
            _backBuffer.Clear();
            _backBuffer.Render(RenderControl);
            // Int32Rect.Empty copies the whole bitmap. The buffer size is stride times height:
            // 1920x1080 gives 7680 x 1080 = 8,294,400 bytes written into the card frame.
            _backBuffer.CopyPixels(Int32Rect.Empty, _frameBytes,
                rowBytes * FrameHeight, rowBytes);
            try
            {
                _deckLinkOutput.DisplayVideoFrameSync(_frame); // displays the frame
            }
            catch (Exception ex)
            {
                Logging.Logging.Default?.Log(ex, "Exception sending frame to Decklink, output will be stopped: " + ex.Message);
                // stop sending frames
                CompositionTargetEx.FrameUpdating -= CompositionTarget_Rendering;
                _started = false;
            }
        }

        #region API

        /// <summary>
        /// Start returns at once while output is running. Because _started is set only at the very
        /// end, any failure along the way leaves it false, so Start may be retried.
        /// </summary>
        public void Start()
        {
            if (_started)
                return;
            // setup and enable the selected output
            CDeckLinkIterator deckLinkIterator = new CDeckLinkIterator();

            List<IDeckLink> deckLinks = new List<IDeckLink>();

            while (true)
            {
                IDeckLink deckLink = null;
                deckLinkIterator.Next(out deckLink);
                if (deckLink == null)
                    break;
                deckLinks.Add(deckLink);
            }
            // Skip picks the card at zero-based position _cardIndex. An index at or past the count
            // yields null, and Skip treats a negative index as 0, which picks the first card.
            _deckLink = deckLinks.Skip(_cardIndex).FirstOrDefault();
            if (_deckLink == null)
                throw new Exception($"Decklink card #{_cardIndex} does not exist ({deckLinks.Count} cards found)");

            string deviceName = "Unknown device";
            _deckLink.GetDisplayName(out deviceName);
            DeviceName = deviceName;
            string deviceModel = "Unknown model";
            _deckLink.GetModelName(out deviceModel);
            DeviceModel = deviceModel;

            // Casting a COM object to another interface performs a QueryInterface, so a card
            // without an output interface fails here with InvalidCastException.
            _deckLinkOutput = (IDeckLinkOutput)_deckLink;
            IDeckLinkDisplayModeIterator displayModeIterator;
            _deckLinkOutput.GetDisplayModeIterator(out displayModeIterator);
            _BMDDisplayMode displayMode;
            bool interlaced = false;
            switch (_format)
            {
                case DecklinkOutputFormats.Format1080i50:
                    displayMode = _BMDDisplayMode.bmdModeHD1080i50;
                    interlaced = true;
                    break;
                case DecklinkOutputFormats.Format720p50:
                    displayMode = _BMDDisplayMode.bmdModeHD720p50;
                    break;
                case DecklinkOutputFormats.Format1080p25:
                    displayMode = _BMDDisplayMode.bmdModeHD1080p25;
                    break;
                case DecklinkOutputFormats.Format1080p50:
                    displayMode = _BMDDisplayMode.bmdModeHD1080p50;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("_format", _format, null);
            }
            // Takes the first mode whose id matches. If none matches, the loop ends with
            // FrameWidth, FrameHeight and Framerate left as they were.
            while (true)
            {
                IDeckLinkDisplayMode mode;
                displayModeIterator.Next(out mode);
                if (mode == null)
                    break;
                if (mode.GetDisplayMode() != displayMode)
                    continue;
                FrameWidth = mode.GetWidth();
                FrameHeight = mode.GetHeight();
                mode.GetFrameRate(out _frameDuration, out _timeScale);
                // Ceiling division of the time scale by the frame duration, the two values that
                // GetFrameRate returns. For example, 1000 and 25000 give (25000 + 999) / 1000 = 25.
                // The result is an integer, so 60000/1001 (59.94 Hz) gives 61000 / 1001 = 60.
                Framerate = (uint)((_timeScale + (_frameDuration - 1)) / _frameDuration);
                break;
            }

            _deckLinkOutput.EnableVideoOutput(displayMode, _BMDVideoOutputFlags.bmdVideoOutputFlagDefault);

            // This is to make a Mini Bidirectional SDI card work as output only.
            IDeckLinkKeyer keyer = (IDeckLinkKeyer)_deckLink;
            keyer.Enable(1);   // External keying (i.e. fill and key)
            keyer.SetLevel(255);   // Setting mix level to 255 (the cards keyer is passthrough : card ignore keying level)

            int outWidth = FrameWidth;
            int outHeight = FrameHeight;
            // Row bytes are width times 4 for 8-bit BGRA, so 1280 pixels give 5120. Render reads
            // the stride back from the frame instead of assuming this value.
            _deckLinkOutput.CreateVideoFrame(outWidth, outHeight, outWidth * 4,
                _BMDPixelFormat.bmdFormat8BitBGRA, _BMDFrameFlags.bmdFrameFlagDefault, out _frame);
            // The pointer is fetched once here and reused by every Render, which copies pixels
            // into it directly.
            _frame.GetBytes(out _frameBytes);

            if (interlaced)
            {
                IDeckLinkConfiguration configuration = (IDeckLinkConfiguration)_deckLink;
                configuration.SetFlag(_BMDDeckLinkConfigurationID.bmdDeckLinkConfigFieldFlickerRemoval, 0);
            }

            // Subscribing last means Render never runs before the frame, its pixel pointer and the
            // output are ready.
            CompositionTargetEx.FrameUpdating += CompositionTarget_Rendering;
            _started = true;
        }

        public void Stop()
        {
            // Unhooks rendering and releases the card's output, so Start can run again.
            CompositionTargetEx.FrameUpdating -= CompositionTarget_Rendering;
            _deckLinkOutput?.DisableVideoOutput();
            _started = false;
        }
        #endregion
    }
}
