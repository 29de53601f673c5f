// Stand-in for Unity's Standard Assets image effects (not present): components that only hold their enabled state.
namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : UnityEngine.MonoBehaviour { }

    public class BlurOptimized : UnityEngine.MonoBehaviour { }
}
