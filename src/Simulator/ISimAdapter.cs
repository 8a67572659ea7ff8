/*
 * Connection states, known simulator kinds, and the adapter contract that reports the connection
 * and active simulator and sets a COM radio frequency.
 */
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Simulator
{
    [Serializable]
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    }

    [Serializable]
    public enum SimulatorType
    {
        None,
        MockSim,

        Fsx,
        FsxSe,

        Prepar3dV1,
        Prepar3dV2,
        Prepar3dV3,
        Prepar3dV4,
        Prepar3dV5,
        Prepar3dV6,
        Prepar3dV7,
        Prepar3dV8,
        Prepar3dV9,

        Msfs,
        Msfs24
    }

    public interface ISimAdapter
    {
        bool IsConnected { get; }

        SimulatorType ActiveSimulatorType { get; }

        /// <summary>
        /// The frequency is a uint, the same type as IState.Com1Frequency and Com2Frequency.
        /// </summary>
        void SetComFrequency(byte index, uint frequency);        
    }
}
