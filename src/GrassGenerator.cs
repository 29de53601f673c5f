/*
 * Scatters pooled vegetation prefabs over tagged ground by casting rays straight down from random
 * points in a sphere around the terrain centre. A hit on the tagged collider whose height lies
 * strictly between range.x and range.y spawns a random prefab. The prefab is tilted halfway
 * between the surface normal and world up, spun randomly around its up axis and parented either to
 * the hit object or to a shared holder.
 */
using System;
using GALMEZA.Patterns;
using RootMotion.Demos;
using UnityEngine;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class GrassGenerator : MonoBehaviour
{

    [SerializeField] private String Tag="Terrain";
    [SerializeField] private bool GENERATE;
    [SerializeField] private bool SetParent;
    [SerializeField] private GameObject[] UsualGrass;
    [SerializeField] private GameObject[] flowers;
    [SerializeField] private GameObject[] DryGrass;
    [SerializeField] private GameObject[] DesertSrass;
    [SerializeField] private float densityPerMeter;
    [SerializeField] private Vector3 terrainSize;
    [SerializeField] private Vector2 range;
    private GameObject go;

    public Vector3 randomPossition
    {
        // The centre is terrainSize/2 raised by half the height, plus a random point in a sphere
        // of radius terrainSize.z/2; for a size of 100×20×100 that is (50,20,50) plus up to 50
        // units in any direction.
        get { return terrainSize/2 + Random.insideUnitSphere*terrainSize.z/2 + Vector3.up*(terrainSize.y)/2; }
    }

    private void Generation(GameObject[] prefabs, float maxNum)
    {
        // maxNum counts rays, not placements: one ray can place several objects if it hits several
        // tagged colliders, or place none.
        for (int i = 0; i < maxNum; i++)
        {
            RaycastHit[] hits = Physics.RaycastAll(randomPossition, -Vector3.up);
            foreach (var hit in hits)
            {
                if (hit.transform.tag == Tag)
                {
                    var point = hit.point;

                    if (point.y < range.y)
                    {
                        if (hit.point.y > range.x)
                        {
                            {
                                
                                GameObject obj = SmartPool.Instance.Spawn(prefabs[Random.Range(0, prefabs.Length)],
                                    hit.point, Quaternion.identity);
                                // Adding world up to the normal and normalising gives the halfway
                                // direction, so on a vertical wall the grass leans 45°.
                                obj.transform.up = Vector3.Normalize(hit.normal + new Vector3(0, 1, 0));
                                    //rotation align with normal;

                                obj.transform.rotation *= Quaternion.Euler(0, Random.Range(0, 360), 0);
                                if (SetParent)
                                {
                                    obj.transform.SetParent(hit.transform);
                                }
                                else
                                {
                                    obj.transform.SetParent(go.transform);
                                }
                            }
                        }
                    }
                   
                }
            }

           
        }
    }
   
}
