// Stand-in for the managed SimConnect client (Microsoft.FlightSimulator.SimConnect.dll), which talks to a
// running flight simulator. Here the simulator is a text file named by the SIMCONNECT_STANDIN_FILE
// environment variable, one "name=value" per line (ApplicationName, ApplicationVersion as
// major.minor.buildMajor.buildMinor, Paused, and simulation variables by their SimConnect names; missing
// values read as 0). The file is polled on a background thread and the user message is posted to the
// window whenever there is something to deliver; ReceiveMessage then raises the callbacks. Removing the
// file is the simulator quitting; a Crashed=1 line is it crashing, with no quit message, so ReceiveMessage
// throws COMException. Tuning events write the new COM frequency back into the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Threading.Timer;

namespace Microsoft.FlightSimulator.SimConnect
{
    public class SimConnect : IDisposable
    {
        public const uint SIMCONNECT_UNUSED = uint.MaxValue;
        public const uint SIMCONNECT_OBJECT_ID_USER = 0;
        public const string FILE_VARIABLE = "SIMCONNECT_STANDIN_FILE";
        private const int POLL_INTERVAL = 250;

        public delegate void RecvOpenEventHandler(SimConnect sender, SIMCONNECT_RECV_OPEN data);
        public delegate void RecvQuitEventHandler(SimConnect sender, SIMCONNECT_RECV data);
        public delegate void RecvExceptionEventHandler(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data);
        public delegate void RecvEventEventHandler(SimConnect sender, SIMCONNECT_RECV_EVENT data);
        public delegate void RecvSimobjectDataEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data);

        public event RecvOpenEventHandler OnRecvOpen;
        public event RecvQuitEventHandler OnRecvQuit;
        public event RecvExceptionEventHandler OnRecvException;
        public event RecvEventEventHandler OnRecvEvent;
        public event RecvSimobjectDataEventHandler OnRecvSimobjectData;

        private class Definition
        {
            public readonly List<(string Name, SIMCONNECT_DATATYPE Type)> Data = new List<(string, SIMCONNECT_DATATYPE)>();
            public Type Struct;
        }

        private class Request
        {
            public uint RequestId;
            public uint DefineId;
            public double[] Last;
        }

        private readonly string mPath;
        private readonly IntPtr mHwnd;
        private readonly uint mMessage;
        private readonly Timer mTimer;
        private readonly object mFileLock = new object();
        private volatile string mText = "";         // last file contents seen by the poll; null once the file is gone
        private volatile bool mPostPending = true;
        private string mPostedText;
        private bool mOpened;
        private bool mQuit;
        private uint? mPauseEventId;
        private bool mPaused;
        private readonly Dictionary<uint, Definition> mDefinitions = new Dictionary<uint, Definition>();
        private readonly List<Request> mRequests = new List<Request>();
        private readonly Dictionary<uint, string> mClientEvents = new Dictionary<uint, string>();
        private readonly Queue<SIMCONNECT_EXCEPTION> mExceptions = new Queue<SIMCONNECT_EXCEPTION>();

        public SimConnect(string name, IntPtr hWnd, uint userEventWin32, WaitHandle hEventHandle, uint configIndex)
        {
            mPath = Environment.GetEnvironmentVariable(FILE_VARIABLE);
            if (string.IsNullOrEmpty(mPath) || !File.Exists(mPath))
            {
                throw new COMException("No simulator is running", unchecked((int) 0x80004005));
            }

            mHwnd = hWnd;
            mMessage = userEventWin32;
            mTimer = new Timer(Poll, null, POLL_INTERVAL, POLL_INTERVAL);
        }

        public void SubscribeToSystemEvent(Enum eventId, string systemEventName)
        {
            if (string.Equals(systemEventName, "Pause", StringComparison.OrdinalIgnoreCase))
            {
                mPauseEventId = Convert.ToUInt32(eventId);
            }
        }

        public void MapClientEventToSimEvent(Enum eventId, string eventName)
        {
            mClientEvents[Convert.ToUInt32(eventId)] = eventName.ToUpperInvariant();
        }

