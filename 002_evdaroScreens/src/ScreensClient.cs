/*
 * Sends layout commands to the Screens renderer over the ports listed in its settings, and keeps a
 * registry of the ScreensClientLayout objects created against it. The constructor stores the new
 * client in the static Instance, registers a JSON type-name rewrite, and starts a background
 * thread that polls for preview snapshots. Layout objects add themselves to Layouts in their
 * constructor and call back into Send, SetProperty and SubRemoveLayouts. Clear and Show act on
 * that same list, filtered by each layout's State and IsSticky. Incoming RenderLayoutsOnDiskPacket
 * messages replace the cached AvailableRenderLayous value.
 */
using evdaro.Communication;
using evdaro.Extensions;
using Screens;
using Screens.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace evdaro.Screens
{
    public class ScreensClient : MultipleCommunication
    {
        /// <summary>
        /// Every constructor call sets this, so it refers to the most recently constructed client.
        /// </summary>
        public static ScreensClient Instance { get; internal set; }

        public ScreensClientSettings Settings { get; set; }

        /// <summary>
        /// ScreensClientLayout constructors add to this list, and Clear, Show and the layouts'
        /// single-visible logic filter it by State and IsSticky.
        /// </summary>
        internal List<ScreensClientLayout> Layouts = new List<ScreensClientLayout>();

        RenderLayoutsOnDiskPacket availableRenderLayouts = new RenderLayoutsOnDiskPacket();

        public ScreensClient(ScreensClientSettings settings) : base(settings.Ports)
        {
            Instance = this;
            // Registers a rewrite on a static list that maps type names under
            // Screens.Exchange.Packets and ScreensExchange.Packets to Screens.Packets in JSON
            // text; each construction adds another entry.
            SerializableCommunicationBase._convertJsonActions.Add(x => x.Replace("Screens.Exchange.Packets.", "Screens.Packets.").Replace("ScreensExchange.Packets", "Screens.Packets"));

            Settings = settings;

            // The thread is a background thread, so it does not keep the process alive on
            // shutdown.
            Thread requestThread = new Thread(RequestPreviews) { IsBackground = true };
            requestThread.Start();


        }

        /// <summary>
        /// Loops for the life of the process, and only a ThreadAbortException ends it.
        /// </summary>
        void RequestPreviews()
        {
            while (true)
            {
                try
                {
                    // Settings is read on every pass, so changes to the interval or to
                    // ShowOnAirInPreviewControl apply on the next cycle. An interval of 0 or less
                    // stops the requests but keeps the loop running.
                    if (Settings.RequestPreviewIntervalSeconds > 0)
                    {

                        base.Send(new RequestPreviewPacket());
                        if (Settings.ShowOnAirInPreviewControl)
                        {
                            base.Send(new RequestOnAirPacket());
                        }

                    }
                    // An interval of 5 gives a 5000 ms sleep, while 0 or a negative interval gives
                    // 1000 ms, so the loop never spins without a pause.
                    Thread.Sleep(Math.Max(1000, 1000 * Settings.RequestPreviewIntervalSeconds));
                }
                catch (ThreadAbortException)
                {
                    break;
                }
            }
        }

        public void Clear()
        {
            // Sticky layouts and layouts already in None are kept.
            var layoutsToRemove = Layouts.Where(x => !x.IsSticky && x.State != LayoutStates.None).ToList();
            SubRemoveLayouts(layoutsToRemove);
        }

        internal void SubRemoveLayouts(List<ScreensClientLayout> layoutsToRemove)
        {
            // Each Unload sends its own batch and sets the layout to None; the layouts stay
            // registered in Layouts.
            layoutsToRemove.ForEach(x => x.Unload());
        }

        public void Show()
        {
            // Takes a snapshot of the Loaded layouts before any Show call changes their state.
            var loaded = new List<ScreensClientLayout>(Layouts.Where(x => x.State == LayoutStates.Loaded));
            // Because loaded already holds every Loaded layout, this keeps only the layouts that
            // were Shown before this call.
            var open = Layouts.Where(x => (x.State == LayoutStates.Loaded || x.State == LayoutStates.Shown) && !loaded.Contains(x)).ToList();

            loaded.ForEach(x => x.Show());

            // In single-visible mode, the previously shown layouts are unloaded after the loaded
            // ones have been shown.
            if (open.Any() && Settings.OnlySingleLayoutVisible)
            {
                open.ForEach(x => x.Unload());
            }
        }



        public void AddLayout(ScreensClientLayout layout)
        {
            // Duplicate registrations are ignored; layout constructors call this method.
            if (!Layouts.Contains(layout))
            {
                Layouts.Add(layout);
            }
        }

        public void RemoveLayout(ScreensClientLayout layout)
        {
            // Only removes the layout from the registry; nothing is sent to the renderer.
            Layouts.Remove(layout);
        }


        public ScreensClientLayout GetLayout(string layoutFilename, string uniqueName = null, string tag = null)
        {
            // The constructor registers the new layout through AddLayout, so each call adds
            // another entry.
            return new ScreensClientLayout(this, layoutFilename, uniqueName, tag);
        }


        public void RequestLiveSnapshot()
        {
            Send(new RequestOnAirPacket());
        }

        public void RequestPreviewSnapshot(string layoutName = null)
        {
            Send(new RequestPreviewPacket() { LayoutName = layoutName });
        }


        /// <summary>
        /// The packet name gets LayoutNamePrefix, and with no name given, GetLayoutName supplies a
        /// unique one. The returned layout is registered with the client but its State stays None.
        /// </summary>
        public ScreensClientLayout LoadLayout(string filename, string layoutName = null)
        {
            string name = layoutName ?? GetLayoutName();
            LoadLayoutPacket loadPacket = new LoadLayoutPacket()
            {
                Filename = filename,
                LayoutName = Settings.LayoutNamePrefix + name,
            };
            Send(loadPacket);
            // The layout constructor prepends LayoutNamePrefix to name.
            return new ScreensClientLayout(this, loadPacket.Filename, name, "");
        }

        /// <summary>
        /// Does the same as LoadLayout in a single packet that also shows the layout, and forwards
        /// shouldBeOnlyLayout to the renderer.
        /// </summary>
        public ScreensClientLayout LoadAndShowLayout(string filename, string layoutName = null, bool shouldBeOnlyLayout = true)
        {
            string name = layoutName ?? GetLayoutName();
            LoadAndShowLayoutPacket loadPacket = new LoadAndShowLayoutPacket()
            {
                Filename = filename,
                LayoutName = Settings.LayoutNamePrefix + name,
                ShouldBeOnlyLayout = shouldBeOnlyLayout
            };
            Send(loadPacket);
            return new ScreensClientLayout(this, loadPacket.Filename, name, "");
        }

        static string GetLayoutName()
        {
            // Yields "Layout_" followed by a new GUID with its hyphens replaced by underscores.
            return $"Layout_{Guid.NewGuid().ToString().Replace("-", "_")}";
        }


        /// <summary>
        /// layoutName is sent exactly as given, with no prefix added.
        /// </summary>
        public void ShowLayout(string layoutName, bool shouldBeOnlyLayout = true)
        {
            ShowLayoutPacket showPacket = new ShowLayoutPacket()
            {
                LayoutName = layoutName,
                ShouldBeOnlyLayout = shouldBeOnlyLayout
            };
            Send(showPacket);
        }


        public void UnloadLayout(string layoutName)
        {
            UnloadLayoutPacket unloadPacket = new UnloadLayoutPacket() { LayoutName = layoutName };
            Send(unloadPacket);
        }




        public void UnloadAllLayouts()
        {
            UnloadAllLayoutsPacket unloadPacket = new UnloadAllLayoutsPacket();
            Send(unloadPacket);
        }

        internal void SetDataContext(string layoutName, object dataContext)
        {
            var packet = new SetDataContextPropertyPacket()
            {
                LayoutName = layoutName,
                DataContext = dataContext
            };
            Send(packet);
        }

        public void SetProperty(string layoutName, string elementName, string propertyName, object value)
        {
            // A ListData value has Update called before it is placed in the packet.
            if (value is ListData listData)
            {
                listData.Update();
            }

            SetPropertyPacket packet = new SetPropertyPacket()
            {
                LayoutName = layoutName,
                ElementName = elementName,
                PropertyName = propertyName,
                Value = value
            };
            Send(packet);
        }

        /// <summary>
        /// Sends the public instance property values of obj as Text properties of elements named
        /// after the properties, all as one list passed to Send.
        /// </summary>
        public void SetProperties(string layoutName, object obj, int maximumReflectionDepth = 2)
        {
            List<object> packets = new List<object>();

            // Depth starts at 1, so with the default maximum of 2 the properties of obj and of
            // each property value are sent, and nothing deeper.
            GetReflection(layoutName, obj, "", packets, 1, maximumReflectionDepth);

            Send(packets);
        }

        void GetReflection(string layoutName, object obj, string subPrefix, List<object> packets, int reflectionDepth, int maximumReflectionDepth)
        {
            var properties = obj.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            // The underscore is added only for nested levels. A property Person on obj maps to
            // element "Person", and its Name maps to "Person_Name".
            if (!string.IsNullOrEmpty(subPrefix))
            {
                subPrefix += "_";
            }

            foreach (var info in properties)
            {
                try
                {

                    // Indexed properties throw here, and the catch below skips them.
                    object objVal = info.GetValue(obj, null);

                    var setPacket = new SetPropertyPacket()
                    {
                        LayoutName = layoutName,
                        ElementName = subPrefix + info.Name,
                        PropertyName = "Text",
                        Value = objVal?.ToString() ?? ""
                    };
                    packets.Add(setPacket);

                    // For a null value the nested call throws on GetType and the catch moves on;
                    // the Text packet for that property has already been added. A string value
                    // recurses into its Length property.
                    if (reflectionDepth < maximumReflectionDepth)
                    {
                        GetReflection(layoutName, objVal, subPrefix + info.Name, packets, reflectionDepth + 1, maximumReflectionDepth);
                    }

                }
                catch (Exception)
                {
                    continue;
                }

            }
        }


        public void CallMethod(string layoutName, string elementName, string methodName, params object[] values)
        {
            CallMethodPacket packet = new CallMethodPacket()
            {
                LayoutName = layoutName,
                ElementName = elementName,
                MethodName = methodName,
                Values = values
            };
            Send(packet);
        }

        public override void Send(object packet)
        {
            base.Send(packet);
        }

        public override void OnObjectReceived(ObjectReceivedEventArgs e)
        {
            // The base handling runs first, and then a RenderLayoutsOnDiskPacket is cached.
            base.OnObjectReceived(e);

            if (e.Object is RenderLayoutsOnDiskPacket renderLayoutsOnDiskPacket)
            {
                OnRenderLayoutsOnDiskReceived(renderLayoutsOnDiskPacket);
            }

        }

        public RenderLayoutsOnDiskPacket AvailableRenderLayous
        {
            get => availableRenderLayouts;
            set => availableRenderLayouts = value;
        }

        void OnRenderLayoutsOnDiskReceived(RenderLayoutsOnDiskPacket availableRenderLayouts)
        {
            this.AvailableRenderLayous = availableRenderLayouts;
        }

        /// <summary>
        /// The caller fills the batch inside the callback, and the whole batch goes out in one
        /// Send.
        /// </summary>
        public void SendBatchPacket(Action<BatchPacket> batchPacket)
        {
            BatchPacket packet = new BatchPacket();
            batchPacket.Invoke(packet);
            Send(packet);
        }
    }
}
