/*
 * Boots the app. A coroutine makes sure the Android main OBB expansion file is present,
 * downloading it and showing progress text when needed. It then plays the intro movie, removes
 * this object's canvas UI, keeps the object alive and loads the menu scenes. At the same time,
 * Start initializes the Facebook SDK, or signals app activation when the SDK is already
 * initialized. After loading, every scene's MenuContainer is hidden and HomePage is shown through
 * the menu transition controller, which OpenScene also uses for later pages.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;

public class Launcher : MonoSingleton<Launcher>
{
	void Start()
	{
		StartCoroutine(PlayMovieAndOpenLobby());

		#region FB

		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init(InitFacebookCallback, OnPauseGameForFacebookMessage);
		} 
		else 
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}

		#endregion
	}

	#region FB

    private void InitFacebookCallback()
    {
        if (FB.IsInitialized) 
        {
            // Signal an app activation App Event
            FB.ActivateApp();

        } 
	}

	private void OnPauseGameForFacebookMessage(bool isGameShown)
	{
    }

	#endregion

	#region Video

	IEnumerator PlayMovieAndOpenLobby()
	{
		if (GooglePlayDownloader.RunningOnAndroid())
		{
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath != null)
			{
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

				if (mainPath == null)
				{
					Text obbTextWidget = transform.GetChild(0).GetComponent<Text>();

					GooglePlayDownloader.FetchOBB();

					// Polls once a second until the main OBB path appears, refreshing the message
					// on each pass. Pressing Cancel quits instead of waiting.
					do
					{
						UpdateOBBDownloadMessage(obbTextWidget);
						yield return new WaitForSeconds(1.0f);
						mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

						if (Input.GetButtonUp("Cancel"))
						{
							Application.Quit();
						}
					} while (mainPath == null);
			
					UpdateOBBDownloadMessage(obbTextWidget);
					LocalizationManager.Language = LocalizationManager.Language;
				}
			}
			else
			{
				Debug.LogError("External storage is not available!");
			}
		}
		else
		{
			// On other platforms this only logs, and the coroutine still goes on to the movie and
			// the lobby.
			Debug.LogError("this code should only be exectuted on Android.");
		}

		Handheld.PlayFullScreenMovie("Intro_TLK.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);

		yield return null;

		// Removes the download text and canvas components. DontDestroyOnLoad then keeps this
		// object, along with the coroutine that OpenLobby starts on it, through the scene loads.
		DisableMyCanvas();

		DontDestroyOnLoad(gameObject);

		OpenLobby();
	}

	void DisableMyCanvas()
	{
		Transform childText = this.transform.GetChild(0);
		if(childText != null)
			Destroy(childText.gameObject); 

		Image back = GetComponent<Image>();
		if(back != null)
			Destroy(back); 

		CanvasRenderer cr = GetComponent<CanvasRenderer>();
		if(cr != null)
			Destroy(cr); 

		CanvasScaler cs = GetComponent<CanvasScaler>();
		if(cs != null)
			Destroy(cs); 

		Canvas c = GetComponent<Canvas>();
		if(c != null)
			Destroy(c);
	}
	#endregion



	public void OpenLobby()
	{
		StartCoroutine(LoadScenes());
	}

	/// <summary>
	/// Returns null when a scene has no root object tagged MenuContainer. LoadScenes and OpenScene
	/// use the result directly, so each scene they touch needs such an object.
	/// </summary>
	private static GameObject GetSceneMenuContainer(Scene scene) {
		return scene.GetRootGameObjects().FirstOrDefault((arg) => {return arg.tag == "MenuContainer";});
	}

	IEnumerator LoadScenes()
	{
		LoadingScreen.LoadScene("HomePage");
		LoadingScreen.LoadScene("GameMenus", LoadSceneMode.Additive);
		LoadingScreen.LoadScene("WorldMap", LoadSceneMode.Additive);

		// Yields one frame at a time until LoadingScreen deactivates its own object, which this
		// loop treats as the end of all three loads.
		while (LoadingScreen.Instance.gameObject.activeSelf) {yield return null;}

		for (int i = 0; i < SceneManager.sceneCount; ++i) {
			GetSceneMenuContainer(SceneManager.GetSceneAt(i)).SetActive(false);
		}

		OpenScene("HomePage", true, true);
	}

	public void OpenScene(string sceneName, bool isHorizontal = true, bool forward = true, bool setShinkingCirclePos = false) 
	{
		GameObject menuContainer = GetSceneMenuContainer(SceneManager.GetSceneByName(sceneName));

		MonoSingleton<MenuPagesTransitionsController>.Instance.DoTransitionToPage(menuContainer.transform, isHorizontal, forward, setShinkingCirclePos);
	}

	void UpdateOBBDownloadMessage(Text obbTextWidget) 
	{
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null)
		{
			obbTextWidget.text = "External storage is not available!";
		}
		else
		{
			string strPrintMessage = "The main OBB file is missing. Now Downloading, please wait.\n";
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			strPrintMessage += "Main = " + (mainPath == null ? "MISSING" : mainPath) + "\n";

			obbTextWidget.text = strPrintMessage;
		}
	}
}
