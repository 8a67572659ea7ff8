/*
 * Checks that the settings form shows config values without saving or publishing, and that ticking
 * automatic mode does both. Config.Load is given a fresh temp path, and a subscriber on the broker
 * counts AutomaticModeChanged events.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms;
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using Ninject;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class SettingsTests
    {
        public class Subscriber
        {
            /// <summary>
            /// Read right after the tick, so the handler must have run before the assertion.
            /// </summary>
            public int AutomaticModeChanges;

            [EventSubscription(EventTopics.AutomaticModeChanged, typeof(OnUserInterface))]
            public void OnAutomaticModeChanged(object sender, EventArgs e) => AutomaticModeChanges++;
        }

        [Fact]
        public void PanelsShowTheConfigAndATickIsSavedAndPublished()
        {
            // Random name in the temp folder, so the file does not exist until the config is
            // saved.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using var kernel = new StandardKernel(new CommonBindings());
            var config = kernel.Get<IConfig>();
            config.Load(path);
            // Set only in memory; finding it in the saved JSON shows the save writes the whole
            // config.
            config.CenterOverride = true;
            config.OutputDevice = "5a1f3c2e-7b44-4d0e-9c1a-0b6e2f8d4a71";
            var subscriber = new Subscriber();
            kernel.Get<IEventBroker>().Register(subscriber);
            using var form = WinForms.WithoutContext(() => kernel.Get<IFormFactory>().CreateSettingsForm());
            var panels = WinForms.Find<ListBox>(form, "LstPanels");

            // Choosing a panel fills it from the config, which saves and publishes nothing.
            panels.SelectedIndex = 2;
            var device = (DirectSoundDeviceInfo)WinForms.Find<ListBox>(form, "LstDevices").SelectedItem;
            Assert.Equal(config.OutputDevice, device.Guid.ToString());
            panels.SelectedIndex = 1;
            Assert.False(File.Exists(path));
            Assert.Equal(0, subscriber.AutomaticModeChanges);

            // Only this tick saves to the path and publishes AutomaticModeChanged, exactly once.
            WinForms.Find<CheckBox>(form, "ChkAutomaticMode").Checked = true;

            Assert.Equal(1, subscriber.AutomaticModeChanges);
            var saved = JObject.Parse(File.ReadAllText(path));
            Assert.True((bool)saved["AutomaticMode"]);
            Assert.True((bool)saved["CenterOverride"]);
            // Reached only if every assertion passes.
            File.Delete(path);
        }
    }
}
