/*
 * Holds one compile-time flag, useServer, set to true.
 */
using UnityEngine;

public class UseServer : MonoBehaviour
{
    public const bool useServer = true;
}
