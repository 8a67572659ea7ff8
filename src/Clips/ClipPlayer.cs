/*
 * Plays one MP3 clip at a time through a DirectSound output device and announces start and stop
 * over the event broker. Play waits out a delay, swaps in a new reader, volume channel and output
 * device, then parks on an endless wait until a cancellation token fires. That token is linked
 * from the per-playback source and the application token, and is cancelled by the device's
 * PlaybackStopped handler when the clip ends, by Stop, or by the application. Volume and mute
 * events adjust the live channel, while each new channel takes its volume from the shared state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using NAudio.Wave;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public partial class ClipPlayer : IClipPlayer
    {
        private DirectSoundOut mDirectSoundOut;
        private WaveChannel32 mWaveChannel;
        private Mp3FileReader mMp3FileReader;
        /// <summary>
        /// Replaced on each Play call, so the PlaybackStopped handler and Stop always cancel the
        /// playback started most recently.
        /// </summary>
        private CancellationTokenSource mPlaybackCancellationTokenSource;
        private readonly IState mState;
        private readonly IConfig mConfig;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.ClipPlaybackStarted)]
        public event EventHandler ClipPlaybackStarted;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.ClipPlaybackStopped)]
        public event EventHandler ClipPlaybackStopped;

        /// <summary>
        /// Reads the channel's position, so a value taken here can be passed back to Play as
        /// startingPosition to resume; it is 0 before any clip has played.
        /// </summary>
        public long CurrentPosition => mWaveChannel?.Position ?? 0;

        public ClipPlayer(IEventBroker eventBroker, IState state, IConfig config)
        {
            mState = state;
            mConfig = config;
            eventBroker.Register(this);
        }

        [EventSubscription(EventTopics.VolumeChanged, typeof(OnUserInterfaceAsync))]
        public void OnVolumeChanged(object sender, EventArgs e)
        {
            if (mWaveChannel == null)
            {
                return;
            }

            // Muting forces volume 0 without touching the stored volume, so unmuting restores the
            // earlier level.
            mWaveChannel.Volume = mState.IsMuted ? 0f : mState.Volume;
        }

        [EventSubscription(EventTopics.IsMutedChanged, typeof(OnUserInterfaceAsync))]
        public void OnIsMutedChanged(object sender, EventArgs e)
        {
            if (mWaveChannel == null)
            {
                return;
            }

            mWaveChannel.Volume = mState.IsMuted ? 0f : mState.Volume;
        }

        public async Task Play(string path, int delay, CancellationToken applicationCancellationToken, long startingPosition = 0)
        {
            mPlaybackCancellationTokenSource = new CancellationTokenSource();
            using (var playbackCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
                mPlaybackCancellationTokenSource.Token,
                applicationCancellationToken))
            {
                try
                {
                    Log.Debug("Delaying for {Delay} second(s)", delay);
                    await Task.Delay(delay * 1000, playbackCancellationTokenSource.Token);
                }
                catch (TaskCanceledException)
                {
                    // A cancel during the delay returns before any device is touched, so neither
                    // playback event is raised.
                    return;
                }

                // The previous output device and clip reader are disposed before new ones are
                // created for this clip.
                mDirectSoundOut?.Dispose();
                mWaveChannel?.Dispose();
                mMp3FileReader = new Mp3FileReader(path);
                // Without zero padding the stream ends with the clip, which lets the output device
                // stop and raise PlaybackStopped.
                mWaveChannel = new WaveChannel32(mMp3FileReader)
                {
                    PadWithZeroes = false,
                    Position = startingPosition,
                    Volume = mState.IsMuted ? 0f : mState.Volume
                };
                // The output device is stored as a GUID string, and the Guid constructor throws on
                // a value it cannot parse.
                mDirectSoundOut = new DirectSoundOut(new Guid(mConfig.OutputDevice));
                mDirectSoundOut.Init(mWaveChannel);
                mDirectSoundOut.PlaybackStopped += DirectSoundOut_PlaybackStopped;
                mDirectSoundOut.Play();

                Log.Information("Playing clip {Path}", path);
                mState.CurrentClip = path;
                ClipPlaybackStarted?.Invoke(this, EventArgs.Empty);
                try
                {
                    // An infinite delay that ends only through cancellation: the end of the clip,
                    // Stop, or the application token.
                    await Task.Delay(-1, playbackCancellationTokenSource.Token);
                }
                catch (TaskCanceledException)
                {
                    // If the wait ended while the clip is still playing, as when the application
                    // token fires, the device is stopped here.
                    if (ClipIsPlaying)
                    {
                        mDirectSoundOut?.Stop();
                    }
                }
                mState.CurrentClip = null;
                ClipPlaybackStopped?.Invoke(this, EventArgs.Empty);
            }
        }

        private void DirectSoundOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            mPlaybackCancellationTokenSource?.Cancel();
        }


        /// <summary>
        /// A playing clip is stopped at the device, whose PlaybackStopped event then cancels the
        /// wait; otherwise, as during Play's initial delay, the token is cancelled directly.
        /// </summary>
        public void Stop()
        {
            if (ClipIsPlaying)
            {
                mDirectSoundOut?.Stop();
                return;
            }

            mPlaybackCancellationTokenSource?.Cancel();
        }
    }
}
