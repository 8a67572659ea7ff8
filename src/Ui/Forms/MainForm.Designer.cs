namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.BtnSettings = new System.Windows.Forms.Button();
            this.ChkPlayChatter = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LblSimulatorConnectionStatus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.RdoActiveRadioCom2 = new System.Windows.Forms.RadioButton();
            this.RdoActiveRadioCom1 = new System.Windows.Forms.RadioButton();
            this.VolumeMain = new NAudio.Gui.VolumeSlider();
            this.FilterLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.FlpRegions = new System.Windows.Forms.FlowLayoutPanel();
            this.FlpControllerTypes = new System.Windows.Forms.FlowLayoutPanel();
            this.BtnNearestFacilities = new System.Windows.Forms.Button();
            this.BtnExpandCollapse = new System.Windows.Forms.Button();
            this.LblCurrentClip = new System.Windows.Forms.Label();
            this.LblStatus = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.FilterByCountry = new System.Windows.Forms.CheckBox();
            this.FlpCountries = new System.Windows.Forms.FlowLayoutPanel();
            this.ClearSelected = new System.Windows.Forms.Button();
            this.AutoSelectCountry = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnSettings
            // 
            this.BtnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnSettings.Location = new System.Drawing.Point(140, 81);
            this.BtnSettings.Name = "BtnSettings";
            this.BtnSettings.Size = new System.Drawing.Size(83, 23);
            this.BtnSettings.TabIndex = 8;
            this.BtnSettings.Text = "Settings";
            this.BtnSettings.UseVisualStyleBackColor = false;
            this.BtnSettings.Click += new System.EventHandler(this.BtnSettings_Click);
            // 
            // ChkPlayChatter
            // 
            this.ChkPlayChatter.AutoCheck = false;
            this.ChkPlayChatter.AutoSize = true;
            this.ChkPlayChatter.Location = new System.Drawing.Point(15, 35);
            this.ChkPlayChatter.Name = "ChkPlayChatter";
            this.ChkPlayChatter.Size = new System.Drawing.Size(83, 17);
            this.ChkPlayChatter.TabIndex = 3;
            this.ChkPlayChatter.Text = "Play Chatter";
            this.ChkPlayChatter.UseVisualStyleBackColor = true;
            this.ChkPlayChatter.Click += new System.EventHandler(this.ChkPlayChatter_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Simulator:";
            // 
            // LblSimulatorConnectionStatus
            // 
            this.LblSimulatorConnectionStatus.AutoSize = true;
            this.LblSimulatorConnectionStatus.ForeColor = System.Drawing.Color.Yellow;
            this.LblSimulatorConnectionStatus.Location = new System.Drawing.Point(65, 14);
            this.LblSimulatorConnectionStatus.Name = "LblSimulatorConnectionStatus";
            this.LblSimulatorConnectionStatus.Size = new System.Drawing.Size(61, 13);
            this.LblSimulatorConnectionStatus.TabIndex = 1;
            this.LblSimulatorConnectionStatus.Text = "Connecting";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.RdoActiveRadioCom2);
            this.panel1.Controls.Add(this.RdoActiveRadioCom1);
            this.panel1.Location = new System.Drawing.Point(154, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(218, 17);
            this.panel1.TabIndex = 2;
            // 
            // RdoActiveRadioCom2
            // 
            this.RdoActiveRadioCom2.AutoCheck = false;
            this.RdoActiveRadioCom2.AutoSize = true;
            this.RdoActiveRadioCom2.Location = new System.Drawing.Point(113, 0);
            this.RdoActiveRadioCom2.Name = "RdoActiveRadioCom2";
            this.RdoActiveRadioCom2.Size = new System.Drawing.Size(103, 17);
            this.RdoActiveRadioCom2.TabIndex = 1;
            this.RdoActiveRadioCom2.Text = "COM2 (126.800)";
            this.RdoActiveRadioCom2.UseVisualStyleBackColor = true;
            this.RdoActiveRadioCom2.Click += new System.EventHandler(this.RdoActiveRadioCom2_Click);
            // 
            // RdoActiveRadioCom1
            // 
            this.RdoActiveRadioCom1.AutoCheck = false;
            this.RdoActiveRadioCom1.AutoSize = true;
            this.RdoActiveRadioCom1.Location = new System.Drawing.Point(0, 0);
            this.RdoActiveRadioCom1.Name = "RdoActiveRadioCom1";
            this.RdoActiveRadioCom1.Size = new System.Drawing.Size(103, 17);
            this.RdoActiveRadioCom1.TabIndex = 0;
            this.RdoActiveRadioCom1.Text = "COM1 (128.300)";
            this.RdoActiveRadioCom1.UseVisualStyleBackColor = true;
            this.RdoActiveRadioCom1.Click += new System.EventHandler(this.RdoActiveRadioCom1_Click);
            // 
            // VolumeMain
            // 
            this.VolumeMain.BackColor = System.Drawing.Color.Silver;
            this.VolumeMain.ForeColor = System.Drawing.Color.IndianRed;
            this.VolumeMain.Location = new System.Drawing.Point(172, 36);
            this.VolumeMain.Name = "VolumeMain";
            this.VolumeMain.Size = new System.Drawing.Size(198, 16);
            this.VolumeMain.TabIndex = 5;
            this.VolumeMain.VolumeChanged += new System.EventHandler(this.VolumeMain_VolumeChanged);
            this.VolumeMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VolumeMain_MouseUp);
            // 
            // FilterLabel
            // 
            this.FilterLabel.AutoSize = true;
            this.FilterLabel.Location = new System.Drawing.Point(12, 135);
            this.FilterLabel.Name = "FilterLabel";
            this.FilterLabel.Size = new System.Drawing.Size(88, 13);
            this.FilterLabel.TabIndex = 10;
            this.FilterLabel.Text = "Active Region(s):";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(237, 135);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(118, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "Current Controller Type:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(123, 37);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Volume:";
            // 
            // FlpRegions
            // 
            this.FlpRegions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FlpRegions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.FlpRegions.Location = new System.Drawing.Point(12, 151);
            this.FlpRegions.Name = "FlpRegions";
            this.FlpRegions.Size = new System.Drawing.Size(220, 233);
            this.FlpRegions.TabIndex = 11;
            this.FlpRegions.WrapContents = false;
            // 
            // FlpControllerTypes
            // 
            this.FlpControllerTypes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FlpControllerTypes.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.FlpControllerTypes.Location = new System.Drawing.Point(238, 151);
            this.FlpControllerTypes.Name = "FlpControllerTypes";
            this.FlpControllerTypes.Size = new System.Drawing.Size(172, 233);
            this.FlpControllerTypes.TabIndex = 13;
            this.FlpControllerTypes.WrapContents = false;
            // 
            // BtnNearestFacilities
            // 
            this.BtnNearestFacilities.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnNearestFacilities.Location = new System.Drawing.Point(268, 81);
            this.BtnNearestFacilities.Name = "BtnNearestFacilities";
            this.BtnNearestFacilities.Size = new System.Drawing.Size(102, 23);
            this.BtnNearestFacilities.TabIndex = 9;
            this.BtnNearestFacilities.Text = "Nearest Facilities";
            this.BtnNearestFacilities.UseVisualStyleBackColor = false;
            this.BtnNearestFacilities.Click += new System.EventHandler(this.BtnNearestFacilities_Click);
            // 
            // BtnExpandCollapse
            // 
            this.BtnExpandCollapse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnExpandCollapse.Location = new System.Drawing.Point(12, 81);
            this.BtnExpandCollapse.Name = "BtnExpandCollapse";
            this.BtnExpandCollapse.Size = new System.Drawing.Size(83, 23);
            this.BtnExpandCollapse.TabIndex = 7;
            this.BtnExpandCollapse.Text = "Collapse";
            this.BtnExpandCollapse.UseVisualStyleBackColor = false;
            this.BtnExpandCollapse.Click += new System.EventHandler(this.BtnExpandCollapse_Click);
            // 
            // LblCurrentClip
            // 
            this.LblCurrentClip.AutoSize = true;
            this.LblCurrentClip.Location = new System.Drawing.Point(179, 0);
            this.LblCurrentClip.Name = "LblCurrentClip";
            this.LblCurrentClip.Size = new System.Drawing.Size(99, 13);
            this.LblCurrentClip.TabIndex = 1;
            this.LblCurrentClip.Text = "US-DRO-4001.mp3";
            // 
            // LblStatus
            // 
            this.LblStatus.AutoSize = true;
            this.LblStatus.Location = new System.Drawing.Point(3, 0);
            this.LblStatus.Name = "LblStatus";
            this.LblStatus.Size = new System.Drawing.Size(170, 13);
            this.LblStatus.TabIndex = 0;
            this.LblStatus.Text = "EGTT Center London Area Control";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.LblStatus);
            this.flowLayoutPanel1.Controls.Add(this.LblCurrentClip);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(7, 58);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(362, 16);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // FilterByCountry
            // 
            this.FilterByCountry.AutoSize = true;
            this.FilterByCountry.Location = new System.Drawing.Point(15, 113);
            this.FilterByCountry.Name = "FilterByCountry";
            this.FilterByCountry.Size = new System.Drawing.Size(102, 17);
            this.FilterByCountry.TabIndex = 14;
            this.FilterByCountry.Text = "Filter By Country";
            this.FilterByCountry.UseVisualStyleBackColor = true;
            this.FilterByCountry.CheckedChanged += new System.EventHandler(this.FilterByCountry_CheckedChanged);
            // 
            // FlpCountries
            // 
            this.FlpCountries.AutoScroll = true;
            this.FlpCountries.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FlpCountries.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.FlpCountries.Location = new System.Drawing.Point(12, 151);
            this.FlpCountries.Name = "FlpCountries";
            this.FlpCountries.Size = new System.Drawing.Size(220, 233);
            this.FlpCountries.TabIndex = 15;
            this.FlpCountries.WrapContents = false;
            // 
            // ClearSelected
            // 
            this.ClearSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ClearSelected.Location = new System.Drawing.Point(268, 110);
            this.ClearSelected.Name = "ClearSelected";
            this.ClearSelected.Size = new System.Drawing.Size(100, 22);
            this.ClearSelected.TabIndex = 16;
            this.ClearSelected.Text = "Clear Selected";
            this.ClearSelected.UseVisualStyleBackColor = false;
            this.ClearSelected.Click += new System.EventHandler(this.ClearSelected_Click);
            // 
            // AutoSelectCountry
            // 
            this.AutoSelectCountry.AutoSize = true;
            this.AutoSelectCountry.Location = new System.Drawing.Point(126, 114);
            this.AutoSelectCountry.Name = "AutoSelectCountry";
            this.AutoSelectCountry.Size = new System.Drawing.Size(81, 17);
            this.AutoSelectCountry.TabIndex = 17;
            this.AutoSelectCountry.Text = "Auto Select";
            this.AutoSelectCountry.UseVisualStyleBackColor = true;
            this.AutoSelectCountry.CheckedChanged += new System.EventHandler(this.AutoSelectCountry_CheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.ClientSize = new System.Drawing.Size(421, 397);
            this.Controls.Add(this.AutoSelectCountry);
            this.Controls.Add(this.ClearSelected);
            this.Controls.Add(this.FlpCountries);
            this.Controls.Add(this.FilterByCountry);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.BtnExpandCollapse);
            this.Controls.Add(this.BtnNearestFacilities);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.FilterLabel);
            this.Controls.Add(this.VolumeMain);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.LblSimulatorConnectionStatus);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ChkPlayChatter);
            this.Controls.Add(this.BtnSettings);
            this.Controls.Add(this.FlpRegions);
            this.Controls.Add(this.FlpControllerTypes);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FS ATC Chatter";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ResizeEnd += new System.EventHandler(this.MainForm_ResizeEnd);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button BtnSettings;
        private System.Windows.Forms.CheckBox ChkPlayChatter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LblSimulatorConnectionStatus;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton RdoActiveRadioCom2;
        private System.Windows.Forms.RadioButton RdoActiveRadioCom1;
        private NAudio.Gui.VolumeSlider VolumeMain;
        private System.Windows.Forms.Label FilterLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.FlowLayoutPanel FlpRegions;
        private System.Windows.Forms.FlowLayoutPanel FlpControllerTypes;
        private System.Windows.Forms.Button BtnNearestFacilities;
        private System.Windows.Forms.Button BtnExpandCollapse;
        private System.Windows.Forms.Label LblCurrentClip;
        private System.Windows.Forms.Label LblStatus;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox FilterByCountry;
        private System.Windows.Forms.FlowLayoutPanel FlpCountries;
        private System.Windows.Forms.Button ClearSelected;
        private System.Windows.Forms.CheckBox AutoSelectCountry;
    }
}
