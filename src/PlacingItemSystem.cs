/*
 * Shows a pooled item as a placement preview that follows the camera's aim every frame, then runs
 * a series of physics checks before it commits the item. Place spawns the item and hands it to
 * TurnOn. TurnOn measures the collider bounds and starts the Placing coroutine, which snaps the
 * item to a matching combine point or drops it onto the highest surface under the aim.
 * AcceptPlaceItem runs each enabled check in order. It then updates inventory, events, analytics
 * and either the matrix or the save list. After that it either respawns the next copy or ends
 * placement through TurnOff. Every check reads _placeData, _itemSize, _itemPos and
 * _boundBoxCorners, so TurnOn must run before any of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameItems;
using GameEvents;
using System.Linq;
using Zenject;
using UnityEngine.Serialization;
using DevToDev;

public class PlacingItemSystem : MonoBehaviour
{

    /// <summary>
    /// Fired with "PlaceItem" and the placed item's id after each successful placement.
    /// </summary>
    [Inject]
    private PlayerSignal _constructionSignal;

    /// <summary>
    /// The overlap box is shrunk to 80% of the bounds, so items that only graze the bounds edge are
    /// not counted; a 2-unit side gives a half-extent of 0.8 instead of 1.
    /// </summary>
    private const float ITEM_SIZE_CORRECTOR = 0.8f;
    private const int BOUND_BOX_CORNER_AMOUNT = 4;

    /// <summary>
    /// Assigned in Awake, so the instance that wakes last is the one reached through this field.
    /// </summary>
    public static PlacingItemSystem Instance;
    public bool isDebug;
    public Image itemIcon;
    public Text itemText;


    private GameObject _placingItem;
    /// <summary>
    /// Setting this to null ends the Placing loop on its next frame.
    /// </summary>
    public GameObject PlacingItem
    {
        get { return _placingItem; }
        set { _placingItem = value; }
    }
    
    private PlaceItem _placeData;
    /// <summary>
    /// Bounds size, measured with rotation zeroed in TurnOn.
    /// </summary>
    private Vector3 _itemSize;
    /// <summary>
    /// Offset from the pivot to the bounds centre in the unrotated frame; each use multiplies it by
    /// the current rotation.
    /// </summary>
    private Vector3 _itemPos;
    /// <summary>
    /// Handle of the running Placing coroutine; while it is null, TurnOff does nothing.
    /// </summary>
    private IEnumerator _placing;
    private Vector3[] _boundBoxCorners;

    private MeshRenderer _meshRend;
    private Material _goodColor;
    private Material _badColor;

    public Shader badShader;

    /// <summary>
    /// Buffer for BoxCastNonAlloc; hits past the 20th are dropped.
    /// </summary>
    private RaycastHit[] _hits = new RaycastHit[20];
    private const float MaxLegth = 15f;
    private int _placitnItemID;
    public bool isCombinable;
    public bool combined;
    /// <summary>
    /// These three hold the result of the last CheckCombines call, and AcceptPlaceItem passes them
    /// to MatrixManager.
    /// </summary>
    private int hitedMatrixId;
    private PlaceItem rootPlaceItem;
    private Vector2 deltaMatrix;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// TurnOff runs first so any previous preview is despawned and its coroutine stopped before the
    /// new item is spawned.
    /// </summary>
    public void Place(int ID)
    {
        TurnOff();
        _placitnItemID = ID;
        TurnOn(SmartPool.Instance.Spawn(ID, Vector3.zero, Quaternion.identity));
    }

    /// <summary>
    /// Casts up to 15 units along the camera's forward axis and snaps to the first acceptable point
    /// in the array, which RaycastAll does not sort by distance.
    /// </summary>
    private bool CheckCombines()
    {
        // Reset first, so a miss leaves zero and null rather than the previous frame's match.
        hitedMatrixId = 0;
        rootPlaceItem = null;
        deltaMatrix = Vector2.zero;
        var rayHits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth);
        foreach (var minHit in rayHits)
        {
            var pi = minHit.collider.GetComponent<PlaceItem>();
            if (!pi)
                pi = minHit.collider.GetComponentInParent<PlaceItem>();
            if (!pi)
                continue;

            // A point matches when its placingID, named as a CombinedPoints value, equals the text
            // of some entry in combineBuildName.
            if (!_placeData.combineBuildName.Exists(x => x.ToString() == System.Enum.GetName(typeof(CombinedPoints), pi.placingID)))
            {
                continue;
            }
            
            PlacingItem.transform.position = pi.transform.position;
            PlacingItem.transform.rotation = pi.transform.rotation * Quaternion.Euler(pi.deltaRotation);

            // If the item's forward lies within 90 degrees of the hit normal, it is turned 180
            // degrees about Y; for example 30 degrees flips it and 120 degrees keeps it.
            if (_placeData.RotateByNormal && pi.buildingType != BuildingTypes.Trigger)
            {                                
                float angle = Vector3.Angle(PlacingItem.transform.forward, minHit.normal);
                if (angle < 90f)
                { 
                    PlacingItem.transform.rotation *= Quaternion.Euler(Vector3.down * 180);
                }
            }

            deltaMatrix = pi.pointDelta;

            // The matrix id comes from the first PlaceItem under the hit's root, which may be a
            // different component than pi.
            rootPlaceItem = minHit.transform.root.GetComponentInChildren<PlaceItem>();
            hitedMatrixId = rootPlaceItem.matrixId;           

            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false, meaning allowed, once a downward ray from the bounds centre, limited to
    /// maxHeightDif, hits a PlaceItem whose type is in AcceptBuildingSurfaces. Otherwise it returns
    /// true and AcceptPlaceItem rejects the placement.
    /// </summary>
    private bool CheckPlacingSurface()
    {              
        var hits = Physics.RaycastAll(PlacingItem.transform.position + PlacingItem.transform.rotation * _itemPos, Vector3.down, _placeData.maxHeightDif, -1, QueryTriggerInteraction.Ignore);
        foreach (var hit in hits)
        {
            
            if (hit.transform == PlacingItem.transform)
            {
                continue;
            }

            PlaceItem itemHit = hit.transform.GetComponent<PlaceItem>();
            if (itemHit != null)                 
            {
                if(_placeData.AcceptBuildingSurfaces.Contains(itemHit.buildingType))                
                    return false;                               
            }
        }
        
        return true;
    }

	/// <summary>
	/// Returns true when any of the first hitsAmount buffered hits, other than the item itself, has
	/// a PlaceItem on its own transform with the same building type or one listed in
	/// ExceptionBuildingTypes.
	/// </summary>
	private bool FindHit(int hitsAmount)
	{
		for (var i = 0; i < hitsAmount; i++)
        {
            if (_hits [i].collider != null )
            {
                if (_hits [i].collider.transform == PlacingItem.transform)
                {
                    continue;
                }
                
                PlaceItem itemHit = _hits[i].collider.transform.GetComponent<PlaceItem>();
                if(itemHit == null) continue;

                BuildingTypes itemBuildType = itemHit.buildingType;
                if ((itemBuildType == _placeData.buildingType)|| (_placeData.ExceptionBuildingTypes.Contains(itemBuildType)))
                {
                   return true;
                }
            }            
        }
        return false;
	}

    private bool CheckCollisions(Vector3 objectSize)
    {
        var aroundPoint = PlacingItem.transform.position + PlacingItem.transform.rotation * _itemPos;
        
        // A zero-distance box cast tests overlap at the current pose with triggers included; a
        // bounds width of 4 gives a half-extent of 4 × 0.8 / 2 = 1.6.
        var hitsAmount = Physics.BoxCastNonAlloc(aroundPoint, _itemSize * ITEM_SIZE_CORRECTOR/ 2 , Vector3.down, _hits, PlacingItem.transform.rotation, 0, -1, QueryTriggerInteraction.Collide);
        return FindHit (hitsAmount);
        
    }

    /// <summary>
    /// Waits one frame, then repositions the preview once per frame until PlacingItem becomes null.
    /// </summary>
    private IEnumerator Placing(Vector3 objectSize)
    {
        var player = PlayerStats.instance.transform;

        yield return null;
        while (PlacingItem != null)
        {          
            RaycastHit[] rayHits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth, -1, QueryTriggerInteraction.Ignore);
            // Snapping to a combine point takes priority; when it succeeds, free positioning is
            // skipped for that frame.
            if(!CheckCombines())
            {
                // The break at the end of this loop means only the first camera hit is used.
                foreach (var camHit in rayHits)
                {
                    float maxY = Mathf.NegativeInfinity;
                    RaycastHit maxRH = new RaycastHit();
                    if (!_placeData.normalize)
                    {
                        // Casts the item's box down from 3 units above the aim point and keeps the
                        // highest non-trigger hit that is not the player, so the item rests on the
                        // tallest thing under its footprint.
                        var hits = Physics.BoxCastAll(camHit.point + 3 * Vector3.up, objectSize / 2, Vector3.down);
                        foreach (var minHit in hits)
                        {
                            if(minHit.collider.isTrigger)
                                continue;

                            if (minHit.collider != PlayerStats.instance.GetComponent<Collider>())
                            {                                
                                if (minHit.point.y > maxY)
                                {
                                    maxRH = minHit;
                                }
                                maxY = minHit.point.y > maxY ? minHit.point.y : maxY;
                            }
                        }
                    }
                    else
                    {
                        // With normalize set, a single ray replaces the box so the surface normal
                        // under the aim point can be used.
                        var hits = Physics.RaycastAll(camHit.point + 3 * Vector3.up, Vector3.down);
                        foreach (var minHit in hits)
                        {
                            if(minHit.collider.isTrigger)
                                continue;
                            
                            if (minHit.collider != PlayerStats.instance.GetComponent<Collider>())
                            {                                
                                if (minHit.point.y > maxY)
                                {
                                    maxRH = minHit;
                                }
                                
                                maxY = minHit.point.y > maxY ? minHit.point.y : maxY;
                            }
                        }
                    }
                    // If nothing was hit, maxY stays at negative infinity.
                    PlacingItem.transform.position = new Vector3(camHit.point.x, maxY , camHit.point.z);
                    // Normalized items align their up axis with the surface and then add the
                    // player's rotation; other items only copy the player's rotation.
                    if (_placeData.normalize)
                    {
                        PlacingItem.transform.up = maxRH.normal;
                        PlacingItem.transform.rotation *= player.rotation;
                    }
                    else
                    {
                        PlacingItem.transform.rotation = player.rotation;
                    }

                    break;
                    
                }
                // Called for its side effect of moving the item onto a crossTags hit; the return
                // value is ignored here.
                CheckWrongTag();
                // When the camera ray hits nothing, the item drops from 100 units above a point 10
                // units ahead of the player. If that ray misses too, hit keeps its default and the
                // point is the zero vector.
                if (rayHits.Length == 0)
                {
                    RaycastHit hit;
                    Physics.Raycast(player.position + player.forward * 10 + Vector3.up * 100, -Vector3.up, out hit, 1000f, -1, QueryTriggerInteraction.Ignore);
                    PlacingItem.transform.position = hit.point;
                }
            }
            
            // Called here only to recolour the preview; the result is not used.
            IsHightDifference();
            yield return null;
        }
        Debug.Log("placingItem == null");
    }

    private bool CheckRayHits()
    {
        var rayHits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth, -1, QueryTriggerInteraction.Ignore);
        return rayHits.Length > 0;
    }

    /// <summary>
    /// Returns true to reject the placement. The item is moved to every hit on layer 10 or with a
    /// crossTags tag, so the last such hit in the array wins. The result is also true when no hit
    /// qualifies, or when the Terrain point lies above the item; clampPoint starts at (1,1,1), so
    /// with no Terrain hit an item at y 0.5 is rejected.
    /// </summary>
    private bool CheckWrongTag()
    {
        if (_placeData.crossTags.Length == 0) return false;
        var clampPoint = Vector3.one;
        var canPlace = false;
        var rayHits = Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward, MaxLegth);
        foreach (var h in rayHits)
        {
            if (h.transform.tag == "Terrain")
                clampPoint = h.point;
            if (h.transform.gameObject.layer != 10 && !_placeData.crossTags.Contains(h.transform.tag))
            {
               continue; 
            }
            
            canPlace = true;

            PlacingItem.transform.position = h.point;
            PlacingItem.transform.rotation = PlayerStats.instance.transform.rotation;
        }
        if (!canPlace)
            return true;
        return clampPoint.y > PlacingItem.transform.position.y;
    }

    /// <summary>
    /// Returns true when nothing but the item lies within maxHeightDif below it. The good material
    /// is restored first so the colour reflects only the current frame.
    /// </summary>
    private bool IsHightDifference()
    {
        if (!_placeData.isCheckDif)
            return false;

        if (_placeData.CheckHeightByCorners)
        {
            return CheckHeightDifferenceByCorners();
        }
            
        Vector3 rayNotSoHigh = PlacingItem.transform.position + _placeData.rayOffSet;

        if (_meshRend)
            _meshRend.material = _goodColor;

        // A single ray is cast along the item's own down axis, so tilted items probe along their
        // tilt.
        var minHits = Physics.RaycastAll(rayNotSoHigh, -PlacingItem.transform.up, _placeData.maxHeightDif);
        if (minHits.Any(minHit => minHit.transform != PlacingItem.transform))
            return false;
        
        if (_meshRend)
            _meshRend.material = _badColor;

        return true;
    }

    /// <summary>
    /// Casts straight down from each rotated bottom corner. One corner with nothing beneath it,
    /// such as a corner hanging over a ledge, is enough to mark the item bad and return true.
    /// </summary>
    private bool CheckHeightDifferenceByCorners()
    {
        Vector3 rayNotSoHigh = PlacingItem.transform.position + PlacingItem.transform.rotation * _itemPos + _placeData.rayOffSet;

        if (_meshRend)
            _meshRend.material = _goodColor;

        for (int i = 0; i < _boundBoxCorners.Length; i++)       //Проверяем нижние квадратики по углам
        {
            var minHits = Physics.RaycastAll(rayNotSoHigh + PlacingItem.transform.rotation *_boundBoxCorners[i], Vector3.down, _placeData.maxHeightDif, -1, QueryTriggerInteraction.Ignore);
            
            if (!minHits.Any(minHit => minHit.transform != PlacingItem.transform))
            {
                if (_meshRend)
                    _meshRend.material = _badColor;

                return true;
            }
        }

        return false;
    }

    //=============================================================

    public void TurnOn(GameObject item)
    {
        PlacingItem = item;
        _placeData = item.GetComponent<PlaceItem>();

        _placeData.Unplace();
        combined = false;
        var col = item.GetComponent<Collider>() ?? item.GetComponentInChildren<Collider>();
        if (col == null)
            Debug.Log("Box collider not found");
        
        Quaternion initRot = item.transform.rotation;
        
        item.transform.eulerAngles = Vector3.zero;
        _itemSize = col.bounds.size;
        _itemPos = col.bounds.center - item.transform.position;
        

        // Needs _placeData, which is assigned above, to decide whether corners are built.
        CreateBoundBoxCorners(col.bounds.min, col.bounds.max, col.bounds.center);

        item.transform.rotation = initRot;

        InterfaceController.Instance.LockAttack(true);
        InterfaceController.Instance.SetActivePanel(1);

	// The bad material is a copy of the renderer's current material with badShader applied; the
	// current material is kept as the good one so it can be restored later.
	if (_placeData.isCheckDif == true)
	{
            _meshRend = PlacingItem.GetComponent<MeshRenderer>();
                if (_meshRend != null)
                {
                    _goodColor = _meshRend.material;
                    _badColor = new Material(_goodColor);                    
                    _badColor.shader = badShader;

                }
        }          
	
        _placing = Placing(_itemSize);
        StartCoroutine(_placing);
    }

    /// <summary>
    /// Returns the preview to the pool and restores its good material.
    /// </summary>
    public void TurnOff(bool add = true)
    {
        if (_placing == null)
            return;
        InterfaceController.Instance.LockAttack(false);
        StopCoroutine(_placing);
        _placing = null;
        if (PlacingItem != null)        
            SmartPool.Instance.Despawn(PlacingItem.gameObject);
         
        
        PlacingItem = null;
        if (_placeData.isCheckDif && _meshRend)
            _meshRend.material = _goodColor;       
    }

    /// <summary>
    /// Runs the enabled checks in order. The first failure shows a tip, or an error dialog for a
    /// missing combine point, and returns without using up the item.
    /// </summary>
    public void AcceptPlaceItem()
    {
        //Проверка если отстствует земля под обьектом
        if (_placeData.isCheckDif)
        {
            var checkTipDif = IsHightDifference();
            if (checkTipDif)
            {
                TipsController.instance.SetTip("Cant Place Here");
                return;
            }
        }
        
        if (_placeData.isCheckCollisions) //Обьект не пересекает другие обьекты
        {           
            var checkTipCol = CheckCollisions(_itemSize);            
            if (checkTipCol)
            {
                TipsController.instance.SetTip("Cant Place Here");
                return;
            }
        }

        // Calling CheckCombines here also refreshes the matrix data used below. When
        // requierCombine is false, that data holds whatever the Placing loop found last.
        if (_placeData.requierCombine && !CheckCombines())
        {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CantPlace, null, null);            
            return;
        }

        if (_placeData.crossTags.Length != 0)
        {
            var needCross = CheckWrongTag();
            if (needCross == true)
            {
                TipsController.instance.SetTip("Cant Place Here");
                return;
            }
        }

	    if (_placeData.CheckBuildingSurface)
        {
            if (CheckPlacingSurface())
            {
                TipsController.instance.SetTip("Cant Place Here");
                return;
            }
        }
	    

        // Only after every check passes is the item placed and one unit taken from inventory;
        // events and analytics report the id of items[0].
        _placeData.Place(false);        
        InventoryDB.inventoryDB.RemoveItem(_placitnItemID, 1);

        GameEvents.EventManager.Instance.RaiseOnItemPlaced(_placeData.items[0].id);
         _constructionSignal.Fire("PlaceItem", _placeData.items[0].id.ToString());

        CustomEventParams buildEvtParams = new CustomEventParams();
        buildEvtParams.AddParam("element", _placeData.items[0].id);
        buildEvtParams.AddParam("level", PlayerStats.GetCurrentLevel());

        DevToDev.Analytics.CustomEvent("Start of house building", buildEvtParams);

        if (_placeData.isMatrixPart)
        {
            Debug.LogWarning("DELTA_"+deltaMatrix);

            MatrixManager.instance.NewElement(rootPlaceItem, _placeData, hitedMatrixId, deltaMatrix);
        }
        else
        {
            SaveController.instance.objects.Add(PlacingItem);
        }
        
        SoundSystem.instance.PlayOneshot(SoundSystem.instance.placeSound);        
        
        // When no copies remain, PlacingItem is cleared before TurnOff so the item just placed is
        // not despawned back to the pool.
        var itemAmount = InventoryDB.inventoryDB.GetRecord(_placeData.items[0].id).count;
        if (itemAmount < 1)
        {
            PlacingItem = null;
            TurnOff(false);

            return;
        }
        else
        {
            if (_placing != null)
                StopCoroutine(_placing);
            // Otherwise a fresh copy is loaded by name from Resources under Items and passed to
            // TurnOn, which starts a new Placing coroutine.
            GameObject b = SmartPool.Instance.Spawn(Resources.Load("Items/" + DB_Core.IdToName(_placeData.items[0].id)) as GameObject);
            PlacingItem = b;
            TurnOn(b);
            _placeData = PlacingItem.GetComponent<PlaceItem>();
        }        
    }

    public void CancelPlaceItem()
    {      
        TurnOff(true);
    }

    /// <summary>
    /// Rotates about the X axis by the rotation's X Euler angle, converted to radians; at 90
    /// degrees (0,1,0) becomes (0,0,-1).
    /// </summary>
    private static Vector3 RotateVector3_X(Vector3 vector, Quaternion rotation)
    {
        Vector3 result = Vector3.one;
        result.x = vector.x;
        result.y = vector.y * Mathf.Cos(rotation.eulerAngles.x / 180 * Mathf.PI) + vector.z * Mathf.Sin(rotation.eulerAngles.x / 180 * Mathf.PI);
        result.z = -vector.y * Mathf.Sin(rotation.eulerAngles.x / 180 * Mathf.PI) + vector.z * Mathf.Cos(rotation.eulerAngles.x / 180 * Mathf.PI);

        return result;
    }

    /// <summary>
    /// Stores the four bottom corners (at min.y) relative to the centre; with min (0,0,0), max
    /// (2,1,2) and centre (1,0.5,1), corner 0 is (-1,-0.5,-1).
    /// </summary>
    private void CreateBoundBoxCorners(Vector3 min, Vector3 max, Vector3 center)
    {
        if (!_placeData.CheckHeightByCorners)
            return;

        _boundBoxCorners = new Vector3[BOUND_BOX_CORNER_AMOUNT];

        _boundBoxCorners[0] = min - center;
        _boundBoxCorners[1] = new Vector3(max.x, min.y, max.z) - center;
        _boundBoxCorners[2] = new Vector3(max.x, min.y, min.z) - center;
        _boundBoxCorners[3] = new Vector3(min.x, min.y, max.z) - center;
    }

   
}
