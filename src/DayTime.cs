using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The day-night rig that follows the camera (CameraSetup points its SimpleFollow at the camera).
/// Lit camp fires register here while they burn, so night effects can find the fires.
/// </summary>
public class DayTime : Singleton<DayTime>
{
    /// <summary>
    /// Transforms of the fires burning now; each fire adds itself when lit and removes itself when
    /// put out or disabled.
    /// </summary>
    public List<Transform> SimplGameFires = new List<Transform>();
}
