using evdaro.Communication.Display;

namespace evdaro.Communication.Timing
{
    public interface ITimingParser
    {
        /// <summary>
        /// Returns whether the line was parsed.
        /// </summary>
        bool ParseLine(string line);

        bool ParseBytes(byte[] bytes);

        void PrintLine(string line);
    }
}
