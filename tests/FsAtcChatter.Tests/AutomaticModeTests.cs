/*
 * Drives automatic mode end to end through the Appccelerate event broker. A Ninject kernel built
 * from CommonBindings supplies the real state, config, clip sequencer, nearest-facilities manager
 * and facility repository. A Sim registered on the same broker publishes the location, radio,
 * simulator and nav-data-source events that the simulator and settings would. Each test moves or
 * tunes the Sim, then reads IState, the manager's list, the repository or MainForm's controls. The
 * only waiting is around facility reloads, which Sim.Loaded does through a semaphore released by
 * FacilityDataLoaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms;
using Microsoft.Data.Sqlite;
using Ninject;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class AutomaticModeTests
    {
        /// <summary>Plays the simulator and settings side of the broker.</summary>
        public class Sim
        {
            /// <summary>
            /// This is the same IState the kernel hands out, so the location MoveTo writes is the
            /// one the services read.
            /// </summary>
            private readonly IState mState;
            /// <summary>
            /// Counts FacilityDataLoaded notices, starting from zero, with one release per finished
            /// load, so Loaded can tell a new load from an earlier one.
            /// </summary>
            private readonly SemaphoreSlim mLoaded = new SemaphoreSlim(0);
            internal Sim(IState state) => mState = state;

            /// <summary>
            /// The broker wires these events to their topics only when the kernel registers this
            /// object. Raising one before that would invoke a null delegate and throw.
            /// </summary>
            [EventPublication(EventTopics.LocationChanged)] public event EventHandler LocationChanged;
            [EventPublication(EventTopics.RadioStackStateChanged)] public event EventHandler<EventArgs<RadioStackState>> RadioStackStateChanged;
            [EventPublication(EventTopics.AutomaticModeChanged)] public event EventHandler AutomaticModeChanged;
            [EventPublication(EventTopics.SimulatorConnected)] public event EventHandler<EventArgs<SimulatorType>> SimulatorConnected;
            [EventPublication(EventTopics.UseLittleNavMapStateChanged)] public event EventHandler UseLittleNavMapStateChanged;

            /// <summary>
            /// This handler only releases the semaphore, so it does not matter which thread the
            /// load notice arrives on.
            /// </summary>
            [EventSubscription(EventTopics.FacilityDataLoaded, typeof(OnUserInterfaceAsync))]
            public void OnFacilityDataLoaded(object sender, EventArgs e) => mLoaded.Release();

            /// <summary>
            /// The location is written to the state before the data-less LocationChanged is raised.
            /// The default longitude keeps every move on one meridian, so distance follows from
            /// latitude alone: 0.15° of latitude is 9 NM.
            /// </summary>
            internal void MoveTo(double latitude, double longitude = -73.1479)
            {
                mState.Location = new WorldPoint(latitude, longitude);
                LocationChanged(this, EventArgs.Empty);
            }

            /// <summary>Tunes COM1 and lets the sequencer check the controller type, as its loop does.</summary>
            internal void Tune(uint com1, bool power = true)
            {
                // Frequencies are in kHz, so 118300 is 118.300 MHz. Passing power false turns off
                // only the master switch, leaving avionics and COM1 transmit on, so only that one
                // input differs.
                RadioStackStateChanged(this, new EventArgs<RadioStackState>(new RadioStackState
                    { MasterSwitchOn = power, AvionicsPowerOn = true, Com1TransmitEnabled = true, Com1Frequency = com1, Com2Frequency = 118250 }));
                AutomaticModeChanged(this, EventArgs.Empty);
            }

            /// <summary>
            /// Both go through Loaded because the test expects each of these events to reload the
            /// facilities before its next assert.
            /// </summary>
            internal void Connect(SimulatorType type) => Loaded(() => SimulatorConnected(this, new EventArgs<SimulatorType>(type)));
            internal void ToggleLittleNavMap() => Loaded(() => UseLittleNavMapStateChanged(this, EventArgs.Empty));
            private void Loaded(Action publish)
            {
                // Draining first makes the wait below succeed only on a load that publish itself
                // caused.
                while (mLoaded.Wait(0)) { } // the first load's notice
                publish();
                // Fails the test if no load finishes within 10 s, rather than hanging.
                Assert.True(mLoaded.Wait(10000));
            }
        }

        /// <summary>
        /// StartupPath is set before anything reads nav data, because the repository finds its
        /// files there. Config turns on automatic mode, required radio power and the center
        /// override. The sequencer and manager are resolved only so they exist before the Sim
        /// publishes anything.
        /// </summary>
        private static StandardKernel Kernel(string startupPath, out IState state, out IConfig config, out Sim sim)
        {
            // With no context the services' handlers run at once on the publishing thread.
            SynchronizationContext.SetSynchronizationContext(null);
            var kernel = new StandardKernel(new CommonBindings());
            kernel.Bind<ISimAdapter>().ToConstant(new PlaybackTests.IdleSim());
            state = kernel.Get<IState>();
            state.StartupPath = startupPath;
            config = kernel.Get<IConfig>();
            config.AutomaticMode = config.RequireRadioPower = config.CenterOverride = true;
            kernel.Get<IClipSequencer>();
            kernel.Get<INearestFacilitiesManager>();
            sim = new Sim(state);
            kernel.Get<IEventBroker>().Register(sim);
            return kernel;
        }

        /// <summary>
        /// Loads the shipped nav data from the test output folder, blocking on a pool thread until
        /// it is done. It then places the aircraft at latitude 44.4657 beside KBTV, the start both
        /// tests work from.
        /// </summary>
        private static StandardKernel KernelNearKbtv(out IState state, out Sim sim)
        {
            var kernel = Kernel(AppDomain.CurrentDomain.BaseDirectory, out state, out _, out sim);
            var repository = kernel.Get<IFacilityRepository>();
            Task.Run(() => repository.LoadFacilities()).Wait();
            sim.MoveTo(44.4657);
            return kernel;
        }

        [Fact]
        public void TunedFrequencyGivesNearestFacilityAndControllerTypeSwitchingAfterDeparture()
        {
            using var kernel = KernelNearKbtv(out var state, out var sim);

            // 118.300 MHz is KBTV Tower. The aircraft has not yet left the origin, so this counts
            // as the departure tower.
            sim.Tune(118300);
            Assert.Equal(ControllerType.DepartureTower, state.SelectedControllerType);
            Assert.Equal("KBTV Tower Burlington Tower", state.TunedFacility.ToString());

            // Steps under 10 NM are flight, not a reposition; 18 NM out the origin is left behind.
            foreach (var latitude in new[] { 44.6157, 44.7657, 44.6157, 44.4657 })
            {
                sim.MoveTo(latitude);
            }
            // The four 0.15° steps (9 NM each) reach 44.7657, 0.3° or 18 NM north, and end back at
            // the start. So after leaving, the same frequency now gives the destination tower.
            sim.Tune(118300);
            Assert.Equal(ControllerType.DestinationTower, state.SelectedControllerType);

            // KLEB's CTAF shares the Tower's frequency and ident, so the list keeps only the Tower.
            sim.Tune(125950);
            Assert.Equal("KLEB Tower", $"{state.TunedFacility.Id} {state.TunedFacility.Type.ToLabel()}");
            // The check reads the manager's list directly, since TunedFacility alone would not
            // show whether the CTAF entry was dropped.
            Assert.DoesNotContain(kernel.Get<INearestFacilitiesManager>().NearestFacilities, f => f.Type == FacilityType.Unicom && f.Id == "KLEB");

            // 130.000 MHz matches no nearby facility, so the tuned facility is cleared and no
            // controller type stays selected.
            sim.Tune(130000);
            Assert.Null(state.TunedFacility);
            Assert.Equal(ControllerType.None, state.SelectedControllerType);
        }

        [Fact]
        public void MainFormStatusShowsPowerOverrideRangeAndFacility()
        {
            using var kernel = KernelNearKbtv(out var state, out var sim);
            var form = WinForms.WithoutContext(() => kernel.Get<MainForm>());
            // Status reads the label afresh on each call, after the Tune before it has updated the
            // form.
            string Status() => WinForms.Find<Label>(form, "LblStatus").Text;
            var com1 = WinForms.Find<RadioButton>(form, "RdoActiveRadioCom1");

            // With RequireRadioPower set in Kernel, the master switch being off pauses chatter and
            // colours the COM1 button red.
            sim.Tune(118300, power: false);
            Assert.Equal("COM1 is not powered - chatter paused", Status());
            Assert.Equal(System.Drawing.Color.Red, com1.ForeColor);

            sim.Tune(118300);
            Assert.Equal("KBTV Tower Burlington Tower", Status());
            Assert.Equal("COM1 (118.300)", com1.Text);

            // With CenterOverride on, 123.275 MHz selects the Center controller type and the
            // status line shows the override.
            sim.Tune(123275);
            Assert.Equal("OVERRIDE CENTER", Status());
            Assert.Equal(ControllerType.Center, state.SelectedControllerType);

            sim.Tune(130000);
            Assert.Equal("Out of range", Status());

            // Mono checks a clicked radio button even with AutoCheck off; a refused click must not show.
            form.Show();
            // The controller type buttons carry their ControllerType in Tag, which is how Approach
            // is picked out of the panel.
            var approach = WinForms.Find<FlowLayoutPanel>(form, "FlpControllerTypes").Controls.Cast<RadioButton>().Single(b => (ControllerType)b.Tag == ControllerType.Approach);
            approach.PerformClick();
            Assert.False(approach.Checked);
        }

        /// <summary>
        /// Writes a minimal nav data SQLite file with an empty boundary table. Each ident becomes
        /// an airport at 0°,0° whose airport_id is its index, plus one com row of type 'T' at
        /// 118000 kHz, so every airport falls in any range around WorldPoint.Zero. Missing folders
        /// are created first.
        /// </summary>
        private static void NavData(string path, params string[] idents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var connection = new SqliteConnection($"Data Source={path}");
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = "CREATE TABLE boundary(name, com_type, com_frequency, min_laty, max_laty, min_lonx, max_lonx, com_name);"
                + "CREATE TABLE airport(airport_id, ident, laty, lonx); CREATE TABLE com(airport_id, type, frequency, name);";
            command.ExecuteNonQuery();
            for (int i = 0; i < idents.Length; i++)
            {
                var insert = connection.CreateCommand();
                insert.CommandText = "INSERT INTO airport VALUES($id, $ident, 0.0, 0.0); INSERT INTO com VALUES($id, 'T', 118000, '');";
                insert.Parameters.AddWithValue("$id", i);
                insert.Parameters.AddWithValue("$ident", idents[i]);
                insert.ExecuteNonQuery();
            }
        }

        [Fact]
        public void RepositoryLooksUpCountriesAndPicksTheNavDataFileForTheSimulator()
        {
            // A fresh folder per run keeps these files apart from the shipped nav data in the
            // output folder.
            var dir = Path.Combine(Path.GetTempPath(), "fsatc-navdata-" + Guid.NewGuid().ToString("N"));
            NavData(Path.Combine(dir, "navdata-default.sqlite"), "EGXX", "EGLL", "CYUL", "WMKK", "ZZZZ", "12AB");
            NavData(Path.Combine(dir, "navdata-Msfs.sqlite"), "MSFS");
            NavData(Path.Combine(dir, "config", "MapPublisher", "little_navmap_db", "little_navmap_Msfs.sqlite"), "LNMX");
            // EGXX is listed in IdentToCountry and also matches the EG prefix; the expected
            // Testland shows the ident file takes precedence. The prefix file separates its fields
            // with | and the ident file with commas.
            File.WriteAllText(Path.Combine(dir, "IdentToCountry.csv"), "ident,country\nEGXX,Testland\n");
            File.WriteAllText(Path.Combine(dir, "PrefixToCountry.csv"), "country|prefix\nUnited Kingdom|EG\n");
            // The little_navmap database is found under XDG_CONFIG_HOME, so the variable points
            // into the test folder here and is put back in finally.
            var xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            try
            {
                using var kernel = Kernel(dir, out _, out var config, out var sim);
                var repository = kernel.Get<IFacilityRepository>();
                // Trim removes the trailing space for facilities with no country, such as ZZZZ and
                // 12AB.
                string[] Loaded() => repository.GetFacilitiesWithinRange(WorldPoint.Zero, 100).Select(f => $"{f.Id} {f.Country}".Trim()).ToArray();

                Task.Run(() => repository.LoadFacilities()).Wait();
                Assert.Equal(new[] { "12AB", "CYUL Canada", "EGLL United Kingdom", "EGXX Testland", "WMKK Malaysia", "ZZZZ" }, Loaded());

                // After SimulatorType.Msfs connects, navdata-Msfs.sqlite replaces the default list
                // rather than adding to it.
                sim.Connect(SimulatorType.Msfs);
                Assert.Equal(new[] { "MSFS" }, Loaded());

                // The toggle event carries no value, so the config is changed before it is
                // published.
                config.UseLittleNavMap = true;
                sim.ToggleLittleNavMap();
                Assert.Equal(new[] { "LNMX" }, Loaded());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", xdg);
                Directory.Delete(dir, true);
            }
        }
    }
}
