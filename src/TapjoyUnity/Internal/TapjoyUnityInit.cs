using UnityEngine;

namespace TapjoyUnity.Internal
{
    /// <summary>
    /// This class requests several C# bindings for Android Tapjoy API calls.
    /// This initializer is deliberately separated from the ApiBindingAndroid class to allow the provided bindings to
    /// be accessible even without the Tapjoy plugin.
    /// </summary>
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        /// <summary>
        /// Called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // The bindings are installed in Awake so they are in place before any Start method in
            // the scene can make a Tapjoy call.
            ApiBindingAndroid.Install();
        }
    }
}
