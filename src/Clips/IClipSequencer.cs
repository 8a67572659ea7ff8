/*
 * Declares IClipSequencer, an interface with no members, in the Clips namespace.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public interface IClipSequencer
    {
    }
}
