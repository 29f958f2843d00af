/*
 * Takes packets that TCP clients send and turns them into actions on a shared render manager.
 * Incoming objects arrive through OnObjectReceived and go to ProcessPacket, which unwraps lists
 * and batch packets recursively. Each remaining packet runs on the WPF application dispatcher and
 * is matched by type to a handler. Handlers mostly forward to the render manager, and request
 * packets get a reply sent to the client that asked. The constructor forces JSON serialization and
 * registers a namespace rewrite on the shared JSON conversion list of
 * SerializableCommunicationBase.
 */
using evdaro.Communication;
using evdaro.Communication.Tcp;
using evdaro.Extensions;
using ScreensServer.Presentation;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace ScreensServer.Communication
{
    public class ClientsCommunication : evdaro.Communication.Communication
    {
        List<object> _unknownPackets = new List<object>();

        /// <summary>
        /// Every handler forwards to this render manager, and most of the logging in this class
        /// goes through its Log.
        /// </summary>
        ScreensServer.Presentation.RenderManager _renderManager;
        public ClientsCommunication(Presentation.RenderManager renderManager, Dispatcher dispatcher, CommunicationSettings settings) : base(settings)
        {
            // The list is static, so each constructed instance adds its own copy of this rewrite.
            SerializableCommunicationBase._convertJsonActions.Add((a) =>
            {
                // The two replacements run in order, so
                // "Screens.Exchange.Packets.ShowLayoutPacket" becomes
                // "Screens.Packets.ShowLayoutPacket", and "ScreensExchange.Packets.X" becomes
                // "Screens.Packets.X".
                return a.Replace("Screens.Exchange.Packets.", "Screens.Packets.").Replace("ScreensExchange.Packets", "Screens.Packets");

            });
            // Any other format is overwritten, because the namespace rewrite registered above
            // works on JSON text.
            if (settings.Serialization != Serialization.Json) settings.Serialization = Serialization.Json;
            _renderManager = renderManager;
            
        }

     

        public override void OnDeserializationException(DeserializationExceptionEventArgs e)
        {
            // The exception is logged with a hint that the two programs may not match, and then
            // the base handling still runs.
            _renderManager.Log.Log(e.Exception, "Please make sure that you have the latest version of ScreensPro and the other software installed. Right now, it seems that communication between these two is broken");
            base.OnDeserializationException(e);
        }

        public override void OnClientConnectionStateChanged(ClientConnectionStateChangedEventArgs e)
        {
            base.OnClientConnectionStateChanged(e);
            // Only Connected is reported as a connection; every other state is logged as a
            // disconnect.
            if (e.ConnectionState == ConnectionState.Connected) _renderManager.Log.Log(evdaro.Logging.LogTypes.Information, $"Client connected from ({e.TcpServerClient.RemoteEndpoint})");
            else _renderManager.Log.Log(evdaro.Logging.LogTypes.Information, $"Client disconnected ({e.TcpServerClient.RemoteEndpoint})");
        }


        public override void OnObjectReceived(ObjectReceivedEventArgs e)
        {
            base.OnObjectReceived(e);
            // The base handling runs before the packet is processed, on the thread that raised the
            // event.
            ProcessPacket(e.TcpServerClient, e.Object);
        }

        void ProcessPacket(TcpServerClient client, object p)
        {
            try
            {
                // Nested lists and batches are flattened depth-first, in order, so each leaf
                // packet goes through the dispatch below on its own.
                if (p is List<object> glist)
                {
                    foreach (var item in glist)
                    {
                        ProcessPacket(client, item);
                    }
                    return;
                }
                if (p is Screens.Packets.BatchPacket bp)
                {
                    if (_renderManager.Log.IsDebugMode) _renderManager.Log.Log(evdaro.Logging.LogTypes.Debug, $"Batch Packet received: {bp}");
                    foreach (var item in bp.Packets)
                    {
                        ProcessPacket(client, item);
                    }
                    return;
                }
                // Invoke returns the Task of the async lambda once the lambda reaches its first
                // incomplete await. The receiving thread therefore does not wait for a load or
                // unload to finish, and the rest of that handler continues later on the UI thread.
                // Send is the highest dispatcher priority.
                Task packetTask = Application.Current.Dispatcher.Invoke(async () =>
                {
                    if (_renderManager.Log.IsDebugMode) _renderManager.Log.Log(evdaro.Logging.LogTypes.Debug, $"Packet received: {p}");

                    // Types are tested in order and the first match wins. A packet of none of
                    // these types is ignored without a log entry.
                    if (p is Screens.Packets.RequestPreviewPacket prp)
                    {
                        AnswerToRequestPreview(prp, client);
                    }
                    else if (p is Screens.Packets.RequestOnAirPacket ro)
                    {
                        AnswerToRequestOnAir(ro, client);
                    }
                    else if (p is Screens.Packets.LoadAndShowLayoutPacket lasp)
                    {
                        // Both load branches call the same handler, which itself checks for the
                        // load-and-show type at its end to decide whether to show the layout.
                        await HandleLoadLayoutPacketAsync(lasp);
                    }
                    else if (p is Screens.Packets.LoadLayoutPacket lp)
                    {
                        await HandleLoadLayoutPacketAsync(lp);
                    }
                    else if (p is Screens.Packets.ShowLayoutPacket slp)
                    {
                        HandleShowLayoutPacket(slp.LayoutName, slp.ShouldBeOnlyLayout);
                    }
                    else if (p is Screens.Packets.SetPropertyPacket spp)
                    {
                        HandleSetPropertyMessage(spp);
                    }
                    else if (p is Screens.Packets.SetDataContextPropertyPacket spdc)
                    {
                        HandleSetDataContextPropertyMessage(spdc);
                    }
                    else if (p is Screens.Packets.SetGlobalPacket spg)
                    {
                        HandleSetGlobalPropertyMessage(spg);
                    }
                    else if (p is Screens.Packets.CallMethodPacket cmp)
                    {
                        HandleCallMethodMessage(cmp);
                    }
                    else if (p is Screens.Packets.ChangeBrightnessPacket cbp)
                    {
                        HandleChangeBrightness(cbp);
                    }
                    else if (p is Screens.Packets.UnloadAllLayoutsPacket ulall)
                    {
                        await UnloadAllLayoutsAsync();
                    }
                    else if (p is Screens.Packets.UnloadLayoutPacket ul)
                    {
                        await HandleUnloadLayoutPacketAsync(ul);
                    }
                    else if (p is Screens.Packets.SequencePacket seqp)
                    {
                        HandleSequencePacket(seqp);
                    }
                    else if (p is Screens.Packets.RequestRenderLayoutsOnDiskPacket reqAvailLayout)
                    {
                        HandleRequestAvailableLayoutsOnDiskPacket(client, reqAvailLayout);
                    }
                    else if (p is Screens.Packets.AnimateStoryboardPacket sbp)
                    {
                        HandleAnimateStoryboardPacket(client, sbp);
                    }
                }, DispatcherPriority.Send);
                // Faults raised inside the lambda, including those after an await, end up in the
                // task and are logged here. GetBaseException unwraps the AggregateException so
                // that the original error is logged.
                packetTask.ContinueWith(t => _renderManager.Log.Log(t.Exception.GetBaseException(), "Exception when processing packet"), TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception ex)
            {
                // This catch only sees errors raised outside the lambda, such as errors from the
                // Invoke call itself. It reports them through OnLog rather than through the render
                // manager's log.
                OnLog(new LogEventArgs() { Exception = ex, Type = evdaro.Logging.LogTypes.Error, Text = "Exception when processing packet" });
            }
        }

        private void HandleAnimateStoryboardPacket(TcpServerClient client, Screens.Packets.AnimateStoryboardPacket sbp)
        {
            _renderManager.AnimateStoryboard(sbp);
        }

        void AnswerToRequestOnAir(Screens.Packets.RequestOnAirPacket ro, TcpServerClient client)
        {
            // When the setting is off, the request gets no reply at all, so the client must not
            // wait for one.
            if (_renderManager.GlobalSettings.ProcessOnAirPreviewRequests)
            {
                var packet = _renderManager.GetOnAirScreenshotPacket();
                client.Send(packet);
            }
        }

        void AnswerToRequestPreview(Screens.Packets.RequestPreviewPacket prp, TcpServerClient client)
        {
            // This follows the same rule as the on-air request: it replies only when
            // ProcessPreviewRequests is enabled.
            if (_renderManager.GlobalSettings.ProcessPreviewRequests)
            {
                var packet = _renderManager.GetPreviewScreenshotPacket();
                client.Send(packet);
            }
        }

        void HandleSetGlobalPropertyMessage(Screens.Packets.SetGlobalPacket p)
        {
            _renderManager.SetGlobal(p);
        }

        void HandleSetDataContextPropertyMessage(Screens.Packets.SetDataContextPropertyPacket p)
        {
            _renderManager.SetDataContextProperty(p);
        }

        void HandleRequestAvailableLayoutsOnDiskPacket(TcpServerClient client, Screens.Packets.RequestRenderLayoutsOnDiskPacket p)
        {

            // Unlike the screenshot requests, this reply is not gated by any setting, so it is
            // always sent.
            var packet = _renderManager.GetAvailableRenderLayoutsOnDisk();
            client.Send(packet);
        }

        void HandleSequencePacket(Screens.Packets.SequencePacket p)
        {
            // The packet's layouts are copied into a List before they are handed to the sequence
            // dispatcher.
            _renderManager.SequenceDispatcher.RunSequence(p.SequenceName, p.Layouts.ToList());
        }

        async Task HandleUnloadLayoutPacketAsync(Screens.Packets.UnloadLayoutPacket p)
        {
            // The name is taken from the packet's location string. If that yields null or empty,
            // the packet is treated as a request to unload every layout.
            string layoutName = RenderManager.GetLayoutNameFromLocation(p.LayoutName);
            if (!string.IsNullOrEmpty(layoutName))
            {
                RenderLayoutControl? layoutControl = _renderManager.GetRenderLayoutControlForUniqueName(layoutName);
                // A name that matches no loaded layout only produces a warning; nothing else is
                // unloaded.
                if (layoutControl != null) await layoutControl.UnloadLayoutAsync();
                else _renderManager.Log.Log(evdaro.Logging.LogTypes.Warning, "Unable to unloads " + layoutName + " as layout is not loaded.");
            }
            else
            {
                await _renderManager.UnloadAllLayoutsAsync(null);
            }
        }

        async Task UnloadAllLayoutsAsync()
        {
            await _renderManager.UnloadAllLayoutsAsync(null);
        }

        void HandleChangeBrightness(Screens.Packets.ChangeBrightnessPacket cbp)
        {
            _renderManager.ChangeBrightness(cbp.Brightness);
        }

        void HandleSetPropertyMessage(Screens.Packets.SetPropertyPacket p)
        {
            _renderManager.SetProperty(p);
        }

        void HandleCallMethodMessage(Screens.Packets.CallMethodPacket p)
        {
            _renderManager.CallMethod(p);
        }

        void HandleShowLayoutPacket(string layoutName, bool shouldBeOnlyLayout)
        {
            _renderManager.ShowLayout(layoutName, shouldBeOnlyLayout);
        }

        async Task HandleLoadLayoutPacketAsync(Screens.Packets.LoadLayoutPacket p)
        {
            // Any running sequence is stopped first, so that it cannot act on layouts while this
            // load replaces them.
            _renderManager.SequenceDispatcher.StopSequence();


            // The load is awaited before properties and methods are applied, so they target the
            // newly loaded layout.
            await _renderManager.LoadLayoutAsync(p.Filename, p.LayoutName, p.IsBackgroundLayout, p.IsForegroundLayout);

            foreach (var item in p.Properties)
            {
                // Items without a layout name default to the packet's layout. For example, an item
                // with an empty name in a packet for "Scoreboard" is set to "Scoreboard". The
                // packet's own items are changed in place.
                if (item.LayoutName.IsNullOrEmpty()) item.LayoutName = p.LayoutName;
                _renderManager.SetProperty(item);
            }

            // Methods run after all properties have been set, so they see the property values from
            // this packet.
            foreach (var item in p.Methods)
            {
                if (item.LayoutName.IsNullOrEmpty()) item.LayoutName = p.LayoutName;
                _renderManager.CallMethod(item);
            }

            // The show step comes last, after the load, properties and methods. Its
            // ShouldBeOnlyLayout flag has the same meaning as in a plain show packet.
            if (p is Screens.Packets.LoadAndShowLayoutPacket lasp) _renderManager.ShowLayout(p.LayoutName, lasp.ShouldBeOnlyLayout);
        }
    }
}
