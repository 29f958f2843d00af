using System;
using System.Collections.Generic;
using System.Windows.Input;
using evdaro.Extensions;

namespace evdaro.Wpf.CommandBindings
{
    /// <summary>
    /// Defines a binding from a key combination to a keyboard event.
    /// </summary>
    [Serializable]
    public class KeyboardBinding
    {
        /// <summary>
        /// The owner reference is kept out of serialization, so a binding read back from a settings
        /// file has none.
        /// </summary>
        [field: NonSerialized]
        private KeyboardBindings? _commandBindings;

        /// <summary>
        /// Gets or sets a value indicating that this binding should be
        /// active while the key is down, up or undefined.
        /// (default is undefined)
        /// </summary>
        public bool? IsDown { get; set; }

        /// <summary>
        /// Gets or sets the keys that trigger the event.
        /// </summary>
        public string? Keys { get; set; }

        /// <summary>
        /// Gets or sets the command (named event).
        /// </summary>
        public string? Command { get; set; }

        /// <summary>
        /// Gets or sets the localized command.
        /// </summary>
        public string? LocalizedCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that this binding should be
        /// active also while the application is inactive (global).
        /// </summary>
        public bool IsGlobalBinding { get; set; }

        /// <summary>
        /// Gets or sets the timing channel that triggers this binding through
        /// <see cref="KeyboardBindings.OnTimingChannel"/>.
        /// </summary>
        public string? TimingChannel { get; set; }

        /// <summary>
        /// Gets the key.
        /// </summary>
        private Key _key;
        /// <summary>
        /// Gets the modifier keys.
        /// </summary>
        public ModifierKeys _modifierKeys;

        /// <summary>
        /// Converts this command binding to a <see cref="string"/>.
        /// </summary>
        /// <returns>Returns this command binding as a <see cref="string"/></returns>
        public override string? ToString()
        {
            // A null Command or Keys concatenates as empty, e.g. "Save ()".
            return Command + " (" + Keys + ")";
        }

