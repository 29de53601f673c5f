using UnityEngine;

/// <summary>
/// Holds a tree's crown (treeTopGO) as its own object so a felled tree can drop it.
/// EnvironmentItemSource calls ReCombineTops, clones the crown to fall and hides the original
/// until the tree respawns.
/// </summary>
public class ReCombine : MonoBehaviour
{
    public GameObject treeTopGO;

    [SerializeField]
    private float topRadius = 0.5f;
    [SerializeField]
    private float topHeight = 4f;

    /// <summary>
    /// Gets the crown ready to fall: shown, with a kinematic Rigidbody (released by the caller)
    /// and a capsule collider sized by topRadius and topHeight if it has none.
    /// </summary>
    public void ReCombineTops()
    {
        if (!treeTopGO.activeSelf)
        {
            treeTopGO.SetActive(true);
        }
        if (treeTopGO.GetComponent<Rigidbody>() == null)
        {
            treeTopGO.AddComponent<Rigidbody>().isKinematic = true;
        }
        if (treeTopGO.GetComponentInChildren<CapsuleCollider>() == null)
        {
            var capsule = treeTopGO.AddComponent<CapsuleCollider>();
            capsule.radius = topRadius;
            capsule.height = topHeight;
        }
    }
}
