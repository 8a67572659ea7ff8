/*
 * Actions that can be bound to a joystick button, such as playback, mute, controller switching and
 * volume.
 */
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Joysticks
{
    [Serializable]
    public enum AssignableAction
    {
        TogglePlayback,
        MomentaryMute,
        PreviousController,
        NextController,
        ToggleVisible,
        VolumeUp,
        VolumeDown
    }
}
