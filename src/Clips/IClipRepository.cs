/*
 * Contract for the clip library, which keeps clip file names grouped by region and controller type
 * and gives counts and lists per region, country or controller type.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public interface IClipRepository
    {
        bool PaidClipsAreInstalled();
        Task LoadClips();

        Dictionary<Regions, Dictionary<ControllerType, List<string>>> Clips { get; }

        Dictionary<Regions, int> GetClipCountsByRegion();
        Dictionary<string, int> GetClipCountsByCountry();
        List<string> GetCountries();

        Dictionary<ControllerType, int> GetClipCountsByControllerType(Regions regions);
        Dictionary<ControllerType, int> GetClipCountsByControllerType(List<string> countries);

        List<string> GetClips(Regions regions, ControllerType controllerType);
        List<string> GetClips(List<string> countries, ControllerType controllerType);

        /// <summary>
        /// ClipUpdateManager passes a file it has just written to the system temp folder, after
        /// which the repository takes it into the library.
        /// </summary>
        void MoveClipIntoLibrary(Regions region, ControllerType controllerType, string tempFilePath);

        void DeleteClip(Regions region, ControllerType controllerType, string fileName);

        string GetClipTagPath();
    }
}
