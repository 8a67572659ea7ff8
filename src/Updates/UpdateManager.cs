/*
 * Checks a remote JSON file for newer releases and raises NewVersionDetected with the version text
 * and download link. The file must deserialize to a string-to-string dictionary. The stable
 * release is compared first, and the beta only when no stable update applies and
 * CheckForBetaVersions is set. Any failure, whether from the network, a missing key or an
 * unparsable version, is logged and not rethrown.
 */
using System;
using System.Net.Cache;
using System.Reflection;

using Appccelerate.EventBroker;
using Appccelerate.EventBroker.Events;

using Newtonsoft.Json;

using Serilog;

using BelnoBex.FlightSimulation.FsAtcChatter.Common;
using BelnoBex.FlightSimulation.FsAtcChatter.Configuration;


namespace BelnoBex.FlightSimulation.FsAtcChatter.Updates
{
	public class UpdateManager : IUpdateManager
	{
		#region Constants
		private const string VERSION_CHECK_JSON_URL = "https://updates.example/FS-ATC-Chatter.json";
		private const int VERSION_CHECK_TIMEOUT = 10;
		#endregion

		#region Class to make WebClient behave
		/// <summary>
		/// Applies VERSION_CHECK_TIMEOUT to each request: 10 seconds becomes a Timeout of 10000
		/// milliseconds.
		/// </summary>
		private class ImpatientWebClient : System.Net.WebClient
		{
			protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
			{
				var request = base.GetWebRequest(uri);

				request.Timeout = (int)TimeSpan.FromSeconds(VERSION_CHECK_TIMEOUT).TotalMilliseconds;

				return request;
			}
		}
		#endregion

		#region Events
		[Obfuscation(Feature = "renaming", Exclude = true)]
		[EventPublication(EventTopics.NewVersionDetected)]
		public event EventHandler<EventArgs<VersionInfo>> NewVersionDetected;
		#endregion

		#region Private fields
		private readonly IConfig mConfig;
		#endregion

		#region Construction and initialization
		public UpdateManager(IEventBroker eventBroker, IConfig config)
		{
			eventBroker.Register(this);
			mConfig = config;
		}
		#endregion

		#region Public methods
		public async System.Threading.Tasks.Task DoVersionCheck()
		{
			// NoCacheNoStore makes every check fetch the file instead of a cached copy.
			using var client = new ImpatientWebClient
			{
				CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore)
			};

			try
			{
				Log.Information("Fetching latest version information");

				var json = await client.DownloadStringTaskAsync(VERSION_CHECK_JSON_URL);
				var executingVersion = Assembly.GetExecutingAssembly().GetName().Version;
				var versionDictionary = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(json);

				var latestVersion = new Version(versionDictionary["latestVersion"]);
				var latestVersionString = versionDictionary["latestVersionInformational"];
				var downloadUrl = versionDictionary["downloadUrl"];

				// An empty beta entry leaves this at Version(), which is 0.0; no executing version
				// is below 0.0, so no beta is offered.
				var latestBetaVersion = new Version();
				if (versionDictionary["latestBetaVersion"].Length > 0)
				{
					latestBetaVersion = new Version(versionDictionary["latestBetaVersion"]);
				}
				var latestBetaVersionString = versionDictionary["latestBetaVersionInformational"];
				var downloadBetaUrl = versionDictionary["downloadBetaUrl"];

				Log.Debug("Latest version is {LatestVersion}, executing version is {ExecutingVersion}", latestVersion, executingVersion);

				// The informational strings are logged next to the Revision component, which
				// appears as the build number.
				Log.Information("Latest version is {LatestVersionInformational} (build {LatestBuildNumber}), executing version is {ExecutingVersionInformational} (build {ExecutingBuildNumber})",
					latestVersionString, latestVersion.Revision, System.Windows.Forms.Application.ProductVersion, executingVersion.Revision);

				if (executingVersion < latestVersion)
				{
					NewVersionDetected(this, new EventArgs<VersionInfo>(new VersionInfo(latestVersionString, downloadUrl)));
				}
				else if (mConfig.CheckForBetaVersions && executingVersion < latestBetaVersion)
				{
					NewVersionDetected(this, new EventArgs<VersionInfo>(new VersionInfo(latestBetaVersionString, downloadBetaUrl)));
				}
			}
			catch (Exception e)
			{
				Log.Error(e, "Error performing version check");
			}
		}
		#endregion
	}
}
