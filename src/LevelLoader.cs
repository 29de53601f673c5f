/*
 * Switches scenes from menus and saves. Named loads go through "loadingScene" and leave the target
 * name in the static LevelToLoad; additive loads and quitting go straight to Unity.
 */
using GameEvents;
using UnityEngine.SceneManagement;
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
	public static LevelLoader Instance;

	public static string LevelToLoad;

	private void Awake()
	{
		Instance = this;
	}

	public void LoadLevelAdditive(string name)
	{
		SceneManager.LoadScene(name, LoadSceneMode.Additive);
	}

	public void SetLow(bool state)
	{
		SettingsController.forceLow = state;
	}

	public static void LoadLevel(string name)
	{
		LevelToLoad = name;
		SceneManager.LoadScene("loadingScene");
	}

	public void LoadLevelUnstatic(string levelName)
	{
		// Sets the time scale back to 1 through SunController and clears isNewGame before loading.
		SunController.SetTimeScale(1f, 0);
		MySingleton.isNewGame = false;
		LoadLevel(levelName);
	}

	public void LoadLevelWithVerification(string name)
	{
		LevelToLoad = name;
		SceneManager.LoadScene("loadingScene");
	}

	public void NewGame(string levelName)
	{
		// Save id 0 and the new-game flag are set before the scene change starts.
		MySingleton.saveID = 0;
		MySingleton.isNewGame = true;
		LoadLevel(levelName);
	}

	public void ExitGame()
	{
		Application.Quit();
	}
}
