/*
 * Contract for running the program's version check asynchronously.
 */
using System.Threading.Tasks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Updates
{
    public interface IUpdateManager
    {
        Task DoVersionCheck();
    }
}
