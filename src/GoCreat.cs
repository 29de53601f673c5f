/*
 * Each frame, once creat is set, clears it and creates an empty GameObject.
 */
using UnityEngine;
using GameItems;

public class GoCreat : MonoBehaviour
{
    bool creat;
    void Update()
    {
        if (creat)
        {
            creat = false;
            var go = new GameObject();


        }
    }
    
}
