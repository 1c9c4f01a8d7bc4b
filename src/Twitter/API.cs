// Stand-in for the Twitter OAuth helper's API class (the rest of the Twitter plug-in beside this
// folder's files; here because its callbacks take this folder's types). Twitter cannot be reached
// from here, so every request answers on the next frame with success false.
using System.Collections;

namespace Twitter
{
    public static class API
    {
        public static IEnumerator GetRequestToken(string consumerKey, string consumerSecret, RequestTokenCallback callback)
        {
            yield return null;
            callback(false, null);
        }

        public static void OpenAuthorizationPage(string requestToken) { }

        public static IEnumerator GetAccessToken(string consumerKey, string consumerSecret, string requestToken, string pin, AccessTokenCallback callback)
        {
            yield return null;
            callback(false, null);
        }

        public static IEnumerator PostTweet2(string text, string consumerKey, string consumerSecret, AccessTokenResponse response, PostTweetCallback2 callback)
        {
            yield return null;
            callback(false, null);
        }
    }
}
