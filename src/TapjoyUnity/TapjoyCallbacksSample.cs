using UnityEngine;

namespace TapjoyUnity {
public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks {

    /// <summary>
    /// Override this function to return the Fyber user ID.
    /// </summary>
    public override string GetFyberUserId() {
        // The sample gives no ID; a subclass overriding this supplies it.
        return string.Empty;

    }

}
}
