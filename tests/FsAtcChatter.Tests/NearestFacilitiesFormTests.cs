/*
 * Shows the nearest-facilities form on a real facility repository and manager joined by one
 * broker, with the shipped nav data and the aircraft beside KBTV. It then reads the form's list
 * view and checkboxes directly. RecordingSim captures tuning calls, so the Tune button's effect
 * can be checked without a simulator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class NearestFacilitiesFormTests
    {
        /// <summary>
        /// Reports itself always connected as MockSim; SetComFrequency only records the radio index
        /// and frequency, in call order.
        /// </summary>
        private class RecordingSim : ISimAdapter
        {
            public readonly List<(byte, uint)> Calls = new List<(byte, uint)>();
            public bool IsConnected => true;
            public SimulatorType ActiveSimulatorType => SimulatorType.MockSim;
            public void SetComFrequency(byte index, uint frequency) => Calls.Add((index, frequency));
        }

        /// <summary>
        /// Shows the form at Mock Sim's start position beside KBTV, then loads the shipped nav
        /// data so the manager's list update reaches the form through the broker.
        /// </summary>
        private static NearestFacilitiesForm ShowFormNearKbtv(State state, ISimAdapter sim)
        {
            // With no context every handler, the form's too, runs at once on the publishing thread.
            SynchronizationContext.SetSynchronizationContext(null);
            var broker = new EventBroker();
            state.StartupPath = AppDomain.CurrentDomain.BaseDirectory;
            state.Location = new WorldPoint(44.4657, -73.1479);
            var repository = new FacilityRepository(state, new Config(), broker);
            var manager = new NearestFacilitiesManager(broker, repository, state);
            var form = WinForms.WithoutContext(() => new NearestFacilitiesForm(broker, state, manager, sim));
            form.Show();
            Task.Run(() => repository.LoadFacilities()).Wait();
            // DoEvents handles the form's pending messages so the list view is current before rows
            // are read.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Each row is given as type, ident and frequency, from list view columns 0, 1 and 3;
        /// column 2 is left out.
        /// </summary>
        private static List<string> Rows(Form form) => WinForms.Find<ListView>(form, "LvwFacilities").Items.Cast<ListViewItem>()
            .Select(i => $"{i.SubItems[0].Text} {i.SubItems[1].Text} {i.SubItems[3].Text}").ToList();

        [Fact]
        public void ListsShippedFacilitiesNearestFirstAndHidesUncheckedTypes()
        {
            var state = new State();
            using (var form = ShowFormNearKbtv(state, new RecordingSim()))
            {
                var kbtv = new[] { "CLR KBTV 120.550", "GND KBTV 121.900", "TWR KBTV 118.300", "DEP KBTV 126.300", "APP KBTV 121.100", "ATIS KBTV 123.800" };
                var rows = Rows(form);
                // The six KBTV rows are compared as sorted sets, since only their set is fixed,
                // not their order among themselves. The farther facilities follow in the order
                // shown.
                Assert.Equal(kbtv.OrderBy(r => r), rows.Take(6).OrderBy(r => r));
                Assert.Equal(new[] { "UNI KMPV 123.000", "CTR KZBW 134.700", "TWR KLEB 125.950" }, rows.Skip(6));

                // Unchecking the tower box refilters the list and updates the state's filter at
                // once, with no pumping.
                WinForms.Find<CheckBox>(form, "ChkTwr").Checked = false;

                Assert.Equal(rows.Where(r => !r.StartsWith("TWR")), Rows(form));
                // ~filters & Twr equals Twr only when the Twr bit of NearestFacilitiesFilters is
                // clear.
                Assert.Equal(FacilityType.Twr, ~state.NearestFacilitiesFilters & FacilityType.Twr);
            }
        }

        [Fact]
        public void TuningSetsTheActiveRadioToTheSelectedFacility()
        {
            var sim = new RecordingSim();
            var state = new State { UseCom1 = false };
            using (var form = ShowFormNearKbtv(state, sim))
            {
                // Selects KLEB's tower on 125.950 MHz. The first click tunes COM2 because UseCom1
                // is false.
                WinForms.Find<ListView>(form, "LvwFacilities").Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "KLEB").Selected = true;
                WinForms.Find<Button>(form, "BtnTune").PerformClick();
                state.UseCom1 = true;
                WinForms.Find<Button>(form, "BtnTune").PerformClick();

                // Calls are recorded as (radio index, kHz): COM2 first, then COM1 after UseCom1 is
                // switched on between the two clicks.
                Assert.Equal(new[] { ((byte)2, 125950u), ((byte)1, 125950u) }, sim.Calls);
            }
        }
    }
}
