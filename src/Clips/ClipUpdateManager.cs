/*
 * Keeps the local clip library in step with a server. It compares the server's manifest version
 * with the one held in IState, and turns the server's manifest into lists of clip file names keyed
 * by region and controller type. It downloads chosen clips in concurrent batches along with a tag
 * file, and deletes clips through the clip repository. IsUpdateAvailable records the server
 * version in AvailableManifestVersion, and GetAvailableClips builds the nested dictionary shape
 * that DownloadClips and DeleteClips take. All requests share one HttpClient that sends a no-cache
 * header, and ChunkBy splits the download list into batches.
 */
using Appccelerate.EventBroker.Handlers;
using BelnoBex.FlightSimulation.FsAtcChatter.Session;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Clips
{
    public class ClipUpdateManager : IClipUpdateManager
    {
        /// <summary>
        /// Plain-text file whose trimmed content must parse as a whole number, compared with
        /// IState.ClipManifestVersion.
        /// </summary>
        private const string MANIFEST_VERSION_URL = "http://downloads.example/Updates/X-ATC-Chatter/ManifestVersion.txt";
        private const string MANIFEST_URL = "http://downloads.example/Updates/X-ATC-Chatter/ClipManifest.txt";
        /// <summary>
        /// DownloadBatch fills this with the region folder name, the controller folder name and the
        /// file name, in that order.
        /// </summary>
        private const string CLIP_URL_FORMAT = "http://downloads.example/Updates/X-ATC-Chatter/Regions/{0}/Controllers/{1}/{2}";
        private const string CLIP_TAG_URL = "http://downloads.example/Updates/X-ATC-Chatter/ClipTags.csv";
        /// <summary>
        /// Used both as the number of batches in DownloadClips and as the process-wide default
        /// connection limit set in the constructor.
        /// </summary>
        private const int CONCURRENT_DOWNLOADS = 2;

        private readonly IState mState;
        private readonly HttpClient mHttpClient = new HttpClient();
        private readonly IClipRepository mClipRepository;

        public int? AvailableManifestVersion { get; private set; }

        public ClipUpdateManager(IState state, IClipRepository clipRepository, Appccelerate.EventBroker.IEventBroker eventBroker)
        {
            mState = state;
            mClipRepository = clipRepository;

            ServicePointManager.DefaultConnectionLimit = CONCURRENT_DOWNLOADS;
            // Every request asks caches not to serve a stored copy, so the version and manifest
            // reflect the server's current files.
            mHttpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue() { NoCache = true };

            eventBroker.Register(this);
        }

        /// <summary>
        /// Stores the fetched version in AvailableManifestVersion as a side effect before
        /// comparing; fetch errors are logged and rethrown, so callers receive them.
        /// </summary>
        public async Task<bool> IsUpdateAvailable()
        {
            AvailableManifestVersion = await GetManifestVersion();

            if (AvailableManifestVersion == null)
            {
                return false;
            }

            Log.Information("Available clip library manifest version is {Version}", AvailableManifestVersion);
            Log.Information("Local clip library manifest version is {Version}", mState.ClipManifestVersion);

            // A missing local version always counts as out of date; otherwise local 3 with
            // available 5 gives true, and 5 with 5 gives false.
            return mState.ClipManifestVersion == null || mState.ClipManifestVersion < AvailableManifestVersion;
        }

        private async Task<int?> GetManifestVersion()
        {
            try
            {
                Log.Information("Fetching clip manifest version from {Url}", MANIFEST_VERSION_URL);

                HttpResponseMessage response = await mHttpClient.GetAsync(MANIFEST_VERSION_URL);
                response.EnsureSuccessStatusCode();

                string result = await response.Content.ReadAsStringAsync();

                // Trimming removes a trailing newline or spaces; text that is not a whole number
                // makes int.Parse throw, which is logged and rethrown below.
                return int.Parse(result.Trim());
            }
            catch (Exception exc)
            {
                Log.Error(exc, "Error fetching clip manifest version");

                throw;
            }
        }

        /// <summary>
        /// The result has an empty list for every region and controller type except None, even
        /// where the manifest lists nothing, so callers can index any pair directly.
        /// </summary>
        public async Task<Dictionary<Regions, Dictionary<ControllerType, List<string>>>> GetAvailableClips()
        {
            List<string> clipList = await GetManifest();

            Dictionary<Regions, Dictionary<ControllerType, List<string>>> clips = new Dictionary<Regions, Dictionary<ControllerType, List<string>>>();

            foreach (Regions region in Enum.GetValues(typeof(Regions)))
            {
                if (region == Regions.None)
                {
                    continue;
                }

                clips[region] = new Dictionary<ControllerType, List<string>>();

                foreach (ControllerType controllerType in Enum.GetValues(typeof(ControllerType)))
                {
                    if (controllerType == ControllerType.None)
                    {
                        continue;
                    }

                    clips[region][controllerType] = new List<string>();
                }
            }

            foreach (string path in clipList)
            {
                // Only lines with exactly five slash-separated parts are used: part 1 names the
                // region, part 3 the controller type and part 4 the file. Parts 0 and 2 are not
                // checked, and blank or other lines are skipped.
                string[] pathParts = path.Split('/');

                if (pathParts.Length != 5)
                {
                    continue;
                }

                Regions region = pathParts[1].ToRegions();
                ControllerType controllerType = pathParts[3].ToControllerType();
                string fileName = pathParts[4];

                // Drops names that are blank, contain characters invalid in file names such as a
                // slash, or are . or .., so each kept name refers to one file in a single folder.
                if (!IsPlainFileName(fileName))
                {
                    continue;
                }

                clips[region][controllerType].Add(fileName);
            }

            return clips;
        }

        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrWhiteSpace(fileName)
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && fileName != "."
                && fileName != "..";
        }

        private async Task<List<string>> GetManifest()
        {
            try
            {
                List<string> lines = new List<string>();

                Log.Information("Fetching clip manifest from {Url}", MANIFEST_URL);

                HttpResponseMessage response = await mHttpClient.GetAsync(MANIFEST_URL);
                response.EnsureSuccessStatusCode();

                using (Stream stream = await response.Content.ReadAsStreamAsync())
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;

                    while ((line = reader.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                }

                return lines;
            }
            catch (Exception exc)
            {
                Log.Error(exc, "Error fetching clip manifest");

                throw;
            }
        }

        public async Task DownloadClips(Dictionary<Regions, Dictionary<ControllerType, List<string>>> clips, CancellationToken cancellationToken, IProgress<int> progress)
        {
            List<ClipDownloadTaskSpec> taskSpecs = new List<ClipDownloadTaskSpec>();

            foreach (Regions region in clips.Keys)
            {
                foreach (ControllerType controllerType in clips[region].Keys)
                {
                    foreach (string fileName in clips[region][controllerType])
                    {
                        taskSpecs.Add(new ClipDownloadTaskSpec(region, controllerType, fileName));
                    }
                }
            }

            // share the work evenly between download threads
            int batchSize = Convert.ToInt32(Math.Ceiling(taskSpecs.Count / (double)CONCURRENT_DOWNLOADS));
            // With 5 clips, the batch size is ceil(5 / 2) = 3, giving batches of 3 and 2. With no
            // clips it is 0, but ChunkBy never divides on an empty list, so only the tag download
            // runs.
            List<List<ClipDownloadTaskSpec>> batches = taskSpecs.ChunkBy(batchSize);
            int downloaded = 0;
            List<Task> downloadTasks = new List<Task>();

            foreach (List<ClipDownloadTaskSpec> batch in batches)
            {
                // Batches run at the same time, and each batch fetches its files one after
                // another. The callback raises the shared count and reports the running total: 1,
                // 2, 3 and so on, up to the number of files saved.
                downloadTasks.Add(DownloadBatch(batch, cancellationToken, () =>
                {
                    progress.Report(++downloaded);
                }));
            }

            // The tag file is fetched alongside the clip batches, not after them.
            downloadTasks.Add(DownloadClipTags(cancellationToken));

            // Completes once every batch and the tag download have finished; if any of them threw,
            // awaiting rethrows that error.
            await Task.WhenAll(downloadTasks);
        }

        /// <summary>
        /// Files already saved stay in the library if a later file fails or the token is cancelled;
        /// cancellation ends the batch without reporting the unfinished file.
        /// </summary>
        private async Task DownloadBatch(List<ClipDownloadTaskSpec> batch, CancellationToken cancellationToken, Action fileCompleted)
        {
            foreach (ClipDownloadTaskSpec spec in batch)
            {
                // Checked again because callers may pass a dictionary not built by
                // GetAvailableClips.
                if (!IsPlainFileName(spec.FileName))
                {
                    Log.Warning("Skipping clip with invalid file name {FileName}", spec.FileName);
                    continue;
                }

                string webFileName = string.Format(CLIP_URL_FORMAT, spec.Region.ToFolderName(), spec.ControllerType.ToFolderName(), spec.FileName);
                // The download is staged in the system temp folder under its plain file name
                // before the repository moves it.
                string localPath = Path.Combine(Path.GetTempPath(), spec.FileName);

                Log.Information("Downloading clip from {Url} to {LocalPath}", webFileName, localPath);

                HttpResponseMessage response = await mHttpClient.GetAsync(webFileName, cancellationToken);
                // A non-success status throws and ends this batch, which makes the Task.WhenAll in
                // DownloadClips fault.
                response.EnsureSuccessStatusCode();

                // If cancellation arrives while GetAsync waits, GetAsync throws instead; this
                // check catches cancellation that arrives just after the response.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                byte[] data = await response.Content.ReadAsByteArrayAsync();

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Each byte is replaced with its bitwise complement before saving, so 0x0F becomes
                // 0xF0; applying the same step again restores the received bytes.
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)~data[i];
                }

                File.WriteAllBytes(localPath, data);

                mClipRepository.MoveClipIntoLibrary(spec.Region, spec.ControllerType, localPath);

                // Progress is reported only for saved files, so skipped names never advance the
                // count.
                fileCompleted();
            }
        }

        /// <summary>
        /// Writes the server's bytes unchanged over the repository's tag path; unlike clips, they
        /// are not complemented.
        /// </summary>
        private async Task DownloadClipTags(CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await mHttpClient.GetAsync(CLIP_TAG_URL, cancellationToken);
            response.EnsureSuccessStatusCode();

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            byte[] data = await response.Content.ReadAsByteArrayAsync();

            File.WriteAllBytes(mClipRepository.GetClipTagPath(), data);
        }

        /// <summary>
        /// Takes the same nested shape that GetAvailableClips returns and deletes each file through
        /// the repository.
        /// </summary>
        public void DeleteClips(Dictionary<Regions, Dictionary<ControllerType, List<string>>> clips)
        {
            foreach (Regions region in clips.Keys)
            {
                foreach (ControllerType controllerType in clips[region].Keys)
                {
                    foreach (string fileName in clips[region][controllerType])
                    {
                        mClipRepository.DeleteClip(region, controllerType, fileName);
                    }
                }
            }
        }

        private class ClipDownloadTaskSpec
        {
            public Regions Region { get; }
            public ControllerType ControllerType { get; }
            public string FileName { get; }

            public ClipDownloadTaskSpec(Regions region, ControllerType controllerType, string fileName)
            {
                Region = region;
                ControllerType = controllerType;
                FileName = fileName;
            }
        }
    }

    public static class ListExtensions
    {
        /// <summary>
        /// Groups items by index divided by chunkSize, keeping order: with chunkSize 3, indexes 0
        /// to 4 give keys 0,0,0,1,1, so chunks of 3 and 2. A chunkSize of 0 on a non-empty list
        /// throws DivideByZeroException.
        /// </summary>
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }
    }
}
