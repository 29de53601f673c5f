/*
 * Checks two kinds of powerup in a new game. An instant heal adds its HealValue to the player's
 * health. A continuous speed effect handed to ContiniousEffectsController is listed under its
 * instance id, then ends within two frames, raises OnCompleteEffect and is removed.
 */
using GALMEZA.Reusable.Scriptable.Powerups;
using UnityEngine;
using Xunit;

public class PowerupTests : GameSceneTest
{
    [Fact]
    public void AHealPowerupHealsThePlayerAndAContinuousEffectRunsItsCourse()
    {
        StartNewGame();
        Player.Health.CurrentValue = 40;
        var heal = ScriptableObject.CreateInstance<HealupEffect>();
        heal.HealValue = 25;
        heal.ApplyTo(Player.gameObject);
        // 40 + 25 = 65.
        Assert.Equal(65, Player.Health.CurrentValue);

        // A timed effect is run by the controller each frame and ends once its time is spent.
        var speed = ScriptableObject.CreateInstance<SpeedupContiniousEffect>();
        SimpleEndlessEffect completed = null;
        ContiniousEffectsController.Instance.OnCompleteEffect += e => completed = e;
        ContiniousEffectsController.Instance.AddEffect(speed);
        Assert.Single(ContiniousEffectsController.Instance.GetEffects(speed.GetInstanceID()));
        // The effect was created with its default settings and is spent within these two frames.
        Frames(2);
        Assert.Same(speed, completed);
        Assert.Empty(ContiniousEffectsController.Instance.GetEffects(speed.GetInstanceID()));
    }
}
