using UnityEngine;

namespace EZCameraShake
{
    //Camera state
    public enum CameraShakeState { FadingIn, FadingOut, Sustained, Inactive };
}
