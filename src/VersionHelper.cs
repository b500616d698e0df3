/// <summary>
/// The game's version text, taken from its assembly.
/// </summary>
public static class VersionHelper
{
	/// <summary>
	/// "v" and the major, minor and build numbers, for example "v1.0.0".
	/// </summary>
	public static string GetFullVersionString()
	{
		return "v" + typeof(VersionHelper).Assembly.GetName().Version.ToString(3);
	}
}
