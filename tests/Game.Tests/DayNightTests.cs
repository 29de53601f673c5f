/*
 * Checks the day clock of a new game: play advancing it, the HUD arrow following it, the rollover
 * at midnight, sleeping through the night in a placed bed, and the music changing with the hour.
 * Each test starts a game through the base class, sets SunController's day time directly where it
 * needs a given hour, then runs frames and reads the sun, the player's stats and the sound system.
 */
using GameEvents;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The clock, night, sleeping and the day/night music.</summary>
public class DayNightTests : GameSceneTest
{
    [Fact]
    public void TheClockRunsTurnsTheHudClockAndStartsANewDayAtMidnight()
    {
        StartNewGame();
        float start = SunController.GetDayTime();
        Seconds(2f);
        // A day-time unit a second of play: a day lasts 40 minutes.
        Assert.Equal(start + 2f, SunController.GetDayTime(), 0);
        // The arrow turns back from 360° by the share of the day gone, so half a day leaves it at
        // 180°; agreement to one decimal place is required.
        Assert.Equal(360f - SunController.GetDayTime() / SunController.DAY_LENGTH * 360f, Hud.timeArrow.localEulerAngles.z, 1);

        int days = 0;
        EventManager.Instance.nextDay += () => days++;
        // One unit before the end of the day is already night; two seconds later the time has
        // wrapped past zero and nextDay has fired exactly once.
        SunController.Instance.CurrentDayTime = SunController.DAY_LENGTH - 1f;
        Assert.True(SunController.IsNight);
        Seconds(2f);

        Assert.Equal(1, days);
        Assert.InRange(SunController.GetDayTime(), 0f, 2f);
    }

    [Fact]
    public void SleepingInABedAtNightSkipsToMorningAndRestoresHealth()
    {
        StartNewGame();
        Give(AllItems.Bed, 1);
        var bed = StartPlacing(AllItems.Bed);
        Find<Button>("AcceptPlace").onClick.Invoke();
        Player.transform.position = bed.transform.position - Vector3.right;
        Player.GetDamage(30);
        SunController.Instance.CurrentDayTime = 2300f;
        var timer = SunController.Instance.GameTimerNow;
        Frames(2);

        Hud._playerControls.use.GetComponent<Button>().onClick.Invoke();
        Seconds(3f);

        // Eight hours on: 23:00 becomes 07:00, and the game timer moves on as much.
        Assert.False(SunController.IsNight);
        Assert.InRange(SunController.GetDayTime(), 700f, 710f);
        Assert.True((SunController.Instance.GameTimerNow - timer).TotalSeconds >= 800);
        Assert.Equal(Player.Health.MaxValue, Player.Health.CurrentValue);
        // Sleep leaves madness no more than 4 below half its maximum, e.g. between 46 and 50 for a
        // maximum of 100.
        Assert.InRange(Player.Madness.CurrentValue, Player.Madness.MaxValue / 2 - 4, Player.Madness.MaxValue / 2);
        Assert.Equal("1", Events.GetEventValue("Sleep"));
    }

    [Fact]
    public void TheJungleMusicFollowsDayAndNight()
    {
        StartNewGame();
        var music = SoundSystem.instance.GetComponent<AudioSource>();
        // A change fades the old clip out and the new one in (about 2 s).
        Assert.True(RunUntil(() => music.clip == SoundSystem.instance.jungleDay, 150));

        SunController.Instance.CurrentDayTime = 2300f;

        Assert.True(RunUntil(() => music.clip == SoundSystem.instance.jungleNight, 150));
    }
}
