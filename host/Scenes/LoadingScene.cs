// The loading screen: StartLevelLoading loads LevelLoader.LevelToLoad and fills the bar meanwhile.
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

public static partial class SceneSetups
{
    [Scene("loadingScene")]
    static void LoadingScene()
    {
        Add<Camera>("LoadingCamera");
        var canvas = Add<Canvas>("LoadingCanvas");
        var bar = Add<Image>("LoadBar", canvas);
        bar.type = Image.Type.Filled;
        bar.fillAmount = 0f;
        canvas.gameObject.AddComponent<StartLevelLoading>().Set("loadBarFillImage", bar).Set("loadAtStart", true);
    }
}
