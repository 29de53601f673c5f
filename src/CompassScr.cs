/*
 * Slides a compass strip sideways to match the player's heading on each PlayerStats.playerUpdate
 * event while enabled. The player is looked up by tag on the first event, which then returns, so
 * the strip first moves on the second event.
 */
using UnityEngine;

public class CompassScr : MonoBehaviour
{
    Transform playerTrans;
    RectTransform links;
	// Use this for initialization
	void Start ()
    {
        links = GetComponent<RectTransform>();
	}
	void OnEnable (){
		PlayerStats.playerUpdate += playerUpdate;
	}
	void OnDisable(){
		PlayerStats.playerUpdate -= playerUpdate;
	}
    void playerUpdate() {
        if(playerTrans == null)
        {
            playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
            return;
        }


        float tmpAngle = this.playerTrans.eulerAngles.y;

        // Yaw is remapped from 0..360 to -180..180, so 270 becomes -90 and the strip moves to x =
        // 144.
        if (tmpAngle > 180)
        {
            tmpAngle -= 360;            

        }
        links.localPosition = new Vector3(-(tmpAngle) * 1.6f, 0, 0);
    }
}
