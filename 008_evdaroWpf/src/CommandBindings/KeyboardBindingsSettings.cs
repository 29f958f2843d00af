using System;
using System.Collections.Generic;

namespace evdaro.Wpf.CommandBindings
{
    /// <summary>
    /// Manages a collection of <see cref="KeyboardBinding"/>.
    /// </summary>
    [Serializable]
    public class KeyboardBindingsSettings
    {
        /// <summary>
        /// Starts empty so a new instance can be queried and added to without a null check.
        /// </summary>
        public List<KeyboardBinding> KeyboardBindings { get; set; } = new List<KeyboardBinding>();

    }
}
