/*
 * Contract for the list of nearby facilities and for picking the nearest one overall or the
 * nearest one on a given frequency.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using System.Collections.Generic;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities
{
    public interface INearestFacilitiesManager
    {
        List<Facility> NearestFacilities { get; set; }


        Facility GetNearestMatchingFacility(uint frequency);

        Facility GetNearestFacility();
    }
}
