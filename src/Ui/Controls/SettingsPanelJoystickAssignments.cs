/*
 * Builds one table row per AssignableAction (name, current button, Assign, Clear) and binds a game
 * controller button to an action. StartAssigning snapshots the buttons already down, publishes the
 * started event and starts the 40 ms poll timer. Each tick reads every attached controller,
 * forgets held buttons that were released, and takes the first newly pressed button as the
 * action's single assignment, which is saved to the config. StopAssigning runs on completion,
 * Escape, hiding and handle destruction; it stops the timer, clears the pending action and
 * releases the joysticks acquired during the wait. Only one action can wait at a time.
 */
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Joysticks;
using Serilog;
using SharpDX;
using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    /// <summary>
    /// One row per assignable action with its joystick button. Assigning waits for a button to go
    /// down on any attached game controller; JoystickMonitor ignores that action meanwhile.
    /// </summary>
    public partial class SettingsPanelJoystickAssignments : BaseSettingsPanel, ISettingsPanel
    {
        /// <summary>
        /// Published through the broker topic when waiting starts, with the action being assigned
        /// as its argument.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.JoystickAssignmentStarted)]
        public event EventHandler<EventArgs<AssignableAction>> JoystickAssignmentStarted;

        /// <summary>
        /// Published after the new assignment is saved and polling has stopped, before the labels
        /// are refreshed.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.JoystickAssignmentCompleted)]
        public event EventHandler JoystickAssignmentCompleted;

        /// <summary>
        /// Published when a pending wait is abandoned by Escape, hiding or handle destruction;
        /// never raised when nothing was pending.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.JoystickAssignmentCancelled)]
        public event EventHandler JoystickAssignmentCancelled;

        /// <summary>
        /// One DirectInput instance serves every device enumeration and every joystick created
        /// while this panel lives.
        /// </summary>
        private readonly DirectInput mDirectInput = new DirectInput();
        /// <summary>
        /// Joysticks acquired during the current wait, keyed by device instance GUID; StopAssigning
        /// disposes and empties it.
        /// </summary>
        private readonly Dictionary<Guid, Joystick> mJoysticks = new Dictionary<Guid, Joystick>();
        /// <summary>
        /// The action waiting for a button, or null when idle; a value blocks a second
        /// StartAssigning and makes Escape count as handled.
        /// </summary>
        private AssignableAction? mAssigningAction;
        /// <summary>
        /// Buttons ("guid:index") held since waiting started; they count only once released and
        /// pressed again.
        /// </summary>
        private HashSet<string> mHeldButtons;
        /// <summary>
        /// The second-column label of each action, whose text Populate sets to the assigned button.
        /// </summary>
        private readonly Dictionary<AssignableAction, Label> mButtonLabels = new Dictionary<AssignableAction, Label>();

        public SettingsPanelJoystickAssignments(IConfig config, IEventBroker eventBroker) : base(config, eventBroker)
        {
            this.InitializeComponent();
            // Rows are added in enum order, four controls each, so the four table columns line up
            // as name, button, Assign, Clear. Each lambda captures the foreach variable, which C#
            // makes fresh per iteration, so every button targets its own action.
            foreach (AssignableAction action in Enum.GetValues(typeof(AssignableAction)))
            {
                this.TlpAssignments.Controls.Add(new Label { Text = DisplayName(action), AutoSize = true, Anchor = AnchorStyles.Left });
                this.TlpAssignments.Controls.Add(this.mButtonLabels[action] = new Label { AutoSize = true, Anchor = AnchorStyles.Left });
                this.TlpAssignments.Controls.Add(this.CreateButton("Assign", (s, e) => this.StartAssigning(action)));
                this.TlpAssignments.Controls.Add(this.CreateButton("Clear", (s, e) => this.Clear(action)));
            }
        }

        public void Populate()
        {
            foreach (var pair in this.mButtonLabels)
            {
                // Shows the first matching assignment through JoystickButton.ToString(), or
                // "(none)" when the config lists none for the action.
                pair.Value.Text = this.mConfig.JoystickAssignments.FirstOrDefault((x) => x.Action == pair.Key)?.JoystickButton.ToString() ?? "(none)";
            }
        }

        public override void NotifyEscapeKeyPressed(out bool handled)
        {
            // Handled only while a wait is pending, so the host can give Escape another meaning
            // when idle; polling is stopped before the cancelled event goes out.
            handled = this.mAssigningAction.HasValue;
            if (handled)
            {
                this.StopAssigning();
                this.JoystickAssignmentCancelled(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hiding the panel or closing the dialog while waiting cancels the assignment, so that
        /// JoystickMonitor does not keep ignoring the action. Mono only reports the close as the
        /// handle being destroyed.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.Visible)
            {
                // Reuses the Escape path, which does nothing when idle, so hiding an idle panel
                // raises no event.
                this.NotifyEscapeKeyPressed(out _);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Cancels before the base handling runs; a later second call does nothing because the
            // first one cleared the pending action.
            this.NotifyEscapeKeyPressed(out _);
            base.OnHandleDestroyed(e);
        }

        private static string DisplayName(AssignableAction action)
        {
            // Inserts a space before each capital that is not at a word start, so a value named
            // NextClip shows as "Next Clip".
            return Regex.Replace(action.ToString(), @"(\B[A-Z])", " $1");
        }

        private Button CreateButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, FlatStyle = FlatStyle.Flat, AutoSize = true };
            button.Click += click;
            return button;
        }

        private void StartAssigning(AssignableAction action)
        {
            // Ignored while another wait is pending, so the held set and the pending action are
            // never overwritten mid-wait.
            if (this.mAssigningAction.HasValue)
            {
                return;
            }
            this.mAssigningAction = action;
            // Snapshots buttons already down, so a button held while clicking Assign cannot be
            // captured at once; this read also acquires the devices that polling then reuses.
            this.mHeldButtons = this.ReadPressedButtons().Keys.ToHashSet();
            this.LblWaiting.Text = $"Press a joystick button for {DisplayName(action)} (Esc cancels)";
            // The event goes out before the timer starts, so listeners learn of the wait before
            // any tick can complete it.
            this.JoystickAssignmentStarted(this, new EventArgs<AssignableAction>(action));
            this.TmrPoll.Start();
        }

        private void StopAssigning()
        {
            // The timer stops first so no tick runs against a cleared action; each joystick is
            // unacquired before disposal, and the next wait acquires devices afresh.
            this.TmrPoll.Stop();
            this.mAssigningAction = null;
            foreach (Joystick joystick in this.mJoysticks.Values)
            {
                joystick.Unacquire();
                joystick.Dispose();
            }
            this.mJoysticks.Clear();
            this.LblWaiting.Text = "";
        }

        private void Clear(AssignableAction action)
        {
            // Removes every assignment for the action, saves, then refreshes the labels; this
            // works whether or not a wait is pending.
            this.mConfig.JoystickAssignments.RemoveAll((x) => x.Action == action);
            this.mConfig.Save();
            this.Populate();
        }

        private void TmrPoll_Tick(object sender, EventArgs e)
        {
            Dictionary<string, JoystickButton> pressed = this.ReadPressedButtons();
            // Keeps only held buttons that are still down. A button held at start, released on one
            // tick and pressed on a later tick leaves the set and is then taken as new.
            this.mHeldButtons.IntersectWith(pressed.Keys);
            // If several new buttons go down within one tick, only one of them is used; none
            // yields null and the wait goes on.
            JoystickButton button = pressed.Where((x) => !this.mHeldButtons.Contains(x.Key)).Select((x) => x.Value).FirstOrDefault();
            if (button == null)
            {
                return;
            }
            AssignableAction action = this.mAssigningAction.Value;
            Log.Information("Assigned {Button} to {Action}", button, action);
            // The previous assignment for the action is removed first, so each action keeps at
            // most one button.
            this.mConfig.JoystickAssignments.RemoveAll((x) => x.Action == action);
            this.mConfig.JoystickAssignments.Add(new JoystickAssignment { Action = action, JoystickButton = button });
            this.mConfig.Save();
            // Stopping precedes the event and Populate, so the label shows the saved button once
            // listeners have been told.
            this.StopAssigning();
            this.JoystickAssignmentCompleted(this, EventArgs.Empty);
            this.Populate();
        }

        /// <summary>
        /// The pressed buttons of every attached game controller, keyed "guid:index". Devices are
        /// acquired on first sight and kept until waiting stops.
        /// </summary>
        private Dictionary<string, JoystickButton> ReadPressedButtons()
        {
            var pressed = new Dictionary<string, JoystickButton>();
            foreach (DeviceInstance device in this.mDirectInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly))
            {
                try
                {
                    // A device seen for the first time in this wait is created and acquired here;
                    // later reads in the same wait reuse it.
                    if (!this.mJoysticks.TryGetValue(device.InstanceGuid, out Joystick joystick))
                    {
                        joystick = new Joystick(this.mDirectInput, device.InstanceGuid);
                        joystick.Acquire();
                        this.mJoysticks[device.InstanceGuid] = joystick;
                    }
                    bool[] buttons = joystick.GetCurrentState().Buttons;
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        if (buttons[i])
                        {
                            // The key joins the device GUID and the zero-based button index, so
                            // the same index on two controllers stays distinct.
                            pressed[$"{device.InstanceGuid}:{i}"] = new JoystickButton { Guid = device.InstanceGuid.ToString(), Name = device.InstanceName, Button = i };
                        }
                    }
                }
                catch (SharpDXException e)
                {
                    // A device that went away between enumeration and reading is skipped.
                    Log.Error(e, "Failed to read joystick {Name}", device.InstanceName);
                }
            }
            // Empty when no controller is attached or none has a button down.
            return pressed;
        }
    }
}
