namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    partial class SettingsForm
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
            this.LstPanels = new System.Windows.Forms.ListBox();
            this.PnlContent = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // LstPanels
            // 
            this.LstPanels.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.LstPanels.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LstPanels.ForeColor = System.Drawing.Color.White;
            this.LstPanels.Location = new System.Drawing.Point(12, 12);
            this.LstPanels.Name = "LstPanels";
            this.LstPanels.Size = new System.Drawing.Size(140, 236);
            this.LstPanels.TabIndex = 0;
            this.LstPanels.SelectedIndexChanged += new System.EventHandler(this.LstPanels_SelectedIndexChanged);
            // 
            // PnlContent
            // 
            this.PnlContent.Location = new System.Drawing.Point(158, 12);
            this.PnlContent.Name = "PnlContent";
            this.PnlContent.Size = new System.Drawing.Size(400, 236);
            this.PnlContent.TabIndex = 1;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.ClientSize = new System.Drawing.Size(570, 260);
            this.Controls.Add(this.LstPanels);
            this.Controls.Add(this.PnlContent);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox LstPanels;
        private System.Windows.Forms.Panel PnlContent;
    }
}
