/*
 * Enum identifiers for the simulator interface: notification groups, data definitions, data
 * requests and events.
 */
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator.SimConnect
{
    [Serializable]
    internal enum GroupId
    {
        NONE         = 0000000000,
        FLAG         = 2000000000,
    };

    [Serializable]
    internal enum DataDefinitions
    {
        LocationData,
        RadioStackState,
        SayIntentionsData
    };

    [Serializable]
    internal enum DataRequests
    {
        LocationData,
        RadioStackState,
        SystemStateSim,
        SayIntentionsData
    };

    [Serializable]
    internal enum Events
    {
        PAUSE,
        COM_RADIO_SET,
        COM2_RADIO_SET,
        COM1_RADIO_HZ_SET,
        COM2_RADIO_HZ_SET,
        COM_RADIO_SET_HZ,
        COM2_RADIO_SET_HZ,
    };
}
