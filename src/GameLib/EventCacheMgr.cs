/*
 * Downloads event files per character into a local cache and keeps an index of cached characters
 * in a "cacheheader" text file. requestLoad queues a DataLoaderOne, and loadNext moves queued
 * loaders into the working list, at most WORK_FILE_LIMIT at a time. A loader whose file the index
 * already lists finishes at once; otherwise it records the file in the index, downloads it with
 * HttpSimple and writes it through its ResFileWriterOne. Each success calls onDoneOne, which
 * starts the next; when both lists are empty a changed index is saved and evicted character
 * folders are deleted. setup must supply the MonoBehaviour hosting all coroutines before other
 * calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace GameLib
{
	public class EventCacheMgr : Singleton<EventCacheMgr>
	{
		/// <summary>
		/// With five loaders working, further requests wait in _reqList; each success frees one
		/// slot and starts the next queued loader.
		/// </summary>
		private const int WORK_FILE_LIMIT = 5;

		private MonoBehaviour _belong = null;

		/// <summary>
		/// Flags polled through IsEndReadCache, IsLoadEnd and IsEndUpdateCache; _isCacheChg is set
		/// when a file is added to the index and cleared only after the header has been written.
		/// </summary>
		bool _isNowCacheRead = false;
		bool _isCacheChg = false;
		bool _isCacheUpdate = false;

		/// <summary>
		/// _reqList holds loaders not yet started, in request order; _nowSaveList holds started
		/// ones until they report success.
		/// </summary>
		private List<EventCacheMgr.DataLoaderOne> _reqList = new List<EventCacheMgr.DataLoaderOne>();
		private List<EventCacheMgr.DataLoaderOne> _nowSaveList = new List<EventCacheMgr.DataLoaderOne>();
		private EventFileCache _eventDataCache = new EventFileCache();

		public EventCacheMgr()
		{
			// Creates the cache directory up front so header writes and folder deletes have a
			// parent; the call does nothing if the directory already exists.
			Directory.CreateDirectory( Common.GetDataEventCacheDirPath() );
		}

		private void LogAddFile(string text)
		{
		}

		private void LogLoadEnd()
		{
		}
		/// <summary>
		/// coroutineのhost
		/// </summary>
		public void setup( MonoBehaviour belong )
		{
			_belong = belong;
		}

		/// <summary>
		/// リセットする
		/// </summary>
		public void reset()
		{
			// Fresh lists and an empty index; loaders already started still hold this manager and,
			// on success, remove themselves from lists that no longer contain them.
			_reqList = new List<DataLoaderOne>();
			_nowSaveList = new List<DataLoaderOne>();

			_eventDataCache = null;
			_eventDataCache = new EventFileCache();
		}

		private FILE_TYPE GetFileType( string path )
		{
            // Every path is treated as a character file, so the CHARA branches below are the ones
            // that run.
            return FILE_TYPE.CHARA;  //今はぜんぶbasefile
		}

		protected bool Exist( string loadFilePath , FILE_TYPE fileType , string fileName )
		{
			if( fileType == FILE_TYPE.CHARA )
			{
				// The character id is derived from the server path and the index is keyed by it as
				// a string, which is why the int overload below calls ToString.
				string charaId = GameAssetMgr.GetCharaIdFromServerPath( loadFilePath );
				return _eventDataCache.Exist( charaId , fileName );
			}
			return false;
		}

		public bool Exist( int chara_id , string file_name )
		{
			return _eventDataCache.Exist( chara_id.ToString() , file_name );
		}

		protected void OnStartFileLoad( string loadFilePath , FILE_TYPE fileType , string fileName )
		{
			// Marks the index changed before the download, so the header is rewritten even if the
			// download later fails.
			_isCacheChg  = true;

			if( fileType == FILE_TYPE.CHARA )
			{
				LogAddFile("OnStartFileLoad add : "+fileName);
				string charaId = GameAssetMgr.GetCharaIdFromServerPath( loadFilePath );
				// The file is listed before it is downloaded; once listed, later requests for it
				// finish without downloading.
				_eventDataCache.AddData( charaId  , fileName  );

				// Over MAX_CACHE_NUM characters, the entry at the end of the list, inserted
				// longest ago, is dropped from the index; its folder is deleted when the header is
				// next saved.
				if( _eventDataCache.IsCacheMaxOver() )
				{
					string delChara = _eventDataCache.DeleteOneChara();
					LogAddFile("OnStartFileLoad del: "+delChara);
				}
			}
		}

		protected  void OnEndFileSave( string loadFilePath , FILE_TYPE fileType , string fileName )
		{
			if( fileType == FILE_TYPE.CHARA )
			{
				string charaId = GameAssetMgr.GetCharaIdFromServerPath( loadFilePath );
				_eventDataCache.OnEndFileSave( charaId , fileName );
			}
		}

		private void SaveCacheHeader()
		{
			if( _isCacheChg )
			{
				_belong.StartCoroutine( SaveCacheHeaderCoroutine() );
			}
		}
		/// <summary>
		/// Steps are separated by one-frame yields: the header text is written, folders of
		/// characters evicted since the last save are deleted one per frame, the delete list is
		/// cleared, and the change flag is reset, which IsLoadEnd also waits for.
		/// </summary>
		private IEnumerator SaveCacheHeaderCoroutine()
		{
			LogLoadEnd();
			yield return 0;

			string saveData = _eventDataCache.GetDataForSave();
			yield return 0;

			File.WriteAllText( GetCacheHeaderPath() , saveData  );

			yield return 0;

			List<string> delList   = _eventDataCache.GetDeleteCharaList();
			if( delList.Count >= 0 )
			{
				for( int i=0;i<delList.Count;i++ )
				{
					string delCharaId = delList[i];
					DeleteOneCharaData( delCharaId );
					yield return 0;
				}
				
				_eventDataCache.ClearDeleteList();
				yield return 0;
			}
			
			_isCacheChg = false;
		}


		public void ReadCacheHeader()
		{
			// The flag is set before the coroutine starts, so IsEndReadCache reports false from
			// this call on.
			_isNowCacheRead = true;
			_belong.StartCoroutine( ReadCacheHeaderCoroutine() );
		}

		private IEnumerator ReadCacheHeaderCoroutine()
		{
			LogAddFile("read EventCache Header");
			yield return 0;

			string readStr = null;
			string filePath = GetCacheHeaderPath();
			if( File.Exists( filePath ) )
			{
				int cnt = 0;
				// The loop reads three times, waiting one second after each empty result; only the
				// last read is kept, so text found after two empty reads is used.
				while( cnt < 3 )  //DBの時に文字化けのバグ起動してた
				{
					cnt++;
					readStr = TextUtil.LoadTextFile( filePath );
					if( string.IsNullOrEmpty(readStr) )
					{
						yield return new WaitForSeconds(1.0f);
					}
				}	
			}
			yield return 0;

			// A missing or empty header leaves the index as it was and only logs the path.
			if( string.IsNullOrEmpty(readStr) )
			{
				Common.Log("EventCache Read Error:"+ filePath );
				_isNowCacheRead = false;
				yield break;
			}

			// ReadSaveData appends to the current index without clearing it.
			_eventDataCache.ReadSaveData( readStr );
			yield return 0;

			_isNowCacheRead = false;
		}

		public bool IsEndReadCache()
		{
			return ! _isNowCacheRead;
		}

		private  string GetCacheHeaderPath()
		{
			string cacheDirPath = Common.GetDataEventCacheDirPath();
            string path = cacheDirPath + "cacheheader";
            return path;
		}


		public void StartCacheUpdate( string serverCacheFile )
		{
			_isCacheUpdate = true;
			
			// The flag stays true until CacheUpdateCoroutine reaches its end.
			_belong.StartCoroutine( CacheUpdateCoroutine( serverCacheFile ) );
		}

		private IEnumerator  CacheUpdateCoroutine(string serverCacheFile)
		{
			LogAddFile("StartEventCacheUpdate start ");
			yield return 0;


			List<string> delCharaList = new List<string>() ;
			List<string> charaIdList  = _eventDataCache.GetCharaIdList();

			// An empty server list invalidates every cached character. The copy matters:
			// charaIdList is the index's own list, which DeleteChara shrinks while delCharaList is
			// iterated.
			if( string.IsNullOrEmpty( serverCacheFile ) )
			{
				delCharaList = new List<string>( charaIdList );
			}
			else
			{
				Dictionary<string,string> charaTimeDict = new Dictionary<string, string>();
	
				try
				{
					string[] lineSp = new string[]{"\n"};
					// Each line is "charaId,time", e.g. "12,300". A line without a comma throws on
					// str[1]; the catch logs it and keeps the entries parsed before that line.
					string[] lines = serverCacheFile.Split( lineSp , StringSplitOptions.RemoveEmptyEntries );
					for( int i=0;i<lines.Length;i++ )
					{
						string[] str = lines[i].Split(',');

						charaTimeDict[ str[0] ]= str[1];
					}
				}
				catch(Exception e)
				{					Debug.LogError("EventCacheUpdateCoroutine error:"+e.Message);			}
				yield return 0;
	
				// If no line parsed, every cached character is deleted, as with an empty server
				// file.
				if( charaTimeDict.Count == 0 )
				{
					delCharaList = new List<string>( charaIdList );
				}
				else
				{
					for( int i=0;i<charaIdList.Count;i++ )
					{
						string charaId = charaIdList[i];
						if( ! charaTimeDict.ContainsKey( charaId ) )
						{
							continue;
						}

						// Charas absent from the server list are kept; both times must
						// parse as longs, or this throws.
						long serverCharaTime = long.Parse(charaTimeDict[charaId]);
						long cacheCharaTime = long.Parse( _eventDataCache.GetCharaCacheDate( charaId ) );
	
						// E.g. server time 300 against cached stamp 200 queues the character for
						// deletion; equal times keep it.
						if( serverCharaTime > cacheCharaTime )
						{
							delCharaList.Add( charaId ); //この子を消して
						}
					}
				}
				yield return 0;
			}

			// Deletion runs in three steps: drop entries from the index, wait for the header save
			// so the file no longer lists them, then delete their folders one per frame.
			if( delCharaList.Count != 0 )
			{
				for( int i=0;i<delCharaList.Count;i++ )
				{
					_eventDataCache.DeleteChara( delCharaList[i] );
				}
				yield return 0;

				// Yielding on the started coroutine makes this one wait until the save has
				// finished.
				yield return _belong.StartCoroutine( SaveCacheHeaderCoroutine() );

				for( int i=0;i<delCharaList.Count;i++ )
				{
					string delCharaId = delCharaList[i];
					DeleteOneCharaData( delCharaId );
					yield return 0;
				}
			}
			yield return 0;

			_isCacheUpdate = false;
		}

		public bool IsEndUpdateCache()
		{
			// This returns true once the update has ended.
			return ! _isCacheUpdate;
		}

		private void DeleteOneCharaData( string delCharaId )
		{
			string cacheDirPath = Common.GetDataEventCacheDirPath();
			string charaForderPath = GameAssetMgr.GetCharaCacheForder(delCharaId);
			string delForderPath = cacheDirPath + charaForderPath;

			// Deletion is recursive and skipped if the folder is missing.
			if( Directory.Exists( delForderPath ) )
			{
				Directory.Delete( delForderPath, true );
			}

			LogAddFile("DeleteOneCharaData  : "+delCharaId);
		}




		/// <summary>
		/// 全てのロードが終了したか
		/// </summary>
		public bool IsLoadEnd()
		{
			// Done only when no loader is queued or working and the index has been saved; a loader
			// whose download failed stays in _nowSaveList, so this stays false until its retry
			// succeeds.
			if( _reqList.Count == 0 && _nowSaveList.Count == 0 && ! _isCacheChg )
			{
				return true;
			}
			return false;
		}

		public int GetLoadingFileNum()
		{
			return _reqList.Count + _nowSaveList.Count;
		}

		/// <summary>
		/// ロードリクエスト
		/// </summary>
		public void requestLoad( string path , ResFileWriterOne writer , object data , onEndCb onEndCbFunc )
		{
			LogAddFile("requestLoad:"+path);
			EventCacheMgr.DataLoaderOne one = new EventCacheMgr.DataLoaderOne( this , _belong );
			one.setup( path , writer , data , onEndCbFunc );
			_reqList.Add( one );

			// loadNext starts at most one loader per call and requestLoad calls it once per
			// request, so a burst of requests fills up to the five working slots.
			loadNext();
		}

		/// <summary>
		/// 次の
		/// </summary>
		private void loadNext()
		{
			// With nothing queued and nothing working the batch is finished, so the index is saved
			// if it changed.
			if( _reqList.Count == 0 )
			{
				if( _nowSaveList.Count == 0 )
				{
					SaveCacheHeader();
				}
				return;
			}

			if( _nowSaveList.Count >= WORK_FILE_LIMIT )
			{
				return;
			}

			// A loader whose file is already cached calls onDoneOne from inside StartLoad, which
			// calls loadNext again before this call returns.
			EventCacheMgr.DataLoaderOne one = _reqList[0];
			_reqList.Remove( one );
			
			_nowSaveList.Add( one );
			one.StartLoad();
		}



		internal void onDoneOne( EventCacheMgr.DataLoaderOne oneData )
		{
			Common.Log2("EventCacheMgr load Success:"+oneData._url , 1);
			_nowSaveList.Remove( oneData );
			loadNext();
		}

		/// <summary>
		/// Only logs; the loader is not removed from _nowSaveList.
		/// </summary>
		private void onFailedOne(EventCacheMgr.DataLoaderOne oneData)
		{
			Common.Log2("EventCacheMgr load Failed:"+oneData._url , 1);
		}


		/// <summary>
		/// cbParam is the data object passed to requestLoad, handed back unchanged.
		/// </summary>
		public delegate void onEndCb( bool isSuccess , string url , object cbParam );



		protected enum FILE_TYPE
		{
			CHARA,

		}
		protected enum STATE
		{
			NONE,
			CACHE,
			CACHE_CMP,
			
		}


		/// <summary>
		/// In-memory form of the header: per character a cache stamp and a set of file names, plus
		/// _recentUseList ordering ids newest first, where each info's _recentUseListIndex must
		/// equal the id's position in that list.
		/// </summary>
		internal class EventFileCache
		{

			private const int MAX_CACHE_NUM = 9999;
			private List<string> _recentUseList = new List<string>();
			private Dictionary< string , EventCacheInfo > _charaCacheDict = new Dictionary<string, EventCacheInfo>();

			/// <summary>
			/// Characters evicted from the index whose folders SaveCacheHeaderCoroutine still has
			/// to delete.
			/// </summary>
			private List<string> _delCharaList = new List<string>();

			private class EventCacheInfo
			{
				public int _recentUseListIndex;
				public string _cacheDate;
				public Dictionary<string,int> _fileList;
			}


			public EventFileCache()
			{
			}

			internal bool Exist(string charaId , string fileName )
			{
				if( ! _charaCacheDict.ContainsKey( charaId ) )
				{
					return false;
				}

				EventCacheInfo info = _charaCacheDict[charaId];
				if( ! info._fileList.ContainsKey( fileName ) )
				{
					return false;
				}

				return true;
			}
			/// <summary>
			/// キャッシュに追加
			/// </summary>
			/// <param name="charaId">Chara identifier.</param>
			/// <param name="fileName">File name.</param>
			internal void AddData( string charaId , string fileName )
			{
				EventCacheInfo charaInfo;

				// A new character gets an empty file set, the current time as its stamp and
				// position 0; an existing one keeps its stamp and position.
				if( ! _charaCacheDict.ContainsKey( charaId ) )
				{
					charaInfo = new EventCacheInfo();
					_charaCacheDict[ charaId ]  = charaInfo;
					charaInfo._fileList = new Dictionary<string, int>();
					// The 24-hour stamp is compared as a number against the server times in
					// CacheUpdateCoroutine.
					charaInfo._cacheDate = TimeManager.GetNowTime("yyyyMMddHHmmss");

					InsertChara( charaId , charaInfo );
				}
				else
				{
					charaInfo = _charaCacheDict[charaId];
				}



				charaInfo._fileList[ fileName ]  = 0;


				// A character added again after eviction is taken off the delete list so its
				// folder is not removed at the next save.
				if( _delCharaList.Contains( charaId ) )
				{
					_delCharaList.Remove( charaId );
				}
			}

			internal void OnEndFileSave( string charaId , string fileName )
			{

			}

			internal bool IsCacheMaxOver()
			{
				return _recentUseList.Count > MAX_CACHE_NUM;
			}

			/// <summary>
			/// 削除
			/// </summary>
			/// <returns>The one chara.</returns>
			internal string DeleteOneChara()
			{
				// Removes the last entry; no other position changes, so no renumbering is needed.
				int lastIndex = _recentUseList.Count - 1;
				string delCharaId = _recentUseList[ lastIndex ];
				_recentUseList.RemoveAt( lastIndex );

				_charaCacheDict.Remove(delCharaId);
				_delCharaList.Add( delCharaId );

				return delCharaId;
			}

			internal List<string> GetDeleteCharaList()
			{
				return _delCharaList;
			}
			internal void  ClearDeleteList()
			{
				_delCharaList.Clear();
			}
			
			private void InsertChara( string charaId , EventCacheInfo info )
			{

				try
				{

				// Example: [A,B] plus C gives [C,A,B] with A at 1 and B at 2; every other entry
				// shifts by one.
				info._recentUseListIndex = 0;
				_recentUseList.Insert( 0 , charaId );

				for( int i=1;i<_recentUseList.Count;i++ )
				{
					string oldCharaId = _recentUseList[i];
					_charaCacheDict[oldCharaId]._recentUseListIndex = i;
				}

				}catch( Exception e )
				{
					// On failure the list and the dictionary keys are logged and the exception is
					// rethrown.
					Debug.LogError(" InsertChara  Error ");

					string listStr = string.Empty;
					for( int i=0;i<_recentUseList.Count;i++)
					{
						listStr += _recentUseList[i]+",";
					}
					string dicStr = string.Empty;
					foreach( string dicId in _charaCacheDict.Keys )
					{
						dicStr +=  dicId+",";
					}

					Common.Log2(" _recentUseList : "+listStr , 1);
					Common.Log2(" _charaCacheDict : "+dicStr , 1);

					throw e;
				}
			}
			/// <summary>
			/// Example: [A,B,C,D] moving C (index 2) gives [C,A,B,D]; only positions 1 and 2 are
			/// renumbered, since D keeps position 3.
			/// </summary>
			private void MoveCharaToHead( string charaId )
			{

				EventCacheInfo info = _charaCacheDict[charaId];
				int charaIndex = info._recentUseListIndex;

				_recentUseList.RemoveAt( charaIndex );
				info._recentUseListIndex = 0;
				_recentUseList.Insert( 0 , charaId );

				for( int i=1;i<=charaIndex;i++ )
				{
					string oldCharaId = _recentUseList[i];
					_charaCacheDict[oldCharaId]._recentUseListIndex = i;
				}

			}

			internal void DeleteChara(string charaId)
			{
			
				// Example: [C,A,B] deleting A (index 1) gives [C,B], and B is renumbered from 2 to
				// 1.
				int charaIndex = _charaCacheDict[charaId]._recentUseListIndex;

				_recentUseList.RemoveAt( charaIndex );
				_charaCacheDict.Remove( charaId );
				
				for( int i=charaIndex;i<_recentUseList.Count;i++ )
				{
					string oldCharaId = _recentUseList[i];
					_charaCacheDict[oldCharaId]._recentUseListIndex = i;
				}
			}

			internal List<string> GetCharaIdList()
			{
				// Returns the live list, not a copy.
				return _recentUseList;
			}

			internal string GetCharaCacheDate( string charaId )
			{
				return _charaCacheDict[ charaId ]._cacheDate;
			}

			/// <summary>
			/// Per character: the id line, the stamp line, one line per file name, then "*", e.g.
			/// "12\n&lt;stamp&gt;\na.bin\n*"; ReadSaveData reverses this.
			/// </summary>
			internal string  GetDataForSave()
			{
				StringBuilder sb = new StringBuilder();
				for(int i=0;i<_recentUseList.Count;i++)
				{
					string charaId =  _recentUseList[i];
					EventCacheInfo info = _charaCacheDict[ _recentUseList[i] ];
					string date = info._cacheDate;

					sb.Append( charaId);
					sb.Append("\n");
					sb.Append( date );
					sb.Append("\n");

					foreach( string fileName in info._fileList.Keys )
					{
						string file = fileName;
						sb.Append( file );
						sb.Append( "\n");
					}
					sb.Append( "*" );
				}

				return sb.ToString();
			}

			internal void ReadSaveData( string saveData )
			{
				string[] charaSplitter = new string[]{ "*" };
				string[] lineSplitter = new string[]{ "\n" };
				
				// Empty pieces are dropped, so the trailing "*" adds no block; each block needs an
				// id line and a stamp line, and the saved list order is restored.
				string[] charaArr = saveData.Split( charaSplitter , StringSplitOptions.RemoveEmptyEntries );

				
				for( int i=0;i<charaArr.Length;i++ )
				{
					string[] lineArr = charaArr[i].Split( lineSplitter , StringSplitOptions.RemoveEmptyEntries );
					
					string charaId = lineArr[0];
					string date = lineArr[1];

					EventCacheInfo info = new EventCacheInfo();
					info._recentUseListIndex = i;
					info._cacheDate = date;
					info._fileList = new Dictionary<string, int>();
					for( int fileIndex = 2;fileIndex < lineArr.Length;fileIndex++)
					{
						info._fileList[ lineArr[fileIndex] ] = 1;
					}

					_recentUseList.Add( charaId );
					_charaCacheDict[ charaId ] = info;
				}
			}
		}

		/// <summary>
		/// One queued download: the URL, the writer for its bytes, the caller's data and callback;
		/// it reports to _holder on success or failure.
		/// </summary>
		internal class DataLoaderOne
		{
			public EventCacheMgr _holder;
			
			public MonoBehaviour _belong = null;
			public string _url;
			public ResFileWriterOne _writer ;
			public System.Object _data;
			public EventCacheMgr.onEndCb _onEndCb;

			private int _retryNum = 0;
//------------------------

			public DataLoaderOne( EventCacheMgr holder ,  MonoBehaviour belong )
			{
				_holder = holder;
				_belong = belong;
			}

			public void setup(string url, ResFileWriterOne writer , System.Object data , EventCacheMgr.onEndCb onEndCbFunc )
			{
				_url = url;
				_writer = writer;
				_data = data;
				_onEndCb = onEndCbFunc;
			}
			
			public void StartLoad( bool a_retry = false )
			{
				// The file name is the last '/' segment, e.g. "event/12/a.bin" gives "a.bin", and
				// it is the key in the character's file set.
				string[] split = _url.Split('/');
				string fileName = split[split.Length-1];
				EventCacheMgr.FILE_TYPE fileType = _holder.GetFileType( _url );

				// Retries skip the cache check and the index update, since the file was already
				// recorded on the first attempt.
				if( ! a_retry )
				{
					//サーバ依存じゃない情報ならここで弾ける
					if( _holder.Exist( _url , fileType , fileName ) )
					{
						if( _onEndCb != null )
						{
							_onEndCb(true , _url ,_data);
						}
						_holder.onDoneOne( this );
	
						return;
					}
					
					_holder.OnStartFileLoad( _url , fileType , fileName );
				}
                // Each attempt makes a fresh request with the shared download timeout and no
                // loading panel.
                new HttpSimple(_belong, Common.GetTargetDataServerURL(_url)) {
                    LoadingPanel = false,
                    Timeout = Common.DataDownloadTimeOut,
                    OnDone = onDone,
                    OnFail = OnFail,
                    OnTimeOut = OnTimeOut,
                }.Request();
			}
			
			/// <summary>
			/// wwwダウンロード完了
			/// </summary>
			private void onDone( WWW www )
			{
				_retryNum = 0;
				// onDoneOne is called once Write returns, without waiting for the write's
				// completion callback.
				SaveFile( www );
				_holder.onDoneOne(this);
			}

			protected void SaveFile( WWW www )
			{
				string[] split = _url.Split('/');
				string fileName = split[split.Length-1];
				EventCacheMgr.FILE_TYPE fileType = _holder.GetFileType( _url );
				// After the write, any asset bundle the WWW built is unloaded with its objects,
				// the WWW is disposed, and the caller is told of success.
				_writer.Write( www.bytes , ()=>{
					
					if( www.assetBundle != null )
					{
						www.assetBundle.Unload( true );
					}
					www.Dispose();
					
					_holder.OnEndFileSave(_url ,fileType , fileName );
					
					if( _onEndCb != null )
					{
						_onEndCb(true , _url ,_data );
					}
				});
			}

			protected bool CheckExistAndValid()
			{
				if( _writer.Exist() )
				{
					return true;
				}
				return false;
			}
			
			private void OnFail( WWW www )
			{
				OnError();
			}
			
			private void OnTimeOut()
			{
				OnError();
			}

			private void OnError()
			{
				if( _retryNum < 0 )
				{
					_retryNum++;
					_belong.StartCoroutine( Retry() );
				}
				else
				{
					// Reports failure to the caller, logs it, and opens the error panel whose
					// retry button calls _onClickRetryBtn to download again.
					_onEndCb(false , _url ,_data);
					_holder.onFailedOne(this);
					
					ErrorPanelCtrl.GetInstance().StartErrorPanel(_onClickRetryBtn);
				}
			}
			
			private IEnumerator Retry()
			{
				yield return new WaitForSeconds(1.0f);
				StartLoad( true );
			}

			
			public void _onClickRetryBtn()
			{
				Common.Log2("EventCacheMgr.DataLoaderOne._onClickRetryBtn" , 1);
				// Resets the counter and restarts the download as a retry.
				_retryNum = 0;
				StartLoad( true );

			}

		}
	}
}
