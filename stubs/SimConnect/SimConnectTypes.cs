// Stand-in for the message types and enums of the managed SimConnect client
// (Microsoft.FlightSimulator.SimConnect.dll): only the members FS ATC Chatter uses.
namespace Microsoft.FlightSimulator.SimConnect
{
    public enum SIMCONNECT_DATATYPE
    {
        INT32 = 1,
        FLOAT64 = 4,
    }

    public enum SIMCONNECT_PERIOD
    {
        SIM_FRAME = 3,
        SECOND = 4,
    }

    public enum SIMCONNECT_DATA_REQUEST_FLAG
    {
        CHANGED = 1,
    }

    public enum SIMCONNECT_EVENT_FLAG
    {
        GROUPID_IS_PRIORITY = 0x10,
    }

    /// <summary>
    /// The values are the ones the simulator reports in dwException, which the adapter logs.
    /// </summary>
    public enum SIMCONNECT_EXCEPTION : uint
    {
        UNRECOGNIZED_ID = 3,
        NAME_UNRECOGNIZED = 7,
    }

    public class SIMCONNECT_RECV
    {
    }

    public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV
    {
        public string szApplicationName;
        public uint dwApplicationVersionMajor;
        public uint dwApplicationVersionMinor;
        public uint dwApplicationBuildMajor;
        public uint dwApplicationBuildMinor;
    }

    public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV
    {
        public uint dwException;
    }

    public class SIMCONNECT_RECV_EVENT : SIMCONNECT_RECV
    {
        public uint uEventID;
        public uint dwData;
    }

    public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV
    {
        public uint dwRequestID;
        public object[] dwData;
    }
}
