/*
 * Contract for user settings that are loaded from a path and saved back. They cover playback mode,
 * radio handling, the audio output device, joystick bindings, delay bounds, window behaviour and
 * whether to check for program, beta and clip updates.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Joysticks;
using System.Collections.Generic;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Configuration
{
    public interface IConfig
    {
        void Load(string path);

        void Save();

        bool AutomaticMode { get; set; }

        bool CenterOverride { get; set; }

        bool RequireRadioPower { get; set; }

        bool FollowTxRadio { get; set; }

        string OutputDevice { get; set; }

        List<JoystickAssignment> JoystickAssignments { get; set; }

        int MinimumDelay { get; set; }

        int MaximumDelay { get; set; }

        bool AlwaysOnTop { get; set; }

        bool MinimizeOnStartup { get; set; }

        bool CloseOnSimDisconnected { get; set; }

        bool CheckForUpdates { get; set; }

        bool CheckForClipUpdates { get; set; }
        bool UseSayIntentions { get; set; }
        bool UseLittleNavMap { get; set; }
        bool CheckForBetaVersions { get; set; }
    }
}
