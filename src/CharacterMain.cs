using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEvents;

/// <summary>
/// Shared by the character scripts; the caller copies its frame delta into deltaTime before calling
/// Move or RotFunc.
/// </summary>
[System.Serializable]
public class CharacterMain {
	[Range(0, 10)]
	public float sens = 3; //скорость анимации
	[Range(0, 20)]
	public float jumpForce = 9; //прыжок
	[Range(0, 360)]
	public float luft = 90; //угол доворота
	[Space(5)]
	[Range (0,1)]
	public float IKWeight = 1; //обшее влияние 
	[Range (0,1)]
	public float IKBodyWeight = 0.5f; //тело
	[Range (0,1)]
	public float IKHeadWeight = 0.7f;    //голова
	[Range (0,1)]
	public float IKEyesWight = 0.9f;     //глаза
	private float angleBetween;//угол между ними
	private bool isRotation; //разрешение доворота
	[HideInInspector]
	public float deltaTime;
	private bool isRot;
	private Vector3 oldRot;
	public Animator anim;
	public CharacterController charContr;
//------------------------------------------------------
	private Ray ray;
	private RaycastHit hit;
	private RaycastHit[] hits;
	private int hitNum;
//---------------------------------------------------------------
	[HideInInspector]
	public float vertInput;
	[HideInInspector]
	public float horInput;
	[HideInInspector]
	public float StateInput;
	//------------////
	private Vector3 newJump;
	[HideInInspector]
	public bool isJump;


	public Transform bodyTrans;
	public Transform targetTrans;
	public Transform headTrans;

	//  общие рассчеты анимации ходьбы
	public void Move () {                                                                      //tolerance - чувствительность
		// Damp time is 1/sens, so sens 3 reaches the target value in about a third of a second;
		// sens 0 gives an infinite damp time.
		anim.SetFloat ("Forward", vertInput, 1/sens, deltaTime);            //Обработка анимации движения кнопка w или s  vertInput=0 анимация остановки, если 1 анимация бега
		anim.SetFloat ("Strafe", horInput, 1/sens, deltaTime);              //Обработка анимации движения кнопка d или a  horInput=0 анимация остановки, если -1 или 1 анимация бега
		anim.SetFloat ("State", StateInput, 1/sens, deltaTime);             //Обработка состояние анимации   StateInput=0 анимация стоять, если 1 анимация приседа
	}

	/// <summary>
	/// Run as a coroutine: lifts the controller at full jumpForce for 0.25 s, then at half force
	/// for 0.1 s, with no gravity applied here.
	/// </summary>
	public IEnumerator JumpEnum () {
		// The NavMeshAgent is switched off for the jump so it does not pull the body back onto the
		// mesh; it is switched back on once both phases end.
		var navAgent = charContr.GetComponent <NavMeshAgent> ();
		if (navAgent) {
			navAgent.enabled = false;
		}
		UserControl.RaiseOnJump ();
		newJump = Vector3.zero;
		float t = Time.time;
		while (Time.time - t < 0.25f) {
			// Waiting for end of frame means Move runs once per rendered frame, so the lift scales
			// with Time.deltaTime: 9 * 0.016 is about 0.14 units a frame.
			yield return new WaitForEndOfFrame ();
			newJump.y = jumpForce * Time.deltaTime;
			charContr.Move (newJump);
		}
		t = Time.time;
		while (Time.time - t < 0.1f) {
			yield return new WaitForEndOfFrame ();
			newJump.y = jumpForce / 2 * Time.deltaTime;
			charContr.Move (newJump);
		}
		if (navAgent) {
			navAgent.enabled = true;
		}
		newJump = Vector3.zero;

	}

	public bool simpleRot;
	 // расчет поворота
	public void RotFunc () {
		if (simpleRot) {
			oldRot = bodyTrans.eulerAngles;
			bodyTrans.LookAt (targetTrans.position);
			oldRot.y = bodyTrans.eulerAngles.y;
			bodyTrans.eulerAngles = oldRot;
		} else {
			// isRot is true only while both move axes are exactly zero, which is when the
			// turn-in-place rule applies.
			isRot = vertInput == 0 && horInput == 0;

			oldRot = bodyTrans.eulerAngles; //старый угол тела
			bodyTrans.LookAt (targetTrans.position); // смотрит на цель            если отпустить клавиши непрерывного движения и продолжить слежение за мышкой
			// DeltaAngle gives the signed shortest turn in -180..180, so the Rot sign picks the
			// turning direction.
			angleBetween = Mathf.DeltaAngle (bodyTrans.eulerAngles.y, oldRot.y); // вычислы угла
            
			anim.SetFloat ("Rot", (angleBetween > 0) ? -1 : 1, 1/sens, deltaTime);  //Если true присваиваем -1 ,иначе 1
			angleBetween = Mathf.Abs (angleBetween);//вычисление модульного угла

			// While moving, the body eases toward the target every frame; while standing, it stays
			// put until the gap passes luft degrees.
			if (!isRot) {
				oldRot.y = Mathf.LerpAngle (oldRot.y, bodyTrans.eulerAngles.y, deltaTime * sens); //позитивный поворот Fps
			} else if (angleBetween > luft) {
				isRotation = true;
			}
			bodyTrans.eulerAngles = oldRot;

			if (isRotation) {
				// Degrees are compared with a per-frame step in radians: at sens 3 and 0.016 s the
				// turn ends below about 0.05 rad, near 2.75 degrees.
				if (angleBetween * Mathf.Deg2Rad <= deltaTime * sens) {
					isRotation = isRot = false;
				}
				anim.SetBool ("isRot", isRot);               //параметры булевы  прописан в анимации

            
			}

		}
	}

    //-----------------------------------------------------------------------------------------------------IK 
	public Transform targetIKTrans;
	[Range(0, 1)]
	public float IKClamp;
	/// <summary>
	/// Has to be called from OnAnimatorIK; the Animator ignores look-at settings set at other
	/// times.
	/// </summary>
	public void LookAtIK()  {            
		anim.SetLookAtWeight(IKWeight, IKBodyWeight, IKHeadWeight, IKEyesWight, IKClamp);
		anim.SetLookAtPosition(targetIKTrans.position);
	}


	/// <summary>
	/// The same weight drives goal position, goal rotation and hint, so one value fades the whole
	/// limb in or out.
	/// </summary>
	public void MoveLimbTo (Limb limb, float weight) {
		anim.SetIKPositionWeight(limb.limbGoal, weight);
		anim.SetIKPosition(limb.limbGoal, limb.goalTargetTrans.position);
		anim.SetIKRotationWeight(limb.limbGoal, weight);
		anim.SetIKRotation(limb.limbGoal, limb.goalTargetTrans.rotation);
		anim.SetIKHintPositionWeight(limb.limbHint, weight);
		anim.SetIKHintPosition(limb.limbHint, limb.hintTargetTrans.position);
	}
	
	
}
