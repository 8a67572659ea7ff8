/*
 * Lists the DirectSound output devices and stores the chosen device's GUID as a string in the
 * config. The list is filled once in the constructor, so a device attached later appears only in a
 * newly built panel. Populate selects the entry whose GUID matches the saved value, or clears the
 * selection when none does.
 */
using System;
using System.Linq;
using System.Reflection;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using NAudio.Wave;
using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    public partial class SettingsPanelOutputDevice : BaseSettingsPanel, ISettingsPanel
    {
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.OutputDeviceChanged)]
        public event EventHandler OutputDeviceChanged;

        public SettingsPanelOutputDevice(IConfig config, IEventBroker eventBroker) : base(config, eventBroker)
        {
            InitializeComponent();
            this.LstDevices.Items.AddRange(DirectSoundOut.Devices.ToArray());
        }

        public void Populate()
        {
            this.mPopulating = true;
            // The comparison uses the GUID's default string form, the same form the selection
            // handler writes.
            this.LstDevices.SelectedItem = this.LstDevices.Items.Cast<DirectSoundDeviceInfo>()
                .FirstOrDefault(device => device.Guid.ToString() == this.mConfig.OutputDevice);
            this.mPopulating = false;
        }

        private void LstDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            var device = (DirectSoundDeviceInfo)this.LstDevices.SelectedItem;
            this.Apply(() =>
            {
                // Stored as Guid.ToString() so that Populate's string comparison finds this device
                // again.
                this.mConfig.OutputDevice = device.Guid.ToString();
                Log.Information("Output device set to {Device}", device.Description);
            }, this.OutputDeviceChanged);
        }
    }
}
