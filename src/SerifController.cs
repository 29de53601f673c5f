/*
 * Spawns a pooled mark where a hit lands, but only for DamageType.Tree; other damage types leave
 * serifGO null and return early. The mark faces along the surface normal and is parented to the
 * struck object so it follows that object. After DESPAWN_TIME seconds it returns to SmartPool.
 */
using UnityEngine;
using GameItems;

public class SerifController : MonoBehaviour
{
    public const float DESPAWN_TIME = 5f;

    [SerializeField]
    Renderer _render;
    [SerializeField]
    Transform _transform;
    [SerializeField]
    Material[] _materials;
    [SerializeField]
    Vector3 rotation;

    public static void CreateSerif(RaycastHit hit, DamageType dt)
    {
        GameObject serifGO = null;

        switch(dt)
        {
            case DamageType.Animal:

                break;
            case DamageType.Tree:

                serifGO = SmartPool.Instance.Spawn((Resources.Load("Serif") as GameObject), hit.point, Quaternion.identity);


                break;
            case DamageType.Rock:

                break;
        }

        if(!serifGO)
        {
            return;
        }

        serifGO.transform.forward = hit.normal;
        serifGO.transform.parent = hit.transform;

        
        SerifController controller =  serifGO.GetComponent<SerifController>();
        controller.Randomize();
        controller.Invoke("Despawn", DESPAWN_TIME);
    }

    public void Randomize()
    {
        // The int overload of Random.Range excludes its upper bound, so the material index runs
        // from 0 to Length - 1 and the extra roll from 30 to 59 degrees.
        _render.material = _materials[Random.Range(0, _materials.Length)];
        _transform.rotation *= (Quaternion.Euler(0, 0, Random.Range(30, 60)));
    }

    public void Despawn() 
    {
        SmartPool.Instance.Despawn(gameObject);
    }
}
