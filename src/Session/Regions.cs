/*
 * Clip regions as single-bit flags, so a selection can combine them: Asia | Europe gives 2 + 8 =
 * 10. GetAvailableClips iterates every value except None.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Simulator;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Facilities;
using Serilog;
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    [Flags]
    [Serializable]
    public enum Regions
    {
        None            = (0 << 0),
        Africa          = (1 << 0),
        Asia            = (1 << 1),
        Canada          = (1 << 2),
        Europe          = (1 << 3),
        Oceania         = (1 << 4),
        SouthAmerica    = (1 << 5),
        UnitedStates    = (1 << 6),
        Custom          = (1 << 7)
    }
}
