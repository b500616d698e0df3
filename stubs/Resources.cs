// Stand-in for the Unity engine: UnityEngine.Resources (assets the host registers; text files under Resources/ beside the program).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

		/// <summary>The registered assets of type T at the path or under it, in registration order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var r = new List<T>();
			foreach (var a in s_Assets)
				if (a.Value is T t && (path == "" || a.Key == path || a.Key.StartsWith(path.TrimEnd('/') + "/"))) r.Add(t);
			return r.ToArray();
		}

		/// <summary>The asset registered at the path, else for a TextAsset the file Resources/&lt;path&gt;.txt; null when missing.</summary>
		public static T Load<T>(string path) where T : Object
		{
			foreach (var a in s_Assets)
				if (a.Key == path && a.Value is T t) return t;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file)) return null;
			return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}
}
