/*
 * Declares an empty edit-mode component with no fields or behaviour.
 */
using UnityEngine;
using RootMotion;

using Alvonia;
using GameItems;

namespace Alvonia
{
    [ExecuteInEditMode]
    public class EnviromentGeneration : MonoBehaviour
    {
    }    
}
