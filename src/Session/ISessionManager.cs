/*
 * Declares ISessionManager, an interface with no members, in the Session namespace.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    public interface ISessionManager
    {
    }
}
