/*
 * Tests clip playback at two levels. The first test builds the app's bindings with a recording
 * player and a simulator that is not connected. It then drives the sequencer through broker events
 * and checks clip order, delay ranges and the retry after a failing clip. The recording player's
 * AfterPlay callback runs after each recorded clip and publishes the next event at a chosen clip
 * count. The second test plays real clip files through ClipPlayer and checks its started and
 * stopped events and that it releases the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using Ninject;
using Xunit;

// The tests share the WinForms thread state, the test folder and the update server's data.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class PlaybackTests
    {
        /// <summary>
        /// Stands in for the sound device: records what the sequencer asks for and ends the session
        /// after a number of clips.
        /// </summary>
        private class RecordingPlayer : IClipPlayer
        {
            /// <summary>
            /// Each Play call appends here. The list is also the lock, so an append and the
            /// AfterPlay call that sees its count happen together.
            /// </summary>
            internal readonly List<(string Path, int Delay)> Played = new();
            /// <summary>
            /// Gets the number of clips recorded so far, including the one just added; the default
            /// does nothing.
            /// </summary>
            internal Action<int> AfterPlay = _ => { };

            public bool ClipIsPlaying => false;

            public long CurrentPosition => 0;

            /// <summary>
            /// The path is recorded before AfterPlay runs, so a callback that throws still counts
            /// the attempt. The exception then leaves Play before any task is returned. Otherwise
            /// each clip lasts about 5 ms.
            /// </summary>
            public Task Play(string path, int delay, CancellationToken cancellationToken, long startingPosition = 0)
            {
                lock (Played)
                {
                    Played.Add((path, delay));
                    AfterPlay(Played.Count);
                }
                return Task.Delay(5);
            }

            public void Stop()
            {
            }
        }

        /// <summary>
        /// A simulator that is not connected.
        /// </summary>
        internal class IdleSim : ISimAdapter
        {
            /// <summary>
            /// Reports no connection and no simulator type, and ignores frequency changes.
            /// </summary>
            public bool IsConnected => false;

            public SimulatorType ActiveSimulatorType => SimulatorType.None;

            public void SetComFrequency(byte index, uint frequency)
            {
            }
        }

        /// <summary>
        /// The topic attributes let Register on the broker route these events to subscribers. The
        /// helpers invoke the events without a null check, so Register must come first.
        /// </summary>
        public class Publisher
        {
            [EventPublication(EventTopics.SessionStarted)]
            public event EventHandler SessionStarted;
            [EventPublication(EventTopics.SessionEnded)]
            public event EventHandler SessionEnded;
            [EventPublication(EventTopics.SelectedControllerTypeChanged)]
            public event EventHandler SelectedControllerTypeChanged;

            internal void StartSession() => SessionStarted(this, EventArgs.Empty);
            internal void EndSession() => SessionEnded(this, EventArgs.Empty);
            internal void ChangeControllerType() => SelectedControllerTypeChanged(this, EventArgs.Empty);
        }

        [Fact]
        public async Task SequencerPlaysSelectedClipsInOrderAndSwitchesOnControllerChange()
        {
            // Subscribers registered without a context are called at once, as the loop expects here.
            SynchronizationContext.SetSynchronizationContext(null);
            using var kernel = new StandardKernel(new CommonBindings());
            kernel.Bind<ISimAdapter>().ToConstant(new IdleSim());
            var player = new RecordingPlayer();
            // Rebind replaces any IClipPlayer binding from CommonBindings with the recording
            // player.
            kernel.Rebind<IClipPlayer>().ToConstant(player);
            var state = kernel.Get<IState>();
            state.StartupPath = AppDomain.CurrentDomain.BaseDirectory;
            state.SelectedControllerType = ControllerType.DepartureTower;
            var config = kernel.Get<IConfig>();
            // With 5 and 20, the assertions below expect 5 to 19 ms between clips, so 20 itself is
            // never drawn.
            config.MinimumDelay = 5;
            config.MaximumDelay = 20;
            await kernel.Get<IClipRepository>().LoadClips();
            // Resolved for its side effect only; the instance is not kept.
            kernel.Get<IClipSequencer>();
            var publisher = new Publisher();
            kernel.Get<IEventBroker>().Register(publisher);
            var done = new TaskCompletionSource<bool>();
            // Clips 1 to 4 play as DepartureTower; the change at count 4 makes clips 5 and 6
            // Approach, and count 6 ends the session.
            player.AfterPlay = count =>
            {
                if (count == 4)
                {
                    state.SelectedControllerType = ControllerType.Approach;
                    publisher.ChangeControllerType();
                }
                else if (count == 6)
                {
                    publisher.EndSession();
                    done.TrySetResult(true);
                }
            };

            publisher.StartSession();
            // WhenAny does not throw on the 10-second timeout, so a stalled loop shows up as
            // failed assertions below.
            await Task.WhenAny(done.Task, Task.Delay(10000));

            var names = player.Played.Select(x => Path.GetFileName(x.Path)).ToList();
            var towerClips = new[] { "US-DTWR-001.mp3", "US-DTWR-002.mp3", "US-DTWR-003.mp3" };
            // The first clip may be any tower clip, but the next ones must follow in cycle. For
            // example, start 2 expects 003, 001, 002, 003.
            int start = Array.IndexOf(towerClips, names[0]);
            Assert.Equal(Enumerable.Range(start, 4).Select(i => towerClips[i % 3]), names.Take(4));
            Assert.All(names.Skip(4).Take(2), name => Assert.StartsWith("US-APP-", name));
            // The first clip of a session and the first after a controller change get a 1 to 2 ms
            // delay; the clips between them get the configured range.
            Assert.InRange(player.Played[0].Delay, 1, 2);
            Assert.All(player.Played.Skip(1).Take(3), x => Assert.InRange(x.Delay, 5, 19));
            Assert.InRange(player.Played[4].Delay, 1, 2);

            // A later session plays again, and after a clip that fails the loop waits a second.
            int played = player.Played.Count;
            player.AfterPlay = _ => throw new FileNotFoundException();
            publisher.StartSession();
            await Task.Delay(1500);
            publisher.EndSession();
            // With a clip failing about every second, 1.5 s allows one to three attempts.
            Assert.InRange(player.Played.Count - played, 1, 3);
        }

        [Fact]
        public async Task ClipPlayerRaisesStartedAndStoppedAroundAClip()
        {
            var broker = new EventBroker();
            var state = new State { Volume = 0.5f };
            // ClipPlayer is built directly here, with its own broker, state and config.
            var config = new Config { OutputDevice = "def00000-9c6d-47ed-aaf1-4dda8f2b5c03" };
            var player = new ClipPlayer(broker, state, config);
            var seen = new List<string>();
            // Each entry captures the clip name and ClipIsPlaying at the moment the event is
            // raised. The second expected entry shows no clip name and playing false after the
            // stop.
            player.ClipPlaybackStarted += (s, e) => seen.Add($"started {Path.GetFileName(state.CurrentClip)} {player.ClipIsPlaying}");
            player.ClipPlaybackStopped += (s, e) => seen.Add($"stopped {state.CurrentClip} {player.ClipIsPlaying}");
            string clip = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Regions", "Europe", "Controllers", "Ctr", "EU-CTR-001.mp3");

            // Awaiting Play lets both events be raised before the assertion.
            await player.Play(clip, 0, CancellationToken.None);

            Assert.Equal(new[] { "started EU-CTR-001.mp3 True", "stopped  False" }, seen);

            // The next clip lets go of the file before.
            await player.Play(clip.Replace("001", "002"), 0, CancellationToken.None);
            // FileShare.None throws IOException if any handle on the first clip is still open.
            File.Open(clip, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
