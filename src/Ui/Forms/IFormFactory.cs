/*
 * Contract for creating the settings, nearest facilities and clip library update forms.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    internal interface IFormFactory
    {
        SettingsForm CreateSettingsForm();

        NearestFacilitiesForm CreateNearestFacilitiesForm();

        ClipLibraryUpdateForm CreateClipLibraryUpdateForm();
    }
}
