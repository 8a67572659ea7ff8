/*
 * Helpers for radio frequencies held as whole kilohertz in a uint.
 */
using System.Globalization;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Common
{
    internal static class Uint32Extensions
    {
        internal static bool IsInVhfAirBand(this uint freq)
        {
            return 118000 <= freq && freq <= 136975;
        }

        internal static string FormatAsFrequency(this uint freq)
        {
            // 118275 becomes "118.275"; the invariant culture keeps the dot as the decimal
            // separator.
            return (freq / 1000.0).ToString("000.000", CultureInfo.InvariantCulture);
        }

        internal static bool Is25KhzSpacingFrequency(this uint freq)
        {
            // 118025 passes and 118030 does not.
            return freq % 25 == 0;
        }
    }
}