        public void AddToDataDefinition(Enum defineId, string datumName, string unitsName, SIMCONNECT_DATATYPE datumType, float epsilon, uint datumId)
        {
            GetDefinition(defineId).Data.Add((datumName, datumType));
        }

        public void RegisterDataDefineStruct<T>(Enum defineId)
        {
            GetDefinition(defineId).Struct = typeof(T);
        }

        public void RequestSystemState(Enum requestId, string state)
        {
            // Not modelled: FS ATC Chatter ignores the answer.
        }

        /// <summary>
        /// Period and flags are not modelled: data is sent first and then whenever it changes, as with
        /// SIMCONNECT_DATA_REQUEST_FLAG.CHANGED.
        /// </summary>
        public void RequestDataOnSimObject(Enum requestId, Enum defineId, uint objectId, SIMCONNECT_PERIOD period, SIMCONNECT_DATA_REQUEST_FLAG flags, uint origin, uint interval, uint limit)
        {
            mRequests.Add(new Request { RequestId = Convert.ToUInt32(requestId), DefineId = Convert.ToUInt32(defineId) });
            mPostPending = true;
        }

        public void TransmitClientEvent(uint objectId, Enum eventId, uint data, Enum groupId, SIMCONNECT_EVENT_FLAG flags)
        {
            if (!mClientEvents.TryGetValue(Convert.ToUInt32(eventId), out var name))
            {
                mExceptions.Enqueue(SIMCONNECT_EXCEPTION.UNRECOGNIZED_ID);
                mPostPending = true;
                return;
            }

            uint khz;
            switch (name)
            {
                case "COM_RADIO_SET_HZ":
                case "COM2_RADIO_SET_HZ":
                case "COM1_RADIO_HZ_SET":
                case "COM2_RADIO_HZ_SET":
                    khz = data / 1000;
                    break;
                case "COM_RADIO_SET":
                case "COM2_RADIO_SET":
                    // BCD16 of the MHz digits without the leading 1 and the last kHz digit: 0x1830 is 118.300.
                    // A last digit of 2 or 7 is a 25 kHz channel: 0x2197 is 121.975.
                    if (!uint.TryParse(data.ToString("X"), out var digits))
                    {
                        return;
                    }
                    khz = 100000 + digits * 10 + (digits % 5 == 2 ? 5u : 0u);
                    break;
                default:
                    return;
            }

            var key = "COM ACTIVE FREQUENCY:" + (name.StartsWith("COM2") ? 2 : 1);
            lock (mFileLock)
            {
                if (!File.Exists(mPath))
                {
                    throw new COMException("The simulator has quit", unchecked((int) 0x80004005));
                }
                var lines = File.ReadAllLines(mPath).Where(l => !string.Equals(l.Split('=')[0].Trim(), key, StringComparison.OrdinalIgnoreCase));
                File.WriteAllLines(mPath, lines.Concat(new[] { key + "=" + khz }));
            }
        }

