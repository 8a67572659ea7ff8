/*
 * Builds and queries the on-disk clip library, kept under StartupPath in a Regions folder with one
 * folder per region and controller type. LoadClips reads a CSV of clip tags mapping files to
 * countries, scans every region and controller folder for MP3 files into Clips, then regroups
 * tagged files by country into CountryClips and prunes the selected countries in the shared state.
 * The count and lookup methods read those two maps, returning zero or empty for anything absent.
 * Moving and deleting clips change only the files, so the maps reflect them after the next
 * LoadClips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Serilog;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public class ClipRepository : IClipRepository
    {
        private const string REGIONS_FOLDER = "Regions";
        private const string CONTROLLERS_FOLDER = "Controllers";
        private readonly IState mState;

        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.ClipLibraryLoaded)]
        public event EventHandler ClipLibraryLoaded;

        /// <summary>
        /// Region to controller type to full file paths; replaced wholesale by each LoadClips and
        /// empty until the first one.
        /// </summary>
        public Dictionary<Regions, Dictionary<ControllerType, List<string>>> Clips { get; private set; } = new Dictionary<Regions, Dictionary<ControllerType, List<string>>>();

        /// <summary>
        /// Country to controller type to full file paths, holding only tagged clips; a country or
        /// type appears only once it has at least one clip.
        /// </summary>
        public Dictionary<string, Dictionary<ControllerType, List<string>>> CountryClips { get; private set; } = new Dictionary<string, Dictionary<ControllerType, List<string>>>();

        public ClipRepository(IState state, IEventBroker eventBroker)
        {
            mState = state;
            eventBroker.Register(this);
        }

        /// <summary>
        /// True when any one region has both of its two named files in its destination tower
        /// folder; each pair is checked on its own, so a single matching region is enough.
        /// </summary>
        public bool PaidClipsAreInstalled()
        {
            return (File.Exists(Path.Combine(GetPath(Regions.UnitedStates, ControllerType.DestinationTower), "US-HTS-001.mp3"))
                && File.Exists(Path.Combine(GetPath(Regions.UnitedStates, ControllerType.DestinationTower), "US-HTS-016.mp3")))
                || (File.Exists(Path.Combine(GetPath(Regions.Canada, ControllerType.DestinationTower), "CA-DAR-020.mp3"))
                && File.Exists(Path.Combine(GetPath(Regions.Canada, ControllerType.DestinationTower), "CA-DRW-004.mp3")))
                || (File.Exists(Path.Combine(GetPath(Regions.Asia, ControllerType.DestinationTower), "AS-HTS-132.mp3"))
                && File.Exists(Path.Combine(GetPath(Regions.Asia, ControllerType.DestinationTower), "AS-HTS-157.mp3")))
                || (File.Exists(Path.Combine(GetPath(Regions.Europe, ControllerType.DestinationTower), "EU-BOO-111808032.mp3"))
                && File.Exists(Path.Combine(GetPath(Regions.Europe, ControllerType.DestinationTower), "EU-MJB104.mp3")))
                || (File.Exists(Path.Combine(GetPath(Regions.Oceania, ControllerType.DestinationTower), "OC-HTS-017.mp3"))
                && File.Exists(Path.Combine(GetPath(Regions.Oceania, ControllerType.DestinationTower), "OC-HTS-186.mp3")));
        }

        /// <summary>
        /// Builds StartupPath\Regions\&lt;region folder&gt;\Controllers\&lt;controller folder&gt;,
        /// the path used for scanning, moving and deleting alike, so the three stay in step.
        /// </summary>
        private string GetPath(Regions region, ControllerType controllerType)
        {
            return Path.Combine(mState.StartupPath, REGIONS_FOLDER, region.ToFolderName(), CONTROLLERS_FOLDER, controllerType.ToFolderName());
        }

        public string GetClipTagPath()
        {
            return Path.Combine(mState.StartupPath, REGIONS_FOLDER, @"ClipTags.csv");
        }

        /// <summary>
        /// Only countries with at least one tagged clip are keys, so the sorted list is empty
        /// before LoadClips.
        /// </summary>
        public List<string> GetCountries()
        {
            var output = new List<string>();
            foreach (var key in CountryClips.Keys)
            {
                output.Add(key);
            }
            output.Sort();
            return output;
        }

        public async Task LoadClips()
        {
            // A missing tag file throws here, before Clips or CountryClips are changed.
            string[] tags = File.ReadAllLines(GetClipTagPath());
            var fileToCountry = new Dictionary<string, string>();
            // The first line is skipped as a header. Each row's first column is a path relative to
            // the Regions folder and its second a country; rows with fewer than two columns are
            // ignored and a repeated path keeps the last country. For example the row a\b.mp3,X
            // maps StartupPath\Regions\a\b.mp3 to X.
            foreach (var tag in tags.Skip(1))
            {
                var tokens = tag.Split(',');
                if (tokens.Length >= 2)
                {
                    // Keys are combined the same way as the scanned paths so the exact,
                    // case-sensitive lookup below can match; a tag written with other separators
                    // or casing leaves its clip out of CountryClips.
                    var fileName = Path.Combine(mState.StartupPath, REGIONS_FOLDER, tokens[0]);
                    var country = tokens[1];
                    fileToCountry[fileName] = country;
                }
            }

            // The folder scan runs off the calling thread. Every region and controller type other
            // than None gets an entry, empty if its folder is missing, so Clips can be indexed
            // without key checks.
            Clips = await Task.Run(() =>
            {
                var output = new Dictionary<Regions, Dictionary<ControllerType, List<string>>>();
                foreach (Regions region in Enum.GetValues(typeof(Regions)))
                {
                    if (region == Regions.None)
                    {
                        continue;
                    }
                    output[region] = new Dictionary<ControllerType, List<string>>();
                    foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
                    {
                        if (controllerType == ControllerType.None)
                        {
                            continue;
                        }
                        output[region][controllerType] = new List<string>();
                        var clipPath = GetPath(region, controllerType);
                        Log.Debug("Looking for clips in {Path}", clipPath);
                        if (!Directory.Exists(clipPath))
                        {
                            Log.Debug("Folder does not exist");
                            continue;
                        }

                        output[region][controllerType] = Directory.EnumerateFiles(clipPath, "*.mp3", SearchOption.TopDirectoryOnly).ToList();
                        Log.Debug("Found {Count} clips", output[region][controllerType].Count);
                    }
                }

                return output;
            });

            // CountryClips is cleared and refilled in place rather than replaced. Clips missing
            // from the tag file stay in Clips only.
            CountryClips.Clear();
            foreach (Regions region in Enum.GetValues(typeof(Regions)))
            {
                if (region == Regions.None)
                {
                    continue;
                }

                foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
                {
                    if (controllerType == ControllerType.None)
                    {
                        continue;
                    }
                    foreach (var clip in Clips[region][controllerType])
                    {
                        if (fileToCountry.ContainsKey(clip))
                        {
                            var country = fileToCountry[clip];
                            if (!CountryClips.ContainsKey(country))
                            {
                                CountryClips[country] = new Dictionary<ControllerType, List<string>>();
                            }

                            if (!CountryClips[country].ContainsKey(controllerType))
                            {
                                CountryClips[country][controllerType] = new List<string>();
                            }

                            CountryClips[country][controllerType].Add(clip);
                        }
                    }
                }
            }
            // Selected countries that no longer have clips are dropped, keeping the order of the
            // rest.
            var toKeep = new List<string>();
            foreach(var country in mState.SelectedCountries)
            {
                if (CountryClips.ContainsKey(country))
                {
                    toKeep.Add(country);
                }
            }
            mState.SelectedCountries = toKeep;
            Log.Information("Found {Count} clips total", Clips.Keys.Sum(x => Clips[x].Keys.Sum(y => Clips[x][y].Count)));
            // Raised only after both maps and the selection are updated, so subscribers see the
            // new library.
            ClipLibraryLoaded.Invoke(this, EventArgs.Empty);
        }

        public Dictionary<string, int> GetClipCountsByCountry()
        {
            var output = new Dictionary<string, int>();
            foreach (var country in CountryClips.Keys)
            {
                // Each country's count is the sum over its controller types.
                output[country] = CountryClips.ContainsKey(country) ? CountryClips[country].Keys.Sum(x => CountryClips[country][x].Count) : 0;
            }
            return output;
        }

        public Dictionary<Regions, int> GetClipCountsByRegion()
        {
            var output = new Dictionary<Regions, int>();
            foreach (Regions region in Enum.GetValues(typeof(Regions)))
            {
                if (region == Regions.None)
                {
                    continue;
                }
                // Every region except None gets an entry, 0 for one not yet loaded.
                output[region] = Clips.ContainsKey(region) ? Clips[region].Keys.Sum(x => Clips[region][x].Count) : 0;
            }
            return output;
        }

        /// <summary>
        /// Every controller type except None gets an entry starting at 0. Unknown countries add
        /// nothing, and a country listed twice is counted twice: a country with 3 tower clips given
        /// as [X, X] yields 6.
        /// </summary>
        public Dictionary<ControllerType, int> GetClipCountsByControllerType(List<string> countries)
        {
            var output = new Dictionary<ControllerType, int>();
            foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
            {
                if (controllerType == ControllerType.None)
                {
                    continue;
                }

                output[controllerType] = 0;
                foreach (var country in countries)
                {
                    output[controllerType] += CountryClips.ContainsKey(country) && CountryClips[country].ContainsKey(controllerType) ? CountryClips[country][controllerType].Count : 0;
                }
            }
            return output;
        }

        /// <summary>
        /// regions is a set of flags; only regions other than None that are set in it are counted.
        /// </summary>
        public Dictionary<ControllerType, int> GetClipCountsByControllerType(Regions regions)
        {
            var output = new Dictionary<ControllerType, int>();
            foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
            {
                if (controllerType == ControllerType.None)
                {
                    continue;
                }

                // Every type except None starts at 0, and a selected region with no loaded entry
                // adds nothing.
                output[controllerType] = 0;
                foreach (Regions region in Enum.GetValues(typeof(Regions)))
                {
                    if (region == Regions.None || !regions.IsSet(region))
                    {
                        continue;
                    }
                    output[controllerType] += Clips.ContainsKey(region) && Clips[region].ContainsKey(controllerType) ? Clips[region][controllerType].Count : 0;
                }
            }
            return output;
        }

        public List<string> GetClips(Regions regions, ControllerType controllerType)
        {
            // This assumes controllerType is not None, since None has no entry and the lookup would
            // throw.
            return Clips.Keys.Where(x => regions.IsSet(x)).SelectMany(x => Clips[x][controllerType]).ToList();
        }

        /// <summary>
        /// Countries or types with no clips are skipped, and a country listed twice adds its clips
        /// twice.
        /// </summary>
        public List<string> GetClips(List<string> countries, ControllerType controllerType)
        {
            var output = new List<string>();
            foreach (var country in countries)
            {
                if (CountryClips.ContainsKey(country) && CountryClips[country].ContainsKey(controllerType))
                {
                    output.AddRange(CountryClips[country][controllerType]);
                }
            }
            return output;
        }

        public void MoveClipIntoLibrary(Regions region, ControllerType controllerType, string tempFilePath)
        {
            // A clip may be the first of its region and controller type, whose folder is not there yet.
            Directory.CreateDirectory(GetPath(region, controllerType));
            var newPath = Path.Combine(GetPath(region, controllerType), Path.GetFileName(tempFilePath));
            // An existing clip of the same name is replaced, since File.Move throws when the
            // destination already exists.
            if (File.Exists(newPath))
            {
                File.Delete(newPath);
            }

            File.Move(tempFilePath, newPath);
        }

        public void DeleteClip(Regions region, ControllerType controllerType, string fileName)
        {
            var path = Path.Combine(GetPath(region, controllerType), fileName);

            Log.Information("Deleting {Path}", path);
            // Failures are logged and swallowed, so the caller gets no signal that the file
            // remains; the maps are left as they are.
            try
            {
                File.Delete(path);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error deleting clip {Path}", path);
            }
        }
    }
}
