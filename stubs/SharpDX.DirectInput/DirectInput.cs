// Stand-in for SharpDX.DirectInput (Windows-only, not served on NuGet): DirectInput, Joystick and
// JoystickState for game controllers. There is no joystick here, so the attached devices and their
// pressed buttons are read from the text file named by DIRECTINPUT_STANDIN_FILE, read again at each
// call. One device per line: <guid>|<name>|<comma-separated pressed button indices>. No variable or
// no file means no device is attached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SharpDX.DirectInput
{
    public enum DeviceClass
    {
        GameControl = 4,
    }

    [Flags]
    public enum DeviceEnumerationFlags
    {
        AttachedOnly = 1,
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }
        public string InstanceName { get; internal set; }
        internal int[] PressedButtons { get; set; }
    }

    public class JoystickState
    {
        public bool[] Buttons { get; } = new bool[128];
    }

    public class DirectInput
    {
        public const string FILE_VARIABLE = "DIRECTINPUT_STANDIN_FILE";

        /// <summary>
        /// Every device in the file counts as an attached game controller, so both arguments only
        /// keep the call shaped like SharpDX's.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceClass deviceClass, DeviceEnumerationFlags flags)
        {
            string path = Environment.GetEnvironmentVariable(FILE_VARIABLE);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new List<DeviceInstance>();
            }
            return File.ReadAllLines(path)
                .Where((line) => line.Trim().Length > 0)
                .Select((line) => line.Split('|'))
                .Select((parts) => new DeviceInstance
                {
                    InstanceGuid = new Guid(parts[0].Trim()),
                    InstanceName = parts[1].Trim(),
                    PressedButtons = parts[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select((x) => int.Parse(x.Trim())).ToArray(),
                })
                .ToList();
        }

        public bool IsDeviceAttached(Guid deviceGuid)
        {
            return FindDevice(deviceGuid) != null;
        }

        internal DeviceInstance FindDevice(Guid deviceGuid)
        {
            return GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly).FirstOrDefault((x) => x.InstanceGuid == deviceGuid);
        }
    }

    public class Joystick : IDisposable
    {
        private readonly DirectInput mDirectInput;
        private readonly Guid mGuid;
        private bool mAcquired;

        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            mDirectInput = directInput;
            mGuid = deviceGuid;
        }

        public DeviceInstance Information => new DeviceInstance { InstanceGuid = mGuid };

        public void Acquire()
        {
            GetAttachedDevice();
            mAcquired = true;
        }

        public void Unacquire()
        {
            mAcquired = false;
        }

        public JoystickState GetCurrentState()
        {
            DeviceInstance device = GetAttachedDevice();
            if (!mAcquired)
            {
                throw Error(0x8007000C, "DIERR_NOTACQUIRED", "NotAcquired", "is not acquired");
            }
            JoystickState state = new JoystickState();
            foreach (int button in device.PressedButtons)
            {
                state.Buttons[button] = true;
            }
            return state;
        }

        public void Dispose()
        {
            mAcquired = false;
        }

        /// <summary>
        /// As with DirectInput, a device that is lost is no longer acquired, even once it is back.
        /// </summary>
        private DeviceInstance GetAttachedDevice()
        {
            DeviceInstance device = mDirectInput.FindDevice(mGuid);
            if (device == null)
            {
                mAcquired = false;
                throw Error(0x8007001E, "DIERR_INPUTLOST", "InputLost", "is not attached");
            }
            return device;
        }

        /// <summary>
        /// The exception is built from a full ResultDescriptor, since SharpDX otherwise looks the
        /// message up with FormatMessageW, which only Windows has.
        /// </summary>
        private SharpDXException Error(uint code, string nativeApiCode, string apiCode, string problem)
        {
            return new SharpDXException(new ResultDescriptor(new Result(code), "DirectInput", nativeApiCode, apiCode, "Joystick " + mGuid + " " + problem));
        }
    }
}
