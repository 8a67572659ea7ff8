/*
 * User settings and live simulator data shared across the program. Properties without JsonIgnore
 * are persisted to JSON. Those with it hold runtime values such as position, radio power and
 * frequencies, which are never written to the file or overwritten by Load. Load and Save copy
 * values onto this instance the same way Config does, so every holder of the instance keeps the
 * same object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    [Serializable]
    internal class State : IState
    {
        /// <summary>
        /// Empty until Load runs, so Save needs Load called first to know where to write.
        /// </summary>
        private string mPath = String.Empty;

        /// <summary>
        /// These initializers are the values used when the file is missing and for any key absent
        /// from it, because deserializing starts from a new State.
        /// </summary>
        public bool PlayChatter { get; set; } = true;
        public bool UseCom1 { get; set; } = true;
        public bool FilterByCountry { get; set; } = false;
        public bool FollowTxRadio { get; set; } = true;
        public bool AutoSelectCountry { get; set; } = false;
        /// <summary>
        /// Stored by enum name rather than by number. A combination of regions is written as a
        /// comma-separated list of names.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Regions SelectedRegions { get; set; } = Regions.UnitedStates;
        public List<string> SelectedCountries { get; set; } = new List<string>();
        [JsonConverter(typeof(StringEnumConverter))]
        public ControllerType SelectedControllerType { get; set; } = ControllerType.ClearanceDelivery;
        public float Volume { get; set; } = 1.0f;
        public Point MainWindowLocation { get; set; } = new Point(10, 10);
        public bool MainWindowExpanded { get; set; } = true;
        public Point NearestFacilitiesWindowLocation { get; set; } = new Point(-1, -1);
        public Size NearestFacilitiesWindowSize { get; set; } = new Size(539, 420);
        [JsonConverter(typeof(StringEnumConverter))]
        public FacilityType NearestFacilitiesFilters { get; set; } = FacilityType.Atis
            | FacilityType.Clr
            | FacilityType.Gnd
            | FacilityType.Twr
            | FacilityType.Dep
            | FacilityType.Ctr
            | FacilityType.App
            | FacilityType.Unicom;
        public bool NearestFacilitiesWindowVisible { get; set; }
        public bool atcRadioBusy { get; set; }
        public int? ClipManifestVersion { get; set; }

        [JsonIgnore]
        public string StartupPath { get; set; } = String.Empty;
        [JsonIgnore]
        public bool UseMockSim { get; set; }
        [JsonIgnore]
        public WorldPoint Location { get; set; }
        [JsonIgnore]
        public bool SimulatorIsPaused { get; set; }
        [JsonIgnore]
        public Facility TunedFacility { get; set; }
        [JsonIgnore]
        public bool IsMuted { get; set; } = false;
        [JsonIgnore]
        public string CurrentClip { get; set; }
        [JsonIgnore]
        public bool Com1HasPower { get; set; }
        [JsonIgnore]
        public bool Com2HasPower { get; set; }
        [JsonIgnore]
        public uint Com1Frequency { get; set; }
        [JsonIgnore]
        public uint Com2Frequency { get; set; }
        [JsonIgnore]
        public uint ActiveFrequency
        {
            get { return UseCom1 ? Com1Frequency : Com2Frequency; }
        }
        [JsonIgnore]
        public bool ActiveRadioHasPower
        {
            get { return UseCom1 ? Com1HasPower : Com2HasPower; }
        }
        [JsonIgnore]
        public bool ClipLibraryUpdateFormVisible { get; set; }

        public void Load(string path)
        {
            mPath = path;
            if (!File.Exists(path))
            {
                return;
            }
            State loaded = JsonConvert.DeserializeObject<State>(File.ReadAllText(path));
            foreach (var p in GetType().GetProperties())
            {
                // JsonIgnore properties are skipped, so loading mid-session does not reset
                // position or radio data.
                if (p.CanWrite && p.GetCustomAttributes(typeof(JsonIgnoreAttribute), false).GetLength(0) == 0)
                {
                    p.SetValue(this, p.GetValue(loaded, null), null);
                }
            }
        }
        public void Save()
        {
            // Null values, such as an unset ClipManifestVersion, are omitted, so on the next Load
            // they take the value a new State starts with.
            File.WriteAllText(mPath, JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }
    }
}
