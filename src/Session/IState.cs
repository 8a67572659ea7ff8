/*
 * Contract for session state that is loaded from a path and saved. It holds the playback and
 * filter choices, window placement, radio power and frequencies, aircraft location, the tuned
 * facility and the version of the local clip library.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    /// <summary>
    /// Controller stages ordered from departure through en route to destination; GetAvailableClips
    /// skips None when it builds its per-type lists.
    /// </summary>
    [Serializable]
    public enum ControllerType
    {
        None                = 0,
        DepartureUnicom     = 1,
        ClearanceDelivery   = 2,
        DepartureGround     = 3,
        DepartureTower      = 4,
        Departure           = 5,
        Center              = 6,
        Approach            = 7,
        DestinationTower    = 8,
        DestinationGround   = 9,
        DestinationUnicom   = 10
    }

    public interface IState
    {
        void Load(string path);

        void Save();

        bool PlayChatter { get; set; }

        bool FilterByCountry { get; set; }

        bool AutoSelectCountry { get; set; }

        bool UseCom1 { get; set; }

        /// <summary>
        /// Name kept in lower camel case as declared.
        /// </summary>
        bool atcRadioBusy { get; set; }

        Regions SelectedRegions { get; set; }

        List<string> SelectedCountries { get; set; }

        ControllerType SelectedControllerType { get; set; }

        float Volume { get; set; }

        Point MainWindowLocation { get; set; }

        bool MainWindowExpanded { get; set; }

        bool NearestFacilitiesWindowVisible { get; set; }

        Point NearestFacilitiesWindowLocation { get; set; }

        Size NearestFacilitiesWindowSize { get; set; }

        FacilityType NearestFacilitiesFilters { get; set; }

        bool Com1HasPower { get; set; }

        bool Com2HasPower { get; set; }

        uint Com1Frequency { get; set; }

        uint Com2Frequency { get; set; }

        /// <summary>
        /// Has no setter, unlike Com1Frequency and Com2Frequency.
        /// </summary>
        uint ActiveFrequency { get; }

        bool ActiveRadioHasPower { get; }

        WorldPoint Location { get; set; }

        /// <summary>
        /// Compared with the server's manifest version in ClipUpdateManager.IsUpdateAvailable; null
        /// counts as out of date there.
        /// </summary>
        int? ClipManifestVersion { get; set; }

        bool UseMockSim { get; set; }

        string StartupPath { get; set; }

        bool SimulatorIsPaused { get; set; }

        Facility TunedFacility { get; set; }

        bool IsMuted { get; set; }

        string CurrentClip { get; set; }

        bool ClipLibraryUpdateFormVisible { get; set; }
    }
}
