namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    public partial class SettingsPanelRadios : BaseSettingsPanel
    {
    }
}
