namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    partial class SettingsPanelJoystickAssignments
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
            this.components = new System.ComponentModel.Container();
            this.TlpAssignments = new System.Windows.Forms.TableLayoutPanel();
            this.LblWaiting = new System.Windows.Forms.Label();
            this.TmrPoll = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // TlpAssignments
            // 
            this.TlpAssignments.AutoSize = true;
            this.TlpAssignments.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TlpAssignments.ColumnCount = 4;
            this.TlpAssignments.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.TlpAssignments.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.TlpAssignments.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.TlpAssignments.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.TlpAssignments.Location = new System.Drawing.Point(3, 3);
            this.TlpAssignments.Name = "TlpAssignments";
            this.TlpAssignments.Size = new System.Drawing.Size(450, 210);
            this.TlpAssignments.TabIndex = 0;
            // 
            // LblWaiting
            // 
            this.LblWaiting.AutoSize = true;
            this.LblWaiting.ForeColor = System.Drawing.Color.Yellow;
            this.LblWaiting.Location = new System.Drawing.Point(6, 225);
            this.LblWaiting.Name = "LblWaiting";
            this.LblWaiting.Size = new System.Drawing.Size(0, 13);
            this.LblWaiting.TabIndex = 1;
            // 
            // TmrPoll
            // 
            this.TmrPoll.Interval = 40;
            this.TmrPoll.Tick += new System.EventHandler(this.TmrPoll_Tick);
            // 
            // SettingsPanelJoystickAssignments
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.Controls.Add(this.TlpAssignments);
            this.Controls.Add(this.LblWaiting);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "SettingsPanelJoystickAssignments";
            this.Size = new System.Drawing.Size(460, 250);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel TlpAssignments;
        private System.Windows.Forms.Label LblWaiting;
        private System.Windows.Forms.Timer TmrPoll;
    }
}
