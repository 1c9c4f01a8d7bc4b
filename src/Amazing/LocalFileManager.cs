using UnityEngine;
using System.IO;
using System;

namespace Amazing
{
	/// <summary>
	/// ローカルファイル制御クラス
	/// </summary>
	public class LocalFileManager : Singleton<LocalFileManager>
	{
		/// <summary>
		/// Centre pivot (0.5, 0.5) used when no pivot is given.
		/// </summary>
		private Vector2 DEFAULT_PIVOT = new Vector2( 0.5f , 0.5f ) ;	//デフォルトのピポット
				   
		private LocalIO.LocalFileIO _localFileIO ;
				      
		/// <summary>
		/// Read once when a load is registered; changing it later does not move already-counted
		/// loads between the two counters.
		/// </summary>
		public bool isBackground = false ;
						   
		private int	_loadingCnt = 0 ;
		private int	_backgroundLoadingCnt = 0 ;
								   
		private int	_writingCnt = 0 ;
				   
 
 
		public LocalIO.LocalFileIO localFileIO
		{
			get
			{
				if( _localFileIO == null )
				{
					// Created lazily and rooted at the persistent data path; this shares the
					// LocalFileIO singleton, so a setup call elsewhere also changes its root.
					_localFileIO = LocalIO.LocalFileIO.CreateInstance() ;
					_localFileIO.setup( Common.ApplicationPresistentDataPath ) ;
				}	
												  
				return _localFileIO ;
			}	
		}
				   
		public int LoadingNum
		{
			get
			{
			    return _loadingCnt ;
			}	
		}
				  
				  
		public int BackGroundLoadingNum
		{
			get
			{
			    return _backgroundLoadingCnt ;
			}	
		}
				  
				  
		public int TotalLoadingNum
		{
			get
			{
				return _loadingCnt + _backgroundLoadingCnt ;
			}	
		}
				  
		public int WritingNum
		{
			get
			{
			    return _writingCnt ;
			}	
		}
				  
						   
		/// <summary>
		/// ファイルが存在するかチェックします。
		/// name : ファイル名
		/// </summary>
		public bool isFile( string name )
		{
			// Built from the persistent data path directly, not through localFileIO, so this
			// matches the IO root only while that root is unchanged.
			return File.Exists( Common.ApplicationPresistentDataPath + "/" + name ) ;
		}
							
		/// <summary>
		/// ファイルが存在するかチェックします。
		/// path : ファイルパス
		/// name : ファイル名
		/// </summary>
		public bool isFile( string path , string name )
		{
			// As with the writers, path must end with "/" for name to be joined correctly.
			return File.Exists( Common.ApplicationPresistentDataPath + "/" + path + name ) ;
		}
 
		/// <summary>
		/// ディレクトリが存在するかチェックします。
		/// path : ディレクトリパス
		/// </summary>
		public bool isDirectory( string path )
		{
			return Directory.Exists( Common.ApplicationPresistentDataPath + "/" + path ) ;
		}


		/// <summary>
		/// ファイル名を指定して一本のファイルを削除します.
		/// </summary>
		public void deleteFile( string path ) 
		{
		    string filePath = Common.ApplicationPresistentDataPath + "/" + path ;
		    
		    //ファイルの属性を削除する	
            File.SetAttributes( filePath , FileAttributes.Normal) ;
           
		    //指定したファイルを削除する		
		    File.Delete( filePath )  ;
		}
		
		/// <summary>
		/// パスとファイル名を指定して一本のファイルを削除します.
		/// </summary>
		public void deleteFile( string path , string name ) 
		{
		    // No separator is inserted, so path must end with "/".
		    string filePath = path + name ;
		    
		    deleteFile( filePath ) ;
		   
		}
	
	
		/// <summary>
		/// ロードカウントを足します
		/// </summary>
		private void addLoadingCnt()
		{	
			if( isBackground == true )
			{
				_backgroundLoadingCnt ++ ;
			}
			else
			{
				_loadingCnt ++ ;
			}
		}

