namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    partial class SettingsPanelRadios
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ChkAutomaticMode = new System.Windows.Forms.CheckBox();
            this.ChkCenterOverride = new System.Windows.Forms.CheckBox();
            this.ChkRequireRadioPower = new System.Windows.Forms.CheckBox();
            this.ChkFollowTxRadio = new System.Windows.Forms.CheckBox();
            this.ChkUseSayIntentions = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // ChkAutomaticMode
            // 
            this.ChkAutomaticMode.AutoSize = true;
            this.ChkAutomaticMode.Location = new System.Drawing.Point(12, 12);
            this.ChkAutomaticMode.Name = "ChkAutomaticMode";
            this.ChkAutomaticMode.TabIndex = 0;
            this.ChkAutomaticMode.Text = "Automatic mode: choose the controller from the tuned frequency";
            this.ChkAutomaticMode.UseVisualStyleBackColor = true;
            this.ChkAutomaticMode.CheckedChanged += new System.EventHandler(this.ChkAutomaticMode_CheckedChanged);
            // 
            // ChkCenterOverride
            // 
            this.ChkCenterOverride.AutoSize = true;
            this.ChkCenterOverride.Location = new System.Drawing.Point(12, 38);
            this.ChkCenterOverride.Name = "ChkCenterOverride";
            this.ChkCenterOverride.TabIndex = 1;
            this.ChkCenterOverride.UseVisualStyleBackColor = true;
            this.ChkCenterOverride.CheckedChanged += new System.EventHandler(this.ChkCenterOverride_CheckedChanged);
            // 
            // ChkRequireRadioPower
            // 
            this.ChkRequireRadioPower.AutoSize = true;
            this.ChkRequireRadioPower.Location = new System.Drawing.Point(12, 64);
            this.ChkRequireRadioPower.Name = "ChkRequireRadioPower";
            this.ChkRequireRadioPower.TabIndex = 2;
            this.ChkRequireRadioPower.Text = "Pause chatter while the active radio has no power";
            this.ChkRequireRadioPower.UseVisualStyleBackColor = true;
            this.ChkRequireRadioPower.CheckedChanged += new System.EventHandler(this.ChkRequireRadioPower_CheckedChanged);
            // 
            // ChkFollowTxRadio
            // 
            this.ChkFollowTxRadio.AutoSize = true;
            this.ChkFollowTxRadio.Location = new System.Drawing.Point(12, 90);
            this.ChkFollowTxRadio.Name = "ChkFollowTxRadio";
            this.ChkFollowTxRadio.TabIndex = 3;
            this.ChkFollowTxRadio.Text = "Follow the aircraft's transmit (TX) radio";
            this.ChkFollowTxRadio.UseVisualStyleBackColor = true;
            this.ChkFollowTxRadio.CheckedChanged += new System.EventHandler(this.ChkFollowTxRadio_CheckedChanged);
            // 
            // ChkUseSayIntentions
            // 
            this.ChkUseSayIntentions.AutoSize = true;
            this.ChkUseSayIntentions.Location = new System.Drawing.Point(12, 116);
            this.ChkUseSayIntentions.Name = "ChkUseSayIntentions";
            this.ChkUseSayIntentions.TabIndex = 4;
            this.ChkUseSayIntentions.Text = "Use SayIntentions.AI";
            this.ChkUseSayIntentions.UseVisualStyleBackColor = true;
            this.ChkUseSayIntentions.CheckedChanged += new System.EventHandler(this.ChkUseSayIntentions_CheckedChanged);
            // 
            // SettingsPanelRadios
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ChkAutomaticMode);
            this.Controls.Add(this.ChkCenterOverride);
            this.Controls.Add(this.ChkRequireRadioPower);
            this.Controls.Add(this.ChkFollowTxRadio);
            this.Controls.Add(this.ChkUseSayIntentions);
            this.Name = "SettingsPanelRadios";
            this.Size = new System.Drawing.Size(380, 230);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox ChkAutomaticMode;
        private System.Windows.Forms.CheckBox ChkCenterOverride;
        private System.Windows.Forms.CheckBox ChkRequireRadioPower;
        private System.Windows.Forms.CheckBox ChkFollowTxRadio;
        private System.Windows.Forms.CheckBox ChkUseSayIntentions;
    }
}
