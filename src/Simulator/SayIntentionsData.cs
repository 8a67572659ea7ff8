using System.Runtime.InteropServices;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator
{
    /// <summary>
    /// SayIntentions.AI local variables, FLOAT64 each, in the order of CreateDataDefinitions:
    ///   RadioPtt        1 while the pilot transmits, else 0
    ///   Com1Position,
    ///   Com2Position    the ATC position on that radio: 0 none, 1 clearance, 2 ground, 3 tower,
    ///                   4 departure, 5 center, 6 approach, 7 CTAF
    ///   Com1Receiving,
    ///   Com2Receiving   1 while SayIntentions ATC speaks on that radio, else 0
    ///   FlightPhase     0 parked, 1 taxi out, 2 takeoff, 3 climb, 4 cruise, 5 descent,
    ///                   6 approach, 7 landing, 8 taxi in; from cruise on the destination side
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SayIntentionsData
    {
        private const double FIRST_DESTINATION_PHASE = 4;

        internal double RadioPtt;
        internal double Com1Position;
        internal double Com2Position;
        internal double Com1Receiving;
        internal double Com2Receiving;
        internal double FlightPhase;

        /// <summary>
        /// The SayIntentions radio is busy while the pilot or its ATC is talking.
        /// </summary>
        internal bool IsRadioBusy()
        {
            return RadioPtt != 0 || Com1Receiving != 0 || Com2Receiving != 0;
        }

        /// <summary>
        /// radio is 0 for COM1 and 1 for COM2.
        /// </summary>
        internal ControllerType GetController(int radio)
        {
            bool destination = FlightPhase >= FIRST_DESTINATION_PHASE;
            switch ((int)(radio == 0 ? Com1Position : Com2Position))
            {
                case 1:
                    return ControllerType.ClearanceDelivery;
                case 2:
                    return destination ? ControllerType.DestinationGround : ControllerType.DepartureGround;
                case 3:
                    return destination ? ControllerType.DestinationTower : ControllerType.DepartureTower;
                case 4:
                    return ControllerType.Departure;
                case 5:
                    return ControllerType.Center;
                case 6:
                    return ControllerType.Approach;
                case 7:
                    return destination ? ControllerType.DestinationUnicom : ControllerType.DepartureUnicom;
                default:
                    return ControllerType.None;
            }
        }
    }
}
