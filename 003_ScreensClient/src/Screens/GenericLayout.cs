/*
 * Wraps a configured LayoutPacket as a client layout. Remove, Duplicate and the Move methods each
 * update several lists: the client's layouts where they call it, and always the main window's
 * Layouts and the config's Layouts. OnLoad turns the packet into batch entries in this order: load
 * by filename, property sets, method calls, then one data-context packet. It then hands the batch
 * to the base class.
 */
using evdaro.Communication;
using evdaro.Extensions;
using evdaro.Screens;
using Screens.Packets;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ScreensClient.Screens
{
    /// <summary>
    /// A screenslayout and a ScreensProClient
    /// </summary>
    public class GenericLayout : ScreensClientLayout
    {
        /// <summary>
        /// The same client is also passed to the base constructor. This field is used for adding
        /// and removing layouts.
        /// </summary>
        private readonly ScreensClient ScreensClient;

        private LayoutPacket _Layout;
        public LayoutPacket Layout
        {
            get => _Layout;
            private set => _Layout = value;
        }

        private ScreensClientLayout _ScreensClientLayout;
        public ScreensClientLayout ScreensClientLayout
        {
            get => _ScreensClientLayout;
            private set => _ScreensClientLayout = value;
        }

        public GenericLayout(ScreensClient client, LayoutPacket packet) : base(client)
        {
            ScreensClient = client;
            Layout = packet;
        }

        public void Remove()
        {
            // The layout is removed from the client, the window list and the config list, so it
            // disappears from the UI and from the saved config.
            ScreensClient.RemoveLayout(this);
            (Application.Current.MainWindow as MainWindow).Layouts.Remove(this);
            (Application.Current as App).Helper.Config.Value.Layouts.Remove(Layout);
        }

        public void Duplicate()
        {
            var app = Application.Current as App;
            var layouts = app.Helper.Config.Value.Layouts;
            // The config index is also used to insert into the window list, which assumes both
            // lists share the same order. The Move methods move both lists together to keep that.
            // Index 2 puts the duplicate at 3.
            var index = layouts.IndexOf(Layout);

            var duplicate = new GenericLayout(ScreensClient, Layout.Clone());
            // "Intro" becomes "Intro - Duplicate".
            duplicate.Layout.LayoutName = duplicate.Layout.LayoutName + " - Duplicate";
            ScreensClient.AddLayout(duplicate);

            var mainWindow = Application.Current.MainWindow as MainWindow;
            mainWindow.Layouts.Insert(index + 1, duplicate);
            layouts.Insert(index + 1, duplicate.Layout);
        }

        internal void MoveUp()
        {
            // The bool is false here and true in MoveDown. The same element is moved in both
            // lists.
            ListExtensions.Move((Application.Current.MainWindow as MainWindow).Layouts, this, false);
            ListExtensions.Move((Application.Current as App).Helper.Config.Value.Layouts, Layout, false);
        }

        internal void MoveDown()
        {
            ListExtensions.Move((Application.Current.MainWindow as MainWindow).Layouts, this, true);
            ListExtensions.Move((Application.Current as App).Helper.Config.Value.Layouts, Layout, true);
        }

        /// <summary>
        /// Loads the layout by filename and applies all properties
        /// </summary>
        public override void OnLoad(BatchPacket p)
        {
            // The base name and filename are set first. LayoutName is used for the data-context
            // packet below.
            LayoutFilename = Layout.Filename;
            LayoutName = Layout.LayoutName;

            // No load packet is sent for an empty filename, but properties and method calls are
            // still added.
            if (!string.IsNullOrEmpty(Layout.Filename))
            {
                p.Packets.Add(new LoadLayoutPacket
                {
                    Filename = Layout.Filename,
                    LayoutName = Layout.LayoutName
                });
            }

            // Null names are excluded because null == false is false. An empty name passes, so it
            // produces a property set and also a data-context entry below.
            var propertyPackets = Layout.Properties.Where(a => a.PropertyName?.Contains("()") == false)
                .Select(a => new SetPropertyPacket
                {
                    LayoutName = Layout.LayoutName,
                    ElementName = a.ElementName,
                    PropertyName = a.PropertyName,
                    Value = a.Value
                });
            
            if (propertyPackets.Any())
            {
                p.Packets.AddRange(propertyPackets);
            }

            // Names ending in "()" become method calls with the parentheses removed. The value is
            // split on "|" into arguments, so "a|b" gives ["a","b"].
            var methodPackets = Layout.Properties.Where(a => a.PropertyName?.Contains("()") ?? false)
                .Select(a => new CallMethodPacket
                {
                    LayoutName = Layout.LayoutName,
                    ElementName = a.ElementName,
                    MethodName = a.PropertyName.Replace("()", ""),
                    Values = a.Value?.ToString().Split(new [] { "|" }, System.StringSplitOptions.None)
                });

            if (methodPackets.Any())
            {
                p.Packets.AddRange(methodPackets);
            }

            // Set the DataContext on the layout
            var dataContext = Layout.Properties.Where(a => a.PropertyName.IsNullOrEmpty()).ToList();
            // Each entry with a null or empty property name becomes a data-context key. Two
            // entries with the same ElementName make Dictionary.Add throw.
            if (dataContext.Any())
            {
                var data = new Dictionary<string, object>();
                foreach (var d in dataContext)
                {
                    // An entry with ElementName "Title" and Value "X" gives {"Title": "X"}.
                    data.Add(d.ElementName, d.Value);
                }

                p.Packets.Add(new SetDataContextPropertyPacket
                {
                    LayoutName = LayoutName,
                    DataContext = data
                });
            }

            // Called after all packets are added, so the base class sees the complete batch.
            base.OnLoad(p);
        }
    }
}
