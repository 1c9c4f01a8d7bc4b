/*
 * Sends HTTP requests with Unity's WWW and reports results through callbacks. The plain Request
 * calls its callback only on success and just logs errors. The retrying GET and the POST path
 * build a new WebRequest for each attempt, which polls its WWW every frame, cancels it on timeout
 * and reports done, fail or cancel; a cancel can lead to another attempt, while a failure is
 * reported once. RequestProgress is written by whichever request is polling, so it shows the
 * latest poll across all requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Amazing.Unity
{
	public class NetworkManager : SingletonMonoBehaviour2<NetworkManager>
	{
		public float RequestProgress { get; private set; }
		/// <summary>
		/// Written into the caller's header dictionary on each POST retry, holding the retry
		/// number.
		/// </summary>
		private const string HEADER_AUTO_RETRY_COUNT = "X-AUTO-RETRY-COUNT";
		private int _retryCountMax = 3;
		public IEnumerator Request( string url, Action<WWW> callback )
		{
			yield return StartCoroutine( RequestCoroutine( url, callback ) );
		}

		public IEnumerator Request( string url, Action<WWW, Action> callback, Action endCallback, bool retryFlag = false, Action errorCallback = null, float timeOutSec = -1 )
		{
			yield return StartCoroutine( RequestCoroutine( url, callback, endCallback, retryFlag, errorCallback, timeOutSec ) );  
		}

		/// <summary>
		/// Waits for the download with no timeout and no retry.
		/// </summary>
		private IEnumerator RequestCoroutine( string url, Action<WWW> callback )
		{
			WWW www = new WWW( url );
			yield return www;
			
			if( !string.IsNullOrEmpty( www.error ) )
			{
				Debug.LogWarning( www.url );
				Debug.LogWarning( www.error );
			} 
			else 
			{
				Debug.Log( www.url );
				callback( www );
			}
		}

		private IEnumerator RequestCoroutine( string url, Action<WWW, Action> callback, Action endCallback, bool retryFlag = false, Action errorCallback = null, float timeOutSec = -1 )
		{
			int retryCount = 0;
			while( true )
			{
				// Each pass of the loop is one attempt with a fresh WebRequest and fresh flags.
				bool isDone = false;
				bool isRetry = false;
				WebRequest request = new WebRequest( this, url );
				request.OnDone = ( www ) =>
				{
					callback( www, endCallback );
					isDone = true;
				};
				request.OnFail = ( www ) =>
				{
					Debug.LogError( "NetworkManager.RequestCoroutine www.error=" + www.error );
					
					if( errorCallback != null )
					{
						errorCallback();
					}
					isDone = true;
				};
				request.OnCancel = () =>
				{
					isDone = true;
					// A timeout leads to another attempt only when retryFlag is set; otherwise the
					// coroutine ends without calling errorCallback.
					isRetry = retryFlag;
				};
				if( timeOutSec >= 0 )
				{
					request.TimeoutSec = timeOutSec;
				}
				request.Send();
				while( !isDone )
				{
					RequestProgress = request.GetProgress();
					yield return null;
				}
				
				if( isRetry )
				{
					// retryCount starts at 0 and the check allows up to 3 before incrementing, so
					// there are at most four retries and five sends; after the fifth timeout
					// errorCallback runs.
					if( retryCount <= _retryCountMax )
					{
						retryCount++;
						Debug.LogWarning( "NetworkManager.RequestCoroutine url=" + url + ", retryCount=" + retryCount );
						continue;
					}
					else
					{
						if( errorCallback != null )
						{
							errorCallback();
						}
						yield break;
					}
				}
				else
				{
					// isDone is always true here, so a success or failure ends the coroutine after
					// one attempt.
					if( isDone )
					{
						yield break;
					}
				}
			}
		}

		public void RequestPost( string url, byte[] postData, Dictionary<string, string> headers, Action<WWW> callback, Action errorCallback = null )
		{
			StartCoroutine( RequestPostCoroutine( url, postData, headers, callback, errorCallback ) );
		}
		/// <summary>
		/// Unlike the GET path, every timeout here is retried, up to the same five sends.
		/// </summary>
		private IEnumerator RequestPostCoroutine( string url, byte[] postData, Dictionary<string, string> headers, Action<WWW> callback, Action errorCallback = null )
		{
			Debug.Log( "NetworkManager.RequestPostCoroutine url=" + url );
			int retryCount = 0;
			while( true )
			{
				bool isDone = false;
				bool isRetry = false;
				
				WebRequest request = new WebRequest( this, url );
				request.SetPostData( postData );
				request.SetHeaders( headers );
				request.OnDone = ( www ) =>
				{
					callback( www );
					isDone = true;
				};
				request.OnFail = ( www ) =>
				{
					Debug.LogError( "NetworkManager.RequestPostCoroutine www.error=" + www.error );

					if( errorCallback != null )
					{
						errorCallback();
					}
					isDone = true;
				};
				request.OnCancel = () =>
				{
					isDone = true;
					isRetry = true;
				};
				request.Send();
				while( !isDone )
				{
					RequestProgress = request.GetProgress();
					yield return null;
				}

				if( isRetry )
				{
					if( retryCount <= _retryCountMax )
					{
						retryCount++;
						Debug.LogWarning( "NetworkManager.RequestPostCoroutine url=" + url + ", retryCount=" + retryCount );
						// The caller's dictionary is changed in place; SetHeaders kept that same
						// reference, so the next attempt sends the new count.
						headers[HEADER_AUTO_RETRY_COUNT] = retryCount.ToString();
						continue;
					}
					else
					{
						if( errorCallback != null )
						{
							errorCallback();
						}
						yield break;
					}
				}
				else
				{
					if( isDone )
					{
						yield break;
					}
				}
			}
		}
	}

	/// <summary>
	/// One HTTP request driven by a coroutine on the given MonoBehaviour; it fires at most one of
	/// its done, fail or cancel callbacks.
	/// </summary>
	public class WebRequest
	{
		public delegate void FinishedDelegate( WWW www );
		public delegate void CancelDelegate();

		public float TimeoutSec { get { return _timeoutSec; } set { _timeoutSec = value; } }
		public FinishedDelegate OnDone { set { _onDone = value; } }
		public FinishedDelegate OnFail { set { _onFail = value; } }
		public CancelDelegate OnCancel { set { _onCancel = value; } }

		private MonoBehaviour _monoBehaviour;
		private string _url;
		private float _timeoutSec;

		private FinishedDelegate _onDone;
		private FinishedDelegate _onFail;
		private CancelDelegate _onCancel;

		private WWW _www;
		private Dictionary<string, string> _headers = new Dictionary<string, string>();
		private byte[] _postData;
		private bool _isCancel;
		public WebRequest( MonoBehaviour monoBehaviour, string url )
		{
			_monoBehaviour = monoBehaviour;
			_url = url;
			// Default timeout of 10 seconds, measured by summing frame times.
			_timeoutSec = 10;
		}

		/// <summary>
		/// Dictionary.Add throws if the header name is already present.
		/// </summary>
		public void AddHeader( string headerName, string value )
		{
			_headers.Add( headerName, value );
		}
		
		/// <summary>
		/// Keeps the caller's dictionary instance rather than copying it.
		/// </summary>
		public void SetHeaders( Dictionary<string, string> headers )
		{
			_headers = headers;
		}

		public void SetPostData( byte[] postData )
		{
			_postData = postData;
		}

		public void Send()
		{
			// StartCoroutine runs SendCoroutine up to its first yield before returning, so _www is
			// set by the time GetProgress is polled.
			_monoBehaviour.StartCoroutine( SendCoroutine() );
		}
		
		/// <summary>
		/// Disposing stops the transfer; _isCancel makes SendCoroutine report a cancel and makes a
		/// second call do nothing.
		/// </summary>
		public void Cancel()
		{
			if( _www != null && !_isCancel )
			{
				_www.Dispose();
				_isCancel = true;
			}
		}

		public float GetProgress()
		{
			return _www.progress;
		}

		private IEnumerator SendCoroutine()
		{
			_www = new WWW (_url, _postData, _headers);
			float timer = 0f;
			while( !_www.isDone && !_isCancel )
			{
				// The timer is checked before the frame time is added, so with 10 seconds the
				// cancel comes on the first frame after more than 10 seconds have been summed.
				if( timer > _timeoutSec )
		        {
					Cancel ();
					break;
		        }
				timer += Time.deltaTime;
				yield return null;
			}
			
			if( _isCancel )
			{
				if( _onCancel != null )
				{
					_onCancel();
				}
			}
			else
			{
				// A non-empty error string decides failure; otherwise the response goes to the
				// done callback.
				if( !string.IsNullOrEmpty( _www.error ) )
				{
					if( _onFail != null )
					{
						_onFail( _www );
					}
				}
				else
				{
					if( _onDone != null )
					{
						_onDone( _www );
					}
				}
			}
		}
	}
}
