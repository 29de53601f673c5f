/*
 * Contract for interactable objects, with an icon object set from outside, calls to spawn and
 * despawn it, a Use call and state flags; IconPath numbers four icon kinds.
 */
using UnityEngine;

namespace GameItems 
{
    public interface IInteractable 
    {
        GameObject icon { get; set; }
        Renderer render { get; }
        float interactTime { get; }
        string path { get; }
        bool canInteract { get; }
        bool DontDestroyOnUse { get; }

        void Use();
        void DespawnIcon();
        void SpawnIcon();
    }
    public enum IconPath
    {
        PickUpIcon = 0,
        BoatIcon = 1,
        FireIcon = 2,
        SleepIcon = 3
    }
}
