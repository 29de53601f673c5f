/*
 * Moves and tilts a chain of inspector-configured transforms so it follows a surface hit found
 * from a cast point. BoneSequence owns an ordered array of Part entries. It splits the distance
 * from its cast point to a hit point among them, and it turns one chosen part toward a hit normal.
 * Each Part blends from its cached PrePosition and PreRotation. UpdatePartsInfo refreshes that
 * cache from the live transform, and every position or rotation update overwrites it with the new
 * result. RotationLimit bounds the per-axis angles, and RotationDirections maps each clamped angle
 * onto an Euler axis.
 */
using UnityEngine;

namespace AnimalIK{
    /// <summary>
    /// The cast point, height and distance are only stored and exposed here; hit points and normals
    /// are supplied by callers.
    /// </summary>
    [System.Serializable]
    public class BoneSequence{

		[SerializeField]
		string _name;

        /// <summary>
        /// Order matters: in full-transfer mode UpdatePartsPosition fills parts from index 0
        /// upward, otherwise it uses only the last entry.
        /// </summary>
        [Tooltip("By increase the hierarchy")]
        [SerializeField]
        Part[] _sequenceParts;

        [SerializeField]
        Transform _castPoint;

        [SerializeField]
        float _castHight;

        [SerializeField]
        float _castDistance;

        [SerializeField]
        int _rotationPartIndex;

        /// <summary>
        /// Blend factor for RotatePart; Quaternion.Lerp clamps it to 0..1, so the default of 1
        /// jumps straight to the target rotation and 0 keeps PreRotation.
        /// </summary>
        [SerializeField]
        float _partsRotationSpeed = 1.0f;

        //PROPERTIES:

        public Transform CastPoint{
            get{
                return _castPoint;
            }
        }

        public float CastHight
        {
            get
            {
                return _castHight;
            }
        }

        public float CastDistance{
            get{
                return _castDistance;
            }
        }

        public int RotationPartIndex{
            get{
                return _rotationPartIndex;
            }
        }

        /// <summary>
        /// Returns 0 for an unassigned array instead of throwing.
        /// </summary>
        public int PartsLenght{
            get{
                return _sequenceParts == null? 0 : _sequenceParts.Length;
            }
        }

        /// <summary>
        /// Copies each live transform into its Part's cache so the next blends start from the
        /// current pose.
        /// </summary>
        public void UpdatePartsInfo(){
            foreach(var part in _sequenceParts){
                part.UpdatePreTransform();
            }
        }

        /// <summary>
        /// The share of the cast-to-hit vector that the parts absorbed: the full vector minus the
        /// remainder left in rest after their scaled transfer limits.
        /// </summary>
        public Vector3 OffsetDelta{
            get;
            set;
        }

        /// <summary>
        /// The distance to the hit is never negative, so each part receives an offset between 0 and
        /// its _transferLimit times scale, always pointing from the cast point toward the hit
        /// point.
        /// </summary>
        public void UpdatePartsPosition(Vector3 hitPoint, float scale, float transfSpeed, bool fullTransfer){
            Vector3 upVect = hitPoint - CastPoint.position;
            float offsetVectHeight = upVect.magnitude;
            float rest = 0;
            if(fullTransfer){

                // Walk the parts in array order, each taking as much of the remaining distance as
                // its scaled limit allows. Example: distance 1.5, limits 1 and 1, scale 1 gives
                // the first part 1 and the second 0.5, ending with rest 0; with limits 0.5 and
                // 0.5, rest ends at 0.5 and OffsetDelta has length 1.
                rest = offsetVectHeight;
                foreach(var part in _sequenceParts){
                    float limitedOffset =  Mathf.Clamp(rest, 0, part._transferLimit * scale);
                    rest -= limitedOffset;
                    part.UpdatePosition(limitedOffset, upVect, transfSpeed);
                }
            }else{

                // Only the last part moves here, so the array must hold at least one part; any
                // distance beyond that part's scaled limit stays in rest.
                int transferIndex = PartsLenght - 1;
                float limitedOffset = Mathf.Clamp(offsetVectHeight, 0, _sequenceParts[transferIndex]._transferLimit * scale);
                rest = offsetVectHeight - limitedOffset;
                _sequenceParts[transferIndex].UpdatePosition(limitedOffset, upVect, transfSpeed);
            }

            //Setting Offset delta vector by the rest value
            OffsetDelta = upVect.normalized * (offsetVectHeight - rest);
        }

        /// <summary>
        /// The correction from GetRotationQuaternion is applied on top of the part's current world
        /// rotation, then blended from PreRotation by _partsRotationSpeed, and UpdateRotation
        /// stores the result as the new PreRotation; partIndex must be a valid index into the
        /// array.
        /// </summary>
        public void RotatePart(int partIndex, Vector3 hitNormal){

            //Lerp test:
            Quaternion preRot = _sequenceParts[partIndex].PreRotation;
            Quaternion rot = _sequenceParts[partIndex].GetRotationQuaternion(hitNormal, CastPoint.up, CastPoint.right, CastPoint.forward);
            Quaternion newRot = _sequenceParts [partIndex].PartTransform.rotation * rot;
            Quaternion lerpRot = Quaternion.Lerp (preRot, newRot, _partsRotationSpeed);
            _sequenceParts [partIndex].UpdateRotation (lerpRot);
        }

    }

