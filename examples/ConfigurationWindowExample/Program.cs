/*
 * Builds two groups of channel rows and gives them to a ConfigurationWindow, along with group
 * titles, column headers, a message, the rows to highlight and an apply callback. It then shows
 * the window modally and prints the dialog result and every row read back from the window. The
 * callback, TryApplyConfiguration, scans the window's current rows for enabled excitations equal
 * to 0. If it finds any, it sets a message and per-group highlights and returns false; otherwise
 * it returns true.
 */
using NationalInstruments.DAQmx.SystemDesigner.Controls;
using NationalInstruments.DAQmx.SystemDesigner.SctWindow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ConfigurationWindowExample
{
    /// <summary>
    /// Shows the configuration dialog as a calling program would and writes what comes back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every ChannelRow's SelectorList holds this same array, so a bridge index always picks
        /// from these three names.
        /// </summary>
        private static readonly string[] _bridgeTypes = { "Full bridge", "Half bridge", "Quarter bridge" };

        /// <summary>
        /// WPF windows need a single-threaded apartment, so Main carries this attribute.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            IList<IList<ChannelRow>> groups = new List<IList<ChannelRow>>
            {
                new List<ChannelRow> { new ChannelRow("Mod1/ai0", 0.0025, 0), new ChannelRow("Mod1/ai1", 0, 1) },
                new List<ChannelRow> { new ChannelRow("Mod2/ai0", 0.005, 2), new ChannelRow("Mod2/ai1", 0, 2) }
            };
            // This channel has no excitation: its cell is disabled.
            groups[1][1].Excitation.HasValue = false;

            var window = new ConfigurationWindow("Channel settings", TryApplyConfiguration);
            window.SetDataItems(groups, new[] { "Module 1", "Module 2" }, new[] { "Channel", "Excitation", "Bridge" });
            window.MessageText = "Check the highlighted channels.";
            // There is one set per group, holding row indexes within that group: here it marks row
            // 1 of group 0, Mod1/ai1, whose excitation is 0.
            window.SetHighlightedItems(new List<SortedSet<int>> { new SortedSet<int> { 1 }, new SortedSet<int>() });
            window.DataGridItemChanged += (sender, e) => Console.WriteLine("Changed: " + e.Item);

            Console.WriteLine("DialogResult: " + window.ShowDialog());
            foreach (var row in window.GetDataItems().SelectMany(group => group))
                Console.WriteLine(row);
        }

        /// <summary>
        /// Refuses while some channel's excitation is 0, and highlights those channels.
        /// </summary>
        private static Task<bool> TryApplyConfiguration(ConfigurationWindow window)
        {
            // Each row maps to its index when its excitation is enabled and exactly 0, or to -1
            // otherwise, and the -1 entries are dropped. On the starting data this gives {1} for
            // group 0 and an empty set for group 1, because Mod2/ai1 is disabled.
            var zeroRows = window.GetDataItems()
                .Select(group => new SortedSet<int>(group.Cast<ChannelRow>()
                    .Select((row, index) => row.Excitation.HasValue && row.Excitation.Value == 0 ? index : -1)
                    .Where(index => index >= 0)))
                .ToList();
            // Only when every group's set is empty is the configuration accepted.
            if (zeroRows.All(rows => rows.Count == 0))
                return Task.FromResult(true);
            window.MessageText = "Set an excitation above 0 V for the highlighted channels.";
            window.SetHighlightedItems(zeroRows);
            return Task.FromResult(false);
        }

        public class ChannelRow
        {
            public ChannelRow(string name, double excitation, int bridgeIndex)
            {
                Name = name;
                // Excitation is in volts and kept within 0 to 0.01, so 0.0025 is 2.5 mV.
                Excitation = new PhysicalValue(excitation, "V", 0, 0.01);
                Bridge = new SelectorList(_bridgeTypes, bridgeIndex);
            }

            public string Name { get; set; }
            public PhysicalValue Excitation { get; set; }
            public SelectorList Bridge { get; set; }

            public override string ToString()
            {
                // A disabled excitation prints as "none", as in "Mod2/ai1: excitation none,
                // Quarter bridge".
                var excitation = Excitation.HasValue ? Excitation.Value + " " + Excitation.Units : "none";
                return Name + ": excitation " + excitation + ", " + Bridge.Choices[Bridge.SelectedIndex];
            }
        }
    }
}
