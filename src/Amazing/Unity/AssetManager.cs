/*
 * Downloads asset files from a server into a local folder, skipping files whose stored hash
 * already matches. LoadAsset and LoadAssetAsync register each file name once, then build the
 * request URL from the asset URL, file name and version and hand it to NetworkManager. The
 * callbacks rebuild the local folder from the response URL, write the bytes through
 * LocalFileManager and save the expected hash in PlayerPrefs under the file name. Startup must run
 * first, since the callbacks use the server URL and local path it stores.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Amazing.Unity
{
	public class AssetManager : SingletonMonoBehaviour2<AssetManager>
	{
		private class AssetInfo
		{
			public AssetInfo( string filePath, string fileName, string fileHash, string url )
			{
				FilePath = filePath;
				FileName = fileName;
				FileHash = fileHash;
				Url = url;
			}
			public string FilePath { get; private set; }
			public string FileName { get; private set; }
			public string FileHash { get; private set; }
			public string Url { get; private set; }
		}
		public string AssetServerUrl { get { return _assetServerUrl; } }
		private string _assetServerUrl;
		private string _localPath;
		/// <summary>
		/// Keyed by file name alone; an entry stays after its download, so later loads of that name
		/// return at once until Cleanup.
		/// </summary>
		private Dictionary<string, AssetInfo> _loadAssets = new Dictionary<string, AssetInfo>();
		private string _assetVersion = "0";
		public void Cleanup()
		{
			_loadAssets.Clear();
		}
		public void Startup( string assetServerUrl, string assetVersion, string localPath )
		{
			_assetServerUrl = assetServerUrl;
			_assetVersion = assetVersion;
			_localPath = localPath;
		}

		/// <summary>
		/// False when the name is already registered or the local copy is current.
		/// </summary>
		public bool NeedsLoadAsset( string filePath,string fileName, string fileHash )
		{
			if( _loadAssets.ContainsKey( fileName ) )
			{
				return false;
			}
			if( !NeedsFileDownload( filePath, fileName, fileHash ) )
			{
				return false;
			}
			return true;
		}
		public IEnumerator LoadAsset( string filePath, string fileName, string fileHash, string url )
		{
			if( _loadAssets.ContainsKey( fileName ) )
			{
				yield break;
			}
			AssetInfo assetInfo = new AssetInfo( filePath, fileName, fileHash, url );
			// Registered before the request so the callback can look up the hash, and so a repeat
			// call for the same name returns at once.
			_loadAssets.Add( assetInfo.FileName, assetInfo );
			yield return RequestAssetCoroutine( assetInfo );
		}

		public IEnumerator LoadAssetAsync( string filePath, string fileName, string fileHash, string url, Action endCallBack, bool retryFlag = false, bool retryCallbackFlag = false, float timeOutSec = -1 )
		{
			if( _loadAssets.ContainsKey( fileName ) )
			{
				yield break;
			}
			
			AssetInfo assetInfo = new AssetInfo( filePath, fileName, fileHash, url );
			Action errorCallback = null;
			_loadAssets.Add( assetInfo.FileName, assetInfo );
			// Starts the download without waiting for it; completion is reported only through
			// endCallBack, and with no error callback a failure is only logged by NetworkManager.
			RequestAssetAsync( assetInfo, endCallBack, retryFlag, errorCallback, timeOutSec );
		}

		private IEnumerator RequestAssetCoroutine( AssetInfo assetInfo )
		{
			if( !NeedsFileDownload( assetInfo.FilePath, assetInfo.FileName, assetInfo.FileHash ) )
			{
				yield break;
			}
			// The version query is stripped again by RemoveQuery when the callback recovers the
			// file name.
			string url = assetInfo.Url + "/" + assetInfo.FileName;
			url += "?v=" + _assetVersion;
			yield return NetworkManager.Instance.Request(
				url,
				this.RequestAssetCallback
				);
		}

		private void RequestAssetAsync( AssetInfo assetInfo, Action endCallBack, bool retryFlag, Action errorCallback, float timeOutSec )
		{
			if( !NeedsFileDownload( assetInfo.FilePath, assetInfo.FileName, assetInfo.FileHash ) )
			{
				return;
			}
			
			string url = assetInfo.Url + "/" + assetInfo.FileName;
			url += "?v=" + _assetVersion;
			StartCoroutine( 
				NetworkManager.Instance.Request(
					url, this.RequestAssetAsyncCallback, endCallBack, retryFlag, errorCallback, timeOutSec
				)
			);
		}

		/// <summary>
		/// Files under the streaming assets path are never downloaded; otherwise a download is
		/// needed when the file is missing or its stored hash is empty or differs from fileHash.
		/// </summary>
		private bool NeedsFileDownload( string filePath, string fileName, string fileHash )
		{
			if( filePath.StartsWith( Common.ApplicationStreamingAssetsPath ) )
			{
				return false;
			}

			if( !File.Exists( filePath + "/" + fileName ) )
			{
				return true;
			}

			string savedHash = PlayerPrefs.GetString( fileName );
			if( string.IsNullOrEmpty( savedHash ) || savedHash != fileHash )
			{
				return true;
			}

			return false;
		}


		private void RequestAssetCallback( WWW www )
		{
			Debug.Log( "AssetManager.RequestAssetCallback url=" + www.url );
			// Example with server URL S and response URL S/img/x.png?v=3: the file name becomes
			// x.png, the rest /img/x.png?v=3 is cut after its last slash to /img/, and the file is
			// written under the local path plus /img/.
			string url = _assetServerUrl;
			string urlFileName = Path.GetFileName( www.url );
			urlFileName = RemoveQuery( urlFileName ); 
			string filePath = www.url.Replace( url, string.Empty );
			int index = filePath.LastIndexOf( "/" );
			filePath = filePath.Substring( 0, ( index + 1 ) );
			string writePath = _localPath + filePath;
			Singleton<LocalFileManager>.Instance.writeFileData( writePath, urlFileName, www.bytes, true ); 
			string key = urlFileName;
			string fileHash = _loadAssets[key].FileHash;
			SaveFileHash( key, fileHash );
		}

		private void RequestAssetAsyncCallback( WWW www, System.Action endCallBack )
		{
			Debug.Log( "AssetManager.RequestAssetAsyncCallback url=" + www.url );
			string url = _assetServerUrl;
			string urlFileName = Path.GetFileName( www.url );
			urlFileName = RemoveQuery( urlFileName );
			string filePath = www.url.Replace( url, string.Empty );
			int index = filePath.LastIndexOf ("/");
			filePath = filePath.Substring( 0, ( index + 1 ) );
			string writePath = _localPath + filePath;
			// The write runs on a ThreadTask; its end callback runs on the main thread, uses
			// threadData3 as the key, saves the hash, then calls endCallBack.
			Singleton<LocalFileManager>.Instance.writeAsyncFileData( writePath, urlFileName, www.bytes, this, new ThreadTask.ThreadEndDelegate( delegate( ThreadTask task ){
				string a_Path = (string)task.threadData2;
				string a_File = (string)task.threadData3;
				string key = a_File; 
				string fileHash = _loadAssets[key].FileHash;
				SaveFileHash( key, fileHash );
				endCallBack();
			} ), true );
		}
		private void SaveFileHash( string filePath, string fileHash )
		{
			PlayerPrefs.SetString( filePath, fileHash );
		}

		/// <summary>
		/// Cuts the text from the first question mark on; names without one come back unchanged.
		/// </summary>
		private string RemoveQuery( string fileName )
		{
			int index = fileName.IndexOf( "?" );
			if( index != -1 )
		    {
				fileName = fileName.Remove( index );
		    }
			return fileName;
		}
	}
}
