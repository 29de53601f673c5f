using CnControls;
using Control;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Controls, camera, map and compass.</summary>
public class ControlsTests : GameSceneTest
{
    [Fact]
    public void SwipingTurnsThePlayerWithTheCameraAndTheCompassAndMapFollow()
    {
        StartNewGame();
        float yaw = Player.transform.eulerAngles.y;

        // At the default sensitivity (7).
        CnInputManager.SetAxis("MouseTouchX", 100f / 7);
        Seconds(0.5f);
        CnInputManager.SetAxis("MouseTouchX", 0f);
        Frames(2);

        float turned = Mathf.DeltaAngle(yaw, Player.transform.eulerAngles.y);
        Assert.InRange(turned, 30f, 70f);
        Assert.Equal(Player.transform.eulerAngles.y, CameraSetup.Instance.transform.eulerAngles.y, 1);
        float heading = Mathf.DeltaAngle(0f, Player.transform.eulerAngles.y);
        Assert.Equal(-heading * 1.6f, Object.FindObjectOfType<CompassScr>().transform.localPosition.x, 1);

        // The map tab shows the player as a dot, scaled from the island to the map.
        Assert.True(Boot.Press("Map"));
        Frames(1);
        var dot = (RectTransform)Object.FindObjectOfType<MapScr>().Get("_dotTransform");
        Assert.Equal(Player.transform.position.x * 581f / 950f, dot.localPosition.x, 1);
        Assert.Equal(-Player.transform.position.z * 530f / 1000f, dot.localPosition.y, 1);
    }

    [Fact]
    public void TheCrouchAndRunTogglesReachTheCharacterAndTheCamera()
    {
        StartNewGame();
        var control = ThirdPersonUserControl.instance;
        float eyes = SimpleFollow.instance.deltaPosition.y;
        // The character starts running, and the run toggle shows it.
        Assert.True((bool)control.Get("run"));
        Assert.True(Hud.runToggle.isOn);
        // Standing, the character's capsule has its full height (1.8 m, less the step the ground check fills).
        var capsule = Player.GetComponent<CapsuleCollider>();
        Assert.Equal(1.6f, capsule.height, 3);

        Hud.crouchToggle.isOn = true;
        Frames(2);
        Assert.Equal(0.8f, capsule.height, 3);

        Assert.True((bool)control.Get("crouching"));
        Assert.Equal(eyes / 2f, SimpleFollow.instance.deltaPosition.y, 3);
        Assert.True(SingletonMonoBehaviour<HelperSystem.HelperController>.Instance.EventListener.IsRecieved(HelperSystem.HelperEventType.Crouch));

        Hud.crouchToggle.isOn = false;
        Frames(2);
        Assert.Equal(1.6f, capsule.height, 3);
        Hud.runToggle.isOn = false;

        Assert.False((bool)control.Get("crouching"));
        Assert.Equal(eyes, SimpleFollow.instance.deltaPosition.y, 3);
        Assert.False((bool)control.Get("run"));
    }
}
