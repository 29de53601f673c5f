/*
 * Drives a loading screen. On Start it can force quality level 4 and then loads
 * LevelLoader.LevelToLoad. Three named scenes load asynchronously and additively, with progress
 * shown on the fill image, and then become the active scene; any other name is loaded
 * synchronously and replaces the open scenes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartLevelLoading : MonoBehaviour {
    public Image loadBarFillImage;

    [SerializeField]
    bool loadAtStart = true;

    void Start() {
        if(SettingsController.forceLow) {
            QualitySettings.SetQualityLevel(4);
        }
        Debug.LogWarning(MySingleton.levelToload);
        if(loadAtStart) {
            Load(LevelLoader.LevelToLoad);
        }
    }
    public IEnumerator LoadLevel(string indexLevel) {
        Debug.Log(string.Format("[Start Level Loading: {0}]", indexLevel));
        // Background mode is on only for the tutorial scene.
        ContentManager.backGroundMode = indexLevel == "TutorialEvolve";
        if(indexLevel == "MainMenu" || indexLevel == "TutorialEvolve" || indexLevel == "GameScene") {
            AsyncOperation async = SceneManager.LoadSceneAsync(indexLevel, LoadSceneMode.Additive);
            while(!async.isDone) {
                // The loop ends once the load finishes, so the bar may never show a full fill.
                loadBarFillImage.fillAmount = async.progress;
                yield return null;
            }
            // Making the loaded scene active sends newly created objects to it and uses its
            // lighting settings.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(indexLevel));
        } else {
            Scene curScene = SceneManager.GetSceneByName(indexLevel);
            // Single-mode loading unloads the open scenes, including this loader's.
            SceneManager.LoadScene(indexLevel);
            Debug.LogWarning(indexLevel + " isDone");
        }
    }

    public void Load(string value) {
        StartCoroutine(LoadLevel(value));
    }

    void SetSettingsLow() {
        SettingsController.Instance.SetSettings(4);
    }
}
