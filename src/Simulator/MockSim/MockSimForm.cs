/*
 * Shows a window that lets a user set a simulator's connection state, pause flag, location and two
 * COM radios by hand, and publishes each change as an event-broker topic. The broker calls
 * OnSessionStarted to show the form. Connection radio buttons drive the main flow: Connected
 * enables the controls and publishes the connection, simulator type, pause, location and radio
 * state in turn. Disconnected, or closing the form, publishes an empty radio state, a zero
 * location and the Disconnected state. Location and pause go into the shared IState before their
 * events fire, so subscribers read the new values from it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator.MockSim
{
    public partial class MockSimForm : Form, ISimAdapter
    {
        readonly IState mState;

        public MockSimForm(IState state, IEventBroker eventBroker)
        {
            // Controls must exist before Register, which wires this instance's subscription and
            // publication members to the broker.
            InitializeComponent();
            mState = state;
            eventBroker.Register(this);
        }

        /// <summary>
        /// The handler is dispatched asynchronously on the user-interface thread, so Show runs on
        /// the form's own thread.
        /// </summary>
        [EventSubscription(EventTopics.SessionStarted, typeof(OnUserInterfaceAsync))]
        public void OnSessionStarted(Object sender, EventArgs e)
        {
            Show();
        }

        public void SetComFrequency(byte index, UInt32 frequency)
        {
            // Index 1 selects COM1; any other index selects COM2.
            var spin = index == 1 ? SpinCom1Freq : SpinCom2Freq;

            // Frequency is in kHz, so 121900 becomes 121.900. A value outside the spinner's
            // 118.000–136.975 range makes NumericUpDown throw.
            spin.Value = (Decimal)(frequency / 1000.0);

            // Assigning a new Value already raises ValueChanged and publishes. This call still
            // publishes when the value is unchanged and no event fires.
            SetRadioStackState();
        }

        void SpinCom1Freq_ValueChanged(Object sender, EventArgs e)
        {
            SetRadioStackState();
        }

        void SpinCom2Freq_ValueChanged(Object sender, EventArgs e)
        {
            SetRadioStackState();
        }
        
        /// <summary>
        /// Only the active spinner has a ValueChanged handler, so the swap publishes the new active
        /// frequency but not the standby one.
        /// </summary>
        void BtnCom1FreqSwap_Click(Object sender, EventArgs e)
        {
            (SpinCom1FreqStandby.Value, SpinCom1Freq.Value) =
                (SpinCom1Freq.Value, SpinCom1FreqStandby.Value);
        }

        void BtnCom2FreqSwap_Click(Object sender, EventArgs e)
        {
            (SpinCom2FreqStandby.Value, SpinCom2Freq.Value) =
                (SpinCom2Freq.Value, SpinCom2FreqStandby.Value);
        }

        void ChkCom1Tx_Click(Object sender, EventArgs e)
        {
            // AutoCheck is off, so a click does not toggle the box. Clicking the radio that
            // already transmits does nothing, and exactly one TX box stays checked.
            if (ChkCom1Tx.Checked)
                return;

            ChkCom1Tx.Checked = true;
            ChkCom2Tx.Checked = false;
            SetRadioStackState();
        }

        void ChkCom2Tx_Click(Object sender, EventArgs e)
        {
            if (ChkCom2Tx.Checked)
                return;

            ChkCom1Tx.Checked = false;
            ChkCom2Tx.Checked = true;
            SetRadioStackState();
        }

        void ChkCom1Failed_CheckedChanged(Object sender, EventArgs e)
        {
            SetRadioStackState();
        }

        void ChkCom2Failed_CheckedChanged(Object sender, EventArgs e)
        {
            SetRadioStackState();
        }

        /// <summary>
        /// Builds the radio state from the current controls and publishes it. Every power, failure,
        /// TX and active-frequency handler ends here.
        /// </summary>
        void SetRadioStackState()
        {
            var state = new RadioStackState
            {
                MasterSwitchOn = ChkMasterPowerOn.Checked,
                AvionicsPowerOn = ChkAvionicsPowerOn.Checked,
                Com1Status = ChkCom1Failed.Checked ? 3 : 0,
                Com1TransmitEnabled = ChkCom1Tx.Checked,
                Com1Frequency = (UInt32) (SpinCom1Freq.Value * 1000),
                Com2Status = ChkCom2Failed.Checked ? 3 : 0,
                Com2TransmitEnabled = ChkCom2Tx.Checked,
                Com2Frequency = (UInt32) (SpinCom2Freq.Value * 1000)
            };

            RadioStackStateChanged(this, new EventArgs<RadioStackState>(state));
        }

        [Obfuscation(Exclude = true, Feature = "renaming")]
        [EventPublication(EventTopics.SimulatorConnectionStateChanged)]
        public event EventHandler<EventArgs<ConnectionState>> SimulatorConnectionStateChanged;

        [Obfuscation(Exclude = true, Feature = "renaming")]
        [EventPublication(EventTopics.SimulatorConnected)]
        public event EventHandler<EventArgs<SimulatorType>> SimulatorConnected;

        [Obfuscation(Exclude = true, Feature = "renaming")]
        [EventPublication(EventTopics.LocationChanged)]
        public event EventHandler LocationChanged;

        [Obfuscation(Exclude = true, Feature = "renaming")]
        [EventPublication(EventTopics.RadioStackStateChanged)]
        public event EventHandler<EventArgs<RadioStackState>> RadioStackStateChanged;

        [Obfuscation(Exclude = true, Feature = "renaming")]
        [EventPublication(EventTopics.SimulatorIsPausedChanged)]
        public event EventHandler SimulatorIsPausedChanged;

        void RdoConnectionStatusDisconnected_CheckedChanged(Object sender, EventArgs e)
        {
            // CheckedChanged fires on both the button being cleared and the one being set, so only
            // the newly checked button acts.
            if (!RdoConnectionStatusDisconnected.Checked)
                return;

            PnlControls.Enabled = false;
            // The default RadioStackState reports power off and zero frequencies while
            // disconnected.
            RadioStackStateChanged(this, new EventArgs<RadioStackState>(default(RadioStackState)));
            mState.Location = WorldPoint.Zero;
            LocationChanged(this, EventArgs.Empty);
            SimulatorConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState.Disconnected));
        }

        void RdoConnectionStatusConnecting_CheckedChanged(Object sender, EventArgs e)
        {
            if (!RdoConnectionStatusConnecting.Checked)
                return;

            PnlControls.Enabled = false;
            SimulatorConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState.Connecting));
        }

        void RdoConnectionStatusConnected_CheckedChanged(Object sender, EventArgs e)
        {
            if (!RdoConnectionStatusConnected.Checked)
                return;

            PnlControls.Enabled = true;
            SimulatorConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState.Connected));
            SimulatorConnected(this, new EventArgs<SimulatorType>(SimulatorType.MockSim));
            // Pause is published only when it is checked. The unpaused default is not re-sent on
            // connect.
            if (ChkPaused.Checked)
            {
                mState.SimulatorIsPaused = true;
                SimulatorIsPausedChanged(this, EventArgs.Empty);
            }

            // Location is set and announced before the radio state, so listeners know the position
            // when radios update.
            mState.Location = new WorldPoint((Double) SpinLatitude.Value, (Double) SpinLongitude.Value);
            LocationChanged(this, EventArgs.Empty);
            SetRadioStackState();
            Log.Information("Connected to simulator: MockSim");
        }

        /// <summary>
        /// Publishes the same teardown as Disconnected but leaves the radio buttons and panel as
        /// they are.
        /// </summary>
        void MockSimForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            RadioStackStateChanged(this, new EventArgs<RadioStackState>(default(RadioStackState)));
            mState.Location = WorldPoint.Zero;
            LocationChanged(this, EventArgs.Empty);
            SimulatorConnectionStateChanged(this, new EventArgs<ConnectionState>(ConnectionState.Disconnected));
            Log.Information("Disconnected from simulator");
        }

        /// <summary>
        /// Publishes the spinner coordinates only when the button is clicked; editing the spinners
        /// alone sends nothing.
        /// </summary>
        void BtnSetLocation_Click(Object sender, EventArgs e)
        {
            mState.Location = new WorldPoint((Double) SpinLatitude.Value, (Double) SpinLongitude.Value);
            LocationChanged(this, EventArgs.Empty);
        }

        void ChkPaused_CheckedChanged(Object sender, EventArgs e)
        {
            mState.SimulatorIsPaused = ChkPaused.Checked;
            SimulatorIsPausedChanged(this, EventArgs.Empty);
        }

        void MockSimForm_Load(Object sender, EventArgs e)
        {
            // The designer sets Disconnected before its handler is attached, so no CheckedChanged
            // runs at start-up, and the panel is disabled here instead.
            PnlControls.Enabled = false;
        }

        void ChkMasterPowerOn_CheckedChanged(Object sender, EventArgs e)
        {
            SetRadioStackState();
        }

        void ChkAvionicsPowerOn_CheckedChanged(Object sender, EventArgs e)
        {
            SetRadioStackState();
        }

        /// <summary>
        /// Connected only while the Connected radio button is checked; Connecting counts as not
        /// connected.
        /// </summary>
        public bool IsConnected => RdoConnectionStatusConnected.Checked;

        public SimulatorType ActiveSimulatorType => SimulatorType.MockSim;
    }
}
