/*
 * Polls DirectInput joysticks for the buttons bound in the configuration and turns each press and
 * release into changes to the shared state plus published events. A Windows Forms timer runs
 * between SessionStarted and SessionEnded. On each tick it calls CheckForDevices to keep one
 * acquired device per assigned action, then CheckButtons to read each bound button and compare it
 * with the last recorded value. Detected transitions go to ButtonTransitionDetected, which toggles
 * playback, holds mute, steps the controller type, requests a visibility toggle or adjusts volume.
 * While a button is being bound to an action, polling for that action is paused.
 */
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using Appccelerate.EventBroker.Events;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpDX;
using SharpDX.DirectInput;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Joysticks
{
    public class JoystickMonitor : IJoystickMonitor
    {
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.PlayChatterToggled)]
        public event EventHandler PlayChatterToggled;
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.IsMutedChanged)]
        public event EventHandler IsMutedChanged;
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SelectedControllerTypeChanged)]
        public event EventHandler SelectedControllerTypeChanged;
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.StateSaveRequested)]
        public event EventHandler StateSaveRequested;
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.ToggleVisibleRequested)]
        public event EventHandler ToggleVisibleRequested;
        [field: Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.VolumeChanged)]
        public event EventHandler VolumeChanged;


        /// <summary>
        /// Poll period in milliseconds, about 25 checks a second.
        /// </summary>
        private const int CHECK_INTERVAL = 40;

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so ticks and the OnUserInterface
        /// handlers below, which change the same fields, never run at the same time.
        /// </summary>
        private readonly Timer mCheckTimer = new System.Windows.Forms.Timer() { Interval = CHECK_INTERVAL };
        private readonly DirectInput mDirectInput = new DirectInput();
        /// <summary>
        /// Holds at most one acquired device per action. Two actions bound to the same joystick
        /// each get their own Joystick instance from AcquireDevice.
        /// </summary>
        private readonly Dictionary<AssignableAction, Joystick> mDevices = new Dictionary<AssignableAction, Joystick>();
        /// <summary>
        /// Last seen button state for each action; transitions are measured against it.
        /// </summary>
        private readonly Dictionary<AssignableAction, bool> mButtonIsPressed = new Dictionary<AssignableAction, bool>();
        /// <summary>
        /// The action whose button is being bound right now, or null when no binding is in
        /// progress.
        /// </summary>
        private AssignableAction? mCurrentlyAssigningAction = null;
        private readonly IConfig mConfig;
        private readonly IState mState;

        /// <summary>
        /// The constructor only wires up events. No device is opened until the timer starts.
        /// </summary>
        public JoystickMonitor(IEventBroker eventBroker, IConfig config, IState state)
        {
            mConfig = config;
            mState = state;
            eventBroker.Register(this);
            mCheckTimer.Tick += CheckTimer_Tick;
            // Every action gets an entry up front, so reading this dictionary by action never hits
            // a missing key.
            foreach (AssignableAction a in Enum.GetValues(typeof(AssignableAction)))
            {
                mButtonIsPressed[a] = false;
            }
        }

        [EventSubscription(EventTopics.SessionStarted, typeof(OnUserInterface))]
        public void OnSessionStarted(object sender, EventArgs e)
        {
            // Polling starts only once SessionManager has loaded clips and facilities and
            // published SessionStarted.
            mCheckTimer.Start();
        }

        [EventSubscription(EventTopics.SessionEnded, typeof(OnUserInterface))]
        public void OnSessionEnded(object sender, EventArgs e)
        {
            mCheckTimer.Stop();
            // Each device is released before the dictionary is emptied. Recorded button states are
            // kept.
            foreach (AssignableAction action in mDevices.Keys)
            {
                DisposeDevice(action);
            }

            mDevices.Clear();
        }

        [EventSubscription(EventTopics.JoystickAssignmentStarted, typeof(OnUserInterface))]
        public void OnJoystickAssignmentStarted(object sender, EventArgs<AssignableAction> e)
        {
            // Polling for this action pauses, so the press used for binding does not also trigger
            // the action.
            mCurrentlyAssigningAction = e.Value;
        }

        [EventSubscription(EventTopics.JoystickAssignmentCompleted, typeof(OnUserInterface))]
        public void OnJoystickAssignmentCompleted(object sender, EventArgs e)
        {
            if (mCurrentlyAssigningAction.HasValue)
            {
                // The button used for binding is recorded as held, so its press never fires the
                // action. Its release then shows up as a transition to false, and only
                // MomentaryMute reacts to that, by unmuting.
                mButtonIsPressed[mCurrentlyAssigningAction.Value] = true;
                mCurrentlyAssigningAction = null;
            }
        }

        [EventSubscription(EventTopics.JoystickAssignmentCancelled, typeof(OnUserInterface))]
        public void OnJoystickAssignmentCancelled(object sender, EventArgs e)
        {
            mCurrentlyAssigningAction = null;
        }

        private void CheckTimer_Tick(object sender, EventArgs e)
        {
            // Devices are synced before buttons are read, so a binding changed in the config takes
            // effect on the same tick.
            CheckForDevices();
            CheckButtons();
        }

        /// <summary>
        /// Runs on every tick and brings the devices in line with the config. It drops devices
        /// whose assignment is gone, replaces those whose assignment moved to another joystick
        /// and acquires missing ones. A device that is detached or fails to acquire is retried on
        /// the next tick.
        /// </summary>
        private void CheckForDevices()
        {
            foreach (AssignableAction action in Enum.GetValues(typeof(AssignableAction)))
            {
                // Only the first assignment found for an action is used.
                JoystickAssignment assignment = mConfig.JoystickAssignments.FirstOrDefault((x) => x.Action == action);
                if (assignment == null && mDevices.ContainsKey(action))
                {
                    // A button still held when its binding is removed gets a synthetic release, so
                    // a momentary mute does not stay on.
                    bool releasedButton = mButtonIsPressed[action];
                    mButtonIsPressed[action] = false;
                    if (releasedButton)
                    {
                        ButtonTransitionDetected(action);
                    }
                    DisposeDevice(action);
                    mDevices.Remove(action);
                }
                else if (assignment != null && (!mDevices.ContainsKey(action) || mDevices[action].Information.InstanceGuid != new Guid(assignment.JoystickButton.Guid)))
                {
                    // An action moved to another joystick lets go of the old device first.
                    if (mDevices.ContainsKey(action))
                    {
                        DisposeDevice(action);
                        mDevices.Remove(action);
                    }
                    AcquireDevice(assignment);
                }
            }
        }

        private void AcquireDevice(JoystickAssignment assignment)
        {
            Guid guid = new Guid(assignment.JoystickButton.Guid);
            // A device that is not plugged in is skipped quietly. CheckForDevices tries again
            // about 40 ms later.
            if (!mDirectInput.IsDeviceAttached(guid))
            {
                return;
            }
            Joystick joystick = null;
            try
            {
                joystick = new Joystick(mDirectInput, guid);
                joystick.Acquire();
                // The device is stored only after Acquire succeeds, so a failed acquire leaves no
                // entry and is retried on a later tick.
                mDevices[assignment.Action] = joystick;
            }
            catch (SharpDXException e)
            {
                Log.Error(e, "Failed to acquire joystick device");
                // The partly created device never reached mDevices, so it is released here or
                // nothing else would release it.
                if (joystick != null)
                {
                    try
                    {
                        joystick.Unacquire();
                    }
                    catch { /* Ignore any error Unacquire() call might throw */ }
                    joystick.Dispose();
                }
            }
        }

        private void DisposeDevice(AssignableAction action)
        {
            try
            {
                // Errors are swallowed, and Dispose still runs. Callers remove or clear the entry
                // whatever happens here.
                mDevices[action].Unacquire();
            }
            catch { }
            mDevices[action].Dispose();
        }

        private void CheckButtons()
        {
            List<AssignableAction> transitioned = new List<AssignableAction>();
            // Iterates over a copy of the keys because a failing device is removed from mDevices
            // inside the loop.
            foreach (AssignableAction action in mDevices.Keys.ToList())
            {
                // A nullable compared with an action is false when nothing is being bound.
                if (mCurrentlyAssigningAction == action) { continue; }
                var assignment = mConfig.JoystickAssignments.FirstOrDefault((x) => x.Action == action);
                if (assignment == null)
                {
                    // Without an assignment, the action is recorded as released and no event is
                    // raised.
                    mButtonIsPressed[action] = false;
                    continue;
                }
                try
                {
                    JoystickState state = mDevices[action].GetCurrentState();
                    try
                    {
                        // Button indexes the device's button array. An index past its end throws
                        // IndexOutOfRangeException, which is ignored, so the recorded state stays
                        // unchanged.
                        bool buttonIsPressed = state.Buttons[assignment.JoystickButton.Button];
                        if (buttonIsPressed != mButtonIsPressed[action])
                        {
                            mButtonIsPressed[action] = buttonIsPressed;
                            transitioned.Add(action);
                        }
                    }
                    catch (IndexOutOfRangeException) { }
                }
                catch (SharpDXException e)
                {
                    // A lost device is dropped, so CheckForDevices acquires it again once it is back.
                    Log.Error(e, "Failed to get current joystick state");
                    DisposeDevice(action);
                    mDevices.Remove(action);
                    continue;
                }
            }
            // Transitions are dispatched only after every device has been read.
            foreach (AssignableAction action in transitioned)
            {
                ButtonTransitionDetected(action);
            }
        }

        private void ButtonTransitionDetected(AssignableAction action)
        {
            // The new state was stored before this call, so each case reads it to tell a press
            // from a release.
            bool buttonIsPressed = mButtonIsPressed[action];
            Log.Debug("Assigned joystick button for {Action} transitioned to {ButtonIsPressed}", action, buttonIsPressed);
            switch (action)
            {
                case AssignableAction.TogglePlayback:
                    // Most actions fire only on the press; releases are ignored.
                    if (buttonIsPressed)
                    {
                        HandleTogglePlaybackPressed();
                    }
                    break;
                case AssignableAction.MomentaryMute:
                    // Mute follows the button: muted while it is held, unmuted on release.
                    HandleMomentaryMutePressedOrReleased(pressed: buttonIsPressed);
                    break;
                case AssignableAction.PreviousController:
                    if (buttonIsPressed)
                    {
                        HandlePreviousControllerPressed();
                    }
                    break;
                case AssignableAction.NextController:
                    if (buttonIsPressed)
                    {
                        HandleNextControllerPressed();
                    }
                    break;
                case AssignableAction.ToggleVisible:
                    if (buttonIsPressed)
                    {
                        HandleToggleVisiblePressed();
                    }
                    break;
                case AssignableAction.VolumeUp:
                    // Raises volume by 1 dB per press, capped at 1.0. From 0.5: 20·log10(0.5) ≈
                    // -6.02 dB, plus 1 gives -5.02 dB, which is about 0.561. From 0, Log10 gives
                    // negative infinity, the -50 dB floor applies, and the result is about 0.0032.
                    if (mState.Volume < 1.0f && buttonIsPressed)
                    {
                        double db = 20 * Math.Log10(Convert.ToDouble(mState.Volume));
                        db += 1.0;
                        db = Math.Max(-50.0, db);
                        mState.Volume = (float)Math.Min(1.0, Math.Pow(10.0, db / 20.0));
                        VolumeChanged(this, EventArgs.Empty);
                    }
                    break;
                case AssignableAction.VolumeDown:
                    if (mState.Volume > 0.0f && buttonIsPressed)
                    {
                        // Lowers volume by 1 dB per press. Because of the -50 dB floor, the volume
                        // bottoms out near 0.0032: at that level -51 dB is raised back to -50 dB,
                        // so the volume stays there and never reaches 0.
                        double db = 20 * Math.Log10(Convert.ToDouble(mState.Volume));
                        db -= 1.0;
                        db = Math.Max(-50.0, db);
                        mState.Volume = (float)Math.Max(0.0, Math.Pow(10.0, db / 20.0));
                        VolumeChanged(this, EventArgs.Empty);
                    }
                    break;
            }
        }

        private void HandleTogglePlaybackPressed()
        {
            // The toggled flag is persisted through StateSaveRequested, which SessionManager
            // answers by saving the state.
            mState.PlayChatter = !mState.PlayChatter;
            StateSaveRequested(this, EventArgs.Empty);
            PlayChatterToggled(this, EventArgs.Empty);
        }

        private void HandleMomentaryMutePressedOrReleased(bool pressed)
        {
            mState.IsMuted = pressed;
            IsMutedChanged(this, EventArgs.Empty);
        }

        private void HandlePreviousControllerPressed()
        {
            // Manual stepping is ignored in automatic mode. The order wraps at both ends, as
            // Previous and Next define.
            if (mConfig.AutomaticMode) { return; }
            mState.SelectedControllerType = mState.SelectedControllerType.Previous();
            SelectedControllerTypeChanged(this, EventArgs.Empty);
        }

        private void HandleNextControllerPressed()
        {
            if (mConfig.AutomaticMode) { return; }
            mState.SelectedControllerType = mState.SelectedControllerType.Next();
            SelectedControllerTypeChanged(this, EventArgs.Empty);
        }

        private void HandleToggleVisiblePressed()
        {
            ToggleVisibleRequested(this, EventArgs.Empty);
        }
    }
}
