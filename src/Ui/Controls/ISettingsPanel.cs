/*
 * Contracts for settings panels, which fill themselves and answer the Escape key, and for a
 * factory that creates each panel.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
    internal interface ISettingsPanel
    {
        void Populate();

        /// <summary>
        /// The panel sets handled to say whether it used the key press itself.
        /// </summary>
        void NotifyEscapeKeyPressed(out bool handled);
    }

    internal interface ISettingsPanelFactory
    {
        SettingsPanelMiscellaneous CreateMiscellaneous();

        SettingsPanelRadios CreateRadios();

        SettingsPanelOutputDevice CreateOutputDevice();

        SettingsPanelJoystickAssignments CreateJoystickAssignments();
    }
}
