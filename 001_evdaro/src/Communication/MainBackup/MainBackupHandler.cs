/*
 * Keeps one MainBackupStates value and announces each assignment through StateChanged. Start
 * applies the configured InitialState via ChangeState, which stores the state before raising the
 * event, so handlers that read State see the new value. Until Start runs, State holds the enum's
 * default.
 */
using System;

namespace evdaro.Communication.MainBackup
{
    public class MainBackupHandler
    {
        private readonly MainBackupHandlerSettings _settings;
        public MainBackupHandlerSettings Settings => _settings;
        private MainBackupStates _state;

        public MainBackupHandler(MainBackupHandlerSettings settings)
        {
            _settings = settings;
        }

        public void Start()
        {
            // Throws NullReferenceException if the handler was built with null settings.
            ChangeState(Settings.InitialState);
        }

        public MainBackupStates State { get => _state; private set => _state = value; }

        public event EventHandler<MainBackupHandlerStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Public and virtual, so callers can raise StateChanged without changing State; with no
        /// subscribers nothing happens.
        /// </summary>
        public virtual void OnStateChanged(MainBackupStates state)
        {
            StateChanged?.Invoke(this, new MainBackupHandlerStateChangedEventArgs(state));
        }

        /// <summary>
        /// There is no equality check, so setting the current state again still raises
        /// StateChanged.
        /// </summary>
        public void ChangeState(MainBackupStates state)
        {
            State = state;
            OnStateChanged(state);
        }
    }

    public class MainBackupHandlerStateChangedEventArgs : EventArgs
    {
        private MainBackupStates _state;

        public MainBackupHandlerStateChangedEventArgs(MainBackupStates state)
        {
            State = state;
        }

        public MainBackupStates State { get => _state; set => _state = value; }
    }

    /// <summary>
    /// Pairs a payload with the state it came from; both properties can also be set after the
    /// parameterless constructor.
    /// </summary>
    public class MainBackupHandlerDataEventArgs : EventArgs
    {
        private MainBackupStates _originalState;

        public MainBackupStates OriginalState { get => _originalState; set => _originalState = value; }
        private object _data;

        public object Data { get => _data; set => _data = value; }

        public MainBackupHandlerDataEventArgs()
        {
        }

        public MainBackupHandlerDataEventArgs(MainBackupStates originalState, object data)
        {
            OriginalState = originalState;
            Data = data;
        }
    }
}
