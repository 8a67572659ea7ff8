/*
 * Registers the shared services, factories and forms with Ninject, putting every service and form
 * in singleton scope so each request to one kernel returns the same instance. The simulator
 * adapter is not bound here; Program adds it through exactly one of the simulator modules.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter;

using Appccelerate.EventBroker;
using Configuration;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using Session;
using Ui.Controls;
using Ui.Forms;

class CommonBindings : NinjectModule
{
	#region INinjectModule implementation

	public override void Load()
	{
		// Bind implementations of common classes
		Bind<IEventBroker>().To(implementation: typeof(EventBroker)).InSingletonScope();
		// Singleton scope matters for Config and State: the instances Program loads from
		// Config.json and State.json are the ones every other component receives.
		Bind<IConfig>().To(implementation: typeof(Config)).InSingletonScope();
		Bind<IState>().To(implementation: typeof(State)).InSingletonScope();
		Bind<ISessionManager>().To(implementation: typeof(SessionManager)).InSingletonScope();
		Bind<Updates.IUpdateManager>().To(implementation: typeof(Updates.UpdateManager)).InSingletonScope();
		Bind<Clips.IClipUpdateManager>().To(implementation: typeof(Clips.ClipUpdateManager)).InSingletonScope();
		Bind<Clips.IClipRepository>().To(implementation: typeof(Clips.ClipRepository)).InSingletonScope();
		Bind<Clips.IClipSequencer>().To(implementation: typeof(Clips.ClipSequencer)).InSingletonScope();
		Bind<Clips.IClipPlayer>().To(implementation: typeof(Clips.ClipPlayer)).InSingletonScope();
		Bind<Facilities.IFacilityRepository>().To(implementation: typeof(Facilities.FacilityRepository)).InSingletonScope();
		Bind<Facilities.INearestFacilitiesManager>().To(implementation: typeof(Facilities.NearestFacilitiesManager)).InSingletonScope();
		Bind<Joysticks.IJoystickMonitor>().To(implementation: typeof(Joysticks.JoystickMonitor)).InSingletonScope();

		// Bind factories
		Bind<ISettingsPanelFactory>().ToFactory();
		// ToFactory generates these factory implementations at runtime, resolving what they create
		// from the kernel.
		Bind<IFormFactory>().ToFactory();

		// Bind forms
		Bind<MainForm>().ToSelf().InSingletonScope();
		Bind<NearestFacilitiesForm>().ToSelf().InSingletonScope();
	}

	#endregion
}
