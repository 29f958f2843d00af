using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace evdaro.Wpf.CommandBindings
{
    /// <summary>
    /// Raises KeyDown and KeyUp for keys pressed anywhere in the system, also while the application
    /// is inactive. The low-level Windows hook is installed on the first subscription, on the
    /// subscribing (UI) thread, whose message loop then delivers the keys.
    /// </summary>
    public sealed class GlobalKeyboardHook
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;

        private delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string? lpModuleName);

        public static GlobalKeyboardHook Instance { get; } = new GlobalKeyboardHook();

        // Kept in a field so the garbage collector does not free the delegate Windows calls.
        private readonly LowLevelKeyboardProc _proc;
        private IntPtr _hook;
        private EventHandler<KeyEventArgs>? _keyDown;
        private EventHandler<KeyEventArgs>? _keyUp;
        // The keys held, as the hook saw them: the UI thread's key state is not updated while another
        // application has the focus, so the events carry a device that reads this instead.
        private readonly HashSet<Key> _down = new();
        private KeyboardDevice? _device;

        private GlobalKeyboardHook()
        {
            _proc = HookCallback;
        }

        public event EventHandler<KeyEventArgs>? KeyDown
        {
            add { EnsureHook(); _keyDown += value; }
            remove { _keyDown -= value; }
        }

        public event EventHandler<KeyEventArgs>? KeyUp
        {
            add { EnsureHook(); _keyUp += value; }
            remove { _keyUp -= value; }
        }

        private void EnsureHook()
        {
            if (_hook == IntPtr.Zero)
            {
                // Made on a thread of its own: a keyboard device joins the input manager of the thread
                // that makes it, and on the UI thread's it would take over the windows' key input.
                var thread = new Thread(() => _device = new HookKeyboardDevice(InputManager.Current, _down));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
                _hook = SetWindowsHookEx(WH_KEYBOARD_LL, _proc, GetModuleHandle(null), 0);
            }
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            int message = wParam.ToInt32();
            bool isDown = message == WM_KEYDOWN || message == WM_SYSKEYDOWN;
            bool isUp = message == WM_KEYUP || message == WM_SYSKEYUP;
            // Key events need a presentation source; without any window there is nothing to raise.
            var source = PresentationSource.CurrentSources.OfType<PresentationSource>().FirstOrDefault();
            if (nCode >= 0 && (isDown || isUp) && source != null)
            {
                // The hook data starts with the virtual key code.
                var key = KeyInterop.KeyFromVirtualKey(Marshal.ReadInt32(lParam));
                if (isDown) _down.Add(key); else _down.Remove(key);
                var args = new KeyEventArgs(_device, source, System.Environment.TickCount, key)
                {
                    RoutedEvent = isDown ? Keyboard.KeyDownEvent : Keyboard.KeyUpEvent
                };
                (isDown ? _keyDown : _keyUp)?.Invoke(this, args);
            }
            return CallNextHookEx(_hook, nCode, wParam, lParam);
        }

        private sealed class HookKeyboardDevice(InputManager inputManager, HashSet<Key> down) : KeyboardDevice(inputManager)
        {
            protected override KeyStates GetKeyStatesFromSystem(Key key) => down.Contains(key) ? KeyStates.Down : KeyStates.None;
        }
    }
}
