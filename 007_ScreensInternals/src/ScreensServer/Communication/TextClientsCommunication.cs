using evdaro.Communication;
using evdaro.Logging;
using Newtonsoft.Json.Linq;
using ScreensServer.Presentation;
using System;
using System.Threading.Tasks;
using System.Windows.Interop;
using System.Windows.Threading;

namespace ScreensServer.Communication
{
    public class TextClientsCommunication : evdaro.Communication.Communication
    {
        /// <summary>
        /// Receives every command; its Log and uiThread are used for all logging and UI-thread
        /// dispatch here.
        /// </summary>
        RenderManager _renderManager;

        public TextClientsCommunication(RenderManager renderManager,
            Dispatcher dispatcher,
            
            CommunicationSettings settings) : base(settings)
        {
            // Forces line-based serialization on the caller's settings object so that lines arrive
            // through OnLineReceived; this assignment runs after the base constructor.
            if(settings.Serialization!= evdaro.Communication.Serialization.Lines)
            {
                settings.Serialization = evdaro.Communication.Serialization.Lines;
            }
            _renderManager = renderManager;
        }

        public override void OnClientConnectionStateChanged(ClientConnectionStateChangedEventArgs e)
        {
            base.OnClientConnectionStateChanged(e);
            // Any state other than Connected is logged as a disconnect.
            if (e.ConnectionState == ConnectionState.Connected)
            {
                _renderManager.Log.Log(LogTypes.Information, $"TextClient connected from ({e.TcpServerClient.RemoteEndpoint})");
            }
            else
            {
                _renderManager.Log.Log(LogTypes.Information, $"TextClient disconnected ({e.TcpServerClient.RemoteEndpoint})");

            }
        }
        public async override void OnLineReceived(LineReceivedEventArgs e)
        {
            string line = e.Line;
            // Copies the line before dispatching, then awaits what Invoke returns, so the base
            // handler runs after the dispatch.
            await _renderManager.uiThread.Invoke(() => HandleLine(line));
            base.OnLineReceived(e);
        }

        async Task HandleLine(string line)
        {
             string[] commands = line.Split('\u0004');
            foreach(var command in commands)
            {
                // For example, "LOADANDSHOWLAYOUT|C:\a.xaml|Main" gives args {mode, path, name};
                // empty fields are kept, so positions stay fixed.
                string[] args = command.Split(new string[] { "|" }, StringSplitOptions.None);
                string mode = args[0].ToUpper();
                if(mode == "LOADLAYOUT")
                {
                   await LoadLayout(args, false);
                }
                if (mode == "LOADANDSHOWLAYOUT")
                {
                    await LoadLayout(args, true);
                }
                else if (mode == "SHOWLAYOUT")
                {
                    ShowLayout(args);
                }
                else if (mode == "SETPROPERTY")
                {
                    SetProperty(args);
                }
                else if (mode == "CALLMETHOD")
                {
                    CallMethod(args);
                }
                else if (mode == "UNLOADLAYOUT")
                {
                    // Fire-and-forget: the loop moves on at once, and a fault is logged through
                    // the continuation rather than thrown.
                    _ = UnloadLayout(args).ContinueWith(t => _renderManager.Log.Log(t.Exception.GetBaseException(), "Exception when processing line"), TaskContinuationOptions.OnlyOnFaulted);
                }
                else if(mode == "UNLOADALLLAYOUTS")
                {
                    _ = UnloadAllLayouts(args).ContinueWith(t => _renderManager.Log.Log(t.Exception.GetBaseException(), "Exception when processing line"), TaskContinuationOptions.OnlyOnFaulted);
                }
            }
        }

        /// <summary>
        /// The arguments are ignored; every layout is unloaded.
        /// </summary>
        private async Task UnloadAllLayouts(string[] args)
        {
            await _renderManager.UnloadAllLayoutsAsync(null);
        }

        async Task UnloadLayout(string[] args)
        {
            if (args.Length >= 2)
            {
                string layoutName = args[1];
                // An empty name field, as in "UNLOADLAYOUT|", unloads all layouts instead of one.
                if (!string.IsNullOrEmpty(layoutName))
                {
                    // Looks up the sanitized form of the name, so the raw name is only used in the
                    // warning.
                    RenderLayoutControl layout = _renderManager.GetRenderLayoutControlForUniqueName(RenderManager.SanitizeXamlElementName(layoutName));
                    if (layout != null)
                    {
                        await layout.UnloadLayoutAsync();
                    }
                    else
                    {
                        _renderManager.Log.Log(LogTypes.Warning, "Unable to unload " + layoutName + " as layout is not loaded.");

                    }
                }
                else
                {
                    await _renderManager.UnloadAllLayoutsAsync(null);
                }
            }
            else
            {
                _renderManager.Log.Log(LogTypes.Warning, "Too less arguments for " + args[0]);
            }
        }

        async Task LoadLayout(string[] args, bool show)
        {
            if (args.Length >= 3)
            {
                string path = args[1];
                string name = args[2];
                // Blocks until the sequence dispatcher is idle before loading.
                _renderManager.SequenceDispatcher.WaitForIdle();
                await _renderManager.LoadLayoutAsync(path, name,false,false);
                if(show)
                {
                    // Shows by the name the layout was loaded under, not by its path.
                    _renderManager.ShowLayout(name, true);
                }
            }
            else
            {
                _renderManager.Log.Log(LogTypes.Warning, "Too less arguments for " + args[0]);
            }
        }

        void ShowLayout(string[] args)
        {
            if (args.Length >= 2)
            {
                string layoutName = args[1];
                _renderManager.ShowLayout(layoutName, true);
            }
            else
            {
                _renderManager.Log.Log(LogTypes.Warning, "Too less arguments for " + args[0]);
            }
        }

        void SetProperty(string[] args)
        {
            // Fields after the fifth are ignored, and a '|' inside a value ends it, so only the
            // text before it is passed.
            if (args.Length >= 5)
            {
                string layoutName = args[1];
                string objectName = args[2];
                string propertyName = args[3];
                string value = args[4];
                _renderManager.SetProperty(layoutName, objectName, propertyName, value);
            }
            else
            {
                _renderManager.Log.Log(LogTypes.Warning, "Too less arguments for " + args[0]);
            }

        }
        void CallMethod(string[] args)
        {
            if(args.Length>=4)
            {
                string layoutName = args[1];
                string objectName = args[2];
                string method = args[3];
                // Every field from index 4 on becomes a method argument, e.g.
                // "CALLMETHOD|L|O|M|a|b" gives {"a","b"}, and exactly four fields give an empty
                // array.
                string[] methodArgs = new string[args.Length - 4];
                Array.Copy(args, 4, methodArgs, 0, methodArgs.Length);
                _renderManager.CallMethod(layoutName, objectName, method, methodArgs);

            }
            else
            {
                _renderManager.Log.Log(LogTypes.Warning, "Too less arguments for " + args[0]);
            }
        }
    }
}
