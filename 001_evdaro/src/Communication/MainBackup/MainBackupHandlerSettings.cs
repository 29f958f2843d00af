/*
 * Serializable options for the state handler: the state Start applies first, plus an Enabled flag.
 */
using System;
using evdaro.Settings;

namespace evdaro.Communication.MainBackup
{
    [Serializable]
    public class MainBackupHandlerSettings
    {
        public MainBackupHandlerSettings()
        {
        }
        public MainBackupStates InitialState { get; set; }
        public bool Enabled { get; set; }
    }
}
