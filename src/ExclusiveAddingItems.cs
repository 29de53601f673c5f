using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI fades used by the item-added pop-ups and the tips.
/// </summary>
public class ExclusiveAddingItems : MonoBehaviour
{
    /// <summary>
    /// Coroutine: fades the graphic's alpha in (to 1) or out (to 0) over the duration, in scaled
    /// time.
    /// </summary>
    public static IEnumerator AlphaFade(Graphic graphic, bool fadeIn, float duration)
    {
        if (graphic == null)
            yield break;

        var color = graphic.color;
        var from = color.a;
        var to = fadeIn ? 1f : 0f;

        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            color.a = Mathf.Lerp(from, to, t / duration);
            graphic.color = color;
            yield return null;
        }
        color.a = to;
        graphic.color = color;
    }
}
