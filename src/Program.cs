namespace BelnoBex.FlightSimulation.FsAtcChatter;

using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using Serilog;
using Ninject;
using Ninject.Modules;
using Configuration;
using Session;
using Ui.Forms;

static class Program
{
	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	[STAThread]
	private static void Main(string[] args)
	{
		// Ensure previous instance is not already running
		if (PrevInstance.Exists())
		{
			// Exits before logging is configured, so a second launch leaves no log entry.
			return;
		}

		// Set default application settings
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(defaultValue: false);

		// Get the startup directory
		string startupDir = Path.GetDirectoryName(path: Assembly.GetExecutingAssembly().Location);

		// Construct the full path to the log file
		string logFilename = Path.Combine(paths: [startupDir, "log.txt"]);

		// Read the verbose logging flag
		bool verboseLogging = args.Contains(value: "debug", comparer: StringComparer.OrdinalIgnoreCase);

		// Configure logging
		LoggerConfiguration loggerConfig = new LoggerConfiguration()
			.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
			.WriteTo.File(path: logFilename,
				outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
				rollingInterval: RollingInterval.Day,
				retainedFileCountLimit: 7)
			;
		// Without the "debug" argument Serilog's default minimum level, Information, applies; the
		// file sink rolls daily and keeps seven files.
		if (verboseLogging)
		{
			loggerConfig.MinimumLevel.Debug();
		}
		Log.Logger = loggerConfig.CreateLogger();
		Log.Information(messageTemplate: "FS ATC Chatter version {Version} starting up", propertyValues: Application.ProductVersion);

		// Add handling for unhandled exceptions
		AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

		// Check for the presence of the UseMockSim flag
		bool useMockSim = args.Contains(value: "UseMockSim");

		// Create a Ninject kernel
		List<INinjectModule> modules = [new CommonBindings()];
		// UseMockSim is matched case-sensitively, unlike "debug". Exactly one module providing
		// ISimAdapter is added.
		if (!useMockSim)
		{
			modules.Add(item: new SimConnectBindings());
		}
		else
		{
			modules.Add(item: new MockSimBindings());
		}
		using (IKernel kernel = new StandardKernel(modules: [.. modules]))
		{
			// Full path to the FSATCChatter config file
			string configFilename = Path.Combine(paths: [startupDir, "Config.json"]);

			// Get the FSATCChatter config instance
			IConfig config = kernel.Get<IConfig>();

			// Load the config file
			try
			{
				config.Load(path: configFilename);
			}
			catch (Exception exc)
			{
				Log.Fatal(exception: exc, messageTemplate: "Error loading configuration");
				MessageBox.Show(text: $"The following error occurred while attempting to load configuration:\n\n{exc.Message}",
					caption: "Error",
					buttons: MessageBoxButtons.OK,
					icon: MessageBoxIcon.Error);
				// Returning here disposes the kernel and ends the process without showing the main
				// form.
				return;
			}

			// Full path to the FSATC Chatter state file
			string stateFilename = Path.Combine(paths: [startupDir, "State.json"]);

			// Get the FSATCChatter state instance
			IState state = kernel.Get<IState>();

			// Load the state file
			try
			{
				// Loaded after config, before any other service is resolved, so consumers see the
				// saved values.
				state.Load(path: stateFilename);
			}
			catch (Exception exc)
			{
				Log.Fatal(exception: exc, messageTemplate: "Error loading saved state");
				MessageBox.Show(text: $"The following error occurred while attempting to load the saved state:\n\n{exc.Message}",
					caption: "Error",
					buttons: MessageBoxButtons.OK,
					icon: MessageBoxIcon.Error);
				return;
			}

			// Set some things in the state object that we'll need later
			state.UseMockSim = useMockSim;

			// Save the startup directory
			state.StartupPath = startupDir;

			// Ensure the required services are constructed
			kernel.Get<MainForm>();
			// Resolved before Application.Run so these singletons exist before the form shows; the
			// kernel keeps them, so discarding the results is harmless.
			kernel.Get<ISessionManager>();
			kernel.Get<Clips.IClipSequencer>();

			// Get the SimAdapter object
			kernel.Get<Simulator.ISimAdapter>();

			// Get the JoystickMonitor object
			kernel.Get<Joysticks.IJoystickMonitor>();

			// Load and run the main form
			try
			{
				// Returns the same singleton MainForm resolved above.
				Application.Run(mainForm: kernel.Get<MainForm>());
			}
			catch (Exception excLoadForm)
			{
				// Log fatal error and rethrow
				Log.Fatal(exception: excLoadForm, messageTemplate: "Error loading main form");
				// Rethrowing from Main raises CurrentDomain_UnhandledException, which shows a
				// message and logs the exception a second time.
				throw;
			}
		}
	}

	/// <summary>
	/// Event handler for handling unhandled exceptions
	/// </summary>
	private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		// If the ExceptionObject is an Exception, display a message box and log the exception
		if (e.ExceptionObject is Exception exception)
		{
			// The box is modal, so the log entry is only written after the user dismisses it;
			// non-Exception objects are neither shown nor logged.
			MessageBox.Show(owner: null, text: "An error has occurred. Please refer to the log file for details. The error is: " + exception.Message,
				caption: "Error", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Exclamation, defaultButton: MessageBoxDefaultButton.Button1);
			Log.Error(exception: exception, messageTemplate: "Unhandled exception");
		}
	}
}
