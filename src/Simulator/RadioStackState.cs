using System.Runtime.InteropServices;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator
{
    /// <summary>
    /// SimConnect fills the fields as INT32 values in the order of CreateDataDefinitions. A COM
    /// status of 0 means working; MockSim reports a failed radio as 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RadioStackState
    {
        internal bool MasterSwitchOn;
        internal bool AvionicsPowerOn;
        internal int Com1Status;
        internal bool Com1TransmitEnabled;
        internal uint Com1Frequency;
        internal int Com2Status;
        internal bool Com2TransmitEnabled;
        internal uint Com2Frequency;

        internal bool Com1HasPower => MasterSwitchOn && AvionicsPowerOn && Com1Status == 0;

        internal bool Com2HasPower => MasterSwitchOn && AvionicsPowerOn && Com2Status == 0;
    }
}
