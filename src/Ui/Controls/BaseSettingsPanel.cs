using System;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;


namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls
{
	public class BaseSettingsPanel : UserControl
	{
		protected IConfig mConfig;

		/// <summary>
		/// Set while Populate fills the controls, so that filling them saves and publishes nothing.
		/// </summary>
		protected bool mPopulating;

		/// <summary>
		/// Leaves mConfig null and skips event broker registration; only the other constructor sets
		/// both up.
		/// </summary>
		protected BaseSettingsPanel() // Default constructor
		{
		}

		protected BaseSettingsPanel(IConfig config, IEventBroker eventBroker)
		{
			mConfig = config;
			Dock = DockStyle.Fill;
			AutoSize = true;

			eventBroker.Register(this);
		}

		/// <summary>
		/// Subclasses override this to report whether they consumed the Escape key; the default
		/// leaves it unhandled.
		/// </summary>
		public virtual void NotifyEscapeKeyPressed(out bool handled)
		{
			handled = false;
		}

		/// <summary>
		/// Applies a user change: sets it on the config, saves the file and publishes the topic,
		/// when there is one.
		/// </summary>
		protected void Apply(Action change, EventHandler topic)
		{
			if (this.mPopulating)
			{
				return;
			}

			change();
			this.mConfig.Save();
			topic?.Invoke(this, EventArgs.Empty);
		}
	}
}
