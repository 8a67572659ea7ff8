/*
 * Contract for loading facilities once and listing those within a given range of a world point.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities
{
    public interface IFacilityRepository
    {
        Task LoadFacilities();

        List<Facility> GetFacilitiesWithinRange(WorldPoint location, double range);
    }
}
