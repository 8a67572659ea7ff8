/*
 * Declares IJoystickMonitor, an interface with no members, in the Joysticks namespace.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Joysticks
{
    public interface IJoystickMonitor
    {
    }
}
