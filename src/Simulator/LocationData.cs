/*
 * Latitude then longitude with one-byte packing, so the struct is exactly two doubles (16 bytes)
 * with no padding.
 */
using System.Runtime.InteropServices;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LocationData
    {
        internal double Latitude;
        internal double Longitude;
    }
}
