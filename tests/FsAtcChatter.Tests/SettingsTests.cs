using System;
using System.IO;
using System.Windows.Forms;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Controls;
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    public class SettingsTests
    {
        public class Subscriber
        {
            public int AutomaticModeChanges, OutputDeviceChanges;

            [EventSubscription(EventTopics.AutomaticModeChanged, typeof(OnUserInterface))]
            public void OnAutomaticModeChanged(object sender, EventArgs e) => AutomaticModeChanges++;

            [EventSubscription(EventTopics.OutputDeviceChanged, typeof(OnUserInterface))]
            public void OnOutputDeviceChanged(object sender, EventArgs e) => OutputDeviceChanges++;
        }

        private readonly string mPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Config mConfig = new Config();
        private readonly EventBroker mBroker = new EventBroker();
        private readonly Subscriber mSubscriber = new Subscriber();

        public SettingsTests()
        {
            mConfig.Load(mPath);
            mBroker.Register(mSubscriber);
        }

        [Fact]
        public void TickingAutomaticModeSavesConfigAndPublishesButPopulatingDoesNot()
        {
            mConfig.CenterOverride = true;
            var panel = new SettingsPanelRadios(mConfig, mBroker);

            panel.Populate();
            Assert.False(File.Exists(mPath));
            Assert.Equal(0, mSubscriber.AutomaticModeChanges);

            ((CheckBox)panel.Controls["ChkAutomaticMode"]).Checked = true;

            Assert.Equal(1, mSubscriber.AutomaticModeChanges);
            var saved = JObject.Parse(File.ReadAllText(mPath));
            Assert.True((bool)saved["AutomaticMode"]);
            Assert.True((bool)saved["CenterOverride"]);
            File.Delete(mPath);
        }

        [Fact]
        public void ChoosingAnotherDeviceSavesItsGuidAndPublishes()
        {
            mConfig.OutputDevice = "def00000-9c6d-47ed-aaf1-4dda8f2b5c03";
            var panel = new SettingsPanelOutputDevice(mConfig, mBroker);
            panel.Populate();
            var list = (ListBox)panel.Controls["LstDevices"];
            Assert.Equal(0, list.SelectedIndex);

            list.SelectedIndex = 1;

            var other = ((DirectSoundDeviceInfo)list.Items[1]).Guid.ToString();
            Assert.Equal(1, mSubscriber.OutputDeviceChanges);
            Assert.Equal(other, (string)JObject.Parse(File.ReadAllText(mPath))["OutputDevice"]);
            var reloaded = new Config();
            reloaded.Load(mPath);
            Assert.Equal(other, reloaded.OutputDevice);
            File.Delete(mPath);
        }
    }
}
