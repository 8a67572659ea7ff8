/*
 * Runs the whole program with the Mock Sim adapter on the test thread and checks it through its
 * forms. MockSimProgram builds it from the program's own Ninject bindings; tests flip the
 * MockSimForm's connection buttons, click MainForm's buttons and read State.json back from disk.
 * Each step pumps Windows Forms messages so that posted handlers run before anything is checked.
 * Disposing closes MainForm and restores the thread's synchronization context for later tests.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Joysticks;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator.MockSim;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms;
using Ninject;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The program as Program.Main joins and starts it with UseMockSim, the test thread as its
        /// UI thread, and Config.json (as shipped, without the version check) and State.json in a
        /// folder of its own.
        /// </summary>
        private sealed class MockSimProgram : IDisposable
        {
            /// <summary>
            /// A fresh random folder means State.json starts absent and each test's saved state is
            /// its own.
            /// </summary>
            internal readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            private readonly StandardKernel mKernel = new StandardKernel(new CommonBindings(), new MockSimBindings());
            internal readonly IConfig Config;
            internal readonly IState State;
            internal readonly MainForm MainForm;
            internal readonly MockSimForm MockSim;

            internal MockSimProgram(Action<IConfig> configure = null)
            {
                Directory.CreateDirectory(Folder);
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.json"), Path.Combine(Folder, "Config.json"));
                // The UI-thread context is installed before any form exists. Turning AutoInstall
                // off stops the first control created from replacing it with a
                // WindowsFormsSynchronizationContext.
                SynchronizationContext.SetSynchronizationContext(new WinForms.UiThread());
                WindowsFormsSynchronizationContext.AutoInstall = false;
                Config = mKernel.Get<IConfig>();
                // Config is loaded first, then update checks are turned off, then the test's
                // changes are applied, so configure can override anything in the shipped file.
                Config.Load(Path.Combine(Folder, "Config.json"));
                Config.CheckForUpdates = false;
                configure?.Invoke(Config);
                State = mKernel.Get<IState>();
                // Load runs before UseMockSim and StartupPath are set, so these two override
                // whatever the saved state held.
                State.Load(Path.Combine(Folder, "State.json"));
                State.UseMockSim = true;
                // StartupPath is the output folder holding the shipped clips and nav data, not the
                // temp folder.
                State.StartupPath = AppDomain.CurrentDomain.BaseDirectory;
                MainForm = mKernel.Get<MainForm>();
                // The session manager and sequencer are resolved only so they are created before
                // the form shows.
                mKernel.Get<ISessionManager>();
                mKernel.Get<IClipSequencer>();
                // Under MockSimBindings the adapter is the MockSimForm, whose radio buttons the
                // tests flip.
                MockSim = (MockSimForm)mKernel.Get<ISimAdapter>();
                mKernel.Get<IJoystickMonitor>();
                // The closing test shows that the session starts once the form shows, so every
                // service is resolved before this point.
                MainForm.Show();
            }

            /// <summary>
            /// Reads State.json into a new State, so a test sees what was written to disk rather
            /// than the live object.
            /// </summary>
            internal State Saved()
            {
                var saved = new State();
                saved.Load(Path.Combine(Folder, "State.json"));
                return saved;
            }

            public void Dispose()
            {
                // Closing ends the session, so no clip or poll goes on into other tests.
                if (!MainForm.IsDisposed)
                {
                    // The form may already be disposed, either by a test or by a simulator
                    // disconnect closing it.
                    MainForm.Close();
                }
                // Pumping lets the messages posted while closing run before the kernel is
                // disposed.
                WinForms.Pump(0);
                mKernel.Dispose();
                // Restored so that later tests on this thread get the default context behaviour
                // back.
                WindowsFormsSynchronizationContext.AutoInstall = true;
                SynchronizationContext.SetSynchronizationContext(null);
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void MockSimConnectionShowsOnTheStateLineAndAConnectedSimGoingAwayClosesTheProgram()
        {
            using var program = new MockSimProgram(config => config.CloseOnSimDisconnected = true);
            var line = WinForms.Find<Label>(program.MainForm, "LblSimulatorConnectionStatus");
            // Choose checks a connection status button on the MockSimForm and pumps, so the posted
            // status change reaches MainForm before the assert.
            void Choose(string status)
            {
                WinForms.Find<RadioButton>(program.MockSim, "RdoConnectionStatus" + status).Checked = true;
                WinForms.Pump(0);
            }

            Choose("Connected");
            Assert.Equal("Connected", line.Text);
            Choose("Connecting");
            Assert.Equal("Connecting", line.Text);
            // Going away while still connecting is a simulator not reached: the program stays.
            Choose("Disconnected");
            Assert.False(program.MainForm.IsDisposed);

            // After a real connection, a disconnect closes MainForm because this test set
            // CloseOnSimDisconnected.
            Choose("Connected");
            Choose("Disconnected");
            Assert.True(program.MainForm.IsDisposed);
        }

        [Fact]
        public void CollapseAndExpandChangeTheWindowHeightAndSaveItInState()
        {
            using var program = new MockSimProgram();
            var button = WinForms.Find<Button>(program.MainForm, "BtnExpandCollapse");
            int expanded = program.MainForm.Height;

            // The collapsed state is written to State.json straight away, as Saved reads the file
            // right after each click.
            button.PerformClick();
            WinForms.Pump(0);
            Assert.True(program.MainForm.Height < expanded);
            Assert.False(program.Saved().MainWindowExpanded);

            button.PerformClick();
            WinForms.Pump(0);
            // Expanding restores the exact starting height, not merely a taller one.
            Assert.Equal(expanded, program.MainForm.Height);
            Assert.True(program.Saved().MainWindowExpanded);
        }

        [Fact]
        public void ClosingTheMainFormStopsPlaybackAndJoystickPolling()
        {
            const string GUID = "11111111-2222-3333-4444-555555555555";
            // Button 5 of the GUID stick mutes while held. Adding it through configure puts it in
            // Config before the joystick monitor is resolved.
            using var program = new MockSimProgram(config => config.JoystickAssignments.Add(new JoystickAssignment
                { Action = AssignableAction.MomentaryMute, JoystickButton = new JoystickButton { Guid = GUID, Name = "Stick", Button = 5 } }));
            // The joystick file lives in the program's folder, so Dispose deletes it along with
            // the rest.
            string joystick = Path.Combine(program.Folder, "joystick.txt");
            Environment.SetEnvironmentVariable("DIRECTINPUT_STANDIN_FILE", joystick);
            void Hold(string buttons) => File.WriteAllText(joystick, $"{GUID}|Stick|{buttons}");
            var state = program.State;

            // Polling and the sequence start with the session, once the form shows.
            Hold("5");
            // Muting while held proves polling runs; after release, a chosen clip shows the
            // chatter sequence is running as well.
            Assert.True(WinForms.Pump(10000, () => state.IsMuted));
            Hold("");
            Assert.True(WinForms.Pump(10000, () => !state.IsMuted && state.CurrentClip != null));

            // The clip (1.5 s or more) is cut short and the held button is not polled.
            Hold("5");
            // Button 5 is written as held just before closing. The 500 ms pump would allow about
            // twelve 40 ms polls, so IsMuted staying false means none ran.
            program.MainForm.Close();
            WinForms.Pump(500);
            Assert.Null(state.CurrentClip);
            Assert.False(state.IsMuted);
        }
    }
}