		/// <summary>
		/// ロード終了時に呼び出される絶対処理です。
		/// endCallBackに追加して処理に成功したらファイルの数を round させます。
		/// 成功時に行いたい処理があれば逐次調べて実行するようにします。
		/// </summary>
		private void entryLoadingEnd( ref ThreadTask.ThreadEndDelegate endCallBack )
		{
			//ロードの数を追加しておく
			addLoadingCnt() ;
			
			// The decrement is appended after the caller's handler in the multicast delegate, so
			// it runs after the caller's code and is skipped if that code throws.
			if( isBackground == true )
			{
				endCallBack += (task) => 
				{
					_backgroundLoadingCnt -- ;
					
					Debug.Log( "_backgroundLoadingCnt = " + _backgroundLoadingCnt ) ;
				} ;
			}
			else
			{
				endCallBack += (task) => 
				{
					_loadingCnt -- ;
					
					Debug.Log( "_loadingCnt = " + _loadingCnt ) ;
				} ;
			}
		}
		
		
		/// <summary>
		/// ロード処理がキャンセルした時に呼ばれる
		/// </summary>
		private void cancelLoad()
		{
			// Decrements the foreground counter (a background load goes through cancelLoad( true ));
			// clamping at zero keeps the value from going negative.
			_loadingCnt -- ;

			if( _loadingCnt < 0 )
			{
				_loadingCnt = 0 ;
			}
			
			Debug.Log( "_loadingCnt = " + _loadingCnt ) ;
		}
		
		
		
		
		
		/// <summary>
		/// 登録時のロード種別に応じてキャンセル時のカウントを戻します
		/// </summary>
		private void cancelLoad( bool background )
		{
			if( background == false )
			{
				cancelLoad() ;
				return ;
			}
			
			_backgroundLoadingCnt -- ;
			
			if( _backgroundLoadingCnt < 0 )
			{
				_backgroundLoadingCnt = 0 ;
			}
			
			Debug.Log( "_backgroundLoadingCnt = " + _backgroundLoadingCnt ) ;
		}
		
		/// <summary>
		/// 書き込みカウントを足します
		/// </summary>
		private void addWritingCnt()
		{	
			_writingCnt ++ ;
			
			Debug.Log( "addWritingCnt : " + _writingCnt ) ;
		}
		
		/// <summary>
		/// 書き込み終了時に呼び出される絶対処理です。
		/// endCallBackに追加して処理に成功したらファイルの数を round させます。
		/// 成功時に行いたい処理があれば逐次調べて実行するようにします。
		/// </summary>
		private void entryWritingEnd( ref ThreadTask.ThreadEndDelegate endCallBack )
		{
			//書きこみカウントを追加しておく
			addWritingCnt() ;
				
			endCallBack += (task) => 
				{
					_writingCnt -- ;
					
					Debug.Log( "_writingCnt = " + _writingCnt ) ;
				} ;
		}
		
		
		/// <summary>
		/// 書き込み処理がキャンセルした時に呼ばれる
		/// </summary>
		private void cancelWrite()
		{
			// Clamped at zero so a cancel without a matching increment cannot make the count
			// negative.
			_writingCnt -- ;
			
			if( _writingCnt < 0 )
			{
				_writingCnt = 0 ;
			}
			
			Debug.Log( "_writingCnt = " + _writingCnt ) ;
		}
		
		
		/// <summary>
		/// 指定したディレクトリ以下のディレクトリとファイルをすべて削除します.
		/// </summary>
		public void deleteDirectory( string path )
		{
			//削除の起点となるディレクトリを指定
			string targetDirectoryPath	= Common.ApplicationPresistentDataPath + "/" + path ;
			
			//もし存在しなかったらそのまま帰す
			if( Directory.Exists( targetDirectoryPath ) == false )
			{
				return ;
			}

			//ディレクトリ以下のファイル名を取得
			string[] fileEntries		= Directory.GetFiles( targetDirectoryPath ) ;
			
			foreach( string fileName in fileEntries )
			{
				//現在のディレクトリ以下のファイルのパスから、ルートからのパス名を取り出してファイルを削除
				string rootRemoveName	= fileName.Replace( Common.ApplicationPresistentDataPath , string.Empty ) ;
				
				deleteFile( rootRemoveName ) ;
			}
			
			
			//ディレクトリ以下にあるディレクトリ名を取得
			string[] directoryEntries	= Directory.GetDirectories( targetDirectoryPath ) ;

			foreach( string directoryName in directoryEntries )
			{
				//現在のディレクトリ以下のディレクトリのパスから、ルートからのパス名を取り出して再起処理
				string rootRemoveName	= directoryName.Replace( Common.ApplicationPresistentDataPath , string.Empty ) ;
			
				// Subfolders are emptied depth first so that the non-recursive Directory.Delete
				// below finds this folder empty.
				deleteDirectory( rootRemoveName ) ;
			}
			
			//誰もいなったディレクトリを削除
            Directory.Delete( targetDirectoryPath , false ) ;
		}


