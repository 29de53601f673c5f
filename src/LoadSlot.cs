/*
 * Shows one save slot in a load menu. On enable it hides itself unless save saveID exists, and
 * otherwise shows the save time, an optional slot label and an image. Loading opens that save in
 * GameScene, and Delete asks for confirmation before erasing it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadSlot : SwappableSlot
{
	[SerializeField] private int saveID;

	[SerializeField] private Text dataText;

	[SerializeField] private Text _slotDataText;

	[SerializeField] private string _saveSlotKey = "SLOT";

	private IEnumerator Del()
	{
		// Polls each frame until the dialog instance exists, so the calls below always have one.
		while (!ErrorDialog.Instance)
		{
			yield return null;
		}
		ErrorDialog.Instance.SetError(Localization.GetError("Are you sure, you want to delete this save?"), delegate
		{
			SaveController.DeleteSave(saveID);
			base.gameObject.SetActive(value: false);
			ErrorDialog.Instance.SetActive(state: false);
		}, delegate
		{
			ErrorDialog.Instance.SetActive(state: false);
		});
	}

	private void OnEnable()
	{
		Debug.Log(SaveController.GetPath() + " OnEnable" + saveID);
		if (SaveController.IsSaveExist(saveID))
		{
			Debug.Log(SaveController.GetPath() + "SaveSlot" + saveID.ToString());
			base.gameObject.SetActive(value: true);
			dataText.text = SaveController.GetKey<string>("SaveTime", saveID);
			if ((bool)_slotDataText)
			{
				// Produces the localized slot key followed by the id, such as the "SLOT" text plus
				// " 3".
				_slotDataText.text = Localization.GetGameName(_saveSlotKey) + " " + saveID;
			}
			SwapImage(saveID, base.transform.GetComponent<Image>(), ".png");
		}
		else
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void Loading()
	{
		MySingleton.Instance.googleAnalytics.SendScreen("Loading Saved Game");
		MySingleton.saveID = saveID;
		MySingleton.isNewGame = false;
		LevelLoader.LoadLevel("GameScene");
	}

	public void Delete()
	{
		StartCoroutine(Del());
	}
}
