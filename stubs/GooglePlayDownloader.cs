// Stand-in for the Google Play expansion-file downloader plugin: the expansion folder is a setting, nothing is downloaded.
using System;
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	/// <summary>Stand-in setting: the expansion-file folder; null means external storage is not mounted.</summary>
	public static string ExpansionFilePath;

	public static bool RunningOnAndroid() => Application.platform == RuntimePlatform.Android;
	public static string GetExpansionFilePath() => ExpansionFilePath;

	/// <summary>The first main.*.obb file in the folder, or null.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (!Directory.Exists(expansionFilePath)) return null;
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		Array.Sort(files, StringComparer.Ordinal);
		return files.Length > 0 ? files[0] : null;
	}

	public static void FetchOBB() => Debug.Log("GooglePlayDownloader.FetchOBB()");
}