        /// <summary>
        /// Raises the callbacks for everything that changed since the last call, on the calling thread.
        /// </summary>
        public void ReceiveMessage()
        {
            if (mQuit)
            {
                return;
            }

            var text = mText;
            if (text == null)
            {
                mQuit = true;
                Dispose();
                OnRecvQuit?.Invoke(this, new SIMCONNECT_RECV());
                return;
            }

            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in text.Split('\n').Where(l => l.Contains('=')))
            {
                var index = line.IndexOf('=');
                values[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }

            if (Number(values, "Crashed") != 0)
            {
                throw new COMException("The simulator has stopped responding", unchecked((int) 0x80004005));
            }

            if (!mOpened)
            {
                mOpened = true;
                var version = Value(values, "ApplicationVersion", "").Split('.')
                    .Select(p => uint.TryParse(p, out var n) ? n : 0).Concat(new uint[4]).ToArray();
                OnRecvOpen?.Invoke(this, new SIMCONNECT_RECV_OPEN
                                         {
                                             szApplicationName = Value(values, "ApplicationName", ""),
                                             dwApplicationVersionMajor = version[0],
                                             dwApplicationVersionMinor = version[1],
                                             dwApplicationBuildMajor = version[2],
                                             dwApplicationBuildMinor = version[3]
                                         });
            }

            while (mExceptions.Count > 0)
            {
                OnRecvException?.Invoke(this, new SIMCONNECT_RECV_EXCEPTION { dwException = (uint) mExceptions.Dequeue() });
            }

            foreach (var request in mRequests.ToList())
            {
                if (!mDefinitions.TryGetValue(request.DefineId, out var definition) || definition.Struct == null)
                {
                    continue;
                }

                var data = definition.Data.Select(d => Number(values, d.Name)).ToArray();
                if (request.Last != null && data.SequenceEqual(request.Last))
                {
                    continue;
                }
                request.Last = data;
                OnRecvSimobjectData?.Invoke(this, new SIMCONNECT_RECV_SIMOBJECT_DATA
                                                  {
                                                      dwRequestID = request.RequestId,
                                                      dwData = new[] { Build(definition, data) }
                                                  });
            }

            var paused = Number(values, "Paused") != 0;
            if (mPauseEventId.HasValue && paused != mPaused)
            {
                OnRecvEvent?.Invoke(this, new SIMCONNECT_RECV_EVENT { uEventID = mPauseEventId.Value, dwData = paused ? 1u : 0u });
            }
            mPaused = paused;
        }

        public void Dispose()
        {
            mTimer?.Dispose();
        }

        private Definition GetDefinition(Enum defineId)
        {
            var id = Convert.ToUInt32(defineId);
            if (!mDefinitions.TryGetValue(id, out var definition))
            {
                mDefinitions[id] = definition = new Definition();
            }
            return definition;
        }

        private static string Value(Dictionary<string, string> values, string name, string missing)
        {
            return values.TryGetValue(name, out var value) ? value : missing;
        }

        private static double Number(Dictionary<string, string> values, string name)
        {
            return double.TryParse(Value(values, name, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : 0;
        }

        /// <summary>
        /// Lays the values out as SimConnect sends them (FLOAT64 as 8-byte double, INT32 as 4-byte int,
        /// in definition order) and marshals that buffer into the registered struct.
        /// </summary>
        private static object Build(Definition definition, double[] data)
        {
            var size = Math.Max(definition.Data.Sum(d => d.Type == SIMCONNECT_DATATYPE.FLOAT64 ? 8 : 4),
                                Marshal.SizeOf(definition.Struct));
            var buffer = Marshal.AllocHGlobal(size);
            try
            {
                var bytes = new byte[size];
                var offset = 0;
                for (var i = 0; i < data.Length; i++)
                {
                    var datum = definition.Data[i].Type == SIMCONNECT_DATATYPE.FLOAT64 ? BitConverter.GetBytes(data[i]) : BitConverter.GetBytes((int) data[i]);
                    datum.CopyTo(bytes, offset);
                    offset += datum.Length;
                }
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, definition.Struct);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: reads the file and posts the user message when it changed or when
        /// something else is waiting.
        /// </summary>
        private void Poll(object state)
        {
            string text;
            try
            {
                lock (mFileLock)
                {
                    text = File.Exists(mPath) ? File.ReadAllText(mPath) : null;
                }
            }
            catch (IOException)
            {
                return;
            }

            if (text != mPostedText || mPostPending)
            {
                mText = mPostedText = text;
                mPostPending = false;
                PostMessage(mHwnd, mMessage);
            }
        }

        [DllImport("user32.dll", EntryPoint = "PostMessageW")]
        private static extern bool Win32PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Mono's Windows Forms keeps its own message queue (XplatUI); on .NET Framework the window is a
        /// real Win32 window.
        /// </summary>
        private static void PostMessage(IntPtr hwnd, uint message)
        {
            var xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            if (xplat == null)
            {
                Win32PostMessage(hwnd, message, IntPtr.Zero, IntPtr.Zero);
                return;
            }
            var msg = xplat.Assembly.GetType("System.Windows.Forms.Msg");
            xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
                            new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
                 .Invoke(null, new[] { hwnd, Enum.ToObject(msg, message), IntPtr.Zero, IntPtr.Zero });
        }
    }
}
