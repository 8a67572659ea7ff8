/*
 * Connects the application to a flight simulator through SimConnect, turns the simulator's data
 * into shared state and broker events, and sends COM frequency changes back. A hidden native
 * window gets the SimConnect notifications: WndProc pumps them into the OnRecv handlers on the UI
 * thread. Connection starts when a session begins, and a five-second timer retries whenever the
 * state is Disconnected. After a successful connect, the handlers, event mappings and data
 * definitions are set up. The Open message then starts the data requests. A quit, or a COM error
 * while pumping or sending, clears the radio and location state, disposes the SimConnect instance
 * and lets the timer reconnect.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using Appccelerate.EventBroker.Handlers;
using Microsoft.FlightSimulator.SimConnect;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator.SimConnect
{
    /// <summary>
    /// Derives from NativeWindow only to own a window handle that SimConnect can post its
    /// notifications to. It implements ISimAdapter so the rest of the application sees connection
    /// state, simulator type and frequency setting without touching SimConnect.
    /// </summary>
    public class SimConnectSimAdapter : NativeWindow, ISimAdapter
    {
        /// <summary>
        /// Window message id given to SimConnect in Connect. WndProc compares incoming messages
        /// against this same constant to know when to call ReceiveMessage.
        /// </summary>
        private const int SIMCONNECT_MESSAGE_ID = 0x402;    // Should match index in WndProc() below
        /// <summary>
        /// Milliseconds between reconnect checks. Each tick only tries to connect when the state is
        /// Disconnected.
        /// </summary>
        private const int RECONNECT_INTERVAL = 5000;

        /// <summary>
        /// Live SimConnect instance, or null before the first connect and after a quit.
        /// SetComFrequency and WndProc use null to mean there is nothing to talk to.
        /// </summary>
        private Microsoft.FlightSimulator.SimConnect.SimConnect mSimConnect;
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread alongside WndProc and the
        /// receive handlers.
        /// </summary>
        private readonly Timer mReconnectTimer;
        /// <summary>
        /// Written only through UpdateConnectionState, so every change is also published. The
        /// reconnect timer reads it to decide whether to act.
        /// </summary>
        private ConnectionState mConnectionState;

        /// <summary>
        /// Shared session state that this adapter writes: the aircraft location and the pause flag.
        /// </summary>
        private readonly IState mState;
        private readonly IEventBroker mEventBroker;

        /// <summary>
        /// Each event below is published to broker subscribers through its EventPublication topic
        /// once the constructor registers this instance. The adapter raises them by invoking the
        /// delegate directly.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SimulatorConnectionStateChanged)]
        public event EventHandler<EventArgs<ConnectionState>> SimulatorConnectionStateChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SimulatorConnected)]
        public event EventHandler<EventArgs<SimulatorType>> SimulatorConnected;

        /// <summary>
        /// Carries no payload; subscribers read the new position from the shared state's Location.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.LocationChanged)]
        public event EventHandler LocationChanged;

        /// <summary>
        /// Raised with the freshly received radio struct, and with a default (all-zero) struct on
        /// disconnect.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.RadioStackStateChanged)]
        public event EventHandler<EventArgs<RadioStackState>> RadioStackStateChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SayIntentionsStateChanged)]
        public event EventHandler<EventArgs<SayIntentionsData>> SayIntentionsStateChanged;

        /// <summary>
        /// Raised only when the pause flag really flips; the new value is in the shared state.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SimulatorIsPausedChanged)]
        public event EventHandler SimulatorIsPausedChanged;

        /// <summary>
        /// Derived from the state field, so it is false while a connect is still in progress.
        /// </summary>
        public bool IsConnected => (mConnectionState == ConnectionState.Connected);

        /// <summary>
        /// Set from the version the simulator reports in its Open message. SetComFrequency uses it
        /// to choose the event names and value encoding.
        /// </summary>
        public SimulatorType ActiveSimulatorType { get; private set; }

        public SimConnectSimAdapter(IEventBroker eventBroker, IState state)
        {
            mEventBroker = eventBroker;
            mState = state;

            // SimConnect needs a window handle to post to, so the handle must exist before Connect
            // passes it in. The window is never shown.
            CreateHandle(new CreateParams { Caption = "" });        // Create window to handle SimConnect messages

            // Created stopped; OnSessionStarted starts it only after the first connect attempt has
            // finished.
            mReconnectTimer = new Timer                             // Create timer for simulator connect / re-connect
                              {
                                    Interval = RECONNECT_INTERVAL
                              };
            mReconnectTimer.Tick += ReconnectTimer_Tick;

            // Registration wires the EventPublication and EventSubscription attributes to the
            // broker. Until it runs, the events have no broker subscribers and OnSessionStarted
            // will not be called.
            mEventBroker.Register(this);
        }

        /// <summary>
        /// Runs on the UI thread via OnUserInterfaceAsync, so the awaited connect continues there
        /// and the timer starts from the UI thread.
        /// </summary>
        [EventSubscription(EventTopics.SessionStarted, typeof(OnUserInterfaceAsync))]
        public async void OnSessionStarted(object sender, System.EventArgs e)
        {
            // Starting the timer after the first attempt means ticks cannot overlap it. While it
            // runs, the state is Connecting, which the tick ignores anyway.
            await Connect();        // Connect to simulator
            mReconnectTimer.Start();
        }

        /// <summary>
        /// Both the Connecting and Connected states are skipped, so only a failed attempt or a quit
        /// leads to a new try.
        /// </summary>
        private async void ReconnectTimer_Tick(object sender, System.EventArgs e)
        {
            // If not connected, try to re-connect
            if (mConnectionState == ConnectionState.Disconnected)
            {
                await Connect();
            }
        }

        private void UpdateConnectionState(ConnectionState state)
        {
            mConnectionState = state;
            SimulatorConnectionStateChanged(this, new EventArgs<ConnectionState>(mConnectionState));
        }

        /// <summary>
        /// The state sequence is Connecting, then Connected or Disconnected. A failure leaves
        /// Disconnected, which the next timer tick picks up to retry.
        /// </summary>
        private async Task Connect()
        {
            Log.Debug("Attempting simulator connection");
            UpdateConnectionState(ConnectionState.Connecting);
            
            // The SimConnect constructor is run on a thread-pool thread so a slow or failing open
            // does not block the UI. Any exception is swallowed and turned into false.
            if (await Task.Run(() =>
            {
                try
                {
                    // The handle and SIMCONNECT_MESSAGE_ID tell SimConnect where to post its
                    // "message waiting" notification, which WndProc answers.
                    mSimConnect = new Microsoft.FlightSimulator.SimConnect.SimConnect("FS ATC Chatter",
                                                                                      Handle,
                                                                                      SIMCONNECT_MESSAGE_ID,
                                                                                      null,
                                                                                      0);
                    return true;
                }
                catch
                {
                    return false;
                }
            }))
            {
                // The continuation runs back on the UI thread, which is where the setup calls
                // below and the later message handlers also run.
                UpdateConnectionState(ConnectionState.Connected);
                
                // The receive handlers must be attached here so that the Open reply, which starts
                // the data requests, reaches SimConnect_OnRecvOpen.
                SubscribeToEvents();
                MapClientEvents();
                // The definitions must exist before OnRecvOpen requests data for them by these
                // ids.
                CreateDataDefinitions();
            }
            else
            {
                UpdateConnectionState(ConnectionState.Disconnected);
                Log.Debug("Simulator connection failed");
            }
        }

        /// <summary>
        /// Runs on the UI thread. ReceiveMessage dispatches every waiting SimConnect message to the
        /// OnRecv handlers synchronously, so those handlers also run on the UI thread.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == SIMCONNECT_MESSAGE_ID)
            {
                try
                {
                    // The null check covers notifications that arrive after a quit has dropped the
                    // instance.
                    mSimConnect?.ReceiveMessage();
                }
                catch (System.IO.FileNotFoundException)
                {
                    // Disconnected without our knowledge, so it is handled as a quit (happens when MSFS restarts).
                    SimConnect_OnRecvQuit(mSimConnect, null);
                }
                catch (COMException)
                {
                    // This will happen if MSFS restarts or is otherwise disconnected; handled as a quit.
                    SimConnect_OnRecvQuit(mSimConnect, null);
                }
            }
            else
            {
                // Everything other than the SimConnect notification gets the default window
                // handling.
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// The PAUSE system event arrives through OnRecvEvent, where its dwData is read as the
        /// paused flag.
        /// </summary>
        private void SubscribeToEvents()
        {
            mSimConnect.OnRecvOpen += SimConnect_OnRecvOpen;
            mSimConnect.OnRecvQuit += SimConnect_OnRecvQuit;
            mSimConnect.OnRecvException += SimConnect_OnRecvException;
            mSimConnect.OnRecvEvent += SimConnect_OnRecvEvent;
            mSimConnect.OnRecvSimobjectData += SimConnect_OnRecvSimobjectData;

            mSimConnect.SubscribeToSystemEvent(Events.PAUSE, "Pause");
        }

        /// <summary>
        /// Event names for several simulator families are all mapped on every connection.
        /// SetComFrequency later transmits only the one that matches ActiveSimulatorType.
        /// </summary>
        private void MapClientEvents()
        {
            mSimConnect.MapClientEventToSimEvent(Events.COM_RADIO_SET, "COM_RADIO_SET");               // MSFS & P3D v4
            mSimConnect.MapClientEventToSimEvent(Events.COM2_RADIO_SET, "COM2_RADIO_SET");
            mSimConnect.MapClientEventToSimEvent(Events.COM1_RADIO_HZ_SET, "COM1_RADIO_HZ_SET");        // P3D v5
            mSimConnect.MapClientEventToSimEvent(Events.COM2_RADIO_HZ_SET, "COM2_RADIO_HZ_SET");
            mSimConnect.MapClientEventToSimEvent(Events.COM_RADIO_SET_HZ, "COM_RADIO_SET_HZ");          // MSFS
            mSimConnect.MapClientEventToSimEvent(Events.COM2_RADIO_SET_HZ, "COM2_RADIO_SET_HZ");        // MSFS
        }

        /// <summary>
        /// Within each definition, the order of AddToDataDefinition calls sets the order of values
        /// in the returned data block. RegisterDataDefineStruct then marshals that block into the
        /// matching struct, so the struct's field order must follow these calls.
        /// </summary>
        private void CreateDataDefinitions()
        {
            //
            // Location Data
            //
            mSimConnect.AddToDataDefinition(DataDefinitions.LocationData,
                                            "PLANE LATITUDE",
                                            "Degrees",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Second value of the location block, after latitude; both are doubles in degrees.
            mSimConnect.AddToDataDefinition(DataDefinitions.LocationData,
                                            "PLANE LONGITUDE",
                                            "Degrees",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Registered as LocationData so OnRecvSimobjectData can cast dwData[0] straight to
            // that struct.
            mSimConnect.RegisterDataDefineStruct<LocationData>(DataDefinitions.LocationData);

            //
            // Radio Stack State
            //
            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "ELECTRICAL MASTER BATTERY",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "AVIONICS MASTER SWITCH",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "COM STATUS:1",
                                            "Enum",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "COM TRANSMIT:1",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "COM ACTIVE FREQUENCY:1",
                                            "Khz",
                                            SIMCONNECT_DATATYPE.INT32, // COM active frequency is really a BCD16 number but it seems that when requesting in Khz unit we receive a regular Int32.
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "COM STATUS:2",
                                            "Enum",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "COM TRANSMIT:2",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.RadioStackState,
                                            "COM ACTIVE FREQUENCY:2",
                                            "Khz",
                                            SIMCONNECT_DATATYPE.INT32,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Registered so the radio block comes back already marshaled as a RadioStackState.
            mSimConnect.RegisterDataDefineStruct<RadioStackState>(DataDefinitions.RadioStackState);

            //
            // Say Intentions Data (aircraft specific)
            //
            mSimConnect.AddToDataDefinition(DataDefinitions.SayIntentionsData,
                                            "L:SIAI_RADIO_PTT",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.SayIntentionsData,
                                            "L:SIAI_COM1_POSITION",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.SayIntentionsData,
                                            "L:SIAI_COM2_POSITION",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.SayIntentionsData,
                                            "L:SIAI_COM1_RECEIVING",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.SayIntentionsData,
                                            "L:SIAI_COM2_RECEIVING",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            mSimConnect.AddToDataDefinition(DataDefinitions.SayIntentionsData,
                                            "L:SIAI_FLIGHT_PHASE",
                                            "Bool",
                                            SIMCONNECT_DATATYPE.FLOAT64,
                                            0.0f,
                                            Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_UNUSED);

            // Registered so OnRecvSimobjectData can cast the block to SayIntentionsData.
            mSimConnect.RegisterDataDefineStruct<SayIntentionsData>(DataDefinitions.SayIntentionsData);
        }

        /// <summary>
        /// Runs when SimConnect reports the link is open, and only then starts the recurring data
        /// requests, identifies the simulator and announces the connection.
        /// </summary>
        private void SimConnect_OnRecvOpen(Microsoft.FlightSimulator.SimConnect.SimConnect sender, SIMCONNECT_RECV_OPEN data)
        {
            //
            // Check requested system state to see if the user is flying
            //
            mSimConnect.RequestSystemState(DataRequests.SystemStateSim, "Sim");

            // Set up persistent data requests
            mSimConnect.RequestDataOnSimObject(DataRequests.LocationData,
                                               DataDefinitions.LocationData,
                                               Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,
                                               SIMCONNECT_PERIOD.SECOND,
                                               SIMCONNECT_DATA_REQUEST_FLAG.CHANGED,
                                               0,
                                               5,
                                               0);

            // Radio state is checked every sim frame but, with CHANGED, only sent when a value
            // differs. This keeps switch and frequency changes prompt without a constant stream.
            mSimConnect.RequestDataOnSimObject(DataRequests.RadioStackState,
                                               DataDefinitions.RadioStackState,
                                               Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,
                                               SIMCONNECT_PERIOD.SIM_FRAME,
                                               SIMCONNECT_DATA_REQUEST_FLAG.CHANGED,
                                               0,
                                               0,
                                               0);

            mSimConnect.RequestDataOnSimObject(DataRequests.SayIntentionsData,          // This will be a no-op if not applicable
                                               DataDefinitions.SayIntentionsData,
                                               Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,
                                               SIMCONNECT_PERIOD.SIM_FRAME,
                                               SIMCONNECT_DATA_REQUEST_FLAG.CHANGED,
                                               0,
                                               0,
                                               0);

            // The four application version parts from the Open reply become a System.Version. It
            // is used both to pick the simulator type and in the log line.
            var version = new Version((int) data.dwApplicationVersionMajor,
                                      (int) data.dwApplicationVersionMinor,
                                      (int) data.dwApplicationBuildMajor,
                                      (int) data.dwApplicationBuildMinor);
            // The result is stored before SimulatorConnected is raised, so subscribers and later
            // SetComFrequency calls see the new type.
            ActiveSimulatorType = SimulatorType.None.FromVersion(version);
            SimulatorConnected(this, new EventArgs<SimulatorType>(ActiveSimulatorType));

            Log.Information($"Connected to simulator: {data.szApplicationName} ({version})");
        }

        /// <summary>
        /// Also called directly from WndProc and SetComFrequency with data set to null. The
        /// parameter is never read, so that is allowed.
        /// </summary>
        private void SimConnect_OnRecvQuit(Microsoft.FlightSimulator.SimConnect.SimConnect sender, SIMCONNECT_RECV data)
        {
            // A default RadioStackState has every field zero, which tells subscribers that power,
            // status and frequencies are all off.
            RadioStackStateChanged(this, new EventArgs<RadioStackState>(default(RadioStackState)));

            // Ensure location data is set to zero lat/long on exit so a distance check won't apply
            mState.Location = WorldPoint.Zero;
            LocationChanged(this, System.EventArgs.Empty);

            // State changes to Disconnected before the instance is released, so IsConnected is
            // already false when subscribers react.
            UpdateConnectionState(ConnectionState.Disconnected);
            // Releasing and dropping the instance makes SetComFrequency a no-op. Because the state
            // is now Disconnected, the next timer tick tries to connect again.
            mSimConnect?.Dispose();
            mSimConnect = null;                                                     // DISCONNECT

            Log.Information("Disconnected from simulator");
        }

        /// <summary>
        /// The raw exception number is cast to the SIMCONNECT_EXCEPTION enum so it can be compared
        /// and logged by name.
        /// </summary>
        private void SimConnect_OnRecvException(Microsoft.FlightSimulator.SimConnect.SimConnect sender, SIMCONNECT_RECV_EXCEPTION data)
        {
            var exception = (SIMCONNECT_EXCEPTION) data.dwException;

            if (exception == SIMCONNECT_EXCEPTION.NAME_UNRECOGNIZED)
            {
                return;     // Ignore this as it doesn't seem to have a functional impact.
            }

            // Every other exception code is only logged with its number and enum name. The
            // connection stays up.
            Log.Error("SimConnect Error: {ErrorNumber} {ErrorText}", data.dwException, exception);
        }

        /// <summary>
        /// Only the PAUSE system event is handled; any other event id falls through the switch
        /// without effect.
        /// </summary>
        private void SimConnect_OnRecvEvent(Microsoft.FlightSimulator.SimConnect.SimConnect sender, SIMCONNECT_RECV_EVENT data)
        {
            switch (data.uEventID)
            {
                case (uint) Events.PAUSE:
                    // A dwData of 1 means paused; any other value is read as running.
                    bool isPaused = data.dwData == 1;
                    // Comparing with the shared flag drops repeated notifications with the same
                    // value. For example, two paused events in a row raise
                    // SimulatorIsPausedChanged once.
                    if (isPaused != mState.SimulatorIsPaused)
                    {
                        mState.SimulatorIsPaused = isPaused;
                        SimulatorIsPausedChanged(this, System.EventArgs.Empty);
                    }
                    break;
            }
        }

        /// <summary>
        /// The request id chosen in OnRecvOpen picks the struct type. dwData[0] holds the block
        /// already marshaled into the struct registered for that definition.
        /// </summary>
        private void SimConnect_OnRecvSimobjectData(Microsoft.FlightSimulator.SimConnect.SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data)
        {
            switch ((DataRequests) data.dwRequestID)
            {
                case DataRequests.LocationData:
                    ProcessLocationData((LocationData)data.dwData[0]);
                    break;

                case DataRequests.RadioStackState:
                    ProcessRadioStackState((RadioStackState)data.dwData[0]);
                    break;

                case DataRequests.SayIntentionsData:
                    ProcessSayIntentionsData((SayIntentionsData)data.dwData[0]);
                    break;

                // Request ids with no matching data definition, including the system state one,
                // are ignored here.
                case DataRequests.SystemStateSim:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The shared state is updated before the event is raised, because LocationChanged carries
        /// no payload and subscribers read Location.
        /// </summary>
        private void ProcessLocationData(LocationData data)
        {
            mState.Location = new WorldPoint(data.Latitude,
                                             data.Longitude);

            LocationChanged(this, System.EventArgs.Empty);
        }

        private void ProcessSayIntentionsData(SayIntentionsData data)
        {
            SayIntentionsStateChanged(this, new EventArgs<SayIntentionsData>(data));
        }

        private void ProcessRadioStackState(RadioStackState state)
        {
            // Serilog message template with named placeholders: the eight arguments fill them in
            // order, so the argument list must stay aligned with the template.
            Log.Debug("Radio stack state changed:\n" +
                      "    Master Power: {MasterSwitchOn}\n" +
                      "    Avionics Power: {AvionicsPowerOn}\n" +
                      "    COM1 Status: {Com1Status}\n" +
                      "    COM1 TX Enabled: {Com1TransmitEnabled}\n" +
                      "    COM1 Frequency: {Com1Frequency}\n" +
                      "    COM2 Status: {Com2Status}\n" +
                      "    COM2 TX Enabled: {Com2TransmitEnabled}\n" +
                      "    COM2 Frequency: {Com2Frequency}",
                      state.MasterSwitchOn,
                      state.AvionicsPowerOn,
                      state.Com1Status,
                      state.Com1TransmitEnabled,
                      state.Com1Frequency,
                      state.Com2Status,
                      state.Com2TransmitEnabled,
                      state.Com2Frequency);

            RadioStackStateChanged(this, new EventArgs<RadioStackState>(state));
        }

        /// <summary>
        /// Frequency is passed in kHz. An index of 1 selects COM1; any other value selects COM2.
        /// Without a live instance the call does nothing.
        /// </summary>
        public void SetComFrequency(byte index, uint frequency)
        {
            if (mSimConnect == null)
            {
                return;
            }

            try
            {
                // MSFS and P3D v5+ take the frequency in Hz through their own Hz events. For
                // example, 121500 kHz is sent as 121500000.
                if (ActiveSimulatorType == SimulatorType.Msfs || ActiveSimulatorType == SimulatorType.Msfs24)
                {
                    // MSFS radio frequency in Hz
                    mSimConnect.TransmitClientEvent(Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,          // Transmit to user aircraft, regardless of the SimObject on which the event was originally requested.
                                                    index == 1 ? Events.COM_RADIO_SET_HZ : Events.COM2_RADIO_SET_HZ,                    // Which client event to broadcast
                                                    frequency * 1000, // Value expected in Hz so convert kHz to Hz
                                                    GroupId.NONE,                                                                       // Notification group: only used with FLAG_GROUPID_IS_PRIORITY
                                                    SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);                                         // Highest priority as defined by Microsoft
                }
                else if (ActiveSimulatorType.IsPrepar3dV5Plus())
                {
                    // P3D radio frequency in Hz
                    mSimConnect.TransmitClientEvent(Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,          // Transmit to user aircraft, regardless of the SimObject on which the event was originally requested.
                                                    index == 1 ? Events.COM1_RADIO_HZ_SET : Events.COM2_RADIO_HZ_SET,                    // Which client event to broadcast
                                                    frequency * 1000, // Value expected in Hz so convert kHz to Hz
                                                    GroupId.NONE,                                                                       // Notification group: only used with FLAG_GROUPID_IS_PRIORITY
                                                    SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);                                         // Highest priority as defined by Microsoft
                }
                else
                {
                    // FSX and P3D up to 4.X use frequency in BCD and we must strip the leading "1" from the frequency first.
                    mSimConnect.TransmitClientEvent(Microsoft.FlightSimulator.SimConnect.SimConnect.SIMCONNECT_OBJECT_ID_USER,
                                                    index == 1 ? Events.COM_RADIO_SET : Events.COM2_RADIO_SET,
                                                    GetBcd((uint) Math.Floor((frequency - 100000) / 10.0)),
                                                    GroupId.NONE,
                                                    SIMCONNECT_EVENT_FLAG.GROUPID_IS_PRIORITY);
                }
            }
            catch (COMException)
            {
                // Thrown if Prepar3D closes while application is running; handled as a quit
                SimConnect_OnRecvQuit(mSimConnect, null);
            }
        }

        /// <summary>
        /// Packs decimal digits into 4-bit nibbles, least significant first. For example, 2150 adds
        /// 0, 5&lt;&lt;4, 1&lt;&lt;8 and 2&lt;&lt;12, giving 0x2150. Zero returns 0.
        /// </summary>
        private uint GetBcd(uint num)
        {
            uint bcd = 0;
            var count = 0;

            while (num != 0)
            {
                bcd += (num % 10) << count;
                count += 4;
                // Dividing by 10.0 and casting back to uint truncates, which drops the digit just
                // packed. For example, 215 becomes 21.
                num = (uint) (num / 10.0);
            }
        
            return bcd;
        }

        private class ConnectParameters
        {
            internal string ClientName { get; set; }
            internal bool ConnectionSucceeded { get; set; }
        }
    }
}
