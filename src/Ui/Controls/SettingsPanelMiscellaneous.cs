/*
 * Mirrors general program settings into seven checkboxes and two delay spinners and writes each
 * change back to the config. Populate copies the config values into the controls with mPopulating
 * set, because assigning Checked or Value fires the same change handlers a user click does. Each
 * handler passes Apply a lambda that sets its one config field, plus the event to publish. Only
 * always-on-top and the Little Navmap option supply an event; the rest pass null.
 */
using System;
using System.Reflection;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    public partial class SettingsPanelMiscellaneous : BaseSettingsPanel, ISettingsPanel
    {
        /// <summary>
        /// Handed to Apply only by the always-on-top checkbox handler.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.AlwaysOnTopChanged)]
        public event EventHandler AlwaysOnTopChanged;

        /// <summary>
        /// Handed to Apply only by the Little Navmap checkbox handler.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.UseLittleNavMapStateChanged)]
        public event EventHandler UseLittleNavMapStateChanged;

        public SettingsPanelMiscellaneous(IConfig config, IEventBroker eventBroker) : base(config, eventBroker)
        {
            InitializeComponent();
        }

        public void Populate()
        {
            // Every control write below can fire its change handler, and that handler runs while
            // this flag is set.
            this.mPopulating = true;
            this.ChkAlwaysOnTop.Checked = this.mConfig.AlwaysOnTop;
            this.ChkMinimizeOnStartup.Checked = this.mConfig.MinimizeOnStartup;
            this.ChkCloseOnSimDisconnected.Checked = this.mConfig.CloseOnSimDisconnected;
            this.ChkCheckForUpdates.Checked = this.mConfig.CheckForUpdates;
            this.ChkCheckForBetaVersions.Checked = this.mConfig.CheckForBetaVersions;
            this.ChkCheckForClipUpdates.Checked = this.mConfig.CheckForClipUpdates;
            this.ChkUseLittleNavMap.Checked = this.mConfig.UseLittleNavMap;
            // Assigning a value outside the spinner's range of 0 to 300 throws
            // ArgumentOutOfRangeException, so both config delays must lie in that range.
            this.SpinMinimumDelay.Value = this.mConfig.MinimumDelay;
            this.SpinMaximumDelay.Value = this.mConfig.MaximumDelay;
            this.mPopulating = false;
        }

        private void ChkAlwaysOnTop_CheckedChanged(object sender, EventArgs e)
        {
            // The lambda reads Checked at the time Apply runs it, not when the handler was
            // entered.
            this.Apply(() => this.mConfig.AlwaysOnTop = this.ChkAlwaysOnTop.Checked, this.AlwaysOnTopChanged);
        }

        private void ChkMinimizeOnStartup_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.MinimizeOnStartup = this.ChkMinimizeOnStartup.Checked, null);
        }

        private void ChkCloseOnSimDisconnected_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.CloseOnSimDisconnected = this.ChkCloseOnSimDisconnected.Checked, null);
        }

        private void ChkCheckForUpdates_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.CheckForUpdates = this.ChkCheckForUpdates.Checked, null);
        }

        private void ChkCheckForBetaVersions_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.CheckForBetaVersions = this.ChkCheckForBetaVersions.Checked, null);
        }

        private void ChkCheckForClipUpdates_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.CheckForClipUpdates = this.ChkCheckForClipUpdates.Checked, null);
        }

        private void ChkUseLittleNavMap_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.UseLittleNavMap = this.ChkUseLittleNavMap.Checked, this.UseLittleNavMapStateChanged);
        }

        private void SpinMinimumDelay_ValueChanged(object sender, EventArgs e)
        {
            // The decimal spinner value is cast to int; with no DecimalPlaces set it holds whole
            // seconds. Each spinner writes only its own field, independent of the other.
            this.Apply(() => this.mConfig.MinimumDelay = (int)this.SpinMinimumDelay.Value, null);
        }

        private void SpinMaximumDelay_ValueChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.MaximumDelay = (int)this.SpinMaximumDelay.Value, null);
        }
    }
}
