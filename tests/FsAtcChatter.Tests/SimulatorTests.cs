using System;
using System.IO;
using System.Linq;
using System.Threading;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator.SimConnect;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    /// <summary>
    /// The stand-in simulator file is named by a process-wide variable and the adapter's messages
    /// are pumped on the test thread, so this class runs on its own.
    /// </summary>
    [CollectionDefinition(nameof(SimulatorTests), DisableParallelization = true)]
    [Collection(nameof(SimulatorTests))]
    public class SimulatorTests
    {
        [Theory]
        [InlineData("10.0.61637.0", SimulatorType.Fsx, false)]
        [InlineData("10.0.62615.0", SimulatorType.FsxSe, false)]
        [InlineData("4.5.14.34698", SimulatorType.Prepar3dV4, false)]
        [InlineData("11.0.282174.999", SimulatorType.Msfs, false)]
        [InlineData("12.1.282174.999", SimulatorType.Msfs24, false)]
        [InlineData("13.0.0.0", SimulatorType.None, false)]
        public void SimulatorTypeFollowsTheReportedVersion(string version, SimulatorType expected, bool prepar3dV5Plus)
        {
            var type = SimulatorType.None.FromVersion(new Version(version));

            Assert.Equal(expected, type);
            Assert.Equal(prepar3dV5Plus, type.IsPrepar3dV5Plus());
        }

        /// <summary>
        /// 118.285 survives tuning in Hz; the BCD event drops the last kHz digit, so the stand-in
        /// simulator reads back 118.280, while the 25 kHz channel 118.275 comes back whole. The
        /// simulator then quits, or crashes without a quit message.
        /// </summary>
        [Theory]
        [InlineData("11.0.282174.999", 1, 118285u, 118285u, false)]
        [InlineData("12.1.282174.999", 2, 118285u, 118285u, true)]
        [InlineData("5.3.17.28160", 2, 118285u, 118285u, false)]
        [InlineData("4.5.14.34698", 1, 118275u, 118275u, false)]
        [InlineData("10.0.61637.0", 2, 118285u, 118280u, false)]
        public void SetComFrequencyTunesInTheSimulatorsUnit(string version, byte radio, uint frequency, uint expected, bool crash)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, $"ApplicationVersion={version}\nCOM ACTIVE FREQUENCY:1=121900\nCOM ACTIVE FREQUENCY:2=121900\n");
            Environment.SetEnvironmentVariable(Microsoft.FlightSimulator.SimConnect.SimConnect.FILE_VARIABLE, file);
            // Mono posts to one shared parking control, owned by whichever thread made it first, so
            // with no context the connect continuation runs on the pool; WndProc still runs here.
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                var adapter = new SimConnectSimAdapter(new EventBroker(), new State());
                adapter.OnSessionStarted(null, EventArgs.Empty);
                Pump(() => adapter.ActiveSimulatorType != SimulatorType.None);

                adapter.SetComFrequency(radio, frequency);

                var tuned = File.ReadAllLines(file).Single(l => l.StartsWith($"COM ACTIVE FREQUENCY:{radio}="));
                Assert.Equal($"COM ACTIVE FREQUENCY:{radio}={expected}", tuned);

                // Removing the file is the simulator quitting; either way the adapter drops the connection.
                if (crash)
                {
                    File.AppendAllText(file, "Crashed=1\n");
                }
                else
                {
                    File.Delete(file);
                }
                Pump(() => !adapter.IsConnected);
            }
            finally
            {
                File.Delete(file);
                Environment.SetEnvironmentVariable(Microsoft.FlightSimulator.SimConnect.SimConnect.FILE_VARIABLE, null);
            }
        }

        private static void Pump(Func<bool> done)
        {
            Assert.True(WinForms.Pump(5000, done), "timed out");
        }

        [Fact]
        public void SayIntentionsDataChoosesTheControllerAndPauses()
        {
            var data = new SayIntentionsData { Com1Position = 3, Com2Position = 2, FlightPhase = 3 };
            Assert.False(data.IsRadioBusy());
            Assert.Equal(ControllerType.DepartureTower, data.GetController(0));
            Assert.Equal(ControllerType.DepartureGround, data.GetController(1));

            data.FlightPhase = 4;
            Assert.Equal(ControllerType.DestinationTower, data.GetController(0));
            Assert.Equal(ControllerType.DestinationGround, data.GetController(1));
            data.Com1Position = 7;
            Assert.Equal(ControllerType.DestinationUnicom, data.GetController(0));
            data.Com1Position = 0;
            Assert.Equal(ControllerType.None, data.GetController(0));

            Assert.True(new SayIntentionsData { RadioPtt = 1 }.IsRadioBusy());
            Assert.True(new SayIntentionsData { Com1Receiving = 1 }.IsRadioBusy());
            Assert.True(new SayIntentionsData { Com2Receiving = 1 }.IsRadioBusy());
        }
    }
}
