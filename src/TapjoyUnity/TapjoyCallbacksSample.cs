// <summary>
//   This is a sample implementation of TapjoyRuntimeCallbacks where some virtual methods have been overridden to 
//   show you how to respond to a Tapjoy callback.
// </summary>

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        /// <summary>
        /// This is a sample implementation for the Fyber Marketplace User ID (ifa) Callback. Note that this example
        /// does not actually have the ability to retrieve the Fyber user ID.
        /// </summary>
        public override string GetFyberUserId()
        {
            // An empty string is returned to stand for having no user ID to supply, since this
            // sample has no way to fetch one.
            return string.Empty;
        }
    }
}
