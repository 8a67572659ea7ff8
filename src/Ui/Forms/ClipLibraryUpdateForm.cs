namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    internal partial class ClipLibraryUpdateForm : System.Windows.Forms.Form
    {
    }
}
