/*
 * Keeps an animal model fitted to the ground each LateUpdate. A ray along the cast point's up axis
 * finds terrain, snaps a child transform's height to it and tilts that child toward the surface.
 * While a renderer of the first LOD is visible, sphere casts under each leg move the leg bones and
 * adjust the NavMeshAgent base offset. Rays along each bone chain's cast point also turn leg, neck
 * and tail parts to the surface normal. Hits count only on the configured layers and tags, and one
 * shared hit buffer is reused by every cast.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using System.Linq;

public class PositionCorrection : MonoBehaviour
{
    /// <summary>
    /// Bone chains from AnimalIK; each supplies its own cast point, cast lengths and part rotation.
    /// </summary>
    [SerializeField] AnimalIK.BoneSequence[] _legs;
    [SerializeField] AnimalIK.BoneSequence[] _neck;
    [SerializeField] AnimalIK.BoneSequence[] _tailings;

    private NavMeshAgent _navMeshAg;
    [SerializeField] Transform _rotationChild;
    [SerializeField] Transform _сastPoint;
    [SerializeField] bool _fullPartsTransfer;

    // ---- ROTATION ---- //

    [SerializeField] float _rotationCastHight = 30f;
    /// <summary>
    /// Vector3.Angle never exceeds 180, so the default 360 never stops the tilt.
    /// </summary>
    [SerializeField] float _limAngle = 360f;

    /// <summary>
    /// One sphere-cast result per leg, sized by SetInfo.
    /// </summary>
    private RaycastHit[] _footHits;
    /// <summary>
    /// Starts true so SetInfo runs on the first visible frame, before PartsTransfer reads
    /// _footHits.
    /// </summary>
    private bool _resetInfo = true;

    [SerializeField] float _transfSpeed = 1f;
    [SerializeField] float _rotationSpeed = 1f;
    [SerializeField] float _sphCastRad = 0.2f;
    [SerializeField] float _sphCastHight = 0.4f;
    [SerializeField] float _hemHight = 5f;
    private LODGroup _lodGroup;
    private float _scale = 1f;
    private RaycastHit _hit = new RaycastHit();
    /// <summary>
    /// Shared buffer for every raycast; a cast keeps at most ten hits and drops the rest.
    /// </summary>
    private RaycastHit[] _hits = new RaycastHit[10];

    // ---- Collider layers and tags ---- //
    [SerializeField] List<string> _visibleTags = new List<string>() { "Terrain" };
    [SerializeField] List<int> _visibleLayers = new List<int>() { 10 };
    /// <summary>
    /// -1 selects every layer until Start replaces it with the built mask.
    /// </summary>
    private int _layerMask = -1;

    // ---- Currently not in use ---- //
    [SerializeField] List<GameItems.DamageType> _ignoredObjects = new List<GameItems.DamageType>() { GameItems.DamageType.Null, GameItems.DamageType.Animal, GameItems.DamageType.Nest };

    /// <summary>
    /// Caps the length of the vector whose magnitude becomes the base offset target.
    /// </summary>
    [SerializeField] float _offsetLimit = 1f;
    [SerializeField] float _offsetChangeSpeed = 20f;

    /// <summary>
    /// Looked up on first use; later reads reuse the cached component.
    /// </summary>
    public NavMeshAgent NavMeshAg
    {
        get
        {
            if (_navMeshAg == null)
            {
                _navMeshAg = GetComponent<NavMeshAgent>();
            }
            return _navMeshAg;
        }
    }
    public Transform RotationChild
    {
        get
        {
            return _rotationChild;
        }
        set
        {
            _rotationChild = value;
        }
    }

    // ---- Child rotate vector without infuence of Parent ---- //
    public Vector3 TransferredChildOffset
    {
        // Scaled local position of the rotation child, or zero when none is set.
        get { return _rotationChild != null ? _rotationChild.transform.localPosition * Scale : Vector3.zero; }
    }
    public float Scale
    {
        get
        {
            return _scale;
        }
        set
        {
            _scale = value;
        }
    }
    public List<string> VisibleTags
    {
        get
        {
            return _visibleTags;
        }
    }

    // ---- Currently not in use ---- //
    public List<GameItems.DamageType> IgnoredObjects
    {
        get
        {
            return _ignoredObjects;
        }
    }

    public LODGroup LODGroup
    {
        get
        {
            if (_lodGroup == null)
            {
                _lodGroup = GetComponent<LODGroup>();
            }
            return _lodGroup;
        }
    }

    /// <summary>
    /// Sets one bit per layer number, with layer &amp; 31 keeping the shift in 0..31. The default
    /// layers {10} give 1 &lt;&lt; 10 = 1024.
    /// </summary>
    LayerMask GetNewLayerMask(List<int> layers)
    {
        LayerMask lyMask = 0;

        foreach (int layer in layers)
        {
            lyMask |= (1 << (layer & 31));
        }

        return lyMask;
    }

    /// <summary>
    /// True if any LOD 0 renderer reports isVisible, meaning some camera renders it. An LODGroup
    /// must be on this object.
    /// </summary>
    public bool MaxLOD()
    {
        Renderer[] rends = LODGroup.GetLODs()[0].renderers;

        foreach (var rend in rends)
        {
            if (rend.isVisible)
            {
                return true;
            }
        }
        return false;
    }
    private void Start()
    {
        _layerMask = GetNewLayerMask(_visibleLayers).value;
    }

    /// <summary>
    /// Body tilt runs every frame. Leg and part work is skipped while the top LOD is not visible,
    /// and the flag makes SetInfo refresh part data when it becomes visible again.
    /// </summary>
    private void LateUpdate()
    {
        RotateAnimalBody();

        if (!MaxLOD())
        {
            _resetInfo = true; return;
        }

        if (_resetInfo)
        {
            _resetInfo = !_resetInfo;
            SetInfo();
        }

        PartsTransfer();
        PartRotation(_legs, false);
        PartRotation(_neck, true);
        PartRotation(_tailings, true);
    }

    public void SetInfo()
    {
        _footHits = new RaycastHit[_legs.Length];
        // Only the x scale is read, so every cast size uses x even under non-uniform scale.
        Scale = transform.localScale.x;

        foreach (var neck in _neck)
        {
            neck.UpdatePartsInfo();
        }
        foreach (var leg in _legs)
        {
            leg.UpdatePartsInfo();
        }
        foreach (var tailing in _tailings)
        {
            tailing.UpdatePartsInfo();
        }
    }

    /// <summary>
    /// Returns the first buffered hit, in array order, whose tag is in _visibleTags. If none
    /// matches, it returns a default hit with a null collider, which callers check.
    /// </summary>
    private RaycastHit GetNearestHit()
    {
        foreach (RaycastHit hit in _hits)
        {
            if (hit.collider != null && _visibleTags.Contains(hit.collider.tag))
                return hit;
        }
        return new RaycastHit();
    }

    public void RotateAnimalBody()
    {
        // RaycastNonAlloc writes only the first rayHits slots, so clearing keeps stale hits from
        // an earlier cast from being accepted.
        Array.Clear(_hits, 0, _hits.Length);
        int rayHits = Physics.RaycastNonAlloc(_сastPoint.position, _сastPoint.up, _hits, Scale * _rotationCastHight, _layerMask, QueryTriggerInteraction.Ignore);

        if(rayHits == 0)
        {
            return;
        }

        _hit = GetNearestHit();

        if (_hit.collider == null)
            return;

        BodyDisplacement(_hit.point);

        // On level ground with a horizontal forward axis the angle is 90 and pitch stays put. At
        // 80 degrees, pitch grows by 10 × deltaTime × _rotationSpeed per frame, easing toward
        // alignment over several frames.
        var angleFromDirection = Vector3.Angle(_сastPoint.forward, _hit.normal);

        if (angleFromDirection > _limAngle)
            return; 

        _rotationChild.localEulerAngles += Vector3.right * (90f - angleFromDirection) * Time.deltaTime * _rotationSpeed;
        SyncRotation(_hit.normal, _сastPoint.right);
    }
    /// <summary>
    /// Same easing for roll: the angle between the right axis and the normal is driven toward 90
    /// degrees.
    /// </summary>
    private void SyncRotation(Vector3 normal, Vector3 direction)
    {
        var angle = 90f - Vector3.Angle(direction, normal);
        _rotationChild.localEulerAngles += Vector3.forward * angle * Time.deltaTime * _rotationSpeed;
    }
    private void BodyDisplacement(Vector3 hitPoint)
    {
        // Only world height follows the hit; x and z are kept.
        _rotationChild.position = new Vector3(_rotationChild.position.x, hitPoint.y, _rotationChild.position.z);
    }

    private void PartsTransfer()
    {
        // Also guards the division by _legs.Length in SetNavMeshBaseOffset.
        if (_legs.Length == 0) { return; }
        var offsetChange = Vector3.zero;

        for (int i = 0; i != _legs.Length; i++)
        {
            if (_legs[i].PartsLenght <= 0)
            {
                continue;
            }

            // The cast starts _sphCastHight above the leg's cast point and reaches _hemHight down,
            // both scaled, so it finds ground slightly above or below the foot. With no hit, the
            // out result has a null collider.
            Physics.SphereCast(_legs[i].CastPoint.position + (Vector3.up * _sphCastHight * Scale), _sphCastRad * Scale, Vector3.down, out _footHits[i], Scale * _hemHight);
           
            if (_footHits[i].collider == null)
            {
                continue;
            }

            _legs[i].UpdatePartsPosition(_footHits[i].point, Scale, _transfSpeed, _fullPartsTransfer);
            offsetChange += _legs[i].OffsetDelta;
        }

        SetNavMeshBaseOffset(offsetChange);
    }
    /// <summary>
    /// Averages the leg deltas and adds them to the current offset as a vertical vector. It then
    /// clamps that to _offsetLimit and eases toward its length: offset 0.2 plus an average (0, 0.1,
    /// 0) gives 0.3, capped at 1 by default.
    /// </summary>
    private void SetNavMeshBaseOffset(Vector3 offsetDelta)
    {
        var offsetMove = Vector3.ClampMagnitude(NavMeshAg.baseOffset * Vector3.up + (offsetDelta / _legs.Length), _offsetLimit);
        NavMeshAg.baseOffset = Mathf.Lerp(NavMeshAg.baseOffset, offsetMove.magnitude, _offsetChangeSpeed * Time.deltaTime);
    }

    private void PartRotation(AnimalIK.BoneSequence[] bones, bool fullRotation)
    {
        foreach (var partBone in bones)
        {

            if (partBone.PartsLenght <= 0)
            {
                continue;
            }

            var mHight = partBone.CastHight;
            var mDistance = partBone.CastDistance;

            Array.Clear(_hits, 0, _hits.Length);
            // The ray starts CastHight behind the cast point along its forward axis and runs
            // CastHight plus CastDistance, all scaled. Height 0.5, distance 1 and scale 2 start it
            // 1 unit back and make it 3 long.
            int rayHits = Physics.RaycastNonAlloc(partBone.CastPoint.position - (partBone.CastPoint.forward * mHight * Scale)
                , partBone.CastPoint.forward, _hits, (mHight + mDistance) * Scale, _layerMask, QueryTriggerInteraction.Ignore);

            if (rayHits == 0)
            {
                continue;
            }

            _hit = GetNearestHit();

            if (_hit.collider == null)
            {
                continue;
            }

            // Neck and tail chains turn every part. Legs turn only the part at RotationPartIndex,
            // since PartsTransfer places them.
            if (fullRotation)
            {
                for (int i = 0; i != partBone.PartsLenght; i++)
                {
                    partBone.RotatePart(i, _hit.normal);
                }
            }
            else
            {
                partBone.RotatePart(partBone.RotationPartIndex, _hit.normal);
            }
        }
    }
}
