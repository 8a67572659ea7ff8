/*
 * Binds the simulator adapter to a mock form, used when Program receives the UseMockSim argument.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter;

using Ninject.Modules;
using Simulator.MockSim;

class MockSimBindings : NinjectModule
{
	#region INinjectModule implementation

	public override void Load()
	{
		Bind<Simulator.ISimAdapter>().To(implementation: typeof(MockSimForm)).InSingletonScope();
	}

	#endregion
}
