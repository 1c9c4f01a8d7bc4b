using UnityEngine;

namespace Twitter
{
	/// <summary>
	/// The success flag comes in alongside the response, so a caller should check the flag before
	/// relying on the response.
	/// </summary>
	public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);
	public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);
	public delegate void PostTweetCallback(bool success);
	public delegate void PostTweetCallback2(bool success, WWW www);
}
