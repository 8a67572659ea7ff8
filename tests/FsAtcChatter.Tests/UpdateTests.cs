/*
 * Runs update checks against files served from the folder named by FSATC_UPDATE_SERVER_FOLDER. It
 * covers the manifest-version comparison, skipping of malformed manifest lines, a full library
 * update through the form, and the app version check. Some tests write into the served folder, and
 * the assembly-wide setting that disables parallel tests keeps those writes from overlapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms;
using BelnoBex.FlightSimulation.FsAtcChatter.Updates;
using Newtonsoft.Json;
using Ninject;
using Xunit;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Tests
{
    /// <summary>
    /// Needs the update server stand-in serving a copy of UpdateServerData from the folder named by
    /// FSATC_UPDATE_SERVER_FOLDER; the tests change files in that copy.
    /// </summary>
    public class UpdateTests
    {
        private static readonly string Served = Environment.GetEnvironmentVariable("FSATC_UPDATE_SERVER_FOLDER");
        /// <summary>
        /// Both values are read once at class initialisation. If the variable is unset,
        /// Path.Combine throws, and every test in this class fails.
        /// </summary>
        private static readonly int ServedManifestVersion = int.Parse(File.ReadAllText(Path.Combine(Served, "ManifestVersion.txt")).Trim());

        private class Listener
        {
            /// <summary>
            /// Each event becomes one text entry, so a single assertion checks both the order and
            /// the content.
            /// </summary>
            public readonly List<string> Heard = new List<string>();

            [EventSubscription(EventTopics.NewVersionDetected, typeof(OnUserInterface))]
            public void OnNewVersionDetected(object sender, EventArgs<VersionInfo> e) => this.Heard.Add(e.Value.LatestVersion + " " + e.Value.DownloadUrl);

            [EventSubscription(EventTopics.ClipLibraryUpdated, typeof(OnUserInterface))]
            public void OnClipLibraryUpdated(object sender, EventArgs e) => this.Heard.Add("updated");
        }

        /// <summary>
        /// A new broker per manager keeps its events away from listeners in other tests.
        /// </summary>
        private static ClipUpdateManager NewClipUpdateManager(State state)
        {
            var broker = new EventBroker();
            return new ClipUpdateManager(state, new ClipRepository(state, broker), broker);
        }

        [Fact]
        public async Task UpdateIsAvailableOnlyBelowTheServedManifestVersion()
        {
            var state = new State();
            var manager = NewClipUpdateManager(state);
            // An unknown local version or one below the served version offers an update. For
            // example, served 5 gives local null true, 4 true and 5 false.
            foreach (var (local, expected) in new (int?, bool)[] { (null, true), (ServedManifestVersion - 1, true), (ServedManifestVersion, false) })
            {
                state.ClipManifestVersion = local;
                Assert.Equal(expected, await manager.IsUpdateAvailable());
            }
            Assert.Equal(ServedManifestVersion, manager.AvailableManifestVersion);
        }

        [Fact]
        public async Task ManifestLinesOfOtherShapesAndBadFileNamesAreSkipped()
        {
            // The line break in this name makes two manifest lines: ".../App/ " (a blank file name)
            // and ".mp3" (not five parts).
            string odd = Path.Combine(Served, "Regions", "Europe", "Controllers", "App", " \n.mp3");
            // The empty file is deleted in finally, so the served folder is restored even when an
            // assertion fails.
            File.WriteAllText(odd, "");
            try
            {
                var clips = await NewClipUpdateManager(new State()).GetAvailableClips();
                Assert.Equal(new[] { "EU-APP-001.mp3" }, clips[Regions.Europe][ControllerType.Approach]);
                Assert.Equal(new[] { "AS-CTR-001.mp3" }, clips[Regions.Asia][ControllerType.Center]);
                // The total of 2 across all regions shows the odd file added no entry.
                Assert.Equal(2, clips.Values.SelectMany(r => r.Values).Sum(c => c.Count));
            }
            finally
            {
                File.Delete(odd);
            }
        }

        [Fact]
        public void UpdateFormDownloadsNewClipsDecodedAndRemovesGoneOnes()
        {
            // The app folder holds an approach clip with known text, a clip the server no longer
            // lists, a clip in a Custom region and a header-only tag file.
            string app = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string approach = Path.Combine(app, "Regions", "Europe", "Controllers", "App");
            string custom = Path.Combine(app, "Regions", "Custom", "Controllers", "App");
            Directory.CreateDirectory(approach);
            Directory.CreateDirectory(custom);
            File.WriteAllText(Path.Combine(approach, "EU-APP-001.mp3"), "kept");
            File.WriteAllText(Path.Combine(approach, "EU-APP-GONE.mp3"), "");
            File.WriteAllText(Path.Combine(custom, "mine.mp3"), "");
            File.WriteAllText(Path.Combine(app, "Regions", "ClipTags.csv"), "Path,Country\n");

            var kernel = new StandardKernel(new CommonBindings());
            var state = kernel.Get<IState>();
            // State.json does not exist yet; it is reloaded at the end to check the saved manifest
            // version.
            state.Load(Path.Combine(app, "State.json"));
            state.StartupPath = app;
            var repository = kernel.Get<IClipRepository>();
            var listener = new Listener();
            kernel.Get<IEventBroker>().Register(listener);

            // With no context the form's awaits go on on the thread pool.
            var form = WinForms.WithoutContext(() => kernel.Get<IFormFactory>().CreateClipLibraryUpdateForm());
            form.Show();
            repository.LoadClips().Wait();
            // MainForm opens the form only after IsUpdateAvailable found a newer manifest.
            Assert.True(kernel.Get<IClipUpdateManager>().IsUpdateAvailable().Result);
            // Captured while the form is open, to compare with the value after Close.
            bool visibleWhileOpen = state.ClipLibraryUpdateFormVisible;
            // Wait returns false after 60 seconds, which fails the test instead of hanging.
            Assert.True(form.UpdateLibrary().Wait(TimeSpan.FromSeconds(60)));
            form.Close();

            Assert.True(visibleWhileOpen);
            Assert.False(state.ClipLibraryUpdateFormVisible);
            // The downloaded clip must match the served bytes exactly.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Served, "Regions", "Asia", "Controllers", "Ctr", "AS-CTR-001.mp3")),
                File.ReadAllBytes(Path.Combine(app, "Regions", "Asia", "Controllers", "Ctr", "AS-CTR-001.mp3")));
            // An existing clip keeps its local content, a clip gone from the manifest is deleted,
            // and the Custom region is left alone.
            Assert.Equal("kept", File.ReadAllText(Path.Combine(approach, "EU-APP-001.mp3")));
            Assert.False(File.Exists(Path.Combine(approach, "EU-APP-GONE.mp3")));
            Assert.True(File.Exists(Path.Combine(custom, "mine.mp3")));
            Assert.Equal(File.ReadAllText(Path.Combine(Served, "ClipTags.csv")), File.ReadAllText(Path.Combine(app, "Regions", "ClipTags.csv")));
            var saved = new State();
            saved.Load(Path.Combine(app, "State.json"));
            Assert.Equal(ServedManifestVersion, saved.ClipManifestVersion);
            // The countries come from the tag file just copied from the server.
            Assert.Equal(new[] { "Germany", "Japan" }, repository.GetCountries());
            // The update raises ClipLibraryUpdated once and no version event.
            Assert.Equal(new[] { "updated" }, listener.Heard);
            Directory.Delete(app, true);
        }

        [Theory]
        [InlineData("99.0.0.0", "", false, "99.0.0.0 stable")]
        [InlineData("99.0.0.0", "99.1.0.0", true, "99.0.0.0 stable")]
        [InlineData("0.9.0.0", "99.1.0.0", false, null)]
        [InlineData("0.9.0.0", "99.1.0.0", true, "99.1.0.0 beta")]
        [InlineData("1.0.0.0", "1.0.0.0", true, null)]
        public async Task VersionCheckOffersOnlyANewerStableOrWithBetasOnANewerBeta(string latest, string beta, bool checkForBetas, string offered)
        {
            File.WriteAllText(Path.Combine(Served, "FS-ATC-Chatter.json"), JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["latestVersion"] = latest, ["latestVersionInformational"] = latest, ["downloadUrl"] = "stable",
                ["latestBetaVersion"] = beta, ["latestBetaVersionInformational"] = beta, ["downloadBetaUrl"] = "beta",
            }));
            var broker = new EventBroker();
            var listener = new Listener();
            broker.Register(listener);

            await new UpdateManager(broker, new Config { CheckForBetaVersions = checkForBetas }).DoVersionCheck();

            // At most one NewVersionDetected, formatted as version and URL.
            Assert.Equal(offered == null ? new string[0] : new[] { offered }, listener.Heard);
        }
    }
}
