using Appccelerate.EventBroker;
using BelnoBex.FlightSimulation.FsAtcChatter.Clips;
using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Ui.Forms
{
    using ClipSet = Dictionary<Regions, Dictionary<ControllerType, List<string>>>;

    /// <summary>
    /// Brings the clip library in line with the manifest on the update server: clips it lists that
    /// are missing here are downloaded, and clips here that it no longer lists are removed.
    /// </summary>
    internal partial class ClipLibraryUpdateForm : Form
    {
        [Obfuscation(Feature = "renaming", Exclude = true)]
        [EventPublication(EventTopics.ClipLibraryUpdated)]
        public event EventHandler ClipLibraryUpdated;

        private readonly IState mState;
        private readonly IClipRepository mClipRepository;
        private readonly IClipUpdateManager mClipUpdateManager;
        private CancellationTokenSource mCancellation;

        public ClipLibraryUpdateForm(IEventBroker eventBroker, IState state, IClipRepository clipRepository, IClipUpdateManager clipUpdateManager)
        {
            InitializeComponent();
            this.mState = state;
            this.mClipRepository = clipRepository;
            this.mClipUpdateManager = clipUpdateManager;
            eventBroker.Register(this);
        }

        private void ClipLibraryUpdateForm_Load(object sender, EventArgs e)
        {
            // MainForm offers no further update while this is set.
            this.mState.ClipLibraryUpdateFormVisible = true;
        }

        private void ClipLibraryUpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.mCancellation?.Cancel();
            this.mState.ClipLibraryUpdateFormVisible = false;
        }

        private async void BtnStart_Click(object sender, EventArgs e)
        {
            await this.UpdateLibrary();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            if (this.mCancellation != null)
            {
                this.mCancellation.Cancel();
            }
            else
            {
                this.Close();
            }
        }

        internal async Task UpdateLibrary()
        {
            this.BtnStart.Enabled = false;
            this.BtnCancel.Text = "Cancel";
            this.mCancellation = new CancellationTokenSource();
            var token = this.mCancellation.Token;
            string status;

            try
            {
                var available = await this.mClipUpdateManager.GetAvailableClips();
                var present = this.mClipRepository.Clips.ToDictionary(r => r.Key,
                    r => r.Value.ToDictionary(c => c.Key, c => c.Value.Select(Path.GetFileName).ToList()));
                var toDownload = Subtract(available, present);
                // The Custom region holds the user's own clips, which no manifest lists.
                var toDelete = Subtract(present.Where(r => r.Key != Regions.Custom).ToDictionary(r => r.Key, r => r.Value), available);
                int total = Count(toDownload);

                this.PrgDownload.Maximum = Math.Max(total, 1);
                this.ShowProgress(0, total);
                await this.mClipUpdateManager.DownloadClips(toDownload, token, new Progress<int>(n => this.ShowProgress(n, total)));
                token.ThrowIfCancellationRequested();
                this.PrgDownload.Value = this.PrgDownload.Maximum;

                this.mClipUpdateManager.DeleteClips(toDelete);
                this.mState.ClipManifestVersion = this.mClipUpdateManager.AvailableManifestVersion;
                this.mState.Save();
                await this.mClipRepository.LoadClips();
                this.ClipLibraryUpdated(this, EventArgs.Empty);

                Log.Information("Clip library updated to manifest version {Version}: {Added} clips added, {Removed} removed",
                    this.mState.ClipManifestVersion, total, Count(toDelete));
                status = $"The clip library is up to date: {total} clips added, {Count(toDelete)} removed.";
            }
            catch (OperationCanceledException)
            {
                status = "The update was cancelled.";
            }
            catch (Exception exc)
            {
                Log.Error(exc, "Error updating the clip library");
                status = "The update failed: " + exc.Message;
            }

            this.mCancellation = null;
            if (!this.IsDisposed)
            {
                this.LblStatus.Text = status;
                this.BtnCancel.Text = "Close";
            }
        }

        /// <summary>
        /// A report can arrive after the update has finished, since reports are queued on the UI
        /// thread; it is ignored then so it does not replace the final status.
        /// </summary>
        private void ShowProgress(int downloaded, int total)
        {
            if (this.mCancellation != null && !this.IsDisposed)
            {
                this.PrgDownload.Value = Math.Min(downloaded, this.PrgDownload.Maximum);
                this.LblStatus.Text = $"Downloaded {downloaded} of {total} clips";
            }
        }

        /// <summary>
        /// The clips of each region and controller type in clips whose file names are not in
        /// others under the same keys. Names are compared ignoring case, as Windows does.
        /// </summary>
        private static ClipSet Subtract(ClipSet clips, ClipSet others)
        {
            return clips.ToDictionary(r => r.Key, r => r.Value.ToDictionary(c => c.Key,
                c => c.Value.Except(others.TryGetValue(r.Key, out var o) && o.TryGetValue(c.Key, out var names) ? names : new List<string>(),
                    StringComparer.OrdinalIgnoreCase).ToList()));
        }

        private static int Count(ClipSet clips)
        {
            return clips.Values.SelectMany(r => r.Values).Sum(c => c.Count);
        }
    }
}
