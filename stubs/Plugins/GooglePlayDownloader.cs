// Stand-in for the Google Play expansion-file downloader plug-in: the game does not run on an Android device here, so there is no expansion file to find or fetch.
public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return false;
	}

	public static string GetExpansionFilePath()
	{
		return null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static string GetMainOBBMetaPath(string metaRoot, string expansionFilePath)
	{
		return null;
	}

	public static bool FetchOBB(string metaPath, string metaRoot)
	{
		return false;
	}
}
