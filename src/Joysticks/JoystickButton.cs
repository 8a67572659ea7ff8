/*
 * Identifies a joystick button by device GUID text, device name and button index, and compares
 * equal only when all three match. The joystick monitor parses Guid with new Guid(...), so it has
 * to hold GUID text that parses.
 */
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Joysticks
{
    [Serializable]
    public class JoystickButton : IEquatable<JoystickButton>
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public int Button { get; set; }


        public override string ToString()
        {
            return $"{Name} Button {Button}";
        }
        public bool Equals(JoystickButton other)
        {
            return other != null &&
                   other.Guid == this.Guid &&
                   other.Name == this.Name &&
                   other.Button == this.Button;
        }
    }
}
