/*
 * Sleeping spot usable only at night: Use sleeps through a screen fade, then skips 800 units of
 * day time and runs the player's sleep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SleepingPlace : GameItems.InteractableBase
{
    private const float SLEEP_TIME = 800f;

	public override GameObject icon { get; set; }
    public override float interactTime
    {
        get { return 1.0f; }
    }

	public override string path
	{
		get
		{
			return GameItems.IconPath.SleepIcon.ToString();
		}
	}

	public override bool canInteract
    {
        get
        {
            return SunController.IsNight;
        }
    }
	
    public override void Use()
    {
        Sleep();
    }

	public void Sleep()
    {
        if (SunController.IsNight)
        {
            StartCoroutine(Sleeping());
        }
		DespawnIcon();
	}

    public IEnumerator Sleeping()
    {
        // The fade runs on its own coroutine, and the realtime wait ignores timeScale. The clock
        // is advanced both through the property and through SkipTime.
        StartCoroutine(InterfaceController.Instance.InterfaceSleep(3f, Color.black));
        yield return new WaitForSecondsRealtime(1.5f);
        SunController.Instance.CurrentDayTime += SLEEP_TIME;
        SunController.Instance.SkipTime(SLEEP_TIME);
        PickupTrigger.instance.RemoveExtras();
        PlayerStats.instance.Sleep();
    }
}
