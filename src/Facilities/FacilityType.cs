/*
 * Facility kinds as single-bit flags, so a filter can combine them: Gnd | Twr gives 4 + 8 = 12.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Facilities
{
    [Flags]
    [Serializable]
    public enum FacilityType
    {
        None    = 0,
        Atis    = (1 << 0),
        Clr     = (1 << 1),
        Gnd     = (1 << 2),
        Twr     = (1 << 3),
        Dep     = (1 << 4),
        Ctr     = (1 << 5),
        App     = (1 << 6),
        Unicom  = (1 << 7),
    }
}