    [System.Serializable]
    public class Part{

		[SerializeField]
		string _partName;

        [SerializeField]
        Transform _partTransform;

		[SerializeField]
		[Header("For ZRotation, XRotation and YRotation")]
		RotationLimit _rotationLimits;

        [SerializeField]
        RotationDirections _rotationDirections;

        /// <summary>
        /// Public so BoneSequence can read it; multiplied by the caller's scale, it caps the offset
        /// this part may take.
        /// </summary>
        [SerializeField]
        public float _transferLimit;

        [SerializeField]
        float _castHight;

        [SerializeField]
        float _castDistance;

        //PROPERTIES:

        public Transform PartTransform{
            get{
                return _partTransform;
            }
        }

        public RotationLimit RotationLimits{
            get{
                return _rotationLimits;
            }
        }

        public Quaternion PreRotation{
            get;
            set;
        }

        public Vector3 PrePosition{
            get;
            set;
        }

        /// <summary>
        /// Vector3.Angle gives 0..180 degrees, so 90 minus it spans -90..90 and is 0 when the
        /// normal is perpendicular to that axis. Each value is clamped by one limit axis and scales
        /// one direction vector, and the sum is read as Euler degrees. Example: a normal tilted 10
        /// degrees from up toward right makes an 80-degree angle with right, giving 10; with X
        /// limits -30..30 that stays 10, and a ZRotation of (0,0,1) adds (0,0,10).
        /// </summary>
        public Quaternion GetRotationQuaternion(Vector3 hitNormal, Vector3 upDir, Vector3 rightDir, Vector3 forwardDir){

            float XAngle = Vector3.Angle (hitNormal, rightDir);
            float YAngle = Vector3.Angle (hitNormal, upDir);
            float ZAngle = Vector3.Angle (hitNormal, forwardDir);

            Vector3 xRotationEuler = _rotationDirections.ZRotation * (RotationLimits.GetClampedByX(90f - XAngle));
            Vector3 yRotationEuler = _rotationDirections.XRotation * (RotationLimits.GetClampedByY(90f - YAngle));
            Vector3 zRotationEuler = _rotationDirections.YRotation * (RotationLimits.GetClampedByZ(90.0f - ZAngle));

            return Quaternion.Euler (yRotationEuler + xRotationEuler + zRotationEuler);
        }

        public void UpdatePreTransform(){
            PreRotation = _partTransform.rotation;
            PrePosition = _partTransform.position;
        }

        /// <summary>
        /// The target is the current position pushed delta along upVect, but the blend starts at
        /// PrePosition. Example: with PrePosition and position both at (0,0,0), delta 1 upward and
        /// transfSpeed 0.5, the part lands at (0,0.5,0), which becomes the new PrePosition.
        /// Vector3.Lerp clamps transfSpeed to 0..1.
        /// </summary>
        public void UpdatePosition(float delta, Vector3 upVect, float transfSpeed){

            Vector3 from = PrePosition;
            Vector3 to = _partTransform.position + (upVect.normalized * delta);

            _partTransform.position = Vector3.Lerp(from, to, transfSpeed);
            PrePosition = _partTransform.position;
        }

        /// <summary>
        /// Keeps PreRotation in step so the next RotatePart blend starts from this rotation.
        /// </summary>
        public void UpdateRotation(Quaternion newRotation){
            _partTransform.rotation = newRotation;
            PreRotation = newRotation;
        }
    }

    [System.Serializable]
    public class RotationLimit{

        [SerializeField]
        Vector3 _pos;
        [SerializeField]
        Vector3 _neg;

        //PROPERTIES:

        public Vector3 Pos{
            get{
                return _pos;
            }
        }

        public Vector3 Neg{
            get{
                return _neg;
            }
        }
			
        /// <summary>
        /// Neg is the lower bound and Pos the upper, per axis, in degrees; for example, Neg.x -30
        /// and Pos.x 30 turn 45 into 30.
        /// </summary>
        public float GetClampedByX(float angle){
            return Mathf.Clamp(angle, Neg.x, Pos.x);
        }

        public float GetClampedByY(float angle){
            return Mathf.Clamp(angle, Neg.y, Pos.y);
        }

        public float GetClampedByZ(float angle){
            return Mathf.Clamp(angle, Neg.z, Pos.z);
        }
    }

    /// <summary>
    /// Each vector is an Euler axis weight that GetRotationQuaternion multiplies by one clamped
    /// angle; a zero vector turns that term off.
    /// </summary>
    [System.Serializable]
    public class RotationDirections{

        [Tooltip("Bend left and right")]
        [SerializeField]
        Vector3 _zRotation;

        [Tooltip("Bend forward and backward")]
        [SerializeField]
        Vector3 _xRotation;

        [Tooltip("Turn")]
        [SerializeField]
        Vector3 _yRotation;

        //PROPERTIES:

        public Vector3 ZRotation{
            get{
                return _zRotation;
            }
            set{
                _zRotation = value;
            }
        }

        public Vector3 XRotation{
            get{
                return _xRotation;
            }
            set{
                _xRotation = value;
            }
        }

        public Vector3 YRotation{
            get{
                return _yRotation;
            }
            set{
                _yRotation = value;
            }
        }

    }
}
