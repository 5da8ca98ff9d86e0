using UnityEngine;

namespace TapjoyUnity.Internal {
/// <summary>
/// Initializes Tapjoy for Android.
/// </summary>
public sealed class TapjoyUnityInit : MonoBehaviour {
    void Awake() {
        // Awake runs before any Start in the scene, so the binding is installed first.
        ApiBindingAndroid.Install();
    }
}
}
