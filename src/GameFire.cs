/*
 * A fire the player can place and use, whose IsFire setter switches its light, audio and flame
 * object together and keeps its transform in DayTime's fire list while lit. Place enables the
 * trigger, lights the fire and fills lifePoints to maxPoints, and Use toggles it on or off. While
 * the fire is lit, the Start coroutine waits one second per pass, despawns the fire through
 * SmartPool once lifePoints reaches zero, and updates the indicator's cutoff.
 */
using System.Collections;
using System.Collections.Generic;
using GameItems;
using GALMEZA.Interfaces.Survival;
using UnityEngine;

public class GameFire : InteractableBase, PlaceAble {
  [SerializeField] float maxPoints = 600;
  [SerializeField] private float lifePoints;
  [SerializeField] private Renderer lifeMaterail;
  [SerializeField] private GameObject lifeIndicator;
  [SerializeField] private GameObject fireObject;
  [SerializeField] new Light light;
  [SerializeField] new AudioSource audio;
  [SerializeField] Collider trigger;
  public List<IWarm> warmableObjects = new List<IWarm>();

  private bool _fire;

  #region get,set

  public override float interactTime {
    get { return 1.0f; }
  }

  public override bool canInteract {
    get { return trigger.enabled; }
  }

  public override GameObject icon { get; set; }

  public override string path {
    get { return IconPath.FireIcon.ToString(); }
  }

  public bool IsFire {
    get { return gameObject.activeInHierarchy && _fire; }
    set {
      // Changes are ignored below the water level, so a submerged fire keeps whatever state it
      // already has.
      if(transform.position.y < GameWater.WaterLevel - 0.1f)
        return;
      _fire = value;
      light.enabled = value;
      if(fireObject)
        fireObject.SetActive(value);

      audio.enabled = value;

      if(value)
        DayTime.Instance.SimplGameFires.Add(transform);
      else
        DayTime.Instance.SimplGameFires.Remove(transform);
    }
  }

  #endregion
  void OnDisable() { IsFire = false; }
  IEnumerator Start() {
    Debug.LogWarning("Start ENUMER");
    while(true) {
      if(IsFire) {
        yield return new WaitForSeconds(1.0f);
        if(lifePoints <= 0)
          SmartPool.Instance.Despawn(gameObject);
        if(lifeIndicator.activeSelf)
          lifeMaterail.material.SetFloat("_Cutoff", 1 - lifePoints / maxPoints);
      }
      // Yielding every frame keeps the loop polling while the fire is unlit.
      yield return null;
    }
  }

  public void Place(bool isFromSave = false) {
    trigger.enabled = true;
    IsFire = true;
    lifePoints = maxPoints;
  }

  public override void Use() {
    IsFire = !IsFire;
  }
  public void SetIndicatorActive(bool state) {
    lifeIndicator.SetActive(state);
  }
}
