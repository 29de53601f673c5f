/*
 * Shows short on-screen hints in response to EventManager events. A timed tip runs as a coroutine
 * that shows a framed, localized message for three seconds and then fades it out. A static tip
 * stays until it is replaced or hidden. Only one timed tip runs at a time, and a block flag
 * suppresses new timed tips.
 */
using System.Collections;
using System.Collections.Generic;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class TipsController : MonoBehaviour
{
	public static TipsController instance;

	[SerializeField] private Text tipText;

	[SerializeField] private Image background;
	[SerializeField] private Image border;

	private void OnEnable()
	{
		instance = this;
		EventManager.Instance.setTip += SetTip;
		EventManager.Instance.setStaticTip += SetStaticTip;
        EventManager.Instance.setTipBlock += SetBlock;
	}

	private void OnDisable()
	{
		EventManager.Instance.setTip -= SetTip;
		EventManager.Instance.setStaticTip -= SetStaticTip;
        EventManager.Instance.setTipBlock -= SetBlock;
    }

    private void SetBlock(bool state)
    {
        isBlockedTip = state;
    }

	public IEnumerator tip;

    bool isBlockedTip = false;

	public IEnumerator Tip(string msg)
	{
		if (background != null)
		{
			background.enabled = true;
			border.enabled = true;
		}

		// Uses the localized text when Localization returns one; otherwise it shows the key
		// itself.
		tipText.text = Localization.GetTip(msg) == string.Empty ? msg : Localization.GetTip(msg);
		tipText.color = Color.white;
        
        
		yield return new WaitForSeconds(3);

		if (background != null)
		{
			background.enabled = false;
			border.enabled = false;
		}

        yield return ExclusiveAddingItems.AlphaFade(tipText,false,1);

        // Clearing the reference marks that no timed tip is running, so later calls have nothing
        // to stop.
        tip = null;
	}

	public void SetTip(string msg)
	{
        if (isBlockedTip) return;

		// Stops the running tip so that its timer cannot hide or fade the new message early.
		if (tip != null)
		{
			StopCoroutine(tip);
		}

		tip = Tip(msg);
		StartCoroutine(tip);
	}

	/// <summary>
	/// Ignores the block flag and has no timer, so the message stays until another tip or SetActive
	/// changes it.
	/// </summary>
	public void SetStaticTip(string msg)
	{
		if (tip != null)
		{
			StopCoroutine(tip);
			tip = null;
		}

		background.enabled = true;
		border.enabled = true;
		
		tipText.text = Localization.GetTip(msg) == string.Empty ? msg : Localization.GetTip(msg);
		tipText.color = Color.white;
	}

	/// <summary>
	/// Only shows or hides the frames; the text keeps its last content.
	/// </summary>
	public void SetActive(bool state = false)
	{
		if (tip != null)
		{
			StopCoroutine(tip);
			tip = null;
		}
		background.enabled = state;
		border.enabled = state;
	}
}
