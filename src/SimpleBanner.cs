/*
 * Singleton that only holds a reference to a banner object.
 */
using UnityEngine;
using GALMEZA.Patterns;

public class SimpleBanner : Singleton<SimpleBanner> {
    public GameObject banner;
}
