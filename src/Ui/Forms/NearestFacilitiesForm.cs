using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using Serilog;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    /// <summary>
    /// Lists the facilities in range, nearest first, filtered by type, and tunes the active radio
    /// to the selected one. MainForm owns the single instance and shows, hides or minimises it.
    /// </summary>
    internal partial class NearestFacilitiesForm : Form
    {
        private readonly IState mState;
        private readonly INearestFacilitiesManager mNearestFacilitiesManager;
        private readonly ISimAdapter mSimAdapter;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.StateSaveRequested)]
        public event EventHandler StateSaveRequested;

        public NearestFacilitiesForm(IEventBroker eventBroker, IState state, INearestFacilitiesManager nearestFacilitiesManager, ISimAdapter simAdapter)
        {
            InitializeComponent();

            this.mState = state;
            this.mNearestFacilitiesManager = nearestFacilitiesManager;
            this.mSimAdapter = simAdapter;

            // One box per facility type; each is checked before its handler is attached, so
            // building the boxes does not toggle the saved filters.
            foreach (FacilityType type in Enum.GetValues(typeof(FacilityType)))
            {
                if (type == FacilityType.None)
                {
                    continue;
                }

                var box = new CheckBox { Name = "Chk" + type, Text = type.ToLabel(), Tag = type, AutoSize = true, Checked = state.NearestFacilitiesFilters.IsSet(type) };
                box.CheckedChanged += this.ChkFilter_CheckedChanged;
                this.FlpFilters.Controls.Add(box);
            }

            eventBroker.Register(this);
        }

        [EventSubscription(EventTopics.NearestFacilitiesListUpdated, typeof(OnUserInterfaceAsync))]
        public void OnNearestFacilitiesListUpdated(object sender, EventArgs e)
        {
            this.UpdateList();
        }

        private Facility SelectedFacility =>
            this.LvwFacilities.SelectedItems.Count == 0 ? null : (Facility)this.LvwFacilities.SelectedItems[0].Tag;

        private void UpdateList()
        {
            // The selected facility is selected again after the rebuild, so a location update
            // does not lose the user's choice.
            var selected = this.SelectedFacility;

            this.LvwFacilities.BeginUpdate();
            this.LvwFacilities.Items.Clear();

            // The manager's list is already nearest first, so filtering keeps that order.
            foreach (var facility in this.mNearestFacilitiesManager.NearestFacilities.Where(x => this.mState.NearestFacilitiesFilters.IsSet(x.Type)))
            {
                this.LvwFacilities.Items.Add(new ListViewItem(new[]
                {
                    facility.Type.ToShortLabel(),
                    facility.Id,
                    facility.Name,
                    facility.Frequency.FormatAsFrequency(),
                    facility.Distance.ToString("0.0"),
                    facility.Country,
                })
                { Tag = facility, Selected = facility == selected });
            }

            this.LvwFacilities.EndUpdate();
        }

        private void ChkFilter_CheckedChanged(object sender, EventArgs e)
        {
            this.mState.NearestFacilitiesFilters = this.mState.NearestFacilitiesFilters.Toggle((FacilityType)((CheckBox)sender).Tag);
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
            this.UpdateList();
        }

        private void BtnTune_Click(object sender, EventArgs e)
        {
            var facility = this.SelectedFacility;

            if (facility == null)
            {
                return;
            }

            // Index 1 is COM1 and 2 is COM2, following the radio chosen in the main window.
            byte index = (byte)(this.mState.UseCom1 ? 1 : 2);
            Log.Information("Tuning COM{Index} to {Facility} on {Frequency}", index, facility, facility.Frequency.FormatAsFrequency());
            this.mSimAdapter.SetComFrequency(index, facility.Frequency);
        }

        private void NearestFacilitiesForm_Load(object sender, EventArgs e)
        {
            // Applied here rather than in the constructor because MainForm_Load sets the first
            // location after this form has been created.
            this.Bounds = new Rectangle(this.mState.NearestFacilitiesWindowLocation, this.mState.NearestFacilitiesWindowSize);
        }

        /// <summary>
        /// Handles Move and ResizeEnd. A minimised window reports an off-screen location, so only
        /// a visible window in the normal state is saved.
        /// </summary>
        private void NearestFacilitiesForm_BoundsChanged(object sender, EventArgs e)
        {
            if (!this.Visible || this.WindowState != FormWindowState.Normal)
            {
                return;
            }

            this.mState.NearestFacilitiesWindowLocation = this.Location;
            this.mState.NearestFacilitiesWindowSize = this.Size;
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closing by the user only hides the window; the single instance lives as long as
        /// MainForm.
        /// </summary>
        private void NearestFacilitiesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }

            e.Cancel = true;
            this.Hide();
            this.mState.NearestFacilitiesWindowVisible = false;
            this.StateSaveRequested.Invoke(this, EventArgs.Empty);
        }
    }
}
