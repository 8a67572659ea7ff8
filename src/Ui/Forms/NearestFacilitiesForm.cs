namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    internal partial class NearestFacilitiesForm : System.Windows.Forms.Form
    {
    }
}
