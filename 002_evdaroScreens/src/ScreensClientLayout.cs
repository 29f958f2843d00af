/*
 * Represents one renderer layout by name and file, and tracks whether it is None, Loaded or Shown.
 * Load, Show, LoadAndShow and Unload each build a BatchPacket. The virtual OnLoad, OnShow and
 * OnUnload hooks let subclasses add packets, then the layout's own load, show or unload packet is
 * added, and the batch goes out through the owning ScreensClient. Each of these then updates State
 * through ChangeState, which raises StateChanged, and in single-visible mode unloads other
 * non-sticky layouts found in the client's Layouts. Every instance registers itself with the
 * client when constructed.
 */
using evdaro.Extensions;
using Screens;
using Screens.Packets;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Screens
{
    public class ScreensClientLayout
    {
        /// <summary>
        /// Sticky layouts are skipped by single-visible unloading and by the client's Clear.
        /// </summary>
        bool isSticky = false;

        public bool IsSticky { get => isSticky; set => isSticky = value; }

        /// <summary>
        /// Stays None until InsertLoad runs, and returns to None on Unload.
        /// </summary>
        LayoutStates state = LayoutStates.None;

        public LayoutStates State { get => state; set => state = value; }

        private readonly ScreensClient client;
        string layoutFilename;

        public string LayoutFilename { get => layoutFilename; set => layoutFilename = value; }

        string layoutName;

        public string LayoutName { get => layoutName; set => layoutName = value; }

        bool isBackgroundLayout = false;

        public bool IsBackgroundLayout { get => isBackgroundLayout; set => isBackgroundLayout = value; }


        bool isForegroundLayout = false;

        public bool IsForegroundLayout { get => isForegroundLayout; set => isForegroundLayout = value; }

        readonly string tag;

        public event EventHandler<LayoutStateChanged> StateChanged;

        /// <summary>
        /// Chains to the one-argument constructor, which registers the instance, and then
        /// overwrites its name. With prefix "A_", no layoutName and a subclass named Lower, the
        /// name becomes "A_Lower".
        /// </summary>
        public ScreensClientLayout(ScreensClient client, string layoutFilename, string layoutName = null, string tag = "", bool isSticky = false) : this(client)
        {
            this.LayoutFilename = layoutFilename;
            this.LayoutName = client.Settings.LayoutNamePrefix + (layoutName ?? this.GetType().Name);
            this.tag = tag;
            this.IsSticky = isSticky;
        }

        public ScreensClientLayout(ScreensClient client)
        {
            this.client = client;
            this.LayoutFilename = null;
            this.LayoutName = client.Settings.LayoutNamePrefix + this.GetType().Name;



            if (this.LayoutName.IsNullOrEmpty())
            {
                this.LayoutName = "Layout" + Guid.NewGuid().ToString().Replace("-","_");
            }
            // Registration happens here, so both constructors add the instance to client.Layouts.
            this.client.AddLayout(this);

        }


        /// <summary>
        /// DoBatchPacket stamps this layout's name only on the BaseLayoutPacket entries already in
        /// p, so an override should add its packets before calling the base.
        /// </summary>
        public virtual void OnLoad(BatchPacket p)
        {
            DoBatchPacket(p);
        }
        public virtual void Load()
        {
            BatchPacket packet = new BatchPacket();
            OnLoad(packet);
            // The load packet is inserted at index 0 after the hook runs, so the renderer loads
            // the layout before applying the hook packets.
            InsertLoad(packet);

            SendPackets(packet);

            // Only other Loaded layouts are unloaded here; a Shown layout stays.
            if (this.client.Settings.OnlySingleLayoutVisible)
            {
                var layoutsToUnload = client.Layouts.Where(x => x.State == LayoutStates.Loaded && !x.IsSticky && x != this).ToList();
                this.client.SubRemoveLayouts(layoutsToUnload);
            }


            RequestPreview();

        }

        void InsertLoad(BatchPacket packet)
        {
            // Loading happens only from None, so calling Load again on a loaded or shown layout
            // resends the hook packets only. State becomes Loaded before the batch is sent.
            if (State == LayoutStates.None)
            {
                packet.Packets.Insert(0, new LoadLayoutPacket()
                {
                    LayoutName = LayoutName,
                    Filename = LayoutFilename,
                    IsBackgroundLayout = this.IsBackgroundLayout,
                    IsForegroundLayout = this.IsForegroundLayout
                });
                ChangeState(LayoutStates.Loaded);
            }
        }

        void RequestPreview()
        {
            if (client.Settings.RequestPreviewIntervalSeconds > 0)
            {

                // Fire-and-forget: the preview is requested 200 ms later on the thread pool, and
                // not at all when the interval is 0 or less.
                Task.Run(async () =>
                {
                    await Task.Delay(200).ConfigureAwait(false);
                    client.RequestPreviewSnapshot();
                });
            }
        }

        public virtual void OnShow(BatchPacket p)
        {
            DoBatchPacket(p);

        }
        public virtual void Show()
        {
            BatchPacket packet = new BatchPacket();
            OnShow(packet);

            packet.Packets.Add(new ShowLayoutPacket()
            {
                LayoutName = LayoutName,
                Filename = LayoutFilename,
                ShouldBeOnlyLayout = client.Settings.OnlySingleLayoutVisible
            });

            SendPackets(packet);

            // State becomes Shown even if the layout was never loaded through this object.
            ChangeState(LayoutStates.Shown);



            // When this layout is sticky, others are left alone; otherwise every other non-sticky
            // layout in Loaded or Shown is unloaded.
            if (this.client.Settings.OnlySingleLayoutVisible && !IsSticky)
            {
                var layoutsToReset = client.Layouts.Where(x => x.State != LayoutStates.None && !x.IsSticky && x != this).ToList();

                this.client.SubRemoveLayouts(layoutsToReset);
            }


            RequestPreview();
        }

        public virtual void LoadAndShow()
        {
            BatchPacket packet = new BatchPacket();

            OnLoad(packet);
            // The batch order becomes the load packet (only from None), then the OnLoad packets,
            // then the OnShow packets, then the show packet.
            InsertLoad(packet);
            OnShow(packet);

            packet.Packets.Add(new ShowLayoutPacket()
            {
                LayoutName = LayoutName,
                Filename = LayoutFilename,
                ShouldBeOnlyLayout = client.Settings.OnlySingleLayoutVisible
            });

            SendPackets(packet);

            ChangeState(LayoutStates.Shown);
            // Unlike Show, this step does not check whether this layout itself is sticky.
            if (this.client.Settings.OnlySingleLayoutVisible)
            {
                var layoutsToReset = client.Layouts.Where(x => x.State != LayoutStates.None && !x.IsSticky && x != this).ToList();

                this.client.SubRemoveLayouts(layoutsToReset);
            }

            RequestPreview();
        }

        /// <summary>
        /// Resends only the OnLoad packets, with no load packet and no state change.
        /// </summary>
        public void SendProps()
        {
            var packet = new BatchPacket();
            OnLoad(packet);
            SendPackets(packet);
        }

        public virtual void OnUnload(BatchPacket p)
        {
            DoBatchPacket(p);

        }
        /// <summary>
        /// Sends the unload packet whatever the current State is, and then sets State to None.
        /// </summary>
        public virtual void Unload()
        {
            var packet = new BatchPacket();
            OnUnload(packet);
            packet.Packets.Add(new UnloadLayoutPacket()
            {
                LayoutName = LayoutName
            });
            SendPackets(packet);


            ChangeState(LayoutStates.None);

            RequestPreview();
        }

        private void SendPackets(BatchPacket packet)
        {
            client.Send(packet);
        }

        private void DoBatchPacket(BatchPacket p)
        {
            // Overwrites the LayoutName of every BaseLayoutPacket in the batch, including names a
            // hook set.
            p.Packets.OfType<BaseLayoutPacket>().ForEach(x => x.LayoutName = this.LayoutName);
        }

        public virtual void SetProperty(string elementName, string propertyName, object value)
        {
            client.SetProperty(LayoutName, elementName, propertyName, value);
        }

        public virtual void SetDataContext(object value)
        {
            client.SetDataContext(LayoutName, value);
        }

        public virtual void CallMethod(string elementName, string methodName, params object[] values)
        {
            client.CallMethod(LayoutName, elementName, methodName, values);
        }

        public virtual void SendBatch(Action<BatchPacket> action)
        {
            client.SendBatchPacket(action);
        }

        /// <summary>
        /// State is assigned before the event fires, so handlers see the new value.
        /// </summary>
        protected virtual void ChangeState(LayoutStates state)
        {
            State = state;
            StateChanged?.Invoke(this, new LayoutStateChanged() { State = this.State, Layout = this });
        }

        /// <summary>
        /// None clears the background, Loaded uses the "ConnectingBrush" application resource and
        /// Shown uses "ConnectedBrush".
        /// </summary>
        public void SetElementState(Control control)
        {
            switch (this.State)
            {
                case LayoutStates.None:
                    control.ClearValue(Control.BackgroundProperty);
                    break;
                case LayoutStates.Loaded:
                    control.Background = (Brush)System.Windows.Application.Current.Resources["ConnectingBrush"];
                    break;
                case LayoutStates.Shown:
                    control.Background = (Brush)System.Windows.Application.Current.Resources["ConnectedBrush"];
                    break;
            }
        }

        public void ResetElementState(Control control)
        {
            control.ClearValue(Control.BackgroundProperty);
        }


    }
}
