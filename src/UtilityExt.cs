namespace UtilityExt
{
	/// <summary>
	/// Home of the game's extension methods; GameMenus imports the namespace.
	/// </summary>
	public static class UtilityExt
	{
	}
}
