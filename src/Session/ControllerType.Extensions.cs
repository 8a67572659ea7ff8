/*
 * Conversions for ControllerType: a spaced display label, a short folder name and the mapping back
 * from it, and stepping to the previous or next type in a ring. The ring runs from DepartureUnicom
 * to DestinationUnicom and wraps at both ends. None has no folder name. Previous and Next compute
 * most steps with enum arithmetic, so they depend on the ring's members being declared
 * consecutively in ring order.
 */
using System;
using System.Text.RegularExpressions;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    internal static class ControllerTypeExtensions
    {
        internal static string ToLabel(this ControllerType type)
        {
            // A space goes before every capital letter inside a word, so DestinationTower becomes
            // "Destination Tower". The first capital has a word boundary before it and is left
            // alone.
            return Regex.Replace(type.ToString(), @"(\B[A-Z])", " $1");
        }

        internal static string ToFolderName(this ControllerType type)
        {
            // Each named type maps to a distinct folder name that ToControllerType turns back into
            // the same type. None has no folder and throws.
            switch (type)
            {
                case ControllerType.None:
                    throw new ArgumentException("Controller type 'None' cannot be coverted to a folder name.");
                case ControllerType.DepartureUnicom:
                    return "Dep_Uni";
                case ControllerType.ClearanceDelivery:
                    return "Clr";
                case ControllerType.DepartureGround:
                    return "Dep_Gnd";
                case ControllerType.DepartureTower:
                    return "Dep_Twr";
                case ControllerType.Departure:
                    return "Dep";
                case ControllerType.Center:
                    return "Ctr";
                case ControllerType.Approach:
                    return "App";
                case ControllerType.DestinationTower:
                    return "Dest_Twr";
                case ControllerType.DestinationGround:
                    return "Dest_Gnd";
                case ControllerType.DestinationUnicom:
                    return "Dest_Uni";
            }

            // Reached for a numeric value with no named member, such as a cast from an unknown
            // integer.
            throw new ArgumentException($"Unknown controller type: {type}");
        }
        internal static ControllerType Previous(this ControllerType type)
        {
            switch (type)
            {
                // Stepping back from DepartureUnicom, or from None, wraps to DestinationUnicom.
                case ControllerType.None:
                case ControllerType.DepartureUnicom:
                    return ControllerType.DestinationUnicom;
                case ControllerType.ClearanceDelivery:
                case ControllerType.DepartureGround:
                case ControllerType.DepartureTower:
                case ControllerType.Departure:
                case ControllerType.Center:
                case ControllerType.Approach:
                case ControllerType.DestinationTower:
                case ControllerType.DestinationGround:
                case ControllerType.DestinationUnicom:
                    // Enum arithmetic: ClearanceDelivery - 1 yields DepartureUnicom only while the
                    // values are declared in ring order.
                    return type - 1;
            }

            throw new ArgumentException($"Unknown controller type: {type}");
        }

        internal static ControllerType Next(this ControllerType type)
        {
            switch (type)
            {
                case ControllerType.None:
                case ControllerType.DepartureUnicom:
                case ControllerType.ClearanceDelivery:
                case ControllerType.DepartureGround:
                case ControllerType.DepartureTower:
                case ControllerType.Departure:
                case ControllerType.Center:
                case ControllerType.Approach:
                case ControllerType.DestinationTower:
                case ControllerType.DestinationGround:
                    // Under the same ordering, DestinationGround + 1 yields DestinationUnicom. The
                    // last type wraps to the first in the case below.
                    return type + 1;
                case ControllerType.DestinationUnicom:
                    return ControllerType.DepartureUnicom;
            }

            throw new ArgumentException($"Unknown controller type: {type}");
        }

        internal static ControllerType ToControllerType(this string s)
        {
            // Matching is exact and case-sensitive, so "dep" or "Dep " throws.
            switch (s)
            {
                case "Dep_Uni":
                    return ControllerType.DepartureUnicom;
                case "Clr":
                    return ControllerType.ClearanceDelivery;
                case "Dep_Gnd":
                    return ControllerType.DepartureGround;
                case "Dep_Twr":
                    return ControllerType.DepartureTower;
                case "Dep":
                    return ControllerType.Departure;
                case "Ctr":
                    return ControllerType.Center;
                case "App":
                    return ControllerType.Approach;
                case "Dest_Twr":
                    return ControllerType.DestinationTower;
                case "Dest_Gnd":
                    return ControllerType.DestinationGround;
                case "Dest_Uni":
                    return ControllerType.DestinationUnicom;
            }

            throw new ArgumentException($"Unknown controller type string: {s}");
        }
    }
}
