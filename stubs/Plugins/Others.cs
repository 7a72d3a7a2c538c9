// Stand-ins for two plug-ins: MPJoystick, an on-screen joystick whose position the start's `stick`
// command sets, and AdsHandler, an ad service that is not rebuilt: asking for an ad only logs it.
using UnityEngine;

public class MPJoystick : MonoBehaviour {
    /// <summary>Where the finger holds the stick, each axis from -1 to 1.</summary>
    public Vector2 position;
}

public class AdsHandler {
    public static readonly AdsHandler Instance = new AdsHandler();
    public void LoadAd() { Debug.Log("AdsHandler: an ad was asked for"); }
}
