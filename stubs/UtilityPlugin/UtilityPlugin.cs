// Stand-in for UtilityPlugin (the game's native device plug-in): the free space of the drive that holds a folder, in megabytes.
using System.IO;

public static class UtilityPlugin
{
	public static float GetFreeSpaceOfStorage(string directoryName)
	{
		try
		{
			DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(directoryName)));
			return drive.AvailableFreeSpace / (1024.0f * 1024.0f);
		}
		catch (System.Exception)
		{
			return 0.0f;
		}
	}
}
