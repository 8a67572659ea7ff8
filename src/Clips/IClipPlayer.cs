/*
 * Contract for playing one clip file after a delay, resumable from a stored position, and stopping
 * it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public interface IClipPlayer
    {
        bool ClipIsPlaying { get; }

        long CurrentPosition { get; }

        Task Play(string path, int delay, CancellationToken cancellationToken, long startingPosition = 0);

        void Stop();
    }
}
