/*
 * Drives the joystick monitor through a temp file named by DIRECTINPUT_STANDIN_FILE, each line
 * giving a joystick's GUID, name and held buttons. A test presses and releases buttons by
 * rewriting the file and pumping Windows Forms messages while the monitor polls. xUnit builds a
 * new instance per test, so each test gets its own file, broker, config with buttons 3, 5 and 6
 * assigned, state and started session. Dispose ends the session. Assignment and session changes
 * reach the monitor as broker events from Publisher; mode and assignment edits go through the
 * shared Config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Joysticks;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class JoystickMonitorTests : IDisposable
    {
        private const string GUID = "11111111-2222-3333-4444-555555555555";
        private const string OTHER_GUID = "66666666-2222-3333-4444-555555555555";
        /// <summary>
        /// GetTempFileName creates the file empty, which reads as no joystick attached until a test
        /// writes to it.
        /// </summary>
        private readonly string mFile = Path.GetTempFileName();
        private readonly EventBroker mBroker = new EventBroker();
        /// <summary>
        /// The monitor is given this same Config, so tests can change assignments and AutomaticMode
        /// after it is built.
        /// </summary>
        private readonly Config mConfig = new Config { JoystickAssignments = new List<JoystickAssignment>() };
        private readonly State mState = new State();
        private readonly Publisher mPublisher = new Publisher();

        public class Publisher
        {
            [EventPublication(EventTopics.SessionStarted)]
            public event EventHandler SessionStarted;
            [EventPublication(EventTopics.SessionEnded)]
            public event EventHandler SessionEnded;
            [EventPublication(EventTopics.JoystickAssignmentStarted)]
            public event EventHandler<EventArgs<AssignableAction>> Started;
            [EventPublication(EventTopics.JoystickAssignmentCompleted)]
            public event EventHandler Completed;

            public void Start(AssignableAction action) => Started(this, new EventArgs<AssignableAction>(action));
            public void Complete() => Completed(this, EventArgs.Empty);
            public void StartSession() => SessionStarted(this, EventArgs.Empty);
            public void EndSession() => SessionEnded(this, EventArgs.Empty);
        }

        public JoystickMonitorTests()
        {
            Environment.SetEnvironmentVariable("DIRECTINPUT_STANDIN_FILE", mFile);
            Assign(AssignableAction.TogglePlayback, 3);
            Assign(AssignableAction.MomentaryMute, 5);
            Assign(AssignableAction.NextController, 6);
            new JoystickMonitor(mBroker, mConfig, mState);
            mBroker.Register(mPublisher);
            // The session starts the poll timer on this thread, whose Windows Forms messages Hold pumps;
            // Mono starts no timer on a thread that has not pumped yet.
            WinForms.Pump(0);
            mPublisher.StartSession();
        }

        public void Dispose()
        {
            mPublisher.EndSession();
            File.Delete(mFile);
        }

        private void Assign(AssignableAction action, int button, string guid = GUID)
        {
            mConfig.JoystickAssignments.Add(new JoystickAssignment { Action = action, JoystickButton = new JoystickButton { Guid = guid, Name = "Stick", Button = button } });
        }

        /// <summary>Writes the held buttons to the stand-in's file and lets the timer poll (every 40 ms) a few times.</summary>
        private void Hold(params int[] buttons)
        {
            // Writes one line for the GUID stick; with no buttons given, the stick is attached
            // with nothing held.
            File.WriteAllText(mFile, $"{GUID}|Stick|{string.Join(",", buttons)}");
            // 150 ms spans 3.75 polls at 40 ms, so at least three polls see each state.
            WinForms.Pump(150);
        }

        [Fact]
        public void TogglePlaybackActsOncePerPressAndNotOnRelease()
        {
            // The released state is seen first, so the next Hold(3) is a press. PlayChatter starts
            // true, so that press turns it off, and the second Hold(3), still held, changes
            // nothing.
            Hold();
            Hold(3);
            Hold(3);
            Assert.False(mState.PlayChatter);
            Hold();
            Assert.False(mState.PlayChatter);
            Hold(3);
            Assert.True(mState.PlayChatter);

            // Unplugged and plugged back in, the joystick works again.
            File.WriteAllText(mFile, "");
            WinForms.Pump(150);
            // After reattaching, a release followed by a press toggles again, so the monitor
            // tracks the stick once it returns.
            Hold();
            Hold(3);
            Assert.False(mState.PlayChatter);
        }

        [Fact]
        public void MomentaryMuteFollowsTheButtonAndNextControllerOnlyActsInManualMode()
        {
            Hold();
            // MomentaryMute stays on only while button 5 is held.
            Hold(5);
            Assert.True(mState.IsMuted);
            Hold();
            Assert.False(mState.IsMuted);
            // From the state's initial controller type, one NextController press selects
            // DepartureGround.
            Hold(6);
            Assert.Equal(ControllerType.DepartureGround, mState.SelectedControllerType);
            // The monitor reads AutomaticMode from the shared Config without any event, so the
            // next press leaves the type unchanged.
            mConfig.AutomaticMode = true;
            Hold();
            Hold(6);
            Assert.Equal(ControllerType.DepartureGround, mState.SelectedControllerType);
        }

        [Fact]
        public void ActionBeingAssignedIsIgnoredUntilItsButtonIsPressedAgain()
        {
            Hold();
            // While TogglePlayback is waiting for a button, pressing its button does nothing.
            mPublisher.Start(AssignableAction.TogglePlayback);
            Hold(3);
            mPublisher.Complete();
            // Button 3, still held after Complete, is not taken as a new press; only the release
            // that follows re-arms it.
            Hold(3);
            Hold();
            // Nothing has toggled so far, so PlayChatter still has its starting value of true.
            Assert.True(mState.PlayChatter);
            Hold(3);
            Assert.False(mState.PlayChatter);

            // Moved to a button on another joystick, the action follows it there.
            Hold();
            mConfig.JoystickAssignments.RemoveAll((x) => x.Action == AssignableAction.TogglePlayback);
            Assign(AssignableAction.TogglePlayback, 1, OTHER_GUID);
            // The GUID stick stays attached with nothing held. The other stick shows button 1
            // already down on its first poll, which counts as a press and turns PlayChatter on.
            File.WriteAllText(mFile, $"{GUID}|Stick|\n{OTHER_GUID}|Other|1");
            WinForms.Pump(150);
            Assert.True(mState.PlayChatter);
        }
    }
}
