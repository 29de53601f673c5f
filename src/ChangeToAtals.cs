/*
 * Edit-mode tool driven by two inspector toggles. GetImages loads sprites from a Resources path
 * and collects the child Images. SetNew replaces each Image's sprite with a loaded sprite of the
 * same name.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ChangeToAtals : MonoBehaviour {

	[SerializeField]
	Sprite[] sprites;

	[SerializeField]
	Image[] images;

	[SerializeField]
	bool GetImages;

	[SerializeField]
	bool SetNew;

	void Update () {
		if(GetImages){
			GetImages = false;
			sprites = Resources.LoadAll<Sprite>("12312312312");
			images = GetComponentsInChildren<Image>();
		}

		if(SetNew){
			SetNew = false;
			// Run GetImages first. Every name match reassigns the sprite, so when names are
			// duplicated the last loaded sprite wins.
			foreach(var img in images){
				foreach(var spr in sprites){
					if (img.sprite != null && spr.name == img.sprite.name) {
						img.sprite = spr;
					}
				}
			}
		}
	}
}
