// Stand-in for NAudio's DirectSoundOut (Windows-only, NAudio.WinMM/DirectSound): there is no
// DirectSound on this machine, so it "plays" by reading the provider at the real-time pace of its
// WaveFormat on a background thread and discarding the data. Devices lists NAudio.Core's
// DirectSoundDeviceInfo for two fixed devices. NAudio.Core has its own DirectSoundOut (interop
// with dsound.dll), so this file is compiled into the app, where it takes precedence (CS0436).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace NAudio.Wave
{
    /// <summary>
    /// Implements neither IWavePlayer nor IDisposable and has no Pause, unlike NAudio's
    /// DirectSoundOut, so it cannot be used through those interfaces or in a using block.
    /// </summary>
    public class DirectSoundOut
    {
        private static readonly DirectSoundDeviceInfo[] mDevices =
        {
            new DirectSoundDeviceInfo { Guid = new Guid("def00000-9c6d-47ed-aaf1-4dda8f2b5c03"), Description = "Primary Sound Driver" },
            new DirectSoundDeviceInfo { Guid = new Guid("5a1f3c2e-7b44-4d0e-9c1a-0b6e2f8d4a71"), Description = "Speakers (Virtual Audio Device)" }
        };

        private readonly object mLock = new object();
        private IWaveProvider mProvider;
        private Thread mThread;
        private SynchronizationContext mContext;
        private volatile PlaybackState mPlaybackState = PlaybackState.Stopped;

        public static IEnumerable<DirectSoundDeviceInfo> Devices => mDevices;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public PlaybackState PlaybackState => mPlaybackState;

        public DirectSoundOut(Guid device)
        {
            // Guid.Empty, or any GUID not in the fixed list, throws here; NAudio's constructor
            // maps Guid.Empty to the default playback device and does not check the GUID at
            // construction.
            if (!mDevices.Any(d => d.Guid == device))
            {
                throw new ArgumentException($"No DirectSound device with GUID {device}", nameof(device));
            }
        }

        public void Init(IWaveProvider waveProvider)
        {
            mProvider = waveProvider;
        }

        public void Play()
        {
            lock (mLock)
            {
                if (mProvider == null)
                {
                    throw new InvalidOperationException("Must call Init first");
                }
                if (mPlaybackState == PlaybackState.Playing)
                {
                    return;
                }
                mContext = SynchronizationContext.Current;
                mPlaybackState = PlaybackState.Playing;
                mThread = new Thread(PlaybackThread) { IsBackground = true, Name = "DirectSoundOut" };
                mThread.Start();
            }
        }

        public void Stop()
        {
            Thread thread;
            lock (mLock)
            {
                mPlaybackState = PlaybackState.Stopped;
                Monitor.PulseAll(mLock);
                thread = mThread;
            }
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void PlaybackThread()
        {
            Exception error = null;
            try
            {
                var format = mProvider.WaveFormat;
                // Reads 50 ms at a time, then waits until that much audio would have been heard.
                var chunk = Math.Max(format.BlockAlign, format.AverageBytesPerSecond / 20 / format.BlockAlign * format.BlockAlign);
                var buffer = new byte[chunk];
                var clock = Stopwatch.StartNew();
                long played = 0;
                while (true)
                {
                    if (mPlaybackState == PlaybackState.Stopped)
                    {
                        break;
                    }
                    var read = mProvider.Read(buffer, 0, buffer.Length);
                    if (read == 0)
                    {
                        break;
                    }
                    played += read;
                    lock (mLock)
                    {
                        var due = played * 1000 / format.AverageBytesPerSecond - clock.ElapsedMilliseconds;
                        if (due > 0 && mPlaybackState == PlaybackState.Playing)
                        {
                            Monitor.Wait(mLock, (int)due);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            lock (mLock)
            {
                mPlaybackState = PlaybackState.Stopped;
                mThread = null;
            }
            RaisePlaybackStopped(error);
        }

        private void RaisePlaybackStopped(Exception error)
        {
            var handler = PlaybackStopped;
            if (handler == null)
            {
                return;
            }
            if (mContext == null)
            {
                handler(this, new StoppedEventArgs(error));
            }
            else
            {
                mContext.Post(_ => handler(this, new StoppedEventArgs(error)), null);
            }
        }
    }
}
