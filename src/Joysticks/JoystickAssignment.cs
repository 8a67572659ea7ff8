/*
 * Binds one assignable action to one joystick button. The action is written to JSON by its name
 * rather than its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Joysticks
{
    [Serializable]
    public class JoystickAssignment
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public AssignableAction Action { get; set; }
        public JoystickButton JoystickButton { get; set; }
    }
}
