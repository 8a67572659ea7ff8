using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator
{
    public static class SimulatorTypeExtensions
    {
        /// <summary>
        /// Maps the application version from SimConnect's Open message to the simulator: FSX is
        /// 10.0 (Steam Edition from build 62607), Prepar3D reports its own major version, MSFS
        /// 2020 is 11 and MSFS 2024 is 12.
        /// </summary>
        public static SimulatorType FromVersion(this SimulatorType type, Version version)
        {
            switch (version.Major)
            {
                case 1: return SimulatorType.Prepar3dV1;
                case 2: return SimulatorType.Prepar3dV2;
                case 3: return SimulatorType.Prepar3dV3;
                case 4: return SimulatorType.Prepar3dV4;
                case 5: return SimulatorType.Prepar3dV5;
                case 6: return SimulatorType.Prepar3dV6;
                case 7: return SimulatorType.Prepar3dV7;
                case 8: return SimulatorType.Prepar3dV8;
                case 9: return SimulatorType.Prepar3dV9;
                case 10: return version.Build >= 62607 ? SimulatorType.FsxSe : SimulatorType.Fsx;
                case 11: return SimulatorType.Msfs;
                case 12: return SimulatorType.Msfs24;
                default: return type;
            }
        }

        public static bool IsPrepar3dV5Plus(this SimulatorType type)
        {
            return type >= SimulatorType.Prepar3dV5 && type <= SimulatorType.Prepar3dV9;
        }
    }
}
