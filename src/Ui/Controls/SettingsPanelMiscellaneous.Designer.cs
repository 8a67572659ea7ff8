namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    partial class SettingsPanelMiscellaneous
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
            this.ChkAlwaysOnTop = new System.Windows.Forms.CheckBox();
            this.ChkMinimizeOnStartup = new System.Windows.Forms.CheckBox();
            this.ChkCloseOnSimDisconnected = new System.Windows.Forms.CheckBox();
            this.ChkCheckForUpdates = new System.Windows.Forms.CheckBox();
            this.ChkCheckForBetaVersions = new System.Windows.Forms.CheckBox();
            this.ChkCheckForClipUpdates = new System.Windows.Forms.CheckBox();
            this.ChkUseLittleNavMap = new System.Windows.Forms.CheckBox();
            this.LblDelay = new System.Windows.Forms.Label();
            this.SpinMinimumDelay = new System.Windows.Forms.NumericUpDown();
            this.LblDelayTo = new System.Windows.Forms.Label();
            this.SpinMaximumDelay = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.SpinMinimumDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinMaximumDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // ChkAlwaysOnTop
            // 
            this.ChkAlwaysOnTop.AutoSize = true;
            this.ChkAlwaysOnTop.Location = new System.Drawing.Point(12, 12);
            this.ChkAlwaysOnTop.Name = "ChkAlwaysOnTop";
            this.ChkAlwaysOnTop.TabIndex = 0;
            this.ChkAlwaysOnTop.Text = "Keep the main window on top";
            this.ChkAlwaysOnTop.UseVisualStyleBackColor = true;
            this.ChkAlwaysOnTop.CheckedChanged += new System.EventHandler(this.ChkAlwaysOnTop_CheckedChanged);
            // 
            // ChkMinimizeOnStartup
            // 
            this.ChkMinimizeOnStartup.AutoSize = true;
            this.ChkMinimizeOnStartup.Location = new System.Drawing.Point(12, 38);
            this.ChkMinimizeOnStartup.Name = "ChkMinimizeOnStartup";
            this.ChkMinimizeOnStartup.TabIndex = 1;
            this.ChkMinimizeOnStartup.Text = "Minimize on startup";
            this.ChkMinimizeOnStartup.UseVisualStyleBackColor = true;
            this.ChkMinimizeOnStartup.CheckedChanged += new System.EventHandler(this.ChkMinimizeOnStartup_CheckedChanged);
            // 
            // ChkCloseOnSimDisconnected
            // 
            this.ChkCloseOnSimDisconnected.AutoSize = true;
            this.ChkCloseOnSimDisconnected.Location = new System.Drawing.Point(12, 64);
            this.ChkCloseOnSimDisconnected.Name = "ChkCloseOnSimDisconnected";
            this.ChkCloseOnSimDisconnected.TabIndex = 2;
            this.ChkCloseOnSimDisconnected.Text = "Close when the simulator disconnects";
            this.ChkCloseOnSimDisconnected.UseVisualStyleBackColor = true;
            this.ChkCloseOnSimDisconnected.CheckedChanged += new System.EventHandler(this.ChkCloseOnSimDisconnected_CheckedChanged);
            // 
            // ChkCheckForUpdates
            // 
            this.ChkCheckForUpdates.AutoSize = true;
            this.ChkCheckForUpdates.Location = new System.Drawing.Point(12, 90);
            this.ChkCheckForUpdates.Name = "ChkCheckForUpdates";
            this.ChkCheckForUpdates.TabIndex = 3;
            this.ChkCheckForUpdates.Text = "Check for program updates";
            this.ChkCheckForUpdates.UseVisualStyleBackColor = true;
            this.ChkCheckForUpdates.CheckedChanged += new System.EventHandler(this.ChkCheckForUpdates_CheckedChanged);
            // 
            // ChkCheckForBetaVersions
            // 
            this.ChkCheckForBetaVersions.AutoSize = true;
            this.ChkCheckForBetaVersions.Location = new System.Drawing.Point(30, 116);
            this.ChkCheckForBetaVersions.Name = "ChkCheckForBetaVersions";
            this.ChkCheckForBetaVersions.TabIndex = 4;
            this.ChkCheckForBetaVersions.Text = "Include beta versions";
            this.ChkCheckForBetaVersions.UseVisualStyleBackColor = true;
            this.ChkCheckForBetaVersions.CheckedChanged += new System.EventHandler(this.ChkCheckForBetaVersions_CheckedChanged);
            // 
            // ChkCheckForClipUpdates
            // 
            this.ChkCheckForClipUpdates.AutoSize = true;
            this.ChkCheckForClipUpdates.Location = new System.Drawing.Point(12, 142);
            this.ChkCheckForClipUpdates.Name = "ChkCheckForClipUpdates";
            this.ChkCheckForClipUpdates.TabIndex = 5;
            this.ChkCheckForClipUpdates.Text = "Check for clip library updates";
            this.ChkCheckForClipUpdates.UseVisualStyleBackColor = true;
            this.ChkCheckForClipUpdates.CheckedChanged += new System.EventHandler(this.ChkCheckForClipUpdates_CheckedChanged);
            // 
            // ChkUseLittleNavMap
            // 
            this.ChkUseLittleNavMap.AutoSize = true;
            this.ChkUseLittleNavMap.Location = new System.Drawing.Point(12, 168);
            this.ChkUseLittleNavMap.Name = "ChkUseLittleNavMap";
            this.ChkUseLittleNavMap.TabIndex = 6;
            this.ChkUseLittleNavMap.Text = "Use the Little Navmap database for facilities";
            this.ChkUseLittleNavMap.UseVisualStyleBackColor = true;
            this.ChkUseLittleNavMap.CheckedChanged += new System.EventHandler(this.ChkUseLittleNavMap_CheckedChanged);
            // 
            // LblDelay
            // 
            this.LblDelay.AutoSize = true;
            this.LblDelay.Location = new System.Drawing.Point(9, 200);
            this.LblDelay.Name = "LblDelay";
            this.LblDelay.TabIndex = 7;
            this.LblDelay.Text = "Seconds between clips:";
            // 
            // SpinMinimumDelay
            // 
            this.SpinMinimumDelay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.SpinMinimumDelay.ForeColor = System.Drawing.Color.White;
            this.SpinMinimumDelay.Location = new System.Drawing.Point(140, 198);
            this.SpinMinimumDelay.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            this.SpinMinimumDelay.Name = "SpinMinimumDelay";
            this.SpinMinimumDelay.Size = new System.Drawing.Size(50, 20);
            this.SpinMinimumDelay.TabIndex = 8;
            this.SpinMinimumDelay.ValueChanged += new System.EventHandler(this.SpinMinimumDelay_ValueChanged);
            // 
            // LblDelayTo
            // 
            this.LblDelayTo.AutoSize = true;
            this.LblDelayTo.Location = new System.Drawing.Point(196, 200);
            this.LblDelayTo.Name = "LblDelayTo";
            this.LblDelayTo.TabIndex = 9;
            this.LblDelayTo.Text = "to";
            // 
            // SpinMaximumDelay
            // 
            this.SpinMaximumDelay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.SpinMaximumDelay.ForeColor = System.Drawing.Color.White;
            this.SpinMaximumDelay.Location = new System.Drawing.Point(218, 198);
            this.SpinMaximumDelay.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            this.SpinMaximumDelay.Name = "SpinMaximumDelay";
            this.SpinMaximumDelay.Size = new System.Drawing.Size(50, 20);
            this.SpinMaximumDelay.TabIndex = 10;
            this.SpinMaximumDelay.ValueChanged += new System.EventHandler(this.SpinMaximumDelay_ValueChanged);
            // 
            // SettingsPanelMiscellaneous
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ChkAlwaysOnTop);
            this.Controls.Add(this.ChkMinimizeOnStartup);
            this.Controls.Add(this.ChkCloseOnSimDisconnected);
            this.Controls.Add(this.ChkCheckForUpdates);
            this.Controls.Add(this.ChkCheckForBetaVersions);
            this.Controls.Add(this.ChkCheckForClipUpdates);
            this.Controls.Add(this.ChkUseLittleNavMap);
            this.Controls.Add(this.LblDelay);
            this.Controls.Add(this.SpinMinimumDelay);
            this.Controls.Add(this.LblDelayTo);
            this.Controls.Add(this.SpinMaximumDelay);
            this.Name = "SettingsPanelMiscellaneous";
            this.Size = new System.Drawing.Size(380, 230);
            ((System.ComponentModel.ISupportInitialize)(this.SpinMinimumDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinMaximumDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox ChkAlwaysOnTop;
        private System.Windows.Forms.CheckBox ChkMinimizeOnStartup;
        private System.Windows.Forms.CheckBox ChkCloseOnSimDisconnected;
        private System.Windows.Forms.CheckBox ChkCheckForUpdates;
        private System.Windows.Forms.CheckBox ChkCheckForBetaVersions;
        private System.Windows.Forms.CheckBox ChkCheckForClipUpdates;
        private System.Windows.Forms.CheckBox ChkUseLittleNavMap;
        private System.Windows.Forms.Label LblDelay;
        private System.Windows.Forms.NumericUpDown SpinMinimumDelay;
        private System.Windows.Forms.Label LblDelayTo;
        private System.Windows.Forms.NumericUpDown SpinMaximumDelay;
    }
}
