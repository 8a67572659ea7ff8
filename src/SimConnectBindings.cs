/*
 * Binds the simulator adapter to the SimConnect implementation, used whenever the UseMockSim
 * argument is absent.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter;

using Ninject.Modules;
using Simulator.SimConnect;

class SimConnectBindings : NinjectModule
{
	#region INinjectModule implementation

	public override void Load()
	{
		Bind<Simulator.ISimAdapter>().To(implementation: typeof(SimConnectSimAdapter)).InSingletonScope();
	}

	#endregion
}