		/// <summary>
		/// read the file byte array.
		/// path : file path name
		/// </summary>
		public byte[] readFileByteArray( string path )
		{
		    return localFileIO.readFileByteArray( path ) ;
		}
		
		/// <summary>
		/// read the file string.
		/// path : file path name
		/// </summary>
		public string readFileString( string path )
		{
		    return localFileIO.readFileString( path ) ;
		}
		
		/// <summary>
		/// read the file Texture2D.
		/// path : file path name
		/// </summary>
		public Texture2D readFileTexture2D( string path ,  TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
		{
		    return localFileIO.readFileTexture2D( path , format , mipmap , linear ) ;
		}
		
		/// <summary>
		/// read the file Sprite.
		/// path : file path name
		/// rect : rect data
		/// </summary>
		public Sprite readFileSprite( string path , Rect rect , Vector2 pivot , TextureFormat format = TextureFormat.ARGB4444 , bool mipmap = false , bool linear = false )
		{ 
   		    return localFileIO.readFileSprite( path , rect , pivot , format , mipmap , linear );
		}
        
		/// <summary>
		/// read the file Sprite.
		/// path : file path name
		/// rect : rect data
		/// </summary>
		public Sprite readFileSprite( string path , Rect rect , TextureFormat format = TextureFormat.ARGB4444 , bool mipmap = false , bool linear = false )
		{ 
   		    return readFileSprite( path , rect , DEFAULT_PIVOT , format , mipmap , linear );
		}

		/// <summary>
		/// read the file Sprite.
		/// path : file path name
		/// </summary>
		public Sprite readFileSprite( string path , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
		{
			Texture2D texture	= readFileTexture2D( path , format , mipmap , linear ) ;
			
			Rect rect			= new Rect( new Vector2( 0 , 0 ) , new Vector2( texture.width , texture.height ) ) ;
			
			Sprite sprite		= Sprite.Create( texture , rect , DEFAULT_PIVOT );
		
			return sprite ;
		}
 
		/// <summary>
		/// write file data
		/// path : file path
		/// name : file name
		/// data : file data ( byte[] )
		/// </summary>
		public void writeFileData( string path , string name , byte[] data , bool isDirectoryCheck = true )
		{
		    localFileIO.writeFileData( path , name , data , isDirectoryCheck ) ;
		}
		
		/// <summary>
		/// write file data
		/// path : file path
		/// name : file name
		/// strData : file data ( string )
		/// </summary>
		public void writeFileData( string path , string name , string strData , bool isDirectoryCheck = true )
		{
		    localFileIO.writeFileData( path , name , strData , isDirectoryCheck ) ;
		}


		/// <summary>
		/// Read and Write asyncronous
		/// read asynclonous file byte array.
		/// read from ThreadTask.commonParam.( byte[] )
		/// path : file path name
		/// </summary>
		public void readAsyncFileByteArray( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack )
		{
			Debug.Log( "readAsyncFileByteArray : path = " + path ) ;
			
			// Counts the load and appends the decrement before the callback is passed down, so the
			// ref update must come before the call.
			entryLoadingEnd( ref endCallBack ) ;
			
			bool background = isBackground ;
		    localFileIO.readAsyncFileByteArray( path , belong , endCallBack , () => cancelLoad( background ) ) ;
		}

		/// <summary>
		/// 非同期でファイルの文字列を読み込みます.
		/// ThreadTask.commonParam.(string)から読み込みます.
		/// path : ファイルパス名
		/// </summary>
		/// <param name="belong">呼び出し元の MonoBehaviour</param>
		/// <param name="endCallBack">読み込み終了時に呼ばれるコールバック</param>
		public void readAsyncFileString( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack )
		{
			Debug.Log( "readAsyncFileString : path = " + path ) ;
			
			entryLoadingEnd( ref endCallBack ) ;
			
			bool background = isBackground ;
		    localFileIO.readAsyncFileString( path , belong , endCallBack , () => cancelLoad( background ) ) ;
		}
		
		/// <summary>
		/// 非同期でファイルの文字列を一行ずつ読み込みます.
		/// path : ファイルパス名
		/// </summary>
		/// <param name="belong">呼び出し元の MonoBehaviour</param>
		/// <param name="endCallBack">読み込み終了時に呼ばれるコールバック</param>
		public void readAsyncFileStringLine( string path , MonoBehaviour belong , LocalIO.LocalFileIO.ReadAsyncStringLine lineCallBack , ThreadTask.ThreadEndDelegate endCallBack )
		{
			Debug.Log( "readAsyncFileStringLine : path = " + path ) ;
			
			entryLoadingEnd( ref endCallBack ) ;
			
			bool background = isBackground ;
		    localFileIO.readAsyncFileStringLine( path , belong , lineCallBack , endCallBack , () => cancelLoad( background ) ) ;
		}




		/// <summary>
		/// read async file teture2D.
		/// read from ThreadTask.commonParam.( Texture )
		/// path : file path name
		/// </summary>
		public void readAsyncFileTexture2D( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
		{
			Debug.Log( "readAsyncFileTexture2D : path = " + path ) ;
			
			entryLoadingEnd( ref endCallBack ) ;
			
			bool background = isBackground ;
		    localFileIO.readAsyncFileTexture2D( path , belong , endCallBack , () => cancelLoad( background ) , format , mipmap , linear ) ;
		}



		/// <summary>
		/// read asyncFileSprite
		/// read from ThreadTask.commonParam.( Sprite )
		/// path : file path name
		/// </summary>
		public void readAsyncFileSprite( string path , Rect rect , Vector2 pivot , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
		{
			Debug.Log( "readAsyncFileSprite : path = " + path ) ;
			
			entryLoadingEnd( ref endCallBack ) ;
			
			bool background = isBackground ;
		    localFileIO.readAsyncFileSprite( path , rect , pivot , belong , endCallBack , () => cancelLoad( background ) , format , mipmap , linear ) ;
		}
		
		/// <summary>
		/// read asyncFileSprite
		/// read from ThreadTask.commonParam.( Sprite )
		/// path : file path name
		/// </summary>
		public void readAsyncFileSprite( string path , Rect rect , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
		{
			Debug.Log( "readAsyncFileSprite : path = " + path ) ;
			
			entryLoadingEnd( ref endCallBack ) ;
			
			bool background = isBackground ;
		    localFileIO.readAsyncFileSprite( path , rect , DEFAULT_PIVOT , belong , endCallBack , () => cancelLoad( background ) , format , mipmap , linear ) ;
		}

		/// <summary>
		/// read asyncFileSprite
		/// read from ThreadTask.commonParam.( Sprite )
		/// path : file path name
		/// </summary>
		public void readAsyncFileSprite( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
		{
			Debug.Log( "readAsyncFileSprite : path = " + path ) ;
			
			entryLoadingEnd( ref endCallBack ) ;
			 
			bool background = isBackground ;
		    localFileIO.readAsyncFileSprite( path , new Rect( 0 , 0 , 0 , 0 ) , DEFAULT_PIVOT , belong , endCallBack , () => cancelLoad( background ) , format , mipmap , linear ) ;
		}
		



		
		
		/// <summary>
		/// Writes the file data asynchronous.
		/// path : file path name
		/// </summary>
		/// <param name="data">written file data.</param>
		/// <param name="belong">monoBehaviour</param>
		/// <param name="endCallBack">callback after writeng document</param>
		/// <param name="isDirectoryCheck">Is directory check.</param>
		public void writeAsyncFileData( string path , string name , byte[] data , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , bool isDirectoryCheck = true )
		{
			//書きこみ終了後の必要な処理を add
			entryWritingEnd( ref endCallBack ) ;
			
		    // Counts the write before it is queued; cancelWrite undoes that count on cancel.
		    localFileIO.writeAsyncFileData( path , name , data , belong , endCallBack , cancelWrite , isDirectoryCheck ) ;
		}
		
		/// <summary>
		/// 非同期でファイルの文字列を書き込みます.
		/// path : ファイルパス名
		/// </summary>
		/// <param name="strData">書き込みたいファイル文字列</param>
		/// <param name="belong">呼び出し元の MonoBehaviour</param>
		/// <param name="endCallBack">ファイル書きこみの成功後の処理</param>
		/// <param name="isDirectoryCheck">ディレクトリの存在チェックを行うか</param>
		public void writeAsyncFileData( string path , string name , string strData , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , bool isDirectoryCheck = true )
		{
			//書きこみ終了後の必要な処理を add
			entryWritingEnd( ref endCallBack ) ;
			
		    localFileIO.writeAsyncFileData( path , name , strData , belong , endCallBack , cancelWrite , isDirectoryCheck ) ;
		}
		
	}
}
