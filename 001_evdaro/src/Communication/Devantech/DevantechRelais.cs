/*
 * Switches relay outputs by sending seven-byte binary commands over the configured connection. One
 * form sets an output high or low. The other sends state 1 together with a duration carried in the
 * command itself, so this class does no waiting.
 */
namespace evdaro.Communication.Devantech
{
    public class DevantechRelais : Communication
    {
        #region Props
        private readonly DevantechRelaisSettings _Settings;
        public DevantechRelaisSettings Settings { get { return _Settings; } }


        #endregion

        #region Construct

        public DevantechRelais(DevantechRelaisSettings settings)
            : base(settings, null)
        {
            _Settings = settings;
        }
        #endregion

        #region Set

        public void SetOutput(byte outputIndex, bool isHigh)
        {
            byte[] command = GetSetRelaisLine(outputIndex, isHigh);
            Send(command);
        }
        public static byte[] GetSetRelaisLine(byte outputIndex, bool isHigh)
        {
            // The wire index is one more than outputIndex, so output 0 goes out as 1; the four
            // trailing bytes are zero.
            return new byte[] { 49, (byte)(outputIndex + 1), (byte)(isHigh ? 1 : 0), 0, 0, 0, 0 };
        }

        public void SetOutput(byte outputIndex, TimeSpan duration)
        {
            byte[] command = GetSetRelaisLine(outputIndex, duration);
            Send(command);
        }
        public static byte[] GetSetRelaisLine(byte outputIndex, TimeSpan duration)
        {
            if (duration.TotalMilliseconds < 100)
            {
                throw new ArgumentOutOfRangeException(nameof(duration));
            }

            // Whole milliseconds, truncated, are written most significant byte first on a
            // little-endian host. For example, 1500 ms is 0x000005DC, which fills the last four
            // bytes with 0, 0, 5, 220.
            byte[] bytes = BitConverter.GetBytes((int)duration.TotalMilliseconds);
            return new byte[] { 49, (byte)(outputIndex + 1), 1, bytes[3], bytes[2], bytes[1], bytes[0] };
        }

        #endregion
    }
}
