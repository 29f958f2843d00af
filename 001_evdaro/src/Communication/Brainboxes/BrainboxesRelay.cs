/*
 * Drives relay outputs over the connection set in its settings by sending short text commands
 * through SendEncapsulated. A timed variant switches an output, blocks, then switches it back.
 */
namespace evdaro.Communication.Brainboxes
{
    public class BrainboxesRelay : Communication
    {
        #region Props
        private readonly BrainboxesRelaySettings _Settings;
        public BrainboxesRelaySettings Settings { get { return _Settings; } }

        #endregion

        #region Construct

        public BrainboxesRelay(BrainboxesRelaySettings settings)
            : base(settings, null)
        {
            _Settings = settings;
        }
        #endregion

        #region Set

        /// <summary>
        /// Any exception from building or sending the command is swallowed, so the caller cannot
        /// tell whether the output changed.
        /// </summary>
        public void SetOutput(int outputIndex, bool isHigh)
        {
            try
            {
                string command = GetSetRelaisLine(outputIndex, isHigh);
                SendEncapsulated(command);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Blocks the calling thread for the whole duration. A failure before the first command is
        /// sent is swallowed; one after it is rethrown, because the output may be left switched.
        /// </summary>
        public void SetOutput(int outputIndex, bool isHigh, TimeSpan duration)
        {
            bool switched = false;
            try
            {
                string command = GetSetRelaisLine(outputIndex, isHigh);
                SendEncapsulated(command);
                switched = true;

                Thread.Sleep(duration);

                command = GetSetRelaisLine(outputIndex, !isHigh);
                SendEncapsulated(command);
            }
            catch (Exception)
            {
                if (switched)
                    throw;
            }
        }

        /// <summary>
        /// Joins address 0, function 1, the output index and 01 or 00. For example, output 3 set
        /// high gives "#01301", and an index of 10 or more takes two digits.
        /// </summary>
        public static string GetSetRelaisLine(int outputIndex, bool isHigh)
        {
            int address = 0x0;
            int function = 0x1;
            return $"#{address:0}{function:0}{outputIndex:0}{(isHigh ? "01" : "00")}";
        }

        #endregion
    }
}
