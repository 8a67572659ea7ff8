/*
 * Contract for checking, fetching and removing library clips; every clip set is a dictionary of
 * file names keyed by region, then controller type.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public interface IClipUpdateManager
    {
        /// <summary>
        /// In ClipUpdateManager it is set by each IsUpdateAvailable call.
        /// </summary>
        int? AvailableManifestVersion { get; }

        Task<bool> IsUpdateAvailable();

        Task<Dictionary<Regions, Dictionary<ControllerType, List<string>>>> GetAvailableClips();

        Task DownloadClips(Dictionary<Regions, Dictionary<ControllerType, List<string>>> clips, CancellationToken cancellationToken, IProgress<int> progress);

        void DeleteClips(Dictionary<Regions, Dictionary<ControllerType, List<string>>> clips);
    }
}
