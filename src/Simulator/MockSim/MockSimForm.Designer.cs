namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator.MockSim
{
    partial class MockSimForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MockSimForm));
            this.label2 = new System.Windows.Forms.Label();
            this.SpinLongitude = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.SpinLatitude = new System.Windows.Forms.NumericUpDown();
            this.ChkPaused = new System.Windows.Forms.CheckBox();
            this.BtnCom2FreqSwap = new System.Windows.Forms.Button();
            this.BtnCom1FreqSwap = new System.Windows.Forms.Button();
            this.SpinCom2FreqStandby = new System.Windows.Forms.NumericUpDown();
            this.SpinCom1FreqStandby = new System.Windows.Forms.NumericUpDown();
            this.label21 = new System.Windows.Forms.Label();
            this.ChkCom2Tx = new System.Windows.Forms.CheckBox();
            this.SpinCom2Freq = new System.Windows.Forms.NumericUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.ChkCom1Tx = new System.Windows.Forms.CheckBox();
            this.SpinCom1Freq = new System.Windows.Forms.NumericUpDown();
            this.panel1 = new System.Windows.Forms.Panel();
            this.RdoConnectionStatusConnected = new System.Windows.Forms.RadioButton();
            this.RdoConnectionStatusConnecting = new System.Windows.Forms.RadioButton();
            this.RdoConnectionStatusDisconnected = new System.Windows.Forms.RadioButton();
            this.BtnSetLocation = new System.Windows.Forms.Button();
            this.PnlControls = new System.Windows.Forms.Panel();
            this.ChkMasterPowerOn = new System.Windows.Forms.CheckBox();
            this.ChkAvionicsPowerOn = new System.Windows.Forms.CheckBox();
            this.ChkCom1Failed = new System.Windows.Forms.CheckBox();
            this.ChkCom2Failed = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.SpinLongitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinLatitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom2FreqStandby)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom1FreqStandby)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom2Freq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom1Freq)).BeginInit();
            this.panel1.SuspendLayout();
            this.PnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(114, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Longitude";
            // 
            // SpinLongitude
            // 
            this.SpinLongitude.DecimalPlaces = 7;
            this.SpinLongitude.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
            this.SpinLongitude.Location = new System.Drawing.Point(105, 53);
            this.SpinLongitude.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            this.SpinLongitude.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
            this.SpinLongitude.Name = "SpinLongitude";
            this.SpinLongitude.Size = new System.Drawing.Size(87, 20);
            this.SpinLongitude.TabIndex = 4;
            this.SpinLongitude.Value = new decimal(new int[] { 731478512, 0, 0, -2147024896 });
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Latitude";
            // 
            // SpinLatitude
            // 
            this.SpinLatitude.DecimalPlaces = 7;
            this.SpinLatitude.Increment = new decimal(new int[] { 1, 0, 0, 327680 });
            this.SpinLatitude.Location = new System.Drawing.Point(12, 53);
            this.SpinLatitude.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.SpinLatitude.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
            this.SpinLatitude.Name = "SpinLatitude";
            this.SpinLatitude.Size = new System.Drawing.Size(87, 20);
            this.SpinLatitude.TabIndex = 2;
            this.SpinLatitude.Value = new decimal(new int[] { 444656866, 0, 0, 458752 });
            // 
            // ChkPaused
            // 
            this.ChkPaused.AutoSize = true;
            this.ChkPaused.Location = new System.Drawing.Point(12, 6);
            this.ChkPaused.Name = "ChkPaused";
            this.ChkPaused.Size = new System.Drawing.Size(62, 17);
            this.ChkPaused.TabIndex = 0;
            this.ChkPaused.Text = "Paused";
            this.ChkPaused.UseVisualStyleBackColor = true;
            this.ChkPaused.CheckedChanged += new System.EventHandler(this.ChkPaused_CheckedChanged);
            // 
            // BtnCom2FreqSwap
            // 
            this.BtnCom2FreqSwap.Location = new System.Drawing.Point(127, 122);
            this.BtnCom2FreqSwap.Name = "BtnCom2FreqSwap";
            this.BtnCom2FreqSwap.Size = new System.Drawing.Size(33, 20);
            this.BtnCom2FreqSwap.TabIndex = 14;
            this.BtnCom2FreqSwap.Text = "<->";
            this.BtnCom2FreqSwap.UseVisualStyleBackColor = true;
            this.BtnCom2FreqSwap.Click += new System.EventHandler(this.BtnCom2FreqSwap_Click);
            // 
            // BtnCom1FreqSwap
            // 
            this.BtnCom1FreqSwap.Location = new System.Drawing.Point(127, 96);
            this.BtnCom1FreqSwap.Name = "BtnCom1FreqSwap";
            this.BtnCom1FreqSwap.Size = new System.Drawing.Size(33, 20);
            this.BtnCom1FreqSwap.TabIndex = 8;
            this.BtnCom1FreqSwap.Text = "<->";
            this.BtnCom1FreqSwap.UseVisualStyleBackColor = true;
            this.BtnCom1FreqSwap.Click += new System.EventHandler(this.BtnCom1FreqSwap_Click);
            // 
            // SpinCom2FreqStandby
            // 
            this.SpinCom2FreqStandby.DecimalPlaces = 3;
            this.SpinCom2FreqStandby.Location = new System.Drawing.Point(166, 122);
            this.SpinCom2FreqStandby.Maximum = new decimal(new int[] { 136975, 0, 0, 196608 });
            this.SpinCom2FreqStandby.Minimum = new decimal(new int[] { 118000, 0, 0, 196608 });
            this.SpinCom2FreqStandby.Name = "SpinCom2FreqStandby";
            this.SpinCom2FreqStandby.Size = new System.Drawing.Size(69, 20);
            this.SpinCom2FreqStandby.TabIndex = 15;
            this.SpinCom2FreqStandby.Value = new decimal(new int[] { 134700, 0, 0, 196608 });
            // 
            // SpinCom1FreqStandby
            // 
            this.SpinCom1FreqStandby.DecimalPlaces = 3;
            this.SpinCom1FreqStandby.Location = new System.Drawing.Point(166, 96);
            this.SpinCom1FreqStandby.Maximum = new decimal(new int[] { 136975, 0, 0, 196608 });
            this.SpinCom1FreqStandby.Minimum = new decimal(new int[] { 118000, 0, 0, 196608 });
            this.SpinCom1FreqStandby.Name = "SpinCom1FreqStandby";
            this.SpinCom1FreqStandby.Size = new System.Drawing.Size(69, 20);
            this.SpinCom1FreqStandby.TabIndex = 9;
            this.SpinCom1FreqStandby.Value = new decimal(new int[] { 128800, 0, 0, 196608 });
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(9, 126);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(37, 13);
            this.label21.TabIndex = 12;
            this.label21.Text = "COM2";
            // 
            // ChkCom2Tx
            // 
            this.ChkCom2Tx.AutoCheck = false;
            this.ChkCom2Tx.AutoSize = true;
            this.ChkCom2Tx.Location = new System.Drawing.Point(244, 125);
            this.ChkCom2Tx.Name = "ChkCom2Tx";
            this.ChkCom2Tx.Size = new System.Drawing.Size(40, 17);
            this.ChkCom2Tx.TabIndex = 16;
            this.ChkCom2Tx.Text = "TX";
            this.ChkCom2Tx.UseVisualStyleBackColor = true;
            this.ChkCom2Tx.Click += new System.EventHandler(this.ChkCom2Tx_Click);
            // 
            // SpinCom2Freq
            // 
            this.SpinCom2Freq.DecimalPlaces = 3;
            this.SpinCom2Freq.Location = new System.Drawing.Point(52, 122);
            this.SpinCom2Freq.Maximum = new decimal(new int[] { 136975, 0, 0, 196608 });
            this.SpinCom2Freq.Minimum = new decimal(new int[] { 118000, 0, 0, 196608 });
            this.SpinCom2Freq.Name = "SpinCom2Freq";
            this.SpinCom2Freq.ReadOnly = true;
            this.SpinCom2Freq.Size = new System.Drawing.Size(69, 20);
            this.SpinCom2Freq.TabIndex = 13;
            this.SpinCom2Freq.Value = new decimal(new int[] { 118250, 0, 0, 196608 });
            this.SpinCom2Freq.ValueChanged += new System.EventHandler(this.SpinCom2Freq_ValueChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(9, 100);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(37, 13);
            this.label20.TabIndex = 6;
            this.label20.Text = "COM1";
            // 
            // ChkCom1Tx
            // 
            this.ChkCom1Tx.AutoCheck = false;
            this.ChkCom1Tx.AutoSize = true;
            this.ChkCom1Tx.Checked = true;
            this.ChkCom1Tx.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkCom1Tx.Location = new System.Drawing.Point(244, 99);
            this.ChkCom1Tx.Name = "ChkCom1Tx";
            this.ChkCom1Tx.Size = new System.Drawing.Size(40, 17);
            this.ChkCom1Tx.TabIndex = 10;
            this.ChkCom1Tx.Text = "TX";
            this.ChkCom1Tx.UseVisualStyleBackColor = true;
            this.ChkCom1Tx.Click += new System.EventHandler(this.ChkCom1Tx_Click);
            // 
            // SpinCom1Freq
            // 
            this.SpinCom1Freq.DecimalPlaces = 3;
            this.SpinCom1Freq.Location = new System.Drawing.Point(52, 96);
            this.SpinCom1Freq.Maximum = new decimal(new int[] { 136975, 0, 0, 196608 });
            this.SpinCom1Freq.Minimum = new decimal(new int[] { 118000, 0, 0, 196608 });
            this.SpinCom1Freq.Name = "SpinCom1Freq";
            this.SpinCom1Freq.ReadOnly = true;
            this.SpinCom1Freq.Size = new System.Drawing.Size(69, 20);
            this.SpinCom1Freq.TabIndex = 7;
            this.SpinCom1Freq.Value = new decimal(new int[] { 121900, 0, 0, 196608 });
            this.SpinCom1Freq.ValueChanged += new System.EventHandler(this.SpinCom1Freq_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.RdoConnectionStatusConnected);
            this.panel1.Controls.Add(this.RdoConnectionStatusConnecting);
            this.panel1.Controls.Add(this.RdoConnectionStatusDisconnected);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(355, 33);
            this.panel1.TabIndex = 0;
            // 
            // RdoConnectionStatusConnected
            // 
            this.RdoConnectionStatusConnected.AutoSize = true;
            this.RdoConnectionStatusConnected.Location = new System.Drawing.Point(230, 8);
            this.RdoConnectionStatusConnected.Name = "RdoConnectionStatusConnected";
            this.RdoConnectionStatusConnected.Size = new System.Drawing.Size(77, 17);
            this.RdoConnectionStatusConnected.TabIndex = 2;
            this.RdoConnectionStatusConnected.TabStop = true;
            this.RdoConnectionStatusConnected.Text = "Connected";
            this.RdoConnectionStatusConnected.UseVisualStyleBackColor = true;
            this.RdoConnectionStatusConnected.CheckedChanged += new System.EventHandler(this.RdoConnectionStatusConnected_CheckedChanged);
            // 
            // RdoConnectionStatusConnecting
            // 
            this.RdoConnectionStatusConnecting.AutoSize = true;
            this.RdoConnectionStatusConnecting.Location = new System.Drawing.Point(126, 8);
            this.RdoConnectionStatusConnecting.Name = "RdoConnectionStatusConnecting";
            this.RdoConnectionStatusConnecting.Size = new System.Drawing.Size(79, 17);
            this.RdoConnectionStatusConnecting.TabIndex = 1;
            this.RdoConnectionStatusConnecting.TabStop = true;
            this.RdoConnectionStatusConnecting.Text = "Connecting";
            this.RdoConnectionStatusConnecting.UseVisualStyleBackColor = true;
            this.RdoConnectionStatusConnecting.CheckedChanged += new System.EventHandler(this.RdoConnectionStatusConnecting_CheckedChanged);
            // 
            // RdoConnectionStatusDisconnected
            // 
            this.RdoConnectionStatusDisconnected.AutoSize = true;
            this.RdoConnectionStatusDisconnected.Checked = true;
            this.RdoConnectionStatusDisconnected.Location = new System.Drawing.Point(12, 8);
            this.RdoConnectionStatusDisconnected.Name = "RdoConnectionStatusDisconnected";
            this.RdoConnectionStatusDisconnected.Size = new System.Drawing.Size(91, 17);
            this.RdoConnectionStatusDisconnected.TabIndex = 0;
            this.RdoConnectionStatusDisconnected.TabStop = true;
            this.RdoConnectionStatusDisconnected.Text = "Disconnected";
            this.RdoConnectionStatusDisconnected.UseVisualStyleBackColor = true;
            this.RdoConnectionStatusDisconnected.CheckedChanged += new System.EventHandler(this.RdoConnectionStatusDisconnected_CheckedChanged);
            // 
            // BtnSetLocation
            // 
            this.BtnSetLocation.Location = new System.Drawing.Point(198, 51);
            this.BtnSetLocation.Name = "BtnSetLocation";
            this.BtnSetLocation.Size = new System.Drawing.Size(82, 24);
            this.BtnSetLocation.TabIndex = 5;
            this.BtnSetLocation.Text = "Set Location";
            this.BtnSetLocation.UseVisualStyleBackColor = true;
            this.BtnSetLocation.Click += new System.EventHandler(this.BtnSetLocation_Click);
            // 
            // PnlControls
            // 
            this.PnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PnlControls.Controls.Add(this.ChkCom2Failed);
            this.PnlControls.Controls.Add(this.ChkCom1Failed);
            this.PnlControls.Controls.Add(this.ChkAvionicsPowerOn);
            this.PnlControls.Controls.Add(this.ChkMasterPowerOn);
            this.PnlControls.Controls.Add(this.ChkPaused);
            this.PnlControls.Controls.Add(this.BtnSetLocation);
            this.PnlControls.Controls.Add(this.SpinLatitude);
            this.PnlControls.Controls.Add(this.label1);
            this.PnlControls.Controls.Add(this.BtnCom2FreqSwap);
            this.PnlControls.Controls.Add(this.SpinLongitude);
            this.PnlControls.Controls.Add(this.BtnCom1FreqSwap);
            this.PnlControls.Controls.Add(this.label2);
            this.PnlControls.Controls.Add(this.SpinCom2FreqStandby);
            this.PnlControls.Controls.Add(this.SpinCom1Freq);
            this.PnlControls.Controls.Add(this.SpinCom1FreqStandby);
            this.PnlControls.Controls.Add(this.ChkCom1Tx);
            this.PnlControls.Controls.Add(this.label21);
            this.PnlControls.Controls.Add(this.label20);
            this.PnlControls.Controls.Add(this.ChkCom2Tx);
            this.PnlControls.Controls.Add(this.SpinCom2Freq);
            this.PnlControls.Location = new System.Drawing.Point(0, 33);
            this.PnlControls.Name = "PnlControls";
            this.PnlControls.Size = new System.Drawing.Size(355, 182);
            this.PnlControls.TabIndex = 1;
            // 
            // ChkMasterPowerOn
            // 
            this.ChkMasterPowerOn.AutoSize = true;
            this.ChkMasterPowerOn.Checked = true;
            this.ChkMasterPowerOn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkMasterPowerOn.Location = new System.Drawing.Point(12, 148);
            this.ChkMasterPowerOn.Name = "ChkMasterPowerOn";
            this.ChkMasterPowerOn.Size = new System.Drawing.Size(108, 17);
            this.ChkMasterPowerOn.TabIndex = 18;
            this.ChkMasterPowerOn.Text = "Master Power On";
            this.ChkMasterPowerOn.UseVisualStyleBackColor = true;
            this.ChkMasterPowerOn.CheckedChanged += new System.EventHandler(this.ChkMasterPowerOn_CheckedChanged);
            // 
            // ChkAvionicsPowerOn
            // 
            this.ChkAvionicsPowerOn.AutoSize = true;
            this.ChkAvionicsPowerOn.Checked = true;
            this.ChkAvionicsPowerOn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkAvionicsPowerOn.Location = new System.Drawing.Point(127, 148);
            this.ChkAvionicsPowerOn.Name = "ChkAvionicsPowerOn";
            this.ChkAvionicsPowerOn.Size = new System.Drawing.Size(116, 17);
            this.ChkAvionicsPowerOn.TabIndex = 19;
            this.ChkAvionicsPowerOn.Text = "Avionics Power On";
            this.ChkAvionicsPowerOn.UseVisualStyleBackColor = true;
            this.ChkAvionicsPowerOn.CheckedChanged += new System.EventHandler(this.ChkAvionicsPowerOn_CheckedChanged);
            // 
            // ChkCom1Failed
            // 
            this.ChkCom1Failed.AutoSize = true;
            this.ChkCom1Failed.ForeColor = System.Drawing.Color.Red;
            this.ChkCom1Failed.Location = new System.Drawing.Point(290, 99);
            this.ChkCom1Failed.Name = "ChkCom1Failed";
            this.ChkCom1Failed.Size = new System.Drawing.Size(54, 17);
            this.ChkCom1Failed.TabIndex = 11;
            this.ChkCom1Failed.Text = "Failed";
            this.ChkCom1Failed.UseVisualStyleBackColor = true;
            this.ChkCom1Failed.CheckedChanged += new System.EventHandler(this.ChkCom1Failed_CheckedChanged);
            // 
            // ChkCom2Failed
            // 
            this.ChkCom2Failed.AutoSize = true;
            this.ChkCom2Failed.ForeColor = System.Drawing.Color.Red;
            this.ChkCom2Failed.Location = new System.Drawing.Point(290, 125);
            this.ChkCom2Failed.Name = "ChkCom2Failed";
            this.ChkCom2Failed.Size = new System.Drawing.Size(54, 17);
            this.ChkCom2Failed.TabIndex = 17;
            this.ChkCom2Failed.Text = "Failed";
            this.ChkCom2Failed.UseVisualStyleBackColor = true;
            this.ChkCom2Failed.CheckedChanged += new System.EventHandler(this.ChkCom2Failed_CheckedChanged);
            // 
            // MockSimForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(356, 216);
            this.Controls.Add(this.PnlControls);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MockSimForm";
            this.Text = "Mock Sim";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MockSimForm_FormClosing);
            this.Load += new System.EventHandler(this.MockSimForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.SpinLongitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinLatitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom2FreqStandby)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom1FreqStandby)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom2Freq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinCom1Freq)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.PnlControls.ResumeLayout(false);
            this.PnlControls.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown SpinLongitude;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown SpinLatitude;
        private System.Windows.Forms.CheckBox ChkPaused;
        private System.Windows.Forms.Button BtnCom2FreqSwap;
        private System.Windows.Forms.Button BtnCom1FreqSwap;
        private System.Windows.Forms.NumericUpDown SpinCom2FreqStandby;
        private System.Windows.Forms.NumericUpDown SpinCom1FreqStandby;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox ChkCom2Tx;
        private System.Windows.Forms.NumericUpDown SpinCom2Freq;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox ChkCom1Tx;
        private System.Windows.Forms.NumericUpDown SpinCom1Freq;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton RdoConnectionStatusConnected;
        private System.Windows.Forms.RadioButton RdoConnectionStatusConnecting;
        private System.Windows.Forms.RadioButton RdoConnectionStatusDisconnected;
        private System.Windows.Forms.Button BtnSetLocation;
        private System.Windows.Forms.Panel PnlControls;
        private System.Windows.Forms.CheckBox ChkCom2Failed;
        private System.Windows.Forms.CheckBox ChkCom1Failed;
        private System.Windows.Forms.CheckBox ChkAvionicsPowerOn;
        private System.Windows.Forms.CheckBox ChkMasterPowerOn;
    }
}
