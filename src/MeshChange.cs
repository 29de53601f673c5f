using UnityEngine;

/// <summary>
/// Shows a more damaged mesh as the object's health falls. meshes runs from whole (first) to
/// most damaged (last); the health share picks the stage, so with 3 meshes full health shows the
/// first, half health the second and below a third the last.
/// </summary>
public class MeshChange : MonoBehaviour
{
    [SerializeField]
    private Mesh[] meshes;
    [SerializeField]
    private MeshFilter meshFilter;

    public void UpdateMesh(float healthPercents)
    {
        if (meshes == null || meshes.Length == 0)
        {
            return;
        }
        if (meshFilter == null)
        {
            meshFilter = GetComponentInChildren<MeshFilter>();
            if (meshFilter == null)
            {
                return;
            }
        }
        int stage = Mathf.Clamp((int)((1f - healthPercents) * meshes.Length), 0, meshes.Length - 1);
        meshFilter.mesh = meshes[stage];
    }
}
