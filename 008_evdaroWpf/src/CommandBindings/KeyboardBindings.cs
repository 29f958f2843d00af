/*
 * Loads keyboard bindings from a JSON settings file, merges them with the defaults a subclass
 * supplies, and routes key and timing-channel events to the first matching binding. Start must run
 * first: it fills Settings, keeps the file name for Save, and subscribes to the window's preview
 * key events and to the global keyboard hook. Local and global key events both go through
 * GetBinding and OnProcessBindingRaw, which passes the binding to the subclass's OnProcessBinding
 * and marks the event handled. Timing channels skip the text-box filter and call OnProcessBinding
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using evdaro.Settings;

namespace evdaro.Wpf.CommandBindings
{
    using Application = System.Windows.Application;
    /// <summary>
    /// Manages a collection of <see cref="KeyboardBinding"/>.
    /// </summary>
    [Serializable]
    public abstract class KeyboardBindings
    {
        /// <summary>
        /// Null until Start assigns it; both GetBinding overloads return null in that case.
        /// </summary>
        public KeyboardBindingsSettings Settings { get; set; }
        /// <summary>
        /// Set by Start and reused by Save, so the bindings are written back to the file they were
        /// read from.
        /// </summary>
        private string? _filename;

        /// <summary>
        /// Start groups these defaults by Command to decide which commands exist at all.
        /// </summary>
        public abstract List<KeyboardBinding> GetDefaultBindings();

        /// <summary>
        /// Handles the key press event.
        /// </summary>
        /// <param name="binding">Event data.</param>
        public abstract void OnProcessBinding(KeyboardBinding binding);

        public KeyboardBindings()
        {
        }

        public void Start(string filename, Window? window)
        {
            _filename = filename;

            var defaultBindings = GetDefaultBindings();
            this.Settings = JsonSettingsProvider<KeyboardBindingsSettings>.Deserialize(_filename);
            var newBindings = new List<KeyboardBinding>();

            // The merge is per command: if the defaults hold two "Play" bindings and the file
            // holds one, only the file's one is kept, taking LocalizedCommand from the first
            // default. Bindings in the file whose command has no default are not carried over,
            // since only default commands are visited.
            foreach (var defaultCommandBindings in defaultBindings.GroupBy(b => b.Command))
            {
                var existingCommandBindings = this.Settings.KeyboardBindings.Where(b => b.Command == defaultCommandBindings.Key).ToList();
                if (existingCommandBindings.Any())
                {   // Already present in the deserialized settings: keep their keys and timing channels.
                    newBindings.AddRange(existingCommandBindings);
                    existingCommandBindings.ForEach(b => { b.LocalizedCommand = defaultCommandBindings.First().LocalizedCommand; });
                }
                else
                {   // Adds the default bindings list to new bindings. A preset.
                    newBindings.AddRange(defaultCommandBindings);
                }
            }

            // Matches compares against the key and modifier fields, which are derived from the
            // Keys text here; Parse ORs modifiers into the existing value.
            newBindings.ForEach(b => b.Parse());
            this.Settings.KeyboardBindings = new List<KeyboardBinding>(newBindings);

            if (window != null)
            {
                window.PreviewKeyDown += Window_PreviewKeyDown;
                window.PreviewKeyUp += Window_PreviewKeyUp;
            }

            // The hook reports keys while other applications have focus; the handlers below filter
            // by window activity.
            GlobalKeyboardHook.Instance.KeyDown += GlobalHook_KeyDown;
            GlobalKeyboardHook.Instance.KeyUp += GlobalHook_KeyUp;
        }

        /// <summary>
        /// Because of the "?? true", hook events are also ignored when there is no current
        /// application or main window, so global bindings act only while a main window exists and
        /// is inactive.
        /// </summary>
        private void GlobalHook_KeyDown(object? sender, KeyEventArgs e)
        {
            // Skip when the application window is active
            if (Application.Current?.MainWindow?.IsActive ?? true)
                return;
            OnGlobalKeyDown(e);
        }

        private void GlobalHook_KeyUp(object? sender, KeyEventArgs e)
        {
            // Skip when the application window is active
            if (Application.Current?.MainWindow?.IsActive ?? true)
                return;
            OnGlobalKeyUp(e);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            OnLocalKeyDown(e);
        }

        public void OnLocalKeyDown(KeyEventArgs e)
        {
            var binding = GetBinding(e);
            OnProcessBindingRaw(binding, e);
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            OnLocalKeyUp(e);
        }
        
        public void OnLocalKeyUp(KeyEventArgs e)
        {
            var binding = GetBinding(e);
            OnProcessBindingRaw(binding, e);
        }


        public void OnGlobalKeyDown(KeyEventArgs e)
        {
            var binding = GetBinding(e);
            // GetBinding still returns the first match regardless of the flag, so a non-global
            // binding listed earlier with the same keys keeps a later global one from firing.
            if (binding?.IsGlobalBinding == true)
                OnProcessBindingRaw(binding, e);
        }

        public void OnGlobalKeyUp(KeyEventArgs e)
        {
            var binding = GetBinding(e);
            if (binding?.IsGlobalBinding == true)
                OnProcessBindingRaw(binding, e);
        }

        private void OnProcessBindingRaw(KeyboardBinding? binding, KeyEventArgs e)
        {
            if (binding == null)
                return;
            // While a text box has focus, typing and editing keys (Back, Enter, Space, Delete,
            // comma, period, D0 to Z and the four arrows) go to the text box: no binding runs and
            // the event stays unhandled.
            if (Keyboard.FocusedElement is System.Windows.Controls.TextBox)
            {
                switch (e.Key)
                {
                    case Key.Back:
                    case Key.Enter:
                    case Key.Space:
                    case Key.Delete:
                    case Key.OemComma:
                    case Key.OemPeriod:
                        return;
                    default:
                        if (e.Key >= Key.D0 && e.Key <= Key.Z)
                            return;
                        if (e.Key >= Key.Left && e.Key <= Key.Down)
                            return;
                        break;
                }
            }

            OnProcessBinding(binding);
            // Marking the preview event handled keeps the element tree from also acting on the
            // key.
            e.Handled = true;
        }

        public void OnTimingChannel(string? channel, int? portNr, bool isFlanke)
        {
            var binding = GetBinding(channel, portNr, isFlanke);
            // As in the key paths, nothing runs when no binding matches.
            if (binding != null)
                OnProcessBinding(binding);
        }

        /// <summary>
        /// Gets the keyboard binding that matches the specified key event.
        /// </summary>
        /// <param name="e">The key event.</param>
        /// <returns>Returns the binding</returns>
        public KeyboardBinding? GetBinding(KeyEventArgs e)
        {
            if (this.Settings == null)
                return null;
            // List order decides between bindings with the same keys and event direction.
            return this.Settings.KeyboardBindings.FirstOrDefault(b => b.Matches(e));
        }

        public KeyboardBinding? GetBinding(string? channel, int? portNr, bool isFlanke)
        {
            if (Settings == null)
                return null;
            // A TimingChannel of "2/A" matches channel "A" only with portNr 2; "/A" matches "A" on
            // any port because the slash is at index 0.
            return this.Settings.KeyboardBindings.FirstOrDefault(b => b.Matches(channel, portNr, isFlanke));
        }

        /// <summary>
        /// Removes the specified keyboard binding from the collection.
        /// </summary>
        /// <param name="commandBinding">The command binding.</param>
        public void RemoveBinding(KeyboardBinding commandBinding)
        {
            // First throws InvalidOperationException when the binding is not in the list; the
            // lambda compares references.
            var binding = this.Settings.KeyboardBindings.First(b => b == commandBinding);
            this.Settings.KeyboardBindings.Remove(binding);
        }

        /// <summary>
        /// Adds a keyboard binding for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>Returns the new keyboard binding.</returns>
        public KeyboardBinding AddBinding(string command)
        {
            // The new binding has no keys yet, and LocalizedCommand is null.
            var binding = new KeyboardBinding(this, command, null);
            this.Settings.KeyboardBindings.Add(binding);
            return binding;
        }

        internal void Save()
        {
            JsonSettingsProvider<KeyboardBindingsSettings>.Serialize(this.Settings, _filename);
        }
    }
}
