namespace BelnoBex.FlightSimulation.FsAtcChatter;

using System.IO;

/// <summary>
/// The running instance holds a lock on a file in the temp folder for as long as it lives; the
/// lock is a byte-range lock, which Windows and Mono on Linux both keep across processes.
/// </summary>
static class PrevInstance
{
	private static FileStream mLockFile;

	internal static bool Exists()
	{
		var lockFile = new FileStream(path: Path.Combine(Path.GetTempPath(), "FsAtcChatter.lock"), mode: FileMode.OpenOrCreate,
			access: FileAccess.ReadWrite, share: FileShare.ReadWrite);
		try
		{
			lockFile.Lock(position: 0, length: 1);
		}
		catch (IOException)
		{
			lockFile.Dispose();
			return true;
		}

		mLockFile = lockFile;
		return false;
	}
}
