using GameEvents;
using UnityEngine;
using Xunit;

/// <summary>Water: diving (the character swims), air, drowning and surfacing.</summary>
public class WaterTests : GameSceneTest
{
    [Fact]
    public void BelowTheSurfaceTheAirRunsOutAndThePlayerDrownsUntilSurfacing()
    {
        StartNewGame();
        var sea = GameWater.instance;
        var swimming = Player.GetComponent<Animator>();
        int dried = 0;
        EventManager.Instance.dryLense += () => dried++;

        // The eyes (the camera) go below the sea level.
        Player.transform.position = new Vector3(50f, GameWater.WaterLevel - 3f, 50f);
        Frames(2);

        Assert.True(GameWater.IsUnderWater);
        Assert.True(sea.underwater.activeSelf);
        Assert.True(sea.oxygenPanel.activeSelf);
        float health = Player.Health.CurrentValue;
        Seconds(20f);
        Assert.True(swimming.GetBool("Swim"));
        Assert.Equal(health, Player.Health.CurrentValue);
        Assert.True(sea.oxygenFill.fillAmount < 0.3f);

        // About 25 seconds of air, then drowning damage every frame.
        Seconds(6f);
        Assert.True(Player.Health.CurrentValue < health - 10);

        Player.transform.position = new Vector3(50f, SceneSetups.GroundHeight, 50f);
        Frames(2);
        float surfaced = Player.Health.CurrentValue;
        Frames(10);

        Assert.False(GameWater.IsUnderWater);
        Assert.False(swimming.GetBool("Swim"));
        Assert.False(sea.oxygenPanel.activeSelf);
        Assert.False(sea.underwater.activeSelf);
        Assert.Equal(1, dried);
        Assert.Equal(surfaced, Player.Health.CurrentValue);

        // The spray on the first-person lens runs down, then the lens dries.
        var lens = (Renderer)CameraSetup.Instance.FPCamera.GetComponent<AquaLens>().Get("_render");
        Assert.True(lens.enabled);
        Seconds(3f);
        Assert.False(lens.enabled);
    }
}
