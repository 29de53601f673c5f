/*
 * Runs the player's attack input. Each accepted press starts one coroutine, chosen by the equipped
 * weapon type, and the shared `attack` field keeps a second one from starting while the first
 * runs. Most attack routines set the Animator "Attack" bool, wait for the "AttackMarker" float to
 * reach 0.5, then pick a target with GetHitted and apply damage or taming. They then wear down the
 * equipped item through EquipSystem. PlayerUpdate runs while the component is enabled. It adds up
 * touch-swipe movement, which blocks attacks, and updates the crosshair from a sphere cast along
 * the camera. Fishing ends through an event, not through its coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rating;
using UnityEngine;
using Zenject;
using GameEvents;

[RequireComponent(typeof(AudioSource))]
public class PlayerAttack : MonoBehaviour {
    /// <summary>
    /// Fixed wear per tame-rod use; TameAttack applies it instead of disDurability.
    /// </summary>
    private const int TAMEROD_DISDURABILITY = 1;
    [Header("Attack  Values")]
    public float attackRate = 0.5f;
    /// <summary>
    /// Maximum reach shared by GetHitted, the aim sphere cast in PlayerUpdate, and the camera
    /// raycasts of takeWater and Fishing.
    /// </summary>
    public float attackRange = 3f;
    /// <summary>
    /// Compared with the target's objectType: a mismatch doubles wear in MeleeAttack and Torch.
    /// Null makes PlayerUpdate skip target detection entirely.
    /// </summary>
    public GameItems.DamageType damageType;
    /// <summary>
    /// Base wear per hit. Also used for each bow shot and each fishing round.
    /// </summary>
    public int disDurability = 2;
    /// <summary>
    /// Radius of the aim sphere cast. PlayerUpdate subtracts it from the cast distance so the
    /// sphere's far edge stops at attackRange: with 3 and 0.75 the centre travels 2.25.
    /// </summary>
    public float aimRaduis = 0.75f;
    /// <summary>
    /// Input button whose release resets the accumulated swipe distance in PlayerUpdate.
    /// </summary>
    public const string attackButtonName = "Pickup";
    private GameItems.WeaponType _weaponType;
    public GameItems.WeaponType WeaponType
    {
        get
        {
            return _weaponType;
        }
        set
        {
            _weaponType = value;
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance; each hit or tame uses baseDamage + addDamage.
    /// </summary>
    public static int baseDamage = 1;

    /// <summary>
    /// Raised at the start of every MeleeAttack, before the animation check, so listeners hear even
    /// swings that are rejected.
    /// </summary>
    public static event Action meleeAttack;

    private static PlayerAttack _instance;
    /// <summary>
    /// Looks up the component lazily, but Start overwrites the slot with this. OnClick checks
    /// _instance directly, so it does nothing until one of the two has set it.
    /// </summary>
    public static PlayerAttack instance {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<PlayerAttack>());
        }
        
    }

    /// <summary>
    /// Used as the divisor that turns the equipped item's remaining durability into the bar value
    /// sent to the attack button after fishing.
    /// </summary>
    public int durability = 300;//модифицировать, если наделаем оружия
    /// <summary>
    /// Bonus added to baseDamage. When it is above zero, melee and torch hits also play particles
    /// and sounds and can award rating.
    /// </summary>
    public int addDamage = 0;
    private Animator _anim;
    public Animator anim
    {
        // Caches the Animator from this object, or else from its children.
        get { return _anim ? _anim : (_anim = GetComponent<Animator>()) ?? (_anim = GetComponentInChildren<Animator>()); }
    }

    public Transform cameraTransform;
    [SerializeField]
    private Transform arrowBox;

    [Header("Attack Audio Controller")]
    public AudioClip[] HitTree;
    public AudioClip[] HitRock;
    public AudioClip[] BowShoot;

    public AudioSource _audioSource;

    private CharacterController _collider;
    /// <summary>
    /// Parent CharacterController; PlayerUpdate skips hits on it so the player never targets
    /// itself.
    /// </summary>
    private CharacterController _Collider
    {
        get
        {
            return _collider ?? (_collider = GetComponentInParent<CharacterController>());
        }
        set
        {
            _collider = value;
        }
    }

    /// <summary>
    /// Blocks new casts until FinishFishing or FishingDelay clears it.
    /// </summary>
    private bool isFishing = false;

    [Inject]
    private AttackSignal _attackSignal;

    //стрела
    public Transform arrowDot;
    /// <summary>
    /// Local pose of the nocked arrow under arrowDot, set when BowAttack spawns it.
    /// </summary>
    public Vector3 arrowOffSetPos;
    public Vector3 arrowOffSetRot;
    /// <summary>
    /// Arrow spawned during a bow draw; it is unparented and launched at the attack marker.
    /// </summary>
    private GameObject newArrow;
    /// <summary>
    /// Set true while an arrow is held and false at release. The first wait loop in BowAttack
    /// stalls on it, so another run cannot spawn a second held arrow.
    /// </summary>
    private bool isArrow;
    /// <summary>
    /// Set false at spawn and true at release; gates the release wait loop in BowAttack.
    /// </summary>
    private bool isAttack;

    /// <summary>
    /// Equipped supply (arrow or hook), read again at every bow shot or fishing attempt.
    /// </summary>
    public int CurrentSupplyID { get; set; }

    //add animal particle
    public GameObject animalParticle;
    //add tree particle
    public GameObject treeParticle;
    //add stone particle
    public GameObject stoneParticle;

    /// <summary>
    /// Claims the singleton slot even if the lazy lookup found another instance first.
    /// </summary>
    void Start()
    {
        _instance = this;
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so a disabled component gets neither fishing ends
        // nor per-update aiming.
        EventManager.Instance.onFinishFishing += FinishFishing; 
		PlayerStats.playerUpdate += PlayerUpdate;
    }

    void OnDisable()
    {
        EventManager.Instance.onFinishFishing -= FinishFishing;
        PlayerStats.playerUpdate -= PlayerUpdate;
    }

    void FinishFishing(bool success)
    {
        attack = null;
        isFishing = false;
        anim.SetBool("Attack", false);
        // Rod wear is applied one second after fishing ends, and the attack slot and the casting
        // block are cleared here because fishing finishes through an event rather than through the
        // coroutine.
        Invoke("DisdurabilityFishingRod", 1f);
    }
    /// <summary>
    /// Wears the rod, then pushes the new durability fraction to the attack button.
    /// </summary>
    private void DisdurabilityFishingRod()
    {
        EquipSystem.Instance.DisDurability(disDurability, WeaponType);
        Interface_AttackButton.instance.SetDurability(EquipSystem.Instance.equipedItemDurability / durability);
    }

    /// <summary>
    /// Returns true only if item data exists, its SupplyType matches, and the unlocked count is
    /// positive. For example, count 5 with LockCount 5 gives 0, so it returns false.
    /// </summary>
    private bool CheckSupply(GameItems.SupplyType desiredType, int supplyID)
    {
        if (BalanceManager.GetItemData(supplyID) == null)
        {
            return false;
        }
        else if (BalanceManager.GetItemData(supplyID).SupplyType != (int)desiredType)
        {
            return false;
        }

        var currentCountRecord = InventoryDB.inventoryDB.GetRecord(supplyID);

        if (currentCountRecord.count - currentCountRecord.LockCount <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks arrows, starts the draw, and spawns an arrow at the "ArrowMarker" mid-point. At the
    /// "AttackMarker" mid-point it releases the arrow toward the current target and wears the bow.
    /// </summary>
    IEnumerator BowAttack()
    {
        CurrentSupplyID = Interface_Equip.Instance.GetEquipedItemID(GameItems.EquipReference.Supply);

        if (!CheckSupply(GameItems.SupplyType.Arrow, CurrentSupplyID))
        {
            EventManager.Instance.SetTip("Not enough arrows.");
            Debug.Log("Недостаточно стрел");
            yield break;
        }

        RaycastHit hit;
        EnvironmentObject eo = GetHitted(out hit, 1f);

        // A positive AttackMarker means a previous swing is still playing, so this press is
        // dropped.
        if (anim.GetFloat("AttackMarker") > 0) yield break;

        anim.SetBool("Attack", true);

        while (anim.GetFloat("ArrowMarker") <= 0.5f || isArrow)
            yield return null;

        isArrow = true;
        isAttack = false;

        // Loads the prefab from Resources under "Items/" plus the supply's _typeItem and parents
        // it to arrowDot.
        newArrow = Instantiate(Resources.Load("Items/" + BalanceManager.GetItemData(CurrentSupplyID)._typeItem), arrowDot) as GameObject;
        newArrow.transform.localPosition = arrowOffSetPos;
        newArrow.transform.localEulerAngles = arrowOffSetRot;
        // The held arrow and all its children sit on layer 12 until release moves them back to
        // layer 0.
        newArrow.layer = 12;
        for (int i = 0; i < newArrow.transform.childCount; i++)
        {
            newArrow.transform.GetChild(i).gameObject.layer = 12;
        }

        while (anim.GetFloat("AttackMarker") < 0.5f || isAttack)
            yield return null;

        isAttack = true;
        isArrow = false;

        // Unparenting lets the arrow move in world space, apart from the bow hand.
        newArrow.transform.SetParent(null);
        newArrow.GetComponent<ArrowScript>().enabled = true;

        // Targets again at the moment of release, so the arrow goes where the crosshair points
        // now.
        eo = GetHitted(out hit, 1f);

        EquipSystem.Instance.DisDurability(disDurability, WeaponType);

        newArrow.GetComponent<ArrowScript>().LaunchTo(eo, addDamage);

        newArrow.layer = 0;
        for (int i = 0; i < newArrow.transform.childCount; i++)
        {
            newArrow.transform.GetChild(i).gameObject.layer = 0;
        }

        anim.SetBool("Attack", false);
    }

    /// <summary>
    /// Sphere-casts along the crosshair's attackRay and ignores the player's own hierarchy and
    /// colliders with no EnvironmentObject. It returns the first animal found, or else the first
    /// EnvironmentObject in the order the cast returns them. `hit` is rewritten for each
    /// EnvironmentObject collider, so with no animal it holds the last such hit.
    /// </summary>
    public EnvironmentObject GetHitted(out RaycastHit hit, float raduis = 0.2f)
    {
        EnvironmentObject eo = null;
        EnvironmentObject eoBuff = null;
        hit = new RaycastHit();
        // ~0 tests all layers, and triggers are ignored. The default radius is 0.2.
        RaycastHit[] hits = Physics.SphereCastAll(CrossHairIndicator.Instance.attackRay, raduis, attackRange, ~0, QueryTriggerInteraction.Ignore);
        foreach (var t in hits)
        {
            if (t.transform.root == transform.root)
            {
                continue;
            }

            eoBuff = t.collider.GetComponentInParent<EnvironmentObject>() ?? t.collider.GetComponent<EnvironmentObject>();

            if (eoBuff == null)
            {
                continue;
            }

            hit = t;

            if (eoBuff.objectType == GameItems.DamageType.Animal)
            {
                eo = eoBuff;
                break;
            }

            if (eo == null)
            {
                eo = eoBuff;
            }
        }

        return eo;
    }
    
    /// <summary>
    /// Melee swing: waits for the impact point, finds a hittable target, deals damage, and shows
    /// the target's bars. It adds bonus effects if addDamage is positive and then wears the weapon.
    /// </summary>
    IEnumerator MeleeAttack () {

        Debug.Log(" Here in MeleeAttack Player Attack");

        if (meleeAttack != null)
            meleeAttack();

        if (anim.GetFloat ("AttackMarker") > 0) yield break;

        Debug.Log(" Setting anim true in MeleeAttack Player Attack");

        anim.SetBool ("Attack", true);
        
        while (anim.GetFloat ("AttackMarker") < 0.5f)
            yield return null;

        // Attack is cleared before the hit test, so the early exits below still leave the animator
        // reset.
        anim.SetBool ("Attack", false);

        RaycastHit hit;
        EnvironmentObject eo = GetHitted(out hit, 0.3f);
		
		if (eo && eo.IsHitable) {

            /* Работаем с умными животными */ 
            // Нельзя убивать влюбленных
			var smAI = eo as AI.SmartAI;
			// This early exit also skips the durability wear at the end.
			if (smAI && smAI.InLove)
				yield break;

            // Damage is baseDamage + addDamage; with the default 1 and addDamage 2 that is 3.
            eo.GetDamage(PlayerAttack.baseDamage + addDamage, damageType, transform, hit.point);

            /* Заполняем информационное табло */
            if (Interface_TargetInfo.instance != null)
            {
                Interface_TargetInfo.instance.BarChanges(eo.GetTamePersents(), eo.Health.Percents, eo.objectType.ToString());
            }

            Debug.Log("damage = " + (PlayerAttack.baseDamage + addDamage));

			{ /* Наносим модифицированный урон */
				// With addDamage 0 the hit deals baseDamage only and plays none of these effects.
				if (addDamage > 0)
				{
					switch (eo.objectType)
					{
						case GameItems.DamageType.Animal:
							if (animalParticle != null)
								Destroy(Instantiate(animalParticle, hit.point, Quaternion.LookRotation(Vector3.up, hit.normal)), 5f);
							// The hunter rating is granted only when this hit left health at zero
							// or below.
							if (eo.Health.CurrentValue <= 0)
								RatingController.Instance.ApplyValue(RatingType.HUNTERS);

							break;
						case GameItems.DamageType.Tree:
							if (treeParticle != null)
								Destroy(Instantiate(treeParticle, hit.point, Quaternion.LookRotation(Vector3.up, hit.normal)), 5f);
							// Random.Range with int bounds excludes the maximum, so the index
							// covers the whole clip array.
							_audioSource.PlayOneShot(HitTree[UnityEngine.Random.Range(0, HitTree.Length)], MySingleton.Instance.masterVolume);
							break;
						case GameItems.DamageType.Rock:
							if (stoneParticle != null)
								Destroy(Instantiate(stoneParticle, hit.point, Quaternion.LookRotation(Vector3.up, hit.normal)), 5f);
							_audioSource.PlayOneShot(HitRock[UnityEngine.Random.Range(0, HitRock.Length)], MySingleton.Instance.masterVolume);
							break;

					}

					var src = eo as EnvironmentItemSource;
					if (src != null) {
						// Statistics signal carrying the source ID and the ID of the first item in
						// db_item.
						_attackSignal.Fire("Attack", src.SourceId.ToString(), EquipSystem.Instance.db_item.items[0].id.ToString());
					}
				}
			}

            // Wear doubles when the target type differs from damageType: disDurability 2 on a
            // mismatched target costs 4.
            EquipSystem.Instance.DisDurability(disDurability * (eo.objectType != damageType ? 2 : 1), WeaponType);
        }
    }

    /// <summary>
    /// Taming swing: same animation gating, but only a SmartAI target receives tame points, and the
    /// rod wears by the fixed TAMEROD_DISDURABILITY.
    /// </summary>
    IEnumerator TameAttack()
    {
        if (anim.GetFloat("AttackMarker") > 0)
            yield break;

        anim.SetBool("Attack", true);

        while (anim.GetFloat("AttackMarker") < 0.5f)
            yield return null;

        anim.SetBool("Attack", false);

        RaycastHit hit;
        // If GetHitted picks a non-SmartAI object, the cast yields null and the swing has no
        // effect.
        AI.SmartAI eo = GetHitted(out hit, 0.3f) as AI.SmartAI;

        if (eo)
        {
            eo.GetTame(PlayerAttack.baseDamage + addDamage);
            
            /* Заполняем информационное табло */
            if (Interface_TargetInfo.instance != null)
            {
                Interface_TargetInfo.instance.BarChanges(eo.GetTamePersents(), eo.Health.Percents, eo.objectType.ToString());
            }

            //дамага нет - изнашиваем коэффициент
            EquipSystem.Instance.DisDurability(TAMEROD_DISDURABILITY, WeaponType);

			{ //Статистика - укрощение
				var src = eo as EnvironmentItemSource;
				if (src != null)
				{
					_attackSignal.Fire("Attack", src.SourceId.ToString(), EquipSystem.Instance.db_item.items[0].id.ToString());
				}
			}
        }
    }

    /// <summary>
    /// Uses a plain camera raycast, not the crosshair ray. With no hit nothing animates. A hit
    /// tagged Water drops an item at the hit point and costs 20 durability.
    /// </summary>
    IEnumerator takeWater()
    {
        RaycastHit hit;
        if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, attackRange))
        {
            if (anim.GetFloat("AttackMarker") > 0)
                yield break;

            anim.SetBool("Attack", true);
            
            while (anim.GetFloat("AttackMarker") < 0.5f)
                yield return null;

            anim.SetBool("Attack", false);

            Debug.Log("hit obj = " + hit.collider.gameObject.name + "    " + hit.collider.GetComponent<GameWater>());

            // The tag is checked after the animation, so the scoop plays even where there is no
            // water.
            if (hit.collider.CompareTag("Water"))
            {
                hit.collider.GetComponent<GameItems.DB_Core>().GetDrop(hit.point, GameItems.ItemSource.Null);
                EquipSystem.Instance.DisDurability(20, WeaponType);
            }
            else
            {
                EventManager.Instance.SetTip("You cant`t get water here!");
                yield return null;
            }
        }
    }

    /// <summary>
    /// Realtime wait, so the 5-second lockout is unaffected by Time.timeScale.
    /// </summary>
    public IEnumerator FishingDelay()
    {
        yield return new WaitForSecondsRealtime(5f);
        isFishing = false;
    }

    /// <summary>
    /// Checks hooks, then casts only where the camera ray meets water. It sets isFishing to block
    /// recasts; FinishFishing later ends the round.
    /// </summary>
    IEnumerator Fishing()
    {
        if(isFishing)
        {
            yield break;
        }
        CurrentSupplyID = Interface_Equip.Instance.GetEquipedItemID(GameItems.EquipReference.Supply);

        if (!CheckSupply(GameItems.SupplyType.Hook, CurrentSupplyID))
        {
            EventManager.Instance.SetTip("Not enough hooks.");
            StartCoroutine(FishingDelay());
            yield break;
        }

        RaycastHit[] hits;

        hits = Physics.RaycastAll(cameraTransform.position, cameraTransform.forward, attackRange);
        Debug.DrawRay(cameraTransform.position, cameraTransform.forward * attackRange, Color.red, 1f);

        if (hits.Length > 0)
        {
            // A water hit counts only if no non-trigger hit lies above its point. For example,
            // water at y 1.0 and a rock surface at y 1.4 on the same ray reject the cast.
            if (hits.Any(x => x.collider.CompareTag("Water") && !hits.Any(i => i.point.y > x.point.y && !i.collider.isTrigger)))
            {
                anim.SetBool("Attack", true);
                // Scaled-time wait before the cast sound and OnStartFishing.
                yield return new WaitForSeconds(1.5f);
                _audioSource.PlayOneShot(BowShoot[UnityEngine.Random.Range(0, BowShoot.Length)], MySingleton.Instance.masterVolume);
                EventManager.Instance.OnStartFishing();
            }
            else
            {
                EventManager.Instance.SetTip("You cant`t go fishing here");
                anim.SetBool("Attack", false);
                StartCoroutine(FishingDelay());
            }
        }
        else
        {
            EventManager.Instance.SetTip("You cant`t go fishing here");
            yield break;
        }

        

		// Reached after a successful cast and after a failed water check, so both block a new cast
		// until the round ends (FinishFishing) or FishingDelay clears it; the empty-ray case returns
		// earlier and does not block.
		isFishing = true;

		yield return null;
    }

    /// <summary>
    /// Lights the equipped item's SimpleGameFire and starts Burning once, tracked by _burn, then
    /// performs a melee-style hit.
    /// </summary>
    IEnumerator Torch()
    {
        _fire = EquipSystem.Instance.db_item.GetComponent<SimpleGameFire>();
        _fire.IsFire = true;

        if (_burn == null)
        {
            _burn = Burning();
            StartCoroutine(_burn);
        }

        // One frame passes before the swing check.
        yield return null;

        if (anim.GetFloat("AttackMarker") > 0) yield break;

        anim.SetBool("Attack", true);

        while (anim.GetFloat("AttackMarker") < 0.5f)
            yield return null;

        anim.SetBool("Attack", false);

        RaycastHit hit;
        EnvironmentObject eo = GetHitted(out hit, 0.3f);

        if (eo && eo.IsHitable) {

            //НЕ Работаем с умными животными - урон наносим просто, как всем остальным
            // Нельзя убивать влюбленных
            if (eo is AI.SmartAI && (eo as AI.SmartAI).InLove)
                yield break;

            eo.GetDamage(PlayerAttack.baseDamage + addDamage, damageType, transform, hit.point);

            /* Заполняем информационное табло */
            if (Interface_TargetInfo.instance != null) {
                Interface_TargetInfo.instance.BarChanges(eo.GetTamePersents(), eo.Health.Percents, eo.objectType.ToString());
            }

            { /* Разные действия для разной добычи - не статсы!*/
                if (addDamage > 0) {
                    switch (eo.objectType) {
                        case GameItems.DamageType.Tree:
                            SerifController.CreateSerif(hit, eo.objectType);
                            _audioSource.PlayOneShot(HitTree[UnityEngine.Random.Range(0, HitTree.Length)], MySingleton.Instance.masterVolume);
                            break;
                        case GameItems.DamageType.Rock:
                            _audioSource.PlayOneShot(HitRock[UnityEngine.Random.Range(0, HitRock.Length)], MySingleton.Instance.masterVolume);
                            break;
                        case GameItems.DamageType.Animal:
                            // Rating here tests Health.Percents, where MeleeAttack tests
                            // CurrentValue.
                            if (eo.Health.Percents <= 0)
                                RatingController.Instance.ApplyValue(RatingType.HUNTERS);
                            break;
                    }
                }
            }


            // Same doubling of wear for a mismatched target as in MeleeAttack.
            EquipSystem.Instance.DisDurability(disDurability * (eo.objectType != damageType ? 2 : 1), WeaponType);
        }
    }

    /// <summary>
    /// Non-null while Burning runs, so repeated Torch swings do not start a second burn.
    /// </summary>
    private IEnumerator _burn;
    private SimpleGameFire _fire;
    /// <summary>
    /// Costs 1 durability per second while a torch is equipped. The weapon is checked after each
    /// wait, so switching away stops the burn within a second; the fire is then put out and _burn
    /// is cleared.
    /// </summary>
    IEnumerator Burning()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (WeaponType != GameItems.WeaponType.Torch)
            {
                break;
            }
            EquipSystem.Instance.DisDurability(1, WeaponType);
        }

        if (_fire != null)
        {
            _fire.IsFire = false;
        }

        if (_burn != null)
        {
            StopCoroutine(_burn);
            // Clearing the handle lets the next Torch call start a fresh burn.
            _burn = null;
        }
    }

    private void PlayerUpdate()
    {
        // Adds the absolute touch axes every update; above swipeEdge (25) attacks are blocked. For
        // example, ten updates of 3 units give 30, which blocks until the button is released.
        swipeValue += Mathf.Abs(CnControls.CnInputManager.GetAxis("MouseTouchX")) + Mathf.Abs(CnControls.CnInputManager.GetAxis("MouseTouchY"));
        blockedSwipe = swipeValue > swipeEdge;
        if (CnControls.CnInputManager.GetButtonUp(attackButtonName))
            swipeValue = 0;

        // Starts at the camera, not the crosshair ray that GetHitted uses.
        var hits = Physics.SphereCastAll(cameraTransform.position, aimRaduis, cameraTransform.forward, attackRange - aimRaduis, ~0, QueryTriggerInteraction.Ignore);

        var attackableObjects = new List<EnvironmentObject>();
        // With damageType Null the list stays empty, so CanAttack ends up false.
        if (damageType != GameItems.DamageType.Null)
        {
            foreach (var t in hits)
            {
                
                if (t.collider == _Collider)
                {
                    continue;
                }
                EnvironmentObject eo = null;
                eo = t.transform.GetComponent<EnvironmentObject>() ?? t.transform.GetComponentInParent<EnvironmentObject>();
                if (eo == null)
                {
                    continue;
                }

                if (!eo.IsHitable)
                {
                    continue;
                }

                if (eo is AI.SmartAI && (eo as AI.SmartAI).InLove)
                {
                    continue;
                }

                // A bow can aim only at SmartAI targets.
                if (WeaponType == GameItems.WeaponType.Bow && !(eo is AI.SmartAI))
                {
                    continue;
                }

                attackableObjects.Add(eo);
            }
        }


        // Set true first; the empty-list branch below overwrites it with false.
        CrossHairIndicator.Instance.AddState(CrossHairIndicator.CrossHairStates.CanAttack, true);

        if (attackableObjects.Count > 0)
        {
            // Aims at the first SmartAI's collider centre plus its PositionCorrection offset.
            // Without that component it falls back to the first attackable object's position plus
            // its up vector.
            var smartAI = attackableObjects.FirstOrDefault(x => x is AI.SmartAI) as AI.SmartAI;
            if (smartAI)
            {
                var childOffset = smartAI.transform.GetComponent<PositionCorrection>();
                CrossHairIndicator.Instance.UpdateTarget(childOffset == null
                    ? attackableObjects[0].transform.position + attackableObjects[0].transform.up
                    : smartAI.rigidCollider.bounds.center + childOffset.TransferredChildOffset);
            }
            else
            {
                // Without a SmartAI the crosshair target is cleared, but CanAttack stays true.
                CrossHairIndicator.Instance.Clear();
            }
            CrossHairIndicator.Instance.AddState(CrossHairIndicator.CrossHairStates.CanAttack, true);
        }
        else
        {
            CrossHairIndicator.Instance.Clear();
            CrossHairIndicator.Instance.AddState(CrossHairIndicator.CrossHairStates.CanAttack, false);
        }
    }

    /// <summary>
    /// вызывается из PlayerControllerGUI.
    /// </summary>
    /// <param name="pos">Pos.</param>
    public static void OnClick(Vector3 pos)
    {
        Transform npCameraTransform = null;

        if (SettingsController.Instance.GetNPCamera() != null)
        {
            npCameraTransform = SettingsController.Instance.GetNPCamera().transform;
        }
        if (_instance)
        {
            instance.Attack(new Ray(npCameraTransform.position, npCameraTransform.forward));
        }
    }

    /// <summary>
    /// Ignored while a swipe is blocking. Otherwise it starts SetAction only if no attack is
    /// running and the object is active, since Unity cannot start coroutines on inactive objects.
    /// </summary>
    public void Attack(Ray ray) {

        if (blockedSwipe)
            return;

        if (attack == null && gameObject.activeInHierarchy)
        {
            StartCoroutine(SetAction());
        }
    }

    /// <summary>
    /// Sets `attack` before yielding it, so Attack sees the slot as busy for the whole nested
    /// coroutine. For Null the slot stays empty and yield waits one frame.
    /// </summary>
    IEnumerator SetAction()
    {
        switch (WeaponType) {
            case GameItems.WeaponType.Null:
                attack = null;
                break;
            case GameItems.WeaponType.Bow:
                attack = BowAttack();
                break;
            case GameItems.WeaponType.Torch:
                attack = Torch();
                break;
            case GameItems.WeaponType.Fishing:
                attack = Fishing();
                break;
            case GameItems.WeaponType.Bucket:
                attack = takeWater();
                break;
            case GameItems.WeaponType.tameRod:
                attack = TameAttack();
                break;
            default:
                attack = MeleeAttack();
                break;
        }
        yield return attack;
        // Frees the slot; FinishFishing frees it too when a fishing round ends.
        attack = null;

        // OnAttackComplete is raised after every finished attempt except with no weapon, including
        // attempts rejected early.
        if (WeaponType != GameItems.WeaponType.Null)
        {
            EventManager.Instance.OnAttackComplete();
        }
    }

    public bool isSwipe = false;
    private float swipeValue = 0;
    public const float swipeEdge = 25f;
    private bool blockedSwipe = false;

    /// <summary>
    /// Non-null while an attack coroutine runs; this is the one-at-a-time gate checked by Attack.
    /// </summary>
    IEnumerator attack;

    /// <summary>
    /// Opens the build menu through its singleton, then yields one frame.
    /// </summary>
    IEnumerator BuildMenuOpener()
    {
        	GALMEZA.Patterns.Singleton<BuildMenu>.Instance.SetActiveMenu (true);

        yield return null;
    }
}
