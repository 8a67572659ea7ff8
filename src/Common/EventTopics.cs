/*
 * Collects the topic names that link event publishers and subscribers through the event broker. A
 * publisher's EventPublication and a subscriber's EventSubscription attribute each name a constant
 * from here, and the broker pairs them by the string value, so two constants with equal values
 * would form one topic.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Common
{
    internal class EventTopics
    {
        // Main UI Events
        internal const string MainFormShown = @"MainFormShown";
        internal const string MainFormClosing = @"MainFormClosing";

        // Clip Events
        internal const string ClipLibraryLoaded = @"ClipLibraryLoaded";
        internal const string ClipLibraryUpdated = @"ClipLibraryUpdated";

        // Session Events
        internal const string SessionStarted = @"SessionStarted";
        internal const string SessionEnded = @"SessionEnded";
        /// <summary>
        /// The value, not the constant name, is the topic, so publishers and subscribers must both
        /// use this constant rather than a string spelled after its name.
        /// </summary>
        internal const string NewVersionDetected = @"NewerVersionDetected";
        internal const string StateSaveRequested = @"StateSaveRequested";

        // Simulator Events
        internal const string SimulatorConnectionStateChanged = @"SimulatorConnectionStateChanged";
        /// <summary>
        /// As with NewVersionDetected, the string differs from the constant's name; only the string
        /// takes part in matching.
        /// </summary>
        internal const string SimulatorConnected = @"ActiveSimulatorTypeChanged";
        internal const string LocationChanged = @"LocationChanged";
        internal const string FacilityDataLoaded = @"FacilityDataLoaded";
        internal const string NearestFacilitiesListUpdated = @"NearestFacilitiesListUpdated";

        // Settings Events
        internal const string VolumeChanged = @"VolumeChanged";
        internal const string SelectedRegionsOrCountriesChanged = @"SelectedRegionsOrCountriesChanged";
        internal const string SelectedControllerTypeChanged = @"SelectedControllerTypeChanged";
        internal const string AutoSelectedNewCountry = @"AutoSelectedNewCountry";
        internal const string PlayChatterToggled = @"PlayChatterToggled";
        internal const string FilterByCountryToggled = @"FilterByCountryToggled";
        internal const string RadioStackStateChanged = @"RadioStackStateChanged";
        internal const string RadioHasPowerChanged = @"RadioHasPowerChanged";
        internal const string SayIntentionsStateChanged = @"SayIntentionsStateChanged";
        internal const string UseLittleNavMapStateChanged = @"UseLittleNavMapStateChanged";
        internal const string SelectedRadioChanged = @"SelectedRadioChanged";
        internal const string RadioFrequencyChanged = @"RadioFrequencyChanged";
        internal const string AutomaticModeChanged = @"AutomaticModeChanged";
        internal const string CenterOverrideChanged = @"CenterOverrideChanged";
        internal const string RequireRadioPowerChanged = @"RequireRadioPowerChanged";
        internal const string FollowTxRadioChanged = @"FollowTxRadioChanged";
        internal const string OutputDeviceChanged = @"OutputDeviceChanged";
        internal const string AlwaysOnTopChanged = @"AlwaysOnTopChanged";
        internal const string SimulatorIsPausedChanged = @"SimulatorIsPausedChanged";
        /// <summary>
        /// Raised by the clip player around each playback: started once the device is playing,
        /// stopped after the wait for that clip ends; a cancelled delay raises neither.
        /// </summary>
        internal const string ClipPlaybackStarted = @"ClipPlaybackStarted";
        internal const string ClipPlaybackStopped = @"ClipPlaybackStopped";
        internal const string TunedFacilityChanged = @"TunedFacilityChanged";
        internal const string JoystickAssignmentStarted = @"JoystickAssignmentStarted";
        internal const string JoystickAssignmentCompleted = @"JoystickAssignmentCompleted";
        internal const string JoystickAssignmentCancelled = @"JoystickAssignmentCancelled";
        internal const string IsMutedChanged = @"IsMutedChanged";
        internal const string ToggleVisibleRequested = @"ToggleVisibleRequested";
    }
}
