/*
 * Holds serialized references to a download panel's title, message, size label, progress fill,
 * buttons and animator, and callers update each piece through its own setter. Only SetPlayable
 * keeps state, so repeated calls with the same value do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ContentDownloadIndicator {
	[SerializeField] private GameObject panel;
	[SerializeField] private Canvas canvas;
	[SerializeField] private Text Title;
	[SerializeField] private Text Message;

	[SerializeField, Space(5)] private GameObject retry;
	[SerializeField] private GameObject playOffline;
	[SerializeField] private GameObject play;

	[SerializeField, Space(5)] private Animator panelAnimator;
	[SerializeField] private Image progresImage;
	[SerializeField] private Text _sizeText;
	private bool playableState;

	public void SetSize(int size) {
		_sizeText.text = string.Format("(Size: {0} mb)", size);
		// A size of zero or less hides the label, so SetSize(0) shows nothing.
		_sizeText.enabled = size > 0;
	}

	public void SetActive(bool state) {
		panel.SetActive(state);
	}

	public void SetTitle(string str) {
		Title.text = str;
	}

	public void SetMessage(string str) {
		Message.text = str;
	}

	public void SetPlayable(bool state) {
		// The flag starts false, so a first SetPlayable(false) changes nothing.
		if (playableState != state) {
			playableState = state;
			Debug.Log("SetAbleToPlay " + state);
			play.SetActive(state);
			// Clearing a pending "In" trigger stops it firing after the "Out" animation.
			panelAnimator.ResetTrigger("In");
			panelAnimator.SetTrigger("Out");
		}
	}

	public void SetCanvas(bool state) {
		canvas.gameObject.SetActive(state);
	}

	public void SetProgress(float progress) {
		progresImage.fillAmount = progress;
	}
}