        /// <summary>
        /// Leaves _key and _modifierKeys unset, so Parse() must run before any Matches call; Start
        /// does this for every binding.
        /// </summary>
        public KeyboardBinding()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardBinding"/> class.
        /// </summary>
        public KeyboardBinding(KeyboardBindings commandBindings, string command, string localizedCommand)
        {
            _commandBindings = commandBindings;
            Command = command;
            LocalizedCommand = localizedCommand;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardBinding"/> class.
        /// </summary>
        public KeyboardBinding(KeyboardBindings commandBindings, string command, string localizedCommand, string? keys)
        {
            _commandBindings = commandBindings;
            Command = command;
            LocalizedCommand = localizedCommand;
            Keys = keys;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardBinding"/> class.
        /// </summary>
        public KeyboardBinding(KeyboardBindings commandBindings, string command, string localizedCommand, Key key)
        {
            _commandBindings = commandBindings;
            Command = command;
            LocalizedCommand = localizedCommand;
            Parse(ModifierKeys.None, key);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardBinding"/> class.
        /// </summary>
        /// <param name="commandBindings"></param>
        /// <param name="localizedCommand"></param>
        /// <param name="command"></param>
        /// <param name="modifierKeys"></param>
        /// <param name="key"></param>
        public KeyboardBinding(KeyboardBindings commandBindings, string command, string localizedCommand, ModifierKeys modifierKeys, Key key)
        {
            _commandBindings = commandBindings;
            Command = command;
            LocalizedCommand = localizedCommand;
            Parse(modifierKeys, key);
        }

        /// <summary>
        /// Builds Keys in the form Parse() reads back, e.g. Control|Shift with Key.A gives
        /// "Control+Shift+A". Key.None clears Keys and leaves _key and _modifierKeys untouched.
        /// </summary>
        internal string? Parse(ModifierKeys modifierKeys, Key key)
        {
            if (key != Key.None)
            {
                var keys = new List<string>();
                _modifierKeys = modifierKeys;
                // Enum.GetValues yields ascending values, so Alt always precedes Control, Shift
                // and Windows in the text.
                foreach (ModifierKeys k in Enum.GetValues(typeof(ModifierKeys)))
                {
                    if (k != ModifierKeys.None && (modifierKeys & k) == k)
                    {
                        keys.Add(k.ToString());
                    }
                }
                keys.Add(key.ToString());
                _key = key;
                Keys = String.Join("+", keys);
            }
            else
            {
                Keys = null;
            }
            return Keys;
        }

        /// <summary>
        /// Parses the keys from the <see cref="Keys"/> property.
        /// </summary>
        public void Parse()
        {
            if (Keys.IsNullOrEmpty())
                return;
            // Tokens are case sensitive, so "Ctrl" or "shift" are skipped like any unknown token.
            // Modifiers are OR-ed into the current value, and the last token that parses as a Key
            // wins.
            foreach (var t in Keys!.Split(new string[] { ",", " ", "+", "-", "&" }, StringSplitOptions.RemoveEmptyEntries))
            {
                ModifierKeys modifierKey;
                // The modifier parse is tried first, so any token it accepts, including a plain
                // number, is never read as a Key.
                if (Enum.TryParse<ModifierKeys>(t, out modifierKey))
                {
                    _modifierKeys |= modifierKey;
                    continue;
                }
                Key key;
                if (Enum.TryParse<Key>(t, out key))
                {
                    _key = key;
                }
            }
        }

        /// <summary>
        /// Indicates whether the specified key event arguments matches
        /// the combination of keys assigned to this <see cref="KeyboardBinding"/>.
        /// </summary>
        /// <returns>Returns <c>true</c> if the specified key event arguments matches the binding keys</returns>
        internal bool Matches(KeyEventArgs e)
        {
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (_key != key)
                return false;
            // Each listed modifier must be held, but extra held modifiers do not reject the match
            // unless the binding has none.
            if ((_modifierKeys & ModifierKeys.Control) == ModifierKeys.Control && !e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) && !e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                return false;
            if ((_modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt && !e.KeyboardDevice.IsKeyDown(Key.LeftAlt) && !e.KeyboardDevice.IsKeyDown(Key.RightAlt))
                return false;
            if ((_modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift && !e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                return false;
            if ((_modifierKeys & ModifierKeys.Windows) == ModifierKeys.Windows && !e.KeyboardDevice.IsKeyDown(Key.LWin) && !e.KeyboardDevice.IsKeyDown(Key.RWin))
                return false;
            // A binding without modifiers fails while Ctrl, Alt or Shift is held, so "A" does not
            // fire on Ctrl+A; Windows is not part of this check.
            if (_modifierKeys == ModifierKeys.None)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl) || e.KeyboardDevice.IsKeyDown(Key.LeftAlt) || e.KeyboardDevice.IsKeyDown(Key.RightAlt) || e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift))
                    return false;
            }
            // IsDown null fires on key down including auto-repeat, true only on the first key
            // down, false only on key up.
            if (IsDown == null && e.IsUp)
                return false;
            if (IsDown == true && (e.IsUp || e.IsRepeat))
                return false;
            if (IsDown == false && (e.IsDown || e.IsRepeat))
                return false;
            return true;
        }

        /// <summary>
        /// Compares the key only; modifiers and IsDown are ignored.
        /// </summary>
        public bool Matches(Key key)
        {
            return _key == key;
        }

        /// <summary>
        /// Check if timing channel matches the given timing channel.
        /// </summary>
        internal bool Matches(string channel, int? portNr, bool isFlanke)
        {
            // TimingChannel is "channel" or "port/channel". "2/A" matches channel "A" only for
            // portNr 2, and a null portNr never matches a prefix. "/A" has an empty prefix and
            // matches "A" on any port. Only the first "/" splits.
            if (TimingChannel.IsNullOrEmpty())
                return false;
            var timingChannel = TimingChannel!;
            if (timingChannel.Contains("/"))
            {
                var index = timingChannel.IndexOf("/");
                if (index > 0 && timingChannel.Substring(0, index) != portNr?.ToString())
                {
                    return false;
                }
                timingChannel = timingChannel.Substring(index + 1);
            }
            return timingChannel == channel;
        }

        /// <summary>
        /// Enum.Parse is case sensitive and throws when Command is null or not a name of T.
        /// </summary>
        public T GetCommand<T>() where T : struct
        {
            return Enum.Parse<T>(Command!);
        }
    }
}
