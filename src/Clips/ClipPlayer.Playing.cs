/*
 * Reports playback as running only when mDirectSoundOut exists and is Playing; a null output gives
 * false.
 */
using NAudio.Wave;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public partial class ClipPlayer
    {
        public bool ClipIsPlaying => mDirectSoundOut?.PlaybackState == PlaybackState.Playing;
    }
}
