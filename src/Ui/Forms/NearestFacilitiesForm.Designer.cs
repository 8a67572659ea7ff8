namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    partial class NearestFacilitiesForm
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
            this.FlpFilters = new System.Windows.Forms.FlowLayoutPanel();
            this.LvwFacilities = new System.Windows.Forms.ListView();
            this.ColType = new System.Windows.Forms.ColumnHeader();
            this.ColIdent = new System.Windows.Forms.ColumnHeader();
            this.ColName = new System.Windows.Forms.ColumnHeader();
            this.ColFrequency = new System.Windows.Forms.ColumnHeader();
            this.ColDistance = new System.Windows.Forms.ColumnHeader();
            this.ColCountry = new System.Windows.Forms.ColumnHeader();
            this.PnlBottom = new System.Windows.Forms.Panel();
            this.BtnTune = new System.Windows.Forms.Button();
            this.PnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // FlpFilters
            // 
            this.FlpFilters.AutoSize = true;
            this.FlpFilters.Dock = System.Windows.Forms.DockStyle.Top;
            this.FlpFilters.Location = new System.Drawing.Point(0, 0);
            this.FlpFilters.Name = "FlpFilters";
            this.FlpFilters.Padding = new System.Windows.Forms.Padding(6, 4, 6, 2);
            this.FlpFilters.Size = new System.Drawing.Size(523, 29);
            this.FlpFilters.TabIndex = 0;
            // 
            // LvwFacilities
            // 
            this.LvwFacilities.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.LvwFacilities.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LvwFacilities.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColType,
            this.ColIdent,
            this.ColName,
            this.ColFrequency,
            this.ColDistance,
            this.ColCountry});
            this.LvwFacilities.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LvwFacilities.ForeColor = System.Drawing.Color.White;
            this.LvwFacilities.FullRowSelect = true;
            this.LvwFacilities.Location = new System.Drawing.Point(0, 29);
            this.LvwFacilities.MultiSelect = false;
            this.LvwFacilities.Name = "LvwFacilities";
            this.LvwFacilities.Size = new System.Drawing.Size(523, 313);
            this.LvwFacilities.TabIndex = 1;
            this.LvwFacilities.UseCompatibleStateImageBehavior = false;
            this.LvwFacilities.View = System.Windows.Forms.View.Details;
            // 
            // ColType
            // 
            this.ColType.Text = "Type";
            this.ColType.Width = 50;
            // 
            // ColIdent
            // 
            this.ColIdent.Text = "Ident";
            this.ColIdent.Width = 55;
            // 
            // ColName
            // 
            this.ColName.Text = "Name";
            this.ColName.Width = 150;
            // 
            // ColFrequency
            // 
            this.ColFrequency.Text = "Frequency";
            this.ColFrequency.Width = 70;
            // 
            // ColDistance
            // 
            this.ColDistance.Text = "Distance (NM)";
            this.ColDistance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColDistance.Width = 85;
            // 
            // ColCountry
            // 
            this.ColCountry.Text = "Country";
            this.ColCountry.Width = 100;
            // 
            // PnlBottom
            // 
            this.PnlBottom.Controls.Add(this.BtnTune);
            this.PnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PnlBottom.Location = new System.Drawing.Point(0, 342);
            this.PnlBottom.Name = "PnlBottom";
            this.PnlBottom.Size = new System.Drawing.Size(523, 39);
            this.PnlBottom.TabIndex = 2;
            // 
            // BtnTune
            // 
            this.BtnTune.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnTune.Location = new System.Drawing.Point(8, 8);
            this.BtnTune.Name = "BtnTune";
            this.BtnTune.Size = new System.Drawing.Size(140, 23);
            this.BtnTune.TabIndex = 0;
            this.BtnTune.Text = "Tune Active Radio";
            this.BtnTune.UseVisualStyleBackColor = false;
            this.BtnTune.Click += new System.EventHandler(this.BtnTune_Click);
            // 
            // NearestFacilitiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(19)))), ((int)(((byte)(22)))));
            this.ClientSize = new System.Drawing.Size(523, 381);
            this.Controls.Add(this.LvwFacilities);
            this.Controls.Add(this.PnlBottom);
            this.Controls.Add(this.FlpFilters);
            this.ForeColor = System.Drawing.Color.White;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "NearestFacilitiesForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Nearest Facilities";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NearestFacilitiesForm_FormClosing);
            this.Load += new System.EventHandler(this.NearestFacilitiesForm_Load);
            this.ResizeEnd += new System.EventHandler(this.NearestFacilitiesForm_BoundsChanged);
            this.Move += new System.EventHandler(this.NearestFacilitiesForm_BoundsChanged);
            this.PnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.FlowLayoutPanel FlpFilters;
        private System.Windows.Forms.ListView LvwFacilities;
        private System.Windows.Forms.ColumnHeader ColType;
        private System.Windows.Forms.ColumnHeader ColIdent;
        private System.Windows.Forms.ColumnHeader ColName;
        private System.Windows.Forms.ColumnHeader ColFrequency;
        private System.Windows.Forms.ColumnHeader ColDistance;
        private System.Windows.Forms.ColumnHeader ColCountry;
        private System.Windows.Forms.Panel PnlBottom;
        private System.Windows.Forms.Button BtnTune;
    }
}
