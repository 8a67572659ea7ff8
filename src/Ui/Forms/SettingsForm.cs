using System;
using System.Windows.Forms;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    internal partial class SettingsForm : Form
    {
        // In the order of the names in LstPanels.
        private readonly Control[] mPanels;

        public SettingsForm(ISettingsPanelFactory panelFactory)
        {
            InitializeComponent();

            this.mPanels = new Control[]
            {
                panelFactory.CreateMiscellaneous(),
                panelFactory.CreateRadios(),
                panelFactory.CreateOutputDevice(),
                panelFactory.CreateJoystickAssignments()
            };
            foreach (var panel in this.mPanels)
            {
                panel.Visible = false;
                this.PnlContent.Controls.Add(panel);
            }

            this.LstPanels.Items.AddRange(new object[] { "Miscellaneous", "Radios", "Output Device", "Joystick Assignments" });
            this.LstPanels.SelectedIndex = 0;
        }

        private ISettingsPanel ShownPanel => (ISettingsPanel)this.mPanels[this.LstPanels.SelectedIndex];

        private void LstPanels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The panel is filled from the config each time it is shown.
            this.ShownPanel.Populate();
            foreach (var panel in this.mPanels)
            {
                panel.Visible = panel == this.ShownPanel;
            }
        }

        /// <summary>
        /// Escape goes to the shown panel first (e.g. to cancel something in progress there) and
        /// closes the dialog only when the panel leaves it unhandled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData != Keys.Escape)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            this.ShownPanel.NotifyEscapeKeyPressed(out bool handled);
            if (!handled)
            {
                this.Close();
            }

            return true;
        }
    }
}
