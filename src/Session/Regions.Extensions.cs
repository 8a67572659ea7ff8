/*
 * Bit-flag helpers for the Regions enum plus label and folder-name conversions. Set, Clear and
 * Toggle return a new value and leave the argument unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Session
{
    internal static class RegionsExtensions
    {
        internal static bool IsSet(this Regions fields, Regions flags)
        {
            // True only when every bit in flags is set; an empty flags value always counts as set.
            return (fields & flags) == flags;
        }

        internal static Regions Set(this Regions fields, Regions flags)
        {
            return fields | flags;
        }

        internal static Regions Clear(this Regions fields, Regions flags)
        {
            return fields & ~flags;
        }

        internal static Regions Toggle(this Regions fields, Regions flags)
        {
            return fields ^ flags;
        }

        internal static string ToLabel(this Regions regions)
        {
            return Regex.Replace(regions.ToString(), @"(\B[A-Z])", " $1");
        }

        internal static string ToFolderName(this Regions regions)
        {
            return regions.ToLabel();
        }

        internal static Regions ToRegions(this string s)
        {
            // Removing spaces undoes ToLabel, so "United States" parses back to UnitedStates. An
            // unknown name throws.
            return (Regions)Enum.Parse(typeof(Regions), s.Replace(" ", ""));
        }
    }
}
