/*
 * A control bound to one SequencePacket. It edits the sequence's list of layout entries, removes
 * the sequence from the saved config, and runs it. Running builds a new packet in which each entry
 * is resolved by name against the configured layouts. The layout combo box lists the names of the
 * configured layouts.
 */
using evdaro.Communication;
using evdaro.Screens;
using Screens.Packets;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ScreensClient.Layouts
{
    public partial class SequenceControl : UserControl
    {
        private App app;

        public SequenceControl()
        {
            InitializeComponent();

            app = Application.Current as App;
        }

        public SequencePacket Sequence
        {
            get { return DataContext as SequencePacket; }
        }

        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            var sequence = Sequence;
            RunSequence(sequence);
        }

        private void btnRemoveSequence_Click(object sender, RoutedEventArgs e)
        {
            var sequence = Sequence;
            // Removes the bound packet from the config's Sequences list.
            app.Helper.Config.Value.Sequences.Remove(sequence);
        }

        /// <summary>
        /// A new packet is built and sent instead of the bound one, so the filename and properties
        /// added here never end up in the stored sequence.
        /// </summary>
        private void RunSequence(SequencePacket packet)
        {
            var sequence = new SequencePacket
            {
                SequenceName = packet.SequenceName
            };

            foreach (var layout in packet.Layouts)
            {
                // Names are matched case-insensitively. Entries with no configured layout are
                // dropped: three entries with one unknown name send two.
                var configLayout = app.Helper.Config.Value.Layouts.FirstOrDefault(a => a.LayoutName.Equals(layout.LayoutName, StringComparison.InvariantCultureIgnoreCase));

                if (configLayout != null)
                {
                    // Timing comes from the sequence entry, while the filename and properties come
                    // from the matching configured layout.
                    var sequenceLayout = new SequenceLayout
                    {
                        LayoutName = layout.LayoutName,
                        CountFinished = layout.CountFinished,
                        SecondsElapsed = layout.SecondsElapsed,
                        Filename = configLayout.Filename,
                        Properties = new System.Collections.ObjectModel.ObservableCollection<SetPropertyPacket>(configLayout.Properties)
                    };

                    sequence.Layouts.Add(sequenceLayout);
                }
            }

            // The whole resolved sequence is sent in one Send call.
            app.ScreensClient.Send(sequence);
        }

        private void btnAddLayout_Click(object sender, RoutedEventArgs e)
        {
            var sequence = Sequence;
            sequence.Layouts.Add(new SequenceLayout());
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            var sequence = Sequence;
            var layout = (sender as FrameworkElement).DataContext as SequenceLayout;

            sequence.Layouts.Remove(layout);
        }

        /// <summary>
        /// Rebuilt on each load, so layouts added or renamed in the config show up the next time it
        /// loads.
        /// </summary>
        private void Layouts_OnLoaded(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            comboBox.Items.Clear();

            foreach (var layout in app.Helper.Config.Value.Layouts)
            {
                comboBox.Items.Add(layout.LayoutName);
            }
        }
    }
}
