/*
 * Application settings kept as indented JSON on disk. Load remembers the path and, if the file
 * exists, copies each writable property from a freshly deserialized instance onto this one, so any
 * reference to this object held elsewhere sees the loaded values. Save writes back to the
 * remembered path, so Load must run first.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using BelnoBex.FlightSimulation.FsAtcChatter.Joysticks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Configuration
{
    [Serializable]
    internal class Config : IConfig
    {
        public const uint CENTER_OVERRIDE_FREQUENCY = 123275;

        private string mPath;

        public bool AutomaticMode { get; set; }
        public bool CenterOverride { get; set; }
        public bool RequireRadioPower { get; set; }
        public bool FollowTxRadio { get; set; }

        public string OutputDevice { get; set; }

        public List<JoystickAssignment> JoystickAssignments { get; set; }

        public int MinimumDelay { get; set; }
        public int MaximumDelay { get; set; }
        public bool AlwaysOnTop { get; set; }
        public bool MinimizeOnStartup { get; set; }
        public bool CloseOnSimDisconnected { get; set; }
        public bool CheckForUpdates { get; set; }
        public bool CheckForClipUpdates { get; set; }

        public bool UseSayIntentions { get; set; }
        public bool UseLittleNavMap { get; set; }
        public bool CheckForBetaVersions { get; set; }

        public void Load(string path)
        {
            // The path is kept even when the file is missing, so a later Save creates the file and
            // every setting keeps its type default.
            mPath = path;
            if (!File.Exists(path))
            {
                return;
            }
            Config loaded = JsonConvert.DeserializeObject<Config>(File.ReadAllText(path));
            foreach (var p in GetType().GetProperties())
            {
                // Properties marked JsonIgnore are skipped. Keys absent from the file arrive as
                // the defaults of the fresh instance and overwrite the current values.
                if (p.CanWrite && p.GetCustomAttributes(typeof(JsonIgnoreAttribute), false).GetLength(0) == 0)
                {
                    p.SetValue(this, p.GetValue(loaded, null), null);
                }
            }
        }
        public void Save()
        {
            // Null values, such as an unset OutputDevice, are omitted from the file.
            File.WriteAllText(mPath, JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }
    }
}
