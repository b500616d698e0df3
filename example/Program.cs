using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part: loads the first scene, runs frames until the home page is up and prints the scene loads
/// and the menu containers shown (the engine prints the log lines). Exits 1 when the home page is not reached.
/// </summary>
static class Program
{
	static int Main()
	{
		Host.PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "player.playerprefs");
		Scenes.RegisterMenuScenes();
		Scenes.BuildFirstScene();
		string lastLoaded = "Launcher";
		for (int frame = 0; frame < 600 && !Host.QuitRequested; frame++)
		{
			Host.Step();
			Scene last = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
			if (last.name != lastLoaded) Console.WriteLine("Loaded scene " + (lastLoaded = last.name));
			if (!Scenes.IsHomePageUp) continue;
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				GameObject container = Scenes.MenuContainer(SceneManager.GetSceneAt(i).name);
				Console.WriteLine(container.name + (container.activeSelf ? " shown" : " hidden"));
			}
			return 0;
		}
		Console.WriteLine(Host.QuitRequested ? "Quit" : "The home page was not reached");
		return Host.QuitRequested ? 0 : 1;
	}
}
