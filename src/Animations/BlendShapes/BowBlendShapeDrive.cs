/*
 * Each LateUpdate, after animation has been evaluated, copies the player animator's ItemBlend
 * float onto the first blend shape of the assigned mesh.
 */
using GALMEZA.Patterns;
using UnityEngine;

namespace Animations.BlendShapes
{
    public class BowBlendShapeDrive : MonoBehaviour
    {
        [SerializeField] private SkinnedMeshRenderer _skinnedMesh;
        
        private float _blendWeight;
        [SerializeField, Range(0f, 1f)] private float _blendMaxPercent = 1.0f;

        private void LateUpdate()
        {
            // The value is scaled to the 0-100 weight range and capped by _blendMaxPercent:
            // ItemBlend 0.5 with 0.8 gives 40.
            _blendWeight = Singleton<PlayerAnimator>.Instance.charMain.anim.GetFloat("ItemBlend") * 100 * _blendMaxPercent;
            if (_skinnedMesh.sharedMesh.blendShapeCount > 0)
            {
                _skinnedMesh.SetBlendShapeWeight(0, _blendWeight); 
            }
        }
    }
}
