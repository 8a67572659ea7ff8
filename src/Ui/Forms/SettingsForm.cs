namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    internal partial class SettingsForm : System.Windows.Forms.Form
    {
    }
}
