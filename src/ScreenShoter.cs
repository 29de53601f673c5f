/*
 * Edit-mode capture helper driven by two inspector checkboxes that act as one-shot buttons; Update
 * clears each one as soon as it sees it set. ShotThis saves a single screenshot at three times
 * screen resolution, named with a running index. Capture starts a coroutine that photographs every
 * object in objts from the front camera and then the side camera.
 */
using UnityEngine;
using System.Collections;


[ExecuteInEditMode]
public class ScreenShoter : MonoBehaviour {

	[SerializeField]
	bool ShotThis;
	int i;
	[SerializeField]
	bool Capture;
	public GameObject[] objts;
	[SerializeField]
	Camera frontCamera;
	[SerializeField]
	 Camera sideCamera;

	void Update () {

        if (ShotThis)
        {
            ShotThis = false;
            Application.CaptureScreenshot(Application.persistentDataPath + "/ShotThis" + i + ".PNG", 3);
            i++;
            Debug.Log(Application.persistentDataPath);
        }

		if (Capture) {
			Capture = false;
			StartCoroutine(CaptureScreen());
		}
	
	}
    IEnumerator CaptureScreen()
    {
		foreach (var obj in objts)
        {
			// Each object is moved to the origin with identity rotation and shown alone, and
			// one-second waits separate its front and side captures.
			yield return new WaitForSeconds(1);
			obj.transform.position = Vector3.zero;
			obj.transform.rotation = Quaternion.identity;
			SetActiveObject(obj);
			SetActiveCamera(true);
			Application.CaptureScreenshot(Application.persistentDataPath + "/" + obj.name + "front.PNG", 10);
			yield return new WaitForSeconds(1);
			SetActiveCamera(false);
			Application.CaptureScreenshot(Application.persistentDataPath + "/" + obj.name + "side.PNG", 10);
			Debug.Log(Application.persistentDataPath + "/" + obj.name + "side.PNG");
		}
	}

    void SetActiveCamera(bool state)
    {
		frontCamera.enabled = state;
		sideCamera.enabled = !state;
	}

    void SetActiveObject(GameObject go)
    {
        foreach (var item in objts)
        {
			item.SetActive(item == go);
		}
	}
}
