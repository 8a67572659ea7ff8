/*
 * Drives radio chatter playback. A background loop starts at session start and runs until the
 * session's token is cancelled. On each pass it refreshes the controller type and country, checks
 * whether a clip may play, picks the next clip and awaits the player. Event-broker handlers for
 * radio, location, SayIntentions, audio and configuration changes update shared state that the
 * loop reads on its next pass, and many of them stop the current clip so the loop decides again. A
 * sorted clip list, per-type cursors into it, a start-of-sequence flag and an optional one-time
 * delay override together decide which clip plays and how long the player waits before it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    /// <summary>
    /// Plays clips and transmit sounds, only one 
    /// playing at a time.
    /// </summary>
    public class ClipSequencer : IClipSequencer
    {
        /// <summary>
        /// A jump of more than this great-circle distance between two successive location updates
        /// is treated as a reposition, which resets the origin.
        /// </summary>
        private const double REPOSITION_DETECTION_DISTANCE = 10.0;
        /// <summary>
        /// Once the aircraft is more than this great-circle distance from the origin, it counts as
        /// departed, which changes how facility types map to controller types.
        /// </summary>
        private const double DEPARTED_ORIGIN_DISTANCE = 10.0;
        /// <summary>
        /// Bounds for the short random delay at the start of a sequence; Random.Next treats the
        /// upper bound as exclusive, so the delay is 1 or 2.
        /// </summary>
        private const int INITIAL_DELAY_MIN = 1;
        private const int INITIAL_DELAY_MAX = 3;

        /// <summary>
        /// Zero means no origin has been recorded yet; OnLocationChanged sets it on the first
        /// update and after each detected reposition.
        /// </summary>
        private WorldPoint mOrigin = WorldPoint.Zero;
        /// <summary>
        /// The location from the previous update, compared with the current one to detect
        /// repositions.
        /// </summary>
        private WorldPoint mLastRepositionCheckLocation = WorldPoint.Zero;
        /// <summary>
        /// Passed to ToControllerType, so the same facility type can map to a different controller
        /// type before and after departure.
        /// </summary>
        private bool mDepartedOrigin = false;

        private readonly Random mRandom = new Random();

        /// <summary>
        /// Clips for the selected controller type and the selected countries or regions, sorted so
        /// that cursor positions refer to a stable order.
        /// </summary>
        private readonly List<string> mSelectedClips = new();
        /// <summary>
        /// One cursor per controller type, so each type resumes its own position in its list; -1
        /// marks a type with no clips, and CanPlayClips refuses to play it.
        /// </summary>
        private readonly Dictionary<ControllerType, int> mCursors = new();

        /// <summary>
        /// A one-time delay override for the first clip of the next sequence; zero means none, and
        /// ChooseDelay resets it to zero after use.
        /// </summary>
        private int mNextDelay = 0;
        /// <summary>
        /// Set by any handler that wants the next clip treated as the start of a sequence;
        /// ChooseDelay clears it when it picks that clip's delay.
        /// </summary>
        private bool mStartOfNewSequence = true;
        private CancellationTokenSource mCancellationTokenSource = new();

        /// <summary>
        /// The last radio snapshot seen, which OnRadioStackStateChanged compares against to detect
        /// what changed.
        /// </summary>
        private RadioStackState mCurrentRadioStackState;

        /// <summary>
        /// Set with the saved position when a clip is interrupted by an output device change, so
        /// the loop replays the same clip from that position instead of picking a new one.
        /// </summary>
        private bool mResumePausedClip = false;
        private long mPositionToResumePlayback = 0;
        private string? mCurrentClip = null;

        private readonly IClipRepository mClipRepository;
        private readonly IClipPlayer mClipPlayer;
        private readonly IConfig mConfig;
        private readonly IState mState;
        private readonly ISimAdapter mSimAdapter;
        private SayIntentionsData mSayIntentions = new();
        private readonly INearestFacilitiesManager mNearestFacilitiesManager;

        #region EventBroker EventPublications
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SelectedControllerTypeChanged)]
        public event EventHandler? SelectedControllerTypeChanged;
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.AutoSelectedNewCountry)]
        public event EventHandler? AutoSelectedNewCountry;
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SelectedRadioChanged)]
        public event EventHandler? SelectedRadioChanged;
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.RadioFrequencyChanged)]
        public event EventHandler? RadioFrequencyChanged;
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.RadioHasPowerChanged)]
        public event EventHandler? RadioHasPowerChanged;
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.TunedFacilityChanged)]
        public event EventHandler? TunedFacilityChanged;
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.StateSaveRequested)]
        public event EventHandler? StateSaveRequested;
        #endregion

        #region Constructor
        public ClipSequencer(IClipRepository clipRepository, IClipPlayer clipPlayer, IConfig config, IState state, 
            ISimAdapter simAdapter, IEventBroker eventBroker, INearestFacilitiesManager nearestFacilitiesManager)
        {
            mClipRepository = clipRepository;
            mClipPlayer = clipPlayer;
            mConfig = config;
            mState = state;
            mSimAdapter = simAdapter;
            mNearestFacilitiesManager = nearestFacilitiesManager;

            // Registering connects the subscription handlers below and the publication events
            // above to the broker; no handler runs before this call.
            eventBroker.Register(this);
        }
        #endregion

        #region Event Handlers
        #region Session Startup/Shutdown
        [EventSubscription(EventTopics.SessionStarted, typeof(OnUserInterfaceAsync))]
        public async void OnSessionStarted(object? sender, EventArgs e)
        {
            Log.Debug("Randomizing cursors and starting new sequence at session start");
            // Cursors are set before the loop starts, because CanPlayClips and GetNextClip index
            // mCursors by the selected controller type.
            RandomizeCursors();
            StartNewSequence();
            // A session that ended cancelled the token source, so each session gets a new one.
            mCancellationTokenSource = new();

            try
            {
                // BeginSequencing runs until the session token is cancelled.
                await BeginSequencing();
            }
            catch (OperationCanceledException)
            {
            }
        }

        [EventSubscription(EventTopics.ClipLibraryUpdated, typeof(OnUserInterfaceAsync))]
        public void OnClipLibraryUpdated(object? sender, EventArgs e)
        {
            Log.Debug("Randomizing cursors and starting new sequence after clip library updated");
            RandomizeCursors();
            StartNewSequence();
        }

        [EventSubscription(EventTopics.SessionEnded, typeof(OnUserInterfaceAsync))]
        public void OnSessionEnded(object? sender, EventArgs e)
        {
            // Cancelling ends the sequencing loop: its next ThrowIfCancellationRequested or
            // token-aware delay throws, and OnSessionStarted swallows the exception.
            mCancellationTokenSource.Cancel();
        }
        #endregion

        #region Sim Adapter Event Handlers
        [EventSubscription(EventTopics.LocationChanged, typeof(OnUserInterfaceAsync))]
        public void OnLocationChanged(object? sender, EventArgs e)
        {
            // Resets the origin on the first update, when either point is still zero, or when the
            // aircraft jumped more than the reposition distance since the last update. For
            // example, with a previous fix 15 away from the current one, the current fix becomes
            // the new origin and departure is cleared.
            if (mOrigin.IsZero || mLastRepositionCheckLocation.IsZero ||
                (mLastRepositionCheckLocation.GreatCircleDistanceTo(mState.Location) > REPOSITION_DETECTION_DISTANCE))
            {
                Log.Information("Setting origin point");
                mOrigin = mState.Location;
                mDepartedOrigin = false;
            }

            // Stored on every update, so reposition detection compares only consecutive fixes and
            // gradual flight never resets the origin.
            mLastRepositionCheckLocation = mState.Location;

            if (!mDepartedOrigin)
            {
                // Departure latches: once set, it stays true until a reposition resets the origin.
                if (mState.Location.GreatCircleDistanceTo(mOrigin) > DEPARTED_ORIGIN_DISTANCE)
                {
                    Log.Information("Departed origin");
                    mDepartedOrigin = true;
                }
            }
        }
        #endregion

        #region State Change Event Handlers
        [EventSubscription(EventTopics.SelectedControllerTypeChanged, typeof(OnUserInterfaceAsync))]
        public void OnSelectedControllerTypeChanged(object? sender, EventArgs e)
        {
            // CheckCurrentControllerType publishes this event after it has already started a new
            // sequence, so the sequencer's own notifications are ignored to avoid a second
            // restart.
            if (sender == this)
            {
                return;
            }

            Log.Debug("Starting new sequence due to controller type changed by user");
            StartNewSequence();
        }

        [EventSubscription(EventTopics.SelectedRegionsOrCountriesChanged, typeof(OnUserInterfaceAsync))]
        public void OnSelectedRegionsOrCountriesChanged(object? sender, EventArgs e)
        {
            Log.Debug("Randomizing cursors and starting new sequence due to selected regions or countries change");
            RandomizeCursors();
            StartNewSequence();
        }

        [EventSubscription(EventTopics.SelectedRadioChanged, typeof(OnUserInterfaceAsync))]
        public void OnSelectedRadioChanged(object? sender, EventArgs e)
        {
            // This event is also published by the sequencer itself when following the TX radio,
            // and those paths already handle stopping the player.
            if (sender == this)
            {
                return;
            }

            // Stop currently playing clip if changing radios in automatic mode
            Log.Debug("Selected radio changed by user");
            if (mConfig.AutomaticMode)
            {
                // In automatic mode the new radio implies a different frequency and controller, so
                // the next clip gets the short start-of-sequence delay.
                mStartOfNewSequence = true;
                mClipPlayer.Stop();
            }
        }

        [EventSubscription(EventTopics.PlayChatterToggled, typeof(OnUserInterfaceAsync))]
        public void OnPlayChatterToggled(object? sender, EventArgs e)
        {            
            // Restart sequence when play chatter is enabled
            Log.Debug("PlayChatterToggled event fired");
            if (mState.PlayChatter)
            {
                // Only marks a new sequence; the loop picks up playback on its next pass because
                // CanPlayClips now sees chatter enabled.
                mStartOfNewSequence = true;
            }
            // Stop currently playing clip if chatter is being disabled
            else
            {
                mClipPlayer.Stop();
            }
        }

        [EventSubscription(EventTopics.SayIntentionsStateChanged, typeof(OnUserInterfaceAsync))]
        public void OnSayIntentionsStateChanged(object? sender, EventArgs<SayIntentionsData> e)
        {
            // Track the SayIntentions data
            mSayIntentions = e.Value;

            // If SayIntentions mode is enabled
            if (mConfig.UseSayIntentions)
            {
                // Start and stop clips as indicated by the SayIntentions program
                mStartOfNewSequence = true;
                // Makes the first clip after a SayIntentions change wait the full maximum delay,
                // since ChooseDelay uses this override at the start of a sequence.
                mNextDelay = mConfig.MaximumDelay;
                mClipPlayer.Stop();

                // Publishes the busy flag to shared state; separately, CanPlayClips blocks
                // playback while the SayIntentions data reports the radio busy.
                mState.atcRadioBusy = mSayIntentions.IsRadioBusy();

                // Re-derives the controller type from the SayIntentions data for the active radio,
                // which may start a new sequence.
                CheckCurrentControllerType();
            }
        }
        #endregion

        #region Radio Event Handlers
        [EventSubscription(EventTopics.RadioStackStateChanged, typeof(OnUserInterfaceAsync))]
        public void OnRadioStackStateChanged(object? sender, EventArgs<RadioStackState> e)
        {
            // Each change is compared with mCurrentRadioStackState, the previous snapshot, which
            // is replaced only after all comparisons. The decisions to stop and restart are
            // collected in the two flags below so the player is stopped at most once.
            RadioStackState newRadioStackState = e.Value;

            bool stopClipPlayer = false;
            bool startNewSequence = false;

            // If follow TX radio enabled and TX radio changed, update COM radio selection
            if (mConfig.FollowTxRadio && (newRadioStackState.Com1TransmitEnabled != mState.UseCom1))
            {
                // Update COM radio to match TX radio
                mState.UseCom1 = newRadioStackState.Com1TransmitEnabled;

                // If automatic mode, stop clip player and reset sequence
                if (mConfig.AutomaticMode)
                {
                    stopClipPlayer = true;
                    startNewSequence = true;
                    // A frequency or radio change waits the full maximum delay before the next
                    // clip, giving a pause after retuning.
                    mNextDelay = mConfig.MaximumDelay;
                }

                // Notify UI of COM radio change
                SelectedRadioChanged?.Invoke(this, EventArgs.Empty);
            }

            // If COM1 frequency changed
            if (newRadioStackState.Com1Frequency != mCurrentRadioStackState.Com1Frequency)
            {
                // Track new COM1 frequency
                mState.Com1Frequency = newRadioStackState.Com1Frequency;

                // Notify UI of change
                RadioFrequencyChanged?.Invoke(this, EventArgs.Empty);

                // If automatic mode and COM1 is active radio, set choices to deal with clip player
                if (mConfig.AutomaticMode && mState.UseCom1)
                {
                    stopClipPlayer = true;
                    startNewSequence = true;
                    mNextDelay = mConfig.MaximumDelay;
                }
            }

            // If COM2 frequency changed
            if (newRadioStackState.Com2Frequency != mCurrentRadioStackState.Com2Frequency)
            {
                // Track new COM2 frequency
                mState.Com2Frequency = newRadioStackState.Com2Frequency;

                // Notify UI of change
                RadioFrequencyChanged?.Invoke(this, EventArgs.Empty);

                // If automatic mode and COM2 is active radio, set choices to deal with clip player
                if (mConfig.AutomaticMode && !mState.UseCom1)
                {
                    stopClipPlayer = true;
                    startNewSequence = true;
                    mNextDelay = mConfig.MaximumDelay;
                }
            }

            // If COM1 radio power changed, track new state and notify UI
            if (newRadioStackState.Com1HasPower != mCurrentRadioStackState.Com1HasPower)
            {
                mState.Com1HasPower = newRadioStackState.Com1HasPower;
                RadioHasPowerChanged?.Invoke(this, EventArgs.Empty);
            }

            // If COM2 radio power changed, track new state and notify UI
            if (newRadioStackState.Com2HasPower != mCurrentRadioStackState.Com2HasPower)
            {
                mState.Com2HasPower = newRadioStackState.Com2HasPower;
                RadioHasPowerChanged?.Invoke(this, EventArgs.Empty);
            }

            // Replaced only after all comparisons, so each check above sees the values from before
            // this event.
            mCurrentRadioStackState = newRadioStackState;
            StateSaveRequested?.Invoke(this, EventArgs.Empty);

            // Lack of power stops the clip but does not mark a new sequence, so playback resumes
            // as a continuation once power returns and CanPlayClips allows it.
            if (mConfig.AutomaticMode && mConfig.RequireRadioPower && !mState.ActiveRadioHasPower)
            {
                stopClipPlayer = true;
            }

            if (stopClipPlayer)
            {
                // The flag is set before Stop, so the loop sees it when it picks the delay for the
                // next clip.
                if (startNewSequence)
                {
                    mStartOfNewSequence = true;
                }

                mClipPlayer.Stop();
            }            
        }

        [EventSubscription(EventTopics.SimulatorIsPausedChanged, typeof(OnUserInterfaceAsync))]
        public void OnSimulatorIsPausedChanged(object? sender, EventArgs e)
        {
            // Stop clip player when paused overall
            if (mState.SimulatorIsPaused)
            {
                Log.Information("Pausing chatter due to simulator pausing");
                // Only stops; the loop resumes on its own because CanPlayClips is false while the
                // simulator is paused, and the next clip uses a continuation delay.
                mClipPlayer.Stop();
            }
        }
        #endregion

        #region Configuration Change Event Handlers
        [EventSubscription(EventTopics.AutomaticModeChanged, typeof(OnUserInterfaceAsync))]
        public void OnAutomaticModeChanged(object? sender, EventArgs e)
        {
            if (mConfig.AutomaticMode)
            {
                // Switching into automatic mode immediately derives the controller type from the
                // active frequency instead of waiting for the loop's next pass.
                CheckCurrentControllerType();
            }
        }

        [EventSubscription(EventTopics.CenterOverrideChanged, typeof(OnUserInterfaceAsync))]
        public void OnCenterOverrideChanged (object? sender, EventArgs e)
        {
            if (mConfig.AutomaticMode)
            {
                CheckCurrentControllerType();
            }
        }

        [EventSubscription(EventTopics.RequireRadioPowerChanged, typeof(OnUserInterfaceAsync))]
        public void OnRequireRadioPowerChanged(object? sender, EventArgs e)
        {
            // When no radio power is detected, stop any clip playing
            if (mConfig.RequireRadioPower && !mState.ActiveRadioHasPower)
            {
                mClipPlayer.Stop();
            }
        }

        [EventSubscription(EventTopics.FollowTxRadioChanged, typeof(OnUserInterfaceAsync))]
        public void OnFollowTxRadioChanged(object? sender, EventArgs e)
        {
            // When enabled and TX radio is different from COM radio, update COM radio
            if (mConfig.FollowTxRadio && (mState.UseCom1 != mCurrentRadioStackState.Com1TransmitEnabled))
            {
                // Syncs the selected COM radio to the transmit radio from the last snapshot; the
                // sequencer's own SelectedRadioChanged publication is ignored by
                // OnSelectedRadioChanged.
                mState.UseCom1 = mCurrentRadioStackState.Com1TransmitEnabled;
                if (mConfig.AutomaticMode)
                {
                    mClipPlayer.Stop();
                }
                SelectedRadioChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Audio Event Handlers
        [EventSubscription(EventTopics.OutputDeviceChanged, typeof(OnUserInterfaceAsync))]
        public void OnOutputDeviceChanged(object? sender, EventArgs e)
        {
            // Pause clip if playing so it will be resumed on a different output device
            if (mClipPlayer.ClipIsPlaying)
            {
                // The flag and position are saved before Stop, so when the loop continues it
                // replays mCurrentClip from mPositionToResumePlayback with no delay.
                mResumePausedClip = true;
                mPositionToResumePlayback = mClipPlayer.CurrentPosition;
                mClipPlayer.Stop();
            }
        }
        #endregion
        #endregion

        #region Private Methods
        private async Task BeginSequencing()
        {
            // The token is taken from the source created for this session in OnSessionStarted.
            CancellationToken cancellationToken = mCancellationTokenSource.Token;

            await Task.Run(async () =>
            {
                while (true)
                {
                    // The only way out of the loop besides a token-aware delay or play throwing;
                    // the resulting OperationCanceledException propagates to OnSessionStarted.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Each pass re-derives the controller type in automatic mode, so changes in
                    // frequency, facility or departure state take effect without a specific event.
                    if (mConfig.AutomaticMode)
                    {
                        CheckCurrentControllerType();
                    }

                    CheckForNewCountry();

                    // When playback is not allowed, the loop polls once a second instead of
                    // spinning.
                    if (CanPlayClips)
                    {
                        try
                        {
                            // Start the clip midway through if resuming playback due
                            // to output device change midway through clip
                            if (mResumePausedClip && !string.IsNullOrEmpty(mCurrentClip))
                            {
                                mResumePausedClip = false;
                                // Resumes with zero delay at the saved position; mCurrentClip is
                                // kept, so the cursor does not advance for a resumed clip.
                                await mClipPlayer.Play(mCurrentClip, 0, mCancellationTokenSource.Token, mPositionToResumePlayback);
                            }

                            // Start playing the clip from the beginning
                            else
                            {
                                // Advances the cursor before playing, so a clip that fails to play
                                // is skipped on the next pass rather than retried.
                                mCurrentClip = GetNextClip();
                                await mClipPlayer.Play(mCurrentClip, ChooseDelay(), mCancellationTokenSource.Token, 0);
                            }
                        }
                        catch (Exception x)
                        {
                            Log.Error(x, "Error playing clip");
                            // Waits a second after a failure so a clip or device that fails
                            // repeatedly does not loop at full speed. If the token is already
                            // cancelled, this delay throws and ends the loop.
                            await Task.Delay(1000, mCancellationTokenSource.Token);
                        }
                    }
                    else
                    {
                        await Task.Delay(1000, mCancellationTokenSource.Token);
                    }
                }
            }, mCancellationTokenSource.Token);
        }

        private void CheckForNewCountry()
        {
            // If optional 'auto-select country' setting disabled, nothing to do here
            if (!mState.FilterByCountry || !mState.AutoSelectCountry)
            {
                return;
            }

            // Grab current nearest facility
            Facility? nearestFacility = null;
            // A tuned facility is used only in automatic mode; otherwise, or when nothing is
            // tuned, the nearest facility by location decides the country.
            if (mState.TunedFacility == null || !mConfig.AutomaticMode)
            {
                nearestFacility = mNearestFacilitiesManager.GetNearestFacility();
            }
            else
            {
                nearestFacility = mState.TunedFacility;
            }

            if (nearestFacility == null)
            {
                return;

            }

            // Look for the country of the nearest facility in the clip library
            if (nearestFacility.Country.Length > 0)
            {
                var countries = mClipRepository.GetCountries();

                foreach (string country in countries)
                {
                    // Select nearest country if found in the clip library
                    if (country == nearestFacility.Country)
                    {
                        // The selection is replaced only when it is not already exactly this one
                        // country. This avoids re-randomizing cursors and restarting the sequence
                        // on every loop pass.
                        if (mState.SelectedCountries.Count != 1 || mState.SelectedCountries[0] != country)
                        {
                            List<string> newCountrySelection = new();
                            newCountrySelection.Add(country);
                            mState.SelectedCountries = newCountrySelection;
                            Log.Debug("Randomizing cursors and starting new sequence due to selected country change");
                            RandomizeCursors();
                            StartNewSequence();

                            AutoSelectedNewCountry?.Invoke(this, EventArgs.Empty);
                            StateSaveRequested?.Invoke(this, EventArgs.Empty);
                            // Stops at the first match; later duplicates in the country list are
                            // not examined.
                            return;
                        }
                    }
                }
            }            
        }

        private void CheckCurrentControllerType()
        {
            // If using facility-specific data
            Facility? facility;
            ControllerType controllerType;

            // For all the following logic, if UI is forcing Center based
            // on the user clicking at a set center frequency, skip all the
            // automatic logic below
            if (mConfig.UseSayIntentions)
            {
                // Index 0 selects the SayIntentions controller for COM1 and 1 for COM2. The
                // facility is still looked up only so the UI can show it.
                controllerType = mSayIntentions.GetController(mState.UseCom1 ? 0 : 1);
                facility = mNearestFacilitiesManager.GetNearestMatchingFacility(mState.ActiveFrequency);
            }
            else if (mConfig.CenterOverride && mState.ActiveFrequency == Config.CENTER_OVERRIDE_FREQUENCY)
            {
                facility = null;
                controllerType = ControllerType.Center;
            }

            // Otherwise
            else
            {
                // Look for facility based on the selected radio frequency
                facility = mNearestFacilitiesManager.GetNearestMatchingFacility(mState.ActiveFrequency);

                // Map the facility type to controller type or None
                controllerType = facility == null ? ControllerType.None : facility.Type.ToControllerType(mDepartedOrigin);
            }

            // Let UI show what facility we're tuned to based on passed frequency
            mState.TunedFacility = facility;
            // Raised on every call, including from each loop pass in automatic mode, even when the
            // facility did not change.
            TunedFacilityChanged?.Invoke(this, EventArgs.Empty);

            // If controller type has changed, store that and
            // start a new clip sequence with proper clip list
            if (controllerType != mState.SelectedControllerType)
            {
                // Stored before raising the events and restarting, because RebuildClipList reads
                // SelectedControllerType to choose the clips.
                mState.SelectedControllerType = controllerType;
                StateSaveRequested?.Invoke(this, EventArgs.Empty);
                SelectedControllerTypeChanged?.Invoke(this, EventArgs.Empty);
                Log.Debug("Starting new sequence due to automatic controller type change");
                StartNewSequence();
            }
        }

        /// <summary>
        /// Rebuilds the list, marks the start of a sequence and stops the current clip, so the next
        /// clip comes from the new list with the start-of-sequence delay or the override.
        /// </summary>
        private void StartNewSequence()
        {
            RebuildClipList();
            mStartOfNewSequence = true;
            mClipPlayer.Stop();
        }

        /// <summary>
        /// Every condition must hold: chatter enabled, a controller type with clips and a valid
        /// cursor, power when it is required (checked only while the simulator is connected in
        /// automatic mode), a SayIntentions radio that is not busy, and a simulator that is not
        /// paused.
        /// </summary>
        private bool CanPlayClips => mState.PlayChatter && mState.SelectedControllerType != ControllerType.None &&
                mSelectedClips.Count > 0 && mCursors[mState.SelectedControllerType] >= 0 &&
                (!mSimAdapter.IsConnected || !mConfig.AutomaticMode || !mConfig.RequireRadioPower || mState.ActiveRadioHasPower) &&
                (!mConfig.UseSayIntentions || !mSayIntentions.IsRadioBusy()) &&
                !mState.SimulatorIsPaused;

        private void RebuildClipList()
        {
            mSelectedClips.Clear();

            if (mState.SelectedControllerType == ControllerType.None)
            {
                Log.Information("Selected controller type is 'None', clearing clip list");
                return;
            }

            if (mState.FilterByCountry)
            {
                // Countries or regions are used depending on FilterByCountry; RandomizeCursors
                // uses the same choice, so the counts and the list come from the same selection.
                mSelectedClips.AddRange(mClipRepository.GetClips(mState.SelectedCountries, mState.SelectedControllerType));
            }
            else
            {
                mSelectedClips.AddRange(mClipRepository.GetClips(mState.SelectedRegions, mState.SelectedControllerType));
            }
            
            // A fixed case-insensitive invariant-culture order makes cursor positions refer to the
            // same clips after each rebuild.
            mSelectedClips.Sort(StringComparer.InvariantCultureIgnoreCase);

            if (mState.FilterByCountry)
            {
                Log.Information("Clip list rebuilt with {Count} clips for controller type {ControllerType} in {Countries}",
                    mSelectedClips.Count, mState.SelectedControllerType, String.Join(", ", mState.SelectedCountries));
            }
            else
            {
                Log.Information("Clip list rebuilt with {Count} clips for controller type {ControllerType} in region(s): {Regions}",
                    mSelectedClips.Count, mState.SelectedControllerType, mState.SelectedRegions);
            }   
        }

        private void RandomizeCursors()
        {
            // Each controller type gets a random starting position, so a new session or selection
            // does not always begin with the same clip.
            Random rng = new();
            Dictionary<ControllerType, int> clipCounts;

            if (mState.FilterByCountry)
            {
                clipCounts = mClipRepository.GetClipCountsByControllerType(mState.SelectedCountries);
            }
            else
            {
                clipCounts = mClipRepository.GetClipCountsByControllerType(mState.SelectedRegions);
            }


            // Set all cursors to -1 or a random position among the provided clips
            foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
            {
                if (controllerType == ControllerType.None)
                {
                    continue;
                }

                // Types with no clips get -1, which CanPlayClips rejects, so GetNextClip is never
                // called for an empty type.
                if (clipCounts[controllerType] == 0)
                {
                    mCursors[controllerType] = -1;
                }
                else
                {
                    // Random.Next(n) returns a value from 0 to n-1; for example, 5 clips give a
                    // starting cursor between 0 and 4.
                    mCursors[controllerType] = rng.Next(clipCounts[controllerType]);
                }
            }
        }

        private string GetNextClip()
        {
            // Returns the clip at the cursor, then advances the cursor and wraps it. For example,
            // with 3 clips and cursor 2, this returns the third clip and the cursor goes to 3,
            // which wraps to 0.
            string nextClip = mSelectedClips[mCursors[mState.SelectedControllerType]];

            mCursors[mState.SelectedControllerType]++;
            if (mCursors[mState.SelectedControllerType] >= mSelectedClips.Count)
            {
                mCursors[mState.SelectedControllerType] = 0;
            }

            return nextClip;
        }

        private int ChooseDelay()
        {
            if (mStartOfNewSequence)
            {
                // The first clip of a sequence gets a short delay of 1 or 2, or the override in
                // mNextDelay when one was set.
                int delay = mRandom.Next(INITIAL_DELAY_MIN, INITIAL_DELAY_MAX);
                mStartOfNewSequence = false;

                // If a custom delay is set, use it instead
                if (mNextDelay > 0)
                {
                    delay = mNextDelay;
                    mNextDelay = 0;
                    Log.Debug("Start of new sequence, choosing custom delay");
                }
                else
                {
                    Log.Debug("Start of new sequence, choosing short delay");
                }

                return delay;
            }
            else
            {
                Log.Debug("Continuation of existing sequence, choosing random delay");
                // Min and Max let the configured bounds be given in either order, and Random.Next
                // excludes the upper bound. For example, minimum 30 and maximum 10 give Next(10,
                // 30), a delay from 10 to 29; equal bounds return that value.
                return mRandom.Next(Math.Min(mConfig.MinimumDelay, mConfig.MaximumDelay),
                    Math.Max(mConfig.MinimumDelay, mConfig.MaximumDelay));
            }
        }
        #endregion
    }
}
