/*
 * Drives a settings page of five checkboxes tied to radio-related config values. Populate copies
 * each value from mConfig into its checkbox. When the user toggles a box, its CheckedChanged
 * handler passes Apply two things: a lambda that writes the box's Checked state back into mConfig,
 * and the event to raise for that setting. Four settings are published as broker events, so
 * subscribers to those topics can react; UseSayIntentions only updates the config.
 */
using System;
using System.Reflection;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    public partial class SettingsPanelRadios : BaseSettingsPanel, ISettingsPanel
    {
        /// <summary>
        /// Published under the AutomaticModeChanged topic, so it reaches every method subscribed to
        /// that same topic string; the other three events follow the same pattern with their own
        /// topics.
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.AutomaticModeChanged)]
        public event EventHandler AutomaticModeChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.CenterOverrideChanged)]
        public event EventHandler CenterOverrideChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.RequireRadioPowerChanged)]
        public event EventHandler RequireRadioPowerChanged;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.FollowTxRadioChanged)]
        public event EventHandler FollowTxRadioChanged;

        public SettingsPanelRadios(IConfig config, IEventBroker eventBroker) : base(config, eventBroker)
        {
            InitializeComponent();
            // The checkbox caption is built at run time from the CENTER_OVERRIDE_FREQUENCY
            // constant, so the text always shows the frequency the code actually uses.
            this.ChkCenterOverride.Text = $"Play Center chatter whenever tuned to {Config.CENTER_OVERRIDE_FREQUENCY.FormatAsFrequency()}";
        }

        /// <summary>
        /// Loads the current config into the five checkboxes; call it before the panel is shown, or
        /// the boxes keep their designer defaults.
        /// </summary>
        public void Populate()
        {
            // Setting Checked raises CheckedChanged whenever the value actually changes. The
            // handlers below therefore run during these assignments, and they see mPopulating as
            // true.
            this.mPopulating = true;
            this.ChkAutomaticMode.Checked = this.mConfig.AutomaticMode;
            this.ChkCenterOverride.Checked = this.mConfig.CenterOverride;
            this.ChkRequireRadioPower.Checked = this.mConfig.RequireRadioPower;
            this.ChkFollowTxRadio.Checked = this.mConfig.FollowTxRadio;
            this.ChkUseSayIntentions.Checked = this.mConfig.UseSayIntentions;
            this.mPopulating = false;
        }

        private void ChkAutomaticMode_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.AutomaticMode = this.ChkAutomaticMode.Checked, this.AutomaticModeChanged);
        }

        private void ChkCenterOverride_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.CenterOverride = this.ChkCenterOverride.Checked, this.CenterOverrideChanged);
        }

        private void ChkRequireRadioPower_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.RequireRadioPower = this.ChkRequireRadioPower.Checked, this.RequireRadioPowerChanged);
        }

        private void ChkFollowTxRadio_CheckedChanged(object sender, EventArgs e)
        {
            this.Apply(() => this.mConfig.FollowTxRadio = this.ChkFollowTxRadio.Checked, this.FollowTxRadioChanged);
        }

        private void ChkUseSayIntentions_CheckedChanged(object sender, EventArgs e)
        {
            // No event is passed here, so changing UseSayIntentions notifies no broker
            // subscribers; only mConfig is updated.
            this.Apply(() => this.mConfig.UseSayIntentions = this.ChkUseSayIntentions.Checked, null);
        }
    }
}
