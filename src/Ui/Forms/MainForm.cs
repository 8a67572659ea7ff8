/*
 * Main window that shows and edits the shared session state (IState) and settings (IConfig), and
 * talks to the rest of the program only through the event broker. Methods marked EventSubscription
 * are dispatched asynchronously to the UI thread and refresh controls from state. User actions
 * write to state, raise StateSaveRequested so the state gets persisted, and then publish a topic
 * so other subscribers react. The form both publishes and subscribes to several topics, so some
 * handlers check whether the sender is the form itself to avoid redoing work the click handler has
 * already done. Region and controller-type lists are built on load as tagged controls, the country
 * list is rebuilt when the clip library loads, and clip counts are added to their labels from the
 * clip repository.
 */
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Updates;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Creates the nearest facilities form once in the constructor, plus a new settings form or
        /// clip library update form each time one is opened.
        /// </summary>
        private readonly IFormFactory mFormFactory;
        private readonly IConfig mConfig;
        private readonly IState mState;
        private readonly IClipRepository mClipRepository;
        private readonly IClipUpdateManager mClipUpdateManager;

        /// <summary>
        /// Client height of the designer layout, read right after InitializeComponent. Load falls
        /// back to it when the form reports a zero height at that point.
        /// </summary>
        private readonly int mClientHeightAtConstruction;
        /// <summary>
        /// Height that ExpandWindow restores. Load sets it before any collapse, so it always holds
        /// the full layout height and never the collapsed one.
        /// </summary>
        private int mExpandedClientHeight;

        /// <summary>
        /// A single instance that is shown, hidden and minimised for the whole life of the main
        /// form rather than being recreated.
        /// </summary>
        private readonly NearestFacilitiesForm mNearestFacilitiesForm;

        /// <summary>
        /// Last connection state received. It lets a drop from Connected be told apart from the
        /// Disconnected reports that arrive while still trying to connect.
        /// </summary>
        private ConnectionState mCurrentSimulatorConnectionState;

        /// <summary>
        /// Published to the broker when the form first appears, so other components can start work
        /// that needs a visible main window.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.MainFormShown)]
        public event EventHandler MainFormShown;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.MainFormClosing)]
        public event EventHandler MainFormClosing;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.VolumeChanged)]
        public event EventHandler VolumeChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SelectedRegionsOrCountriesChanged)]
        public event EventHandler SelectedRegionsOrCountriesChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SelectedControllerTypeChanged)]
        public event EventHandler SelectedControllerTypeChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.PlayChatterToggled)]
        public event EventHandler PlayChatterToggled;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.FilterByCountryToggled)]
        public event EventHandler FilterByCountryToggled;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.SelectedRadioChanged)]
        public event EventHandler SelectedRadioChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.FollowTxRadioChanged)]
        public event EventHandler FollowTxRadioChanged;

        /// <summary>
        /// Raised after each user edit to state so a subscriber can persist it. The country filter
        /// and auto-select checkboxes call mState.Save directly instead.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.StateSaveRequested)]
        public event EventHandler StateSaveRequested;


        /// <summary>
        /// Takes all collaborators by injection. The event broker is used only to register this
        /// form and is not kept.
        /// </summary>
        public MainForm(IEventBroker eventBroker, IFormFactory formFactory, IConfig config, IState state, IClipRepository clipRepository,
            IClipUpdateManager clipUpdateManager)
        {
            // Must run first, because the statements below read the designer's ClientSize and
            // labels.
            InitializeComponent();

            mClientHeightAtConstruction = this.ClientSize.Height;

            // Clears the sample text set by the designer, so the labels stay blank until the
            // status and clip events fill them.
            this.LblStatus.Text = string.Empty;
            this.LblCurrentClip.Text = string.Empty;

            this.mFormFactory = formFactory;
            this.mConfig = config;
            this.mState = state;
            this.mClipRepository = clipRepository;
            this.mClipUpdateManager = clipUpdateManager;

            this.mNearestFacilitiesForm = this.mFormFactory.CreateNearestFacilitiesForm();

            // Registered only after every field is assigned, because once registered, broker
            // subscriptions can call handlers that use those fields.
            eventBroker.Register(this);
        }

        /// <summary>
        /// Updates the connection label. It can also close the app when the simulator goes away
        /// after a connection had been made.
        /// </summary>
        [EventSubscription(EventTopics.SimulatorConnectionStateChanged, typeof(OnUserInterfaceAsync))]
        public void OnSimulatorConnectionStateChanged(object sender, EventArgs<ConnectionState> e)
        {
            switch (e.Value)
            {
                case ConnectionState.Disconnected:
                    {
                        this.LblSimulatorConnectionStatus.ForeColor = System.Drawing.Color.Yellow;
                        this.LblSimulatorConnectionStatus.Text = "Connecting";

                        // The previous state must be Connected. Without this check, the
                        // Disconnected reports sent while first connecting would close the window
                        // when CloseOnSimDisconnected is set.
                        if (this.mCurrentSimulatorConnectionState == ConnectionState.Connected && this.mConfig.CloseOnSimDisconnected)
                        {
                            this.Close();
                        }

                        break;
                    }

                case ConnectionState.Connecting:
                    {
                        this.LblSimulatorConnectionStatus.ForeColor = System.Drawing.Color.Yellow;
                        this.LblSimulatorConnectionStatus.Text = "Connecting";

                        break;
                    }

                case ConnectionState.Connected:
                    {
                        this.LblSimulatorConnectionStatus.ForeColor = System.Drawing.Color.LimeGreen;
                        this.LblSimulatorConnectionStatus.Text = "Connected";

                        break;
                    }
            }

            // Stored after the switch, so the Disconnected case above compares against the
            // previous state and not the new one.
            this.mCurrentSimulatorConnectionState = e.Value;
        }

        /// <summary>
        /// The form also publishes this topic from the slider. Comparing first means a change that
        /// came from the slider does not write the same value back into it.
        /// </summary>
        [EventSubscription(EventTopics.VolumeChanged, typeof(OnUserInterfaceAsync))]
        public void OnVolumeChanged(object sender, EventArgs e)
        {
            if (this.VolumeMain.Volume != this.mState.Volume)
            {
                this.VolumeMain.Volume = this.mState.Volume;
            }
        }

        /// <summary>
        /// The country checkboxes depend on the loaded library, so they are rebuilt first. The
        /// count updates then relabel the checkboxes that now exist.
        /// </summary>
        [EventSubscription(EventTopics.ClipLibraryLoaded, typeof(OnUserInterfaceAsync))]
        public void OnClipLibraryLoaded(object sender, EventArgs e)
        {
            PopulateCountries();
            UpdateClipCountsByRegion();
            UpdateClipCountsByCountry();
            UpdateClipCountsByControllerType();
        }

        /// <summary>
        /// async void, so an exception here would escape to the UI thread. CheckForClipUpdates
        /// catches everything to prevent that.
        /// </summary>
        [EventSubscription(EventTopics.SessionStarted, typeof(OnUserInterfaceAsync))]
        public async void OnSessionStarted(object sender, EventArgs e)
        {
            await this.CheckForClipUpdates();
        }

        /// <summary>
        /// ChkPlayChatter_Click has already set the checkbox when the form raised the change, so
        /// only changes from elsewhere are copied in.
        /// </summary>
        [EventSubscription(EventTopics.PlayChatterToggled, typeof(OnUserInterfaceAsync))]
        public void OnPlayChatterToggled(object sender, EventArgs e)
        {
            if (sender == this)
            {
                return;
            }

            this.ChkPlayChatter.Checked = this.mState.PlayChatter;
        }

        /// <summary>
        /// Runs for the form's own toggle as well, since there is no sender check. It swaps the
        /// region and country panels, recounts controller types for the active filter, and
        /// republishes the selection change because the effective filter has changed.
        /// </summary>
        [EventSubscription(EventTopics.FilterByCountryToggled, typeof(OnUserInterfaceAsync))]
        public void OnFilterByCountryToggled(object sender, EventArgs e)
        {
            if (this.mState.FilterByCountry)
            {
                this.FilterLabel.Text = $"Active Countries: [{this.mState.SelectedCountries.Count()}]";
                this.FlpCountries.Visible = true;
                this.FlpRegions.Visible = false;
                this.AutoSelectCountry.Visible = true;
            }
            else
            {
                this.FilterLabel.Text = "Active Region(s):";
                this.FlpCountries.Visible = false;
                this.FlpRegions.Visible = true;
                this.AutoSelectCountry.Visible = false;
            }

            this.UpdateClipCountsByControllerType();

            this.SelectedRegionsOrCountriesChanged.Invoke(this, EventArgs.Empty);
        }

        [EventSubscription(EventTopics.SelectedControllerTypeChanged, typeof(OnUserInterfaceAsync))]
        public void OnSelectedControllerTypeChanged(object sender, EventArgs e)
        {
            // If this event was originated by us, then don't need to do anything else.
            if (sender == this)
            {
                // The click handler has already checked the right radio button, so only the status
                // label needs refreshing.
                this.UpdateStatus();
                return;
            }

            this.CheckSelectedControllerType();
            this.UpdateStatus();
        }

        /// <summary>
        /// Radio changes made by the COM buttons here already set both buttons. Changes from
        /// elsewhere, such as following the aircraft's TX radio, are redrawn from state.
        /// </summary>
        [EventSubscription(EventTopics.SelectedRadioChanged, typeof(OnUserInterfaceAsync))]
        public void OnSelectedRadioChanged(object sender, EventArgs e)
        {
            if (sender == this)
            {
                return;
            }

            this.SetActiveRadioButtonStates();
            this.UpdateStatus();
        }

        /// <summary>
        /// Only the frequency text in the COM button labels depends on this.
        /// </summary>
        [EventSubscription(EventTopics.RadioFrequencyChanged, typeof(OnUserInterfaceAsync))]
        public void OnRadioFrequencyChanged(object sender, EventArgs e)
        {
            this.SetActiveRadioButtonStates();
        }

        [EventSubscription(EventTopics.AlwaysOnTopChanged, typeof(OnUserInterfaceAsync))]
        public void OnAlwaysOnTopChanged(object sender, EventArgs e)
        {
            this.TopMost = this.mConfig.AlwaysOnTop;
        }

        [EventSubscription(EventTopics.ClipPlaybackStarted, typeof(OnUserInterfaceAsync))]
        public void OnClipPlaybackStarted(object sender, EventArgs e)
        {
            this.UpdateCurrentClipLabel();
        }

        [EventSubscription(EventTopics.ClipPlaybackStopped, typeof(OnUserInterfaceAsync))]
        public void OnClipPlaybackStopped(object sender, EventArgs e)
        {
            this.UpdateCurrentClipLabel();
        }

        [EventSubscription(EventTopics.IsMutedChanged, typeof(OnUserInterfaceAsync))]
        public void OnIsMutedChanged(object sender, EventArgs e)
        {
            this.UpdateCurrentClipLabel();
        }

        /// <summary>
        /// Both the red "no power" colouring and the status text depend on automatic mode, so both
        /// are refreshed.
        /// </summary>
        [EventSubscription(EventTopics.AutomaticModeChanged, typeof(OnUserInterfaceAsync))]
        public void OnAutomaticModeChanged(object sender, EventArgs e)
        {
            this.SetActiveRadioButtonStates();
            this.UpdateStatus();
        }

        [EventSubscription(EventTopics.TunedFacilityChanged, typeof(OnUserInterfaceAsync))]
        public void OnTunedFacilityChanged(object sender, EventArgs e)
        {
            this.UpdateStatus();
        }

        /// <summary>
        /// A radio losing power changes its button colour and can switch the status to the paused
        /// message.
        /// </summary>
        [EventSubscription(EventTopics.RadioHasPowerChanged, typeof(OnUserInterfaceAsync))]
        public void OnRadioHasPowerChanged(object sender, EventArgs e)
        {
            this.SetActiveRadioButtonStates();
            this.UpdateStatus();
        }

        [EventSubscription(EventTopics.RequireRadioPowerChanged, typeof(OnUserInterfaceAsync))]
        public void OnRequireRadioPowerChanged(object sender, EventArgs e)
        {
            this.SetActiveRadioButtonStates();
            this.UpdateStatus();
        }

        [EventSubscription(EventTopics.CenterOverrideChanged, typeof(OnUserInterfaceAsync))]
        public void OnCenterOverrideChanged(object sender, EventArgs e)
        {
            this.UpdateStatus();
        }

        /// <summary>
        /// Asks the user about a newer release. On Yes, it opens the download link and closes the
        /// app so the installer can run.
        /// </summary>
        [EventSubscription(EventTopics.NewVersionDetected, typeof(OnUserInterfaceAsync))]
        public void OnNewVersionDetected(object sender, EventArgs<VersionInfo> e)
        {
            string msg = $"Version {e.Value.LatestVersion} of FS ATC Chatter is available for download.\r\n\r\nWould you like to download it now? FS ATC Chatter will close to allow you to install the new version after it has been downloaded.";

            if (MessageBox.Show(this, msg, "Newer version available", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Opens the download URL with the system's default handler before the window
                // closes.
                Process.Start(e.Value.DownloadUrl);
                this.Close();
            }
        }

        /// <summary>
        /// Any window state other than Normal, including Maximized, is restored to Normal. The
        /// nearest facilities window is always set to match the main window.
        /// </summary>
        [EventSubscription(EventTopics.ToggleVisibleRequested, typeof(OnUserInterfaceAsync))]
        public void OnToggleVisibleRequested(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                this.WindowState = FormWindowState.Minimized;
                this.mNearestFacilitiesForm.WindowState = FormWindowState.Minimized;
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
                this.mNearestFacilitiesForm.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Order matters here: the location is restored and checked, the expanded height is
        /// recorded, an optional collapse follows, then the controls are filled from state.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            this.TopMost = this.mConfig.AlwaysOnTop;
            this.Location = this.mState.MainWindowLocation;
            // Runs after the saved location is applied, so a position left on a screen that no
            // longer exists is pulled back.
            this.EnsureOnScreen();
            
            // The value (-1, -1) is treated as no saved location. The nearest facilities window
            // then starts against the main window's right edge, level with its top.
            if (this.mState.NearestFacilitiesWindowLocation == new System.Drawing.Point(-1, -1))
            {
                this.mState.NearestFacilitiesWindowLocation = new System.Drawing.Point(this.Right, this.Top);
            }

            // Sometimes this is called before the UI resources have been loaded so the client height is zero. 
            // If that happens, use the value retrieved in the constructor instead.
            if (this.ClientSize.Height == 0)
            {
                Log.Information("Client height is zero in the form load event - using client size from constructor instead");

                this.mExpandedClientHeight = this.mClientHeightAtConstruction;
            }
            else
            {
                this.mExpandedClientHeight = this.ClientSize.Height;
            }

            // Must come after the expanded height is recorded. Otherwise ExpandWindow would
            // restore the collapsed height.
            if (!this.mState.MainWindowExpanded)
            {
                this.CollapseWindow();
            }

            this.PopulateForm();

            // Minimising last lets the form load with the full layout and saved state before it
            // goes to the taskbar. It is posted because Mono drops a minimise asked for before the
            // form is first shown.
            if (this.mConfig.MinimizeOnStartup)
            {
                this.BeginInvoke(new Action(() => this.WindowState = FormWindowState.Minimized));
            }
        }

        /// <summary>
        /// For example, a window saved on a second monitor that is now unplugged does not intersect
        /// any working area, so it is moved to the primary screen's top-left.
        /// </summary>
        private void EnsureOnScreen()
        {
            // A location that no screen's working area reaches is moved to the primary screen.
            if (!Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(this.Bounds)))
            {
                this.Location = Screen.PrimaryScreen.WorkingArea.Location;
            }
        }

        /// <summary>
        /// Copies state into the controls on load. Setting FilterByCountry.Checked or
        /// AutoSelectCountry.Checked to a new value raises their CheckedChanged handlers, which
        /// write the same value back to state and save it.
        /// </summary>
        private void PopulateForm()
        {
            if (this.mState.FilterByCountry)
            {
                this.FlpRegions.Visible = false;
                this.FlpCountries.Visible = true;
                this.AutoSelectCountry.Visible = true;
            }
            else
            {
                this.FlpRegions.Visible = true;
                this.FlpCountries.Visible = false;
                this.AutoSelectCountry.Visible = false;
            }

            // If this changes the checkbox, FilterByCountry_CheckedChanged also publishes
            // FilterByCountryToggled. The handler for that sets the panel visibility again.
            this.FilterByCountry.Checked = this.mState.FilterByCountry;
            this.AutoSelectCountry.Checked = this.mState.AutoSelectCountry;
            this.ChkPlayChatter.Checked = this.mState.PlayChatter;

            this.SetActiveRadioButtonStates();

            this.VolumeMain.Volume = this.mState.Volume;

            this.PopulateRegions();
            this.PopulateControllerTypes();
        }

        /// <summary>
        /// Rebuilds both COM buttons from state. Both are set every time because the buttons do not
        /// check themselves.
        /// </summary>
        private void SetActiveRadioButtonStates()
        {
            this.RdoActiveRadioCom1.Text = $"COM1 ({this.mState.Com1Frequency.FormatAsFrequency()})";
            this.RdoActiveRadioCom2.Text = $"COM2 ({this.mState.Com2Frequency.FormatAsFrequency()})";

            this.RdoActiveRadioCom1.Checked = this.mState.UseCom1;
            this.RdoActiveRadioCom2.Checked = !this.mState.UseCom1;

            // A label turns red only when automatic mode and the radio power requirement are both
            // on and that radio is unpowered. For example, with COM2 unpowered but power not
            // required, it stays white.
            this.RdoActiveRadioCom1.ForeColor = this.mConfig.AutomaticMode && this.mConfig.RequireRadioPower && !this.mState.Com1HasPower ? System.Drawing.Color.Red : System.Drawing.Color.White;
            this.RdoActiveRadioCom2.ForeColor = this.mConfig.AutomaticMode && this.mConfig.RequireRadioPower && !this.mState.Com2HasPower ? System.Drawing.Color.Red : System.Drawing.Color.White;
        }

        /// <summary>
        /// Called after another component picks a country on its own. Only the first entry of
        /// SelectedCountries stays checked; every other country checkbox is cleared.
        /// </summary>
        [EventSubscription(EventTopics.AutoSelectedNewCountry, typeof(OnUserInterfaceAsync))]
        public void OnAutoSelectNewCountry()
        {
            // Detach each country checkbox's CheckedChanged handler while updating it
            for (var i = this.FlpCountries.Controls.Count - 1; i >= 0; i--)
            {
                var control = (CheckBox)this.FlpCountries.Controls[i];
                // While detached, setting Checked does not run CountryCheckBox_CheckedChanged.
                // That handler would rebuild SelectedCountries from the half-updated checkboxes,
                // then save and publish once per box.
                control.CheckedChanged -= this.CountryCheckBox_CheckedChanged;

                // Unselect any previously selected countries and select the new country
                if (this.mState.SelectedCountries.Count > 0 && this.mState.SelectedCountries[0] == (string)control.Tag)
                {
                    control.Checked = true;
                }
                else
                {
                    control.Checked = false;
                }

                // Reattach the CheckedChanged handler
                control.CheckedChanged += this.CountryCheckBox_CheckedChanged;
            }

            // Update the controller type counts and the Active countries label for the new country
            this.UpdateClipCountsByControllerType();
            this.FilterLabel.Text = $"Active Countries: [{this.mState.SelectedCountries.Count()}]";
        }

        /// <summary>
        /// Adds one checkbox per region flag, skipping None. It only appends, so it is meant to run
        /// once. Counts are appended to the text later, by UpdateClipCountsByRegion.
        /// </summary>
        private void PopulateRegions()
        {
            foreach (Regions region in Enum.GetValues(typeof(Regions)))
            {
                if (region == Regions.None)
                {
                    continue;
                }

                var checkbox = new CheckBox
                {
                    Text = region.ToLabel(),
                    Margin = new System.Windows.Forms.Padding(3, 6, 3, 6),
                    Tag = region,
                    AutoSize = true,
                    Checked = this.mState.SelectedRegions.IsSet(region)
                };

                checkbox.CheckedChanged += this.RegionCheckBox_CheckedChanged;
                this.FlpRegions.Controls.Add(checkbox);
            }
        }

        /// <summary>
        /// Rebuilds the country list from the repository, keeping saved selections. It can run on
        /// every library load because the old checkboxes are removed first.
        /// </summary>
        private void PopulateCountries()
        {
            this.FlpCountries.SuspendLayout();
            
            // Walks backwards so removing a control does not shift the index of the ones still to
            // visit. Each removed checkbox is disposed to free its window handle.
            for (var i = this.FlpCountries.Controls.Count - 1; i >= 0; i--)
            {
                var control = this.FlpCountries.Controls[i];
                this.FlpCountries.Controls.Remove(control);
                control.Dispose();
            }

            // Checked is set in the initializer, before the handler is attached, so building the
            // list raises no selection events.
            foreach (var country in this.mClipRepository.GetCountries())
            {
                var selected = false;
                foreach (var value in this.mState.SelectedCountries)
                {
                    if (value == country)
                    {
                        selected = true;
                        break;
                    }
                }
                
                var checkbox = new CheckBox
                {
                    Text = country,
                    Margin = new System.Windows.Forms.Padding(3, 6, 3, 6),
                    Tag = country,
                    AutoSize = true,
                    Checked = selected
                };

                checkbox.CheckedChanged += this.CountryCheckBox_CheckedChanged;
                this.FlpCountries.Controls.Add(checkbox);
            }

            this.FlpCountries.ResumeLayout();
        }

        /// <summary>
        /// Controller-type counts are read from the checkboxes, so they can be updated before
        /// state. State is set before the save and the publish, so both see the new selection.
        /// </summary>
        private void RegionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateClipCountsByControllerType();

            this.mState.SelectedRegions = this.GetSelectedRegions();
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            this.SelectedRegionsOrCountriesChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same flow as for regions, and it also refreshes the count shown in the filter label. An
        /// empty selection shows "[0]".
        /// </summary>
        private void CountryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateClipCountsByControllerType();

            this.mState.SelectedCountries = this.GetSelectedCountries();
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            this.SelectedRegionsOrCountriesChanged.Invoke(this, EventArgs.Empty);
            this.FilterLabel.Text = $"Active Countries: [{this.mState.SelectedCountries.Count()}]";
        }

        /// <summary>
        /// Adds one radio button per controller type except None. AutoCheck is off so that
        /// ControllerTypeRadioButton_Click decides the selection. TabStop is off so the keyboard
        /// cannot move the selection around the group.
        /// </summary>
        private void PopulateControllerTypes()
        {
            foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
            {
                if (controllerType == ControllerType.None)
                {
                    continue;
                }

                var radioButton = new RadioButton
                {
                    Text = controllerType.ToLabel(),
                    Tag = controllerType,
                    AutoSize = true,
                    Checked = this.mState.SelectedControllerType == controllerType,
                    AutoCheck = false,
                    TabStop = false
                };

                radioButton.Click += this.ControllerTypeRadioButton_Click;
                this.FlpControllerTypes.Controls.Add(radioButton);
            }
        }

        /// <summary>
        /// Handles a manual pick of controller type. Every path ends by syncing all buttons to
        /// state, so no button is left checked that does not match state.
        /// </summary>
        private void ControllerTypeRadioButton_Click(object sender, EventArgs e)
        {
            // If we're in automatic mode, don't allow manual switches. Mono toggles a radio button
            // on click even with AutoCheck off, so the buttons are put back to the state.
            if (this.mConfig.AutomaticMode)
            {
                // In automatic mode, the selection belongs to the automatic logic, so the click is
                // ignored and the buttons are redrawn.
                this.CheckSelectedControllerType();
                return;
            }

            // If clicking the selected radio button, don't do anything but put it back (Mono toggles it)
            var selectedControllerType = (ControllerType)(sender as RadioButton).Tag;

            if (this.mState.SelectedControllerType == selectedControllerType)
            {
                this.CheckSelectedControllerType();
                return;
            }

            // Otherwise set the current to the newly selected controller type
            this.mState.SelectedControllerType = selectedControllerType;
            // State is saved before the buttons are synced and the change is published, so
            // subscribers read the new type from state.
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            this.CheckSelectedControllerType();
            this.SelectedControllerTypeChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Checks only the button whose tagged type equals the state value. If state holds None, no
        /// button has that tag, so none is checked.
        /// </summary>
        private void CheckSelectedControllerType()
        {
            foreach (var radioButton in this.GetControllerTypeRadioButtons())
            {
                radioButton.Checked = (ControllerType)radioButton.Tag == this.mState.SelectedControllerType;
            }
        }

        /// <summary>
        /// Adds each region's clip count to its checkbox, for example a label becoming "&lt;region
        /// label&gt; (42)". The count comes from the repository's counts, looked up by the region
        /// tagged on the checkbox.
        /// </summary>
        private void UpdateClipCountsByRegion()
        {
            var counts = this.mClipRepository.GetClipCountsByRegion();

            foreach (var checkBox in this.GetRegionCheckboxes())
            {
                var region = (Regions)checkBox.Tag;
                checkBox.Text = $"{region.ToLabel()} ({counts[region]})";
            }
        }

        /// <summary>
        /// Same relabelling for countries, keyed by the country name stored in each checkbox's Tag.
        /// </summary>
        private void UpdateClipCountsByCountry()
        {
            var counts = this.mClipRepository.GetClipCountsByCountry();

            foreach (var checkbox in this.GetCountryCheckboxes())
            {
                var country = (string)checkbox.Tag;
                checkbox.Text = $"{country} ({counts[country]})";
            }
        }
        
        /// <summary>
        /// Counts are based on what is currently checked in the active filter, countries or
        /// regions, and not on state. That lets the checkbox handlers call this before they update
        /// state.
        /// </summary>
        private void UpdateClipCountsByControllerType()
        {
            if (this.mState.FilterByCountry)
            {
                var counts = this.mClipRepository.GetClipCountsByControllerType(this.GetSelectedCountries());
            
                foreach (var radioButton in this.GetControllerTypeRadioButtons())
                {
                    var controllerType = (ControllerType)radioButton.Tag;
                    radioButton.Text = $"{controllerType.ToLabel()} ({counts[controllerType]})";
                }
            }
            else
            {
                var counts = this.mClipRepository.GetClipCountsByControllerType(this.GetSelectedRegions());
            
                foreach (var radioButton in this.GetControllerTypeRadioButtons())
                {
                    var controllerType = (ControllerType)radioButton.Tag;
                    radioButton.Text = $"{controllerType.ToLabel()} ({counts[controllerType]})";
                }
            }
        }

        /// <summary>
        /// The cast assumes the panel holds only checkboxes, which PopulateRegions ensures. Copying
        /// to an array gives a snapshot to loop over.
        /// </summary>
        private CheckBox[] GetRegionCheckboxes()
        {
            return this.FlpRegions.Controls.Cast<CheckBox>().ToArray();
        }
        
        private CheckBox[] GetCountryCheckboxes()
        {
            return this.FlpCountries.Controls.Cast<CheckBox>().ToArray();
        }

        private RadioButton[] GetControllerTypeRadioButtons()
        {
            return this.FlpControllerTypes.Controls.Cast<RadioButton>().ToArray();
        }

        /// <summary>
        /// Combines the flags of the checked boxes. For example, two checked regions give their two
        /// flags together, and none checked gives Regions.None.
        /// </summary>
        private Regions GetSelectedRegions()
        {
            var selectedRegions = Regions.None;
            var checkboxes = this.GetRegionCheckboxes();

            foreach (var checkbox in checkboxes)
            {
                if (checkbox.Checked)
                {
                    selectedRegions = selectedRegions.Set((Regions)checkbox.Tag);
                }
            }

            return selectedRegions;
        }

        /// <summary>
        /// Returns the checked country names in panel order, or an empty list when none are
        /// checked.
        /// </summary>
        private List<string> GetSelectedCountries()
        {
            var selectedCountries = new List<string>();

            var checkboxes = this.GetCountryCheckboxes();
            foreach (var checkbox in checkboxes)
            {
                if (checkbox.Checked)
                {
                    selectedCountries.Add((string)checkbox.Tag);
                }
            }

            return selectedCountries;
        }

        /// <summary>
        /// Shown happens once, so the version is appended a single time. MainFormShown is published
        /// before the nearest facilities window is restored.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            this.Text += " v" + Application.ProductVersion;
            this.MainFormShown.Invoke(this, EventArgs.Empty);

            if (this.mState.NearestFacilitiesWindowVisible)
            {
                this.mNearestFacilitiesForm.Show();
            }
        }

        /// <summary>
        /// Publishes closing so subscribers can act before the form goes away. This handler never
        /// cancels the close.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.MainFormClosing.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// WinForms also raises ResizeEnd when the user finishes moving the window. The dialog
        /// cannot be resized, so this is where a dragged position gets saved.
        /// </summary>
        private void MainForm_ResizeEnd(object sender, EventArgs e)
        {
            this.mState.MainWindowLocation = Location;
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opened modally. It is disposed when closed, so each click creates a fresh settings form.
        /// </summary>
        private void BtnSettings_Click(object sender, EventArgs e)
        {
            using (var frmSettings = this.mFormFactory.CreateSettingsForm())
            {
                frmSettings.ShowDialog(this);
            }
        }

        /// <summary>
        /// Toggles between the full layout and the compact one, then saves the choice.
        /// </summary>
        private void BtnExpandCollapse_Click(object sender, EventArgs e)
        {
            if (this.mState.MainWindowExpanded) this.CollapseWindow();
            else this.ExpandWindow();

            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
        }

        private void ExpandWindow()
        {
            this.mState.MainWindowExpanded = true;
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.mExpandedClientHeight);
            this.BtnExpandCollapse.Text = "Collapse";
        }

        /// <summary>
        /// The height is cut to just below the Expand button. With the button at y 81 and 23 high,
        /// Bottom is 104, so the client height becomes 109.
        /// </summary>
        private void CollapseWindow()
        {
            this.mState.MainWindowExpanded = false;
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.BtnExpandCollapse.Bottom + 5);
            this.BtnExpandCollapse.Text = "Expand";
        }

        /// <summary>
        /// Runs on every change while dragging, so playback volume follows the slider live.
        /// </summary>
        private void VolumeMain_VolumeChanged(object sender, EventArgs e)
        {
            this.mState.Volume = this.VolumeMain.Volume;
            this.VolumeChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saving is held until the mouse is released, so a drag causes one save instead of one per
        /// step.
        /// </summary>
        private void VolumeMain_MouseUp(object sender, MouseEventArgs e)
        {
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// AutoCheck is off, so the click does not tick the box. The value is flipped in state,
        /// saved, and then copied to the checkbox before the change is published.
        /// </summary>
        private void ChkPlayChatter_Click(object sender, EventArgs e)
        {
            this.mState.PlayChatter = !this.mState.PlayChatter;
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);

            this.ChkPlayChatter.Checked = this.mState.PlayChatter;
            this.PlayChatterToggled.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches listening to COM1. If the app follows the aircraft's TX radio, the user must
        /// first agree to turn that off.
        /// </summary>
        private void RdoActiveRadioCom1_Click(object sender, EventArgs e)
        {
            // Already active, do nothing but put the buttons back (Mono toggles the clicked one)
            if (this.mState.UseCom1)
            {
                this.SetActiveRadioButtonStates();
                return;
            }

            // If configured to follow the aircraft's TX radio, prompt to disable that
            if (this.mConfig.FollowTxRadio)
            {
                if (this.PromptToDisableFollowTxRadio() == DialogResult.No)
                {
                    // Mono toggles the clicked button even with AutoCheck off
                    this.SetActiveRadioButtonStates();
                    return;
                }

                // This is a settings change, so it is saved through IConfig rather than through
                // StateSaveRequested.
                this.mConfig.FollowTxRadio = false;
                this.mConfig.Save();

                this.FollowTxRadioChanged.Invoke(this, EventArgs.Empty);
            }

            // Otherwise, change to COM1
            this.mState.UseCom1 = true;
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            this.RdoActiveRadioCom1.Checked = true;
            this.RdoActiveRadioCom2.Checked = false;
            this.SelectedRadioChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Mirror of the COM1 handler, with the COM1 and COM2 roles swapped.
        /// </summary>
        private void RdoActiveRadioCom2_Click(object sender, EventArgs e)
        {
            // Already active, do nothing but put the buttons back (Mono toggles the clicked one)
            if (!this.mState.UseCom1)
            {
                this.SetActiveRadioButtonStates();
                return;
            }

            // If configured to follow the aircraft's TX radio, prompt to disable that
            if (this.mConfig.FollowTxRadio)
            {
                if (this.PromptToDisableFollowTxRadio() == DialogResult.No)
                {
                    // Mono toggles the clicked button even with AutoCheck off
                    this.SetActiveRadioButtonStates();
                    return;
                }

                this.mConfig.FollowTxRadio = false;
                this.mConfig.Save();

                this.FollowTxRadioChanged.Invoke(this, EventArgs.Empty);
            }

            // Otherwise, change to COM2
            this.mState.UseCom1 = false;
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            this.RdoActiveRadioCom1.Checked = false;
            this.RdoActiveRadioCom2.Checked = true;
            this.SelectedRadioChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the prompt from the radio in use. With UseCom1 true it reads "currently COM1" and
        /// offers to switch to COM2.
        /// </summary>
        private DialogResult PromptToDisableFollowTxRadio()
        {
            return MessageBox.Show(
                this,
                "FS ATC Chatter is currently configured to use whichever radio is selected for transmit in your aircraft, which is currently "
                + "COM" + (this.mState.UseCom1 ? "1" : "2")
                + ". Would you like to disable this feature and switch to COM" 
                + (this.mState.UseCom1 ? "2" : "1")
                + "?",
                "Disable Following TX Radio?",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Cycles the nearest facilities window: a minimised window is restored, a visible one is
        /// hidden, and a hidden one is shown. Only the hide and show cases change the saved
        /// visibility.
        /// </summary>
        private void BtnNearestFacilities_Click(object sender, EventArgs e)
        {
            if (this.mNearestFacilitiesForm.WindowState == FormWindowState.Minimized)
            {
                this.mNearestFacilitiesForm.WindowState = FormWindowState.Normal;
            }
            else if (this.mNearestFacilitiesForm.Visible)
            {
                this.mNearestFacilitiesForm.Hide();
                this.mState.NearestFacilitiesWindowVisible = false;
                this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            }
            else
            {
                this.mNearestFacilitiesForm.Show();
                this.mState.NearestFacilitiesWindowVisible = true;
                this.StateSaveRequested.Invoke(this, EventArgs.Empty);
                // Set after Show so a window shown while minimised comes up restored.
                this.mNearestFacilitiesForm.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Picks one status line, checking in this order: SayIntentions mode, manual mode,
        /// unpowered radio, center override, no tuned facility, tuned facility.
        /// </summary>
        private void UpdateStatus()
        {
            if (this.mConfig.UseSayIntentions)
            {
                // In SayIntentions mode the automatic-mode checks below are skipped. The label
                // shows either the busy message or the controller type.
                if (this.mState.atcRadioBusy)
                {
                    this.LblStatus.Text = "SayIntentions.AI Radio Busy";
                    this.LblStatus.ForeColor = System.Drawing.Color.Red;
                    return;
                } 
                else
                {
                    this.LblStatus.Text = "SayIntentions.AI ";
                    this.LblStatus.ForeColor = System.Drawing.Color.White;

                    // Departure and destination types share a name. For example, DepartureTower
                    // and DestinationTower both give "SayIntentions.AI Tower".
                    switch (this.mState.SelectedControllerType)
                    {
                        case ControllerType.None:
                            this.LblStatus.Text += "None";
                            break;
                        case ControllerType.DepartureUnicom:
                        case ControllerType.DestinationUnicom:
                            this.LblStatus.Text += "Ctaf";
                            break;
                        case ControllerType.DepartureGround:
                        case ControllerType.DestinationGround:
                            this.LblStatus.Text += "Ground";
                            break;
                        case ControllerType.DepartureTower:
                        case ControllerType.DestinationTower:
                            this.LblStatus.Text += "Tower";
                            break;
                        case ControllerType.ClearanceDelivery:
                            this.LblStatus.Text += "Clearance";
                            break;
                        case ControllerType.Center:
                            this.LblStatus.Text += "Center";
                            break;
                        case ControllerType.Departure:
                            this.LblStatus.Text += "Departure";
                            break;
                        case ControllerType.Approach:
                            this.LblStatus.Text += "Approach";
                            break;
                    }
                    return;
                }
                
            }

            // In manual mode the label is cleared and its colour is left as it was.
            if (!this.mConfig.AutomaticMode)
            {
                this.LblStatus.Text = string.Empty;
                return;
            }

            // A missing radio power takes priority over override and facility. For example, with
            // COM2 in use and unpowered, it shows "COM2 is not powered - chatter paused".
            if (this.mConfig.RequireRadioPower && !this.mState.ActiveRadioHasPower)
            {
                this.LblStatus.Text = $"COM{(this.mState.UseCom1 ? 1 : 2)} is not powered - chatter paused";
                this.LblStatus.ForeColor = System.Drawing.Color.Yellow;
            }
            else if (this.mConfig.CenterOverride && (this.mState.ActiveFrequency == Config.CENTER_OVERRIDE_FREQUENCY))
            {
                this.LblStatus.Text = "OVERRIDE CENTER";
                this.LblStatus.ForeColor = System.Drawing.Color.White;
            }
            else if (this.mState.TunedFacility == null)
            {
                this.LblStatus.Text = "Out of range";
                this.LblStatus.ForeColor = System.Drawing.Color.Yellow;
            }
            else
            {
                this.LblStatus.Text = this.mState.TunedFacility.ToString();
                this.LblStatus.ForeColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Shows only the file name. For example, a muted clip whose path ends in tower1.mp3 shows
        /// "tower1.mp3 (muted)" in yellow. An empty clip clears the label.
        /// </summary>
        private void UpdateCurrentClipLabel()
        {
            if (string.IsNullOrEmpty(this.mState.CurrentClip))
            {
                this.LblCurrentClip.Text = string.Empty;
                return;
            }

            this.LblCurrentClip.Text = $"{Path.GetFileName(this.mState.CurrentClip)}{(this.mState.IsMuted ? " (muted)" : "")}";
            this.LblCurrentClip.ForeColor = this.mState.IsMuted ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
        }

        /// <summary>
        /// Offers the clip library update form when an update is available. The prompt wording
        /// depends on whether a manifest version has been recorded.
        /// </summary>
        private async Task CheckForClipUpdates()
        {
            try
            {
                var prompt = this.mState.ClipManifestVersion != null
                    ? "An update to the ATC audio clip library is available. Would you like to update your library now?"
                    : "It looks like you haven't yet checked for updates to the clip library. Would you like to check now?";

                // The update check runs only when it is enabled, no update form is already open,
                // and paid clips are installed. Because of the short-circuit, IsUpdateAvailable is
                // not called otherwise.
                var checkForUpdates = this.mConfig.CheckForClipUpdates
                    && !this.mState.ClipLibraryUpdateFormVisible
                    && this.mClipRepository.PaidClipsAreInstalled();

                if (checkForUpdates)
                {
                    checkForUpdates = await this.mClipUpdateManager.IsUpdateAvailable();
                }

                if (checkForUpdates)
                {
                    if (MessageBox.Show(this, prompt, "Update Clip Library?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        // Shown modelessly, so the main window stays usable while the update runs.
                        this.mFormFactory.CreateClipLibraryUpdateForm().Show(this);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves state directly and then publishes the toggle. OnFilterByCountryToggled does the
        /// panel swap and the recount when the broker delivers it.
        /// </summary>
        private void FilterByCountry_CheckedChanged(object sender, EventArgs e)
        {
            this.mState.FilterByCountry = this.FilterByCountry.Checked;
            this.mState.Save();
            this.FilterByCountryToggled.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unchecks every box in the visible list. Each box that was checked raises its
        /// CheckedChanged handler, so three checked countries lead to three saves and three change
        /// events.
        /// </summary>
        private void ClearSelected_Click(object sender, EventArgs e)
        {
            if (this.mState.FilterByCountry)
            {
                for (var i = this.FlpCountries.Controls.Count - 1; i >= 0; i--)
                {
                    var control = (CheckBox)this.FlpCountries.Controls[i];
                    control.Checked = false;
                }
            }
            else
            {
                for (var i = this.FlpRegions.Controls.Count - 1; i >= 0; i--)
                {
                    var control = (CheckBox)this.FlpRegions.Controls[i];
                    control.Checked = false;
                }
            }
        }

        /// <summary>
        /// Saves state directly. No event is published, so the new setting takes effect the next
        /// time it is read from state.
        /// </summary>
        private void AutoSelectCountry_CheckedChanged(object sender, EventArgs e)
        {
            this.mState.AutoSelectCountry = this.AutoSelectCountry.Checked;
            this.mState.Save();
        }
    }
}
