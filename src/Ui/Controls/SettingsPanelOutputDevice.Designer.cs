namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    partial class SettingsPanelOutputDevice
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
            this.LblDevices = new System.Windows.Forms.Label();
            this.LstDevices = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // LblDevices
            // 
            this.LblDevices.AutoSize = true;
            this.LblDevices.Location = new System.Drawing.Point(9, 12);
            this.LblDevices.Name = "LblDevices";
            this.LblDevices.TabIndex = 0;
            this.LblDevices.Text = "Play chatter on:";
            // 
            // LstDevices
            // 
            this.LstDevices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.LstDevices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LstDevices.DisplayMember = "Description";
            this.LstDevices.ForeColor = System.Drawing.Color.White;
            this.LstDevices.Location = new System.Drawing.Point(12, 32);
            this.LstDevices.Name = "LstDevices";
            this.LstDevices.Size = new System.Drawing.Size(350, 106);
            this.LstDevices.TabIndex = 1;
            this.LstDevices.SelectedIndexChanged += new System.EventHandler(this.LstDevices_SelectedIndexChanged);
            // 
            // SettingsPanelOutputDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LblDevices);
            this.Controls.Add(this.LstDevices);
            this.Name = "SettingsPanelOutputDevice";
            this.Size = new System.Drawing.Size(380, 230);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label LblDevices;
        private System.Windows.Forms.ListBox LstDevices;
    }
}
