/*
 * Carries the display version text and download link that NewVersionDetected passes to its
 * subscribers.
 */
namespace BelnoBex.FlightSimulation.FsAtcChatter.Updates
{
	public class VersionInfo
	{
		internal string LatestVersion { get; }
		internal string DownloadUrl { get; }

		internal VersionInfo(string latestVersion, string downloadUrl)
		{
			LatestVersion = latestVersion;
			DownloadUrl = downloadUrl;
		}
	}
}
