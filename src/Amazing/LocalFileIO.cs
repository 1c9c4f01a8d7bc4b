/*
 * Reads and writes files under a root directory set by setup, returning raw bytes, UTF-8 text, a
 * Texture2D or a Sprite, either directly or through ThreadManager.EntryThread. Reads join paths as
 * root + "/" + path, and writes join them as root + "/" + path + name. Async reads build a
 * delegate that does the file access and stores the caller's callback in task.endFunction or in a
 * holder object, with any result in task.commonParam. They register that delegate with a private
 * end handler, which recovers the callback, builds any Unity object from the stored bytes and
 * calls back with the same task. Write methods can create the target directory first.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;

namespace Amazing
{
	namespace LocalIO
	{
		/// <summary>
		/// File Read and Write Control
		/// </summary>
		public class LocalFileIO : Singleton<LocalFileIO>
		{
			/// <summary>
			/// Root directory for every relative path, so setup must run before any read or write
			/// because each method joins it with the given path.
			/// </summary>
			private string			_path = string.Empty;					//Basic Path to be added
			
			/// <summary>
			/// Centre pivot (0.5, 0.5), used by the Sprite overloads that take no pivot.
			/// </summary>
			private Vector2 DEFAULT_PIVOT = new Vector2( 0.5f , 0.5f ) ;	//デフォルトのピポット

			/// <summary>
			/// Public parameterless constructor that satisfies the new() constraint on
			/// Singleton&lt;T&gt;, whose CreateInstance calls new T().
			/// </summary>
			public LocalFileIO()
			{}

			/// <summary>
			/// set up reed path
			/// </summary>
			public void setup( string path )
			{
				_path = path ;
			}	

			/// <summary>
			/// sub　file name from path
			/// path : path including a file name
			/// </summary>
			private string subFileName( string path )
			{
				// Takes everything after the last "/". With no slash, LastIndexOf returns -1, so
				// index is 0 and the whole string is kept. Example: "img/icon.png" gives index 4
				// and "icon.png".
				int index			= path.LastIndexOf( "/" ) + 1 ;
				string name			= path.Substring( index , path.Length - index ) ;
		
				return name ;
			}

			
			/// <summary>
			/// read the file byte array.
			/// path : file path name
			/// </summary>
			public byte[] readFileByteArray( string path )
			{
				byte[] buf			= null ;
				
				// FileMode.Open throws if the file is missing, so callers get an exception rather
				// than a null buffer.
				using( FileStream fs = new FileStream( _path + "/" + path , FileMode.Open ) )
				{
					BinaryReader br	= new BinaryReader( fs );
					// Reads the full stream length in one call, so buf holds the entire file
					// contents.
					buf				= br.ReadBytes( (int)br.BaseStream.Length ) ;
					
					br.Close() ;	
				}
				return buf ;
			}

			/// <summary>
			/// read the file string.
			/// path : file path name
			/// </summary>
			public string readFileString( string path )
			{
				string loadData		= string.Empty;
				
				// Reads the whole file as text; this StreamReader constructor decodes as UTF-8 and
				// also honours a byte order mark if one is present.
				FileInfo info		= new FileInfo( _path + "/" + path );
				using( StreamReader sr = new StreamReader( info.OpenRead() , Encoding.UTF8) ) 
				{
					loadData		= sr.ReadToEnd();
				}
				
				return loadData;
			}

			/// <summary>
			/// read the file Texture2D.
			/// path : file path name
			/// </summary>
			public Texture2D readFileTexture2D( string path ,  TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
			{
				// Bytes come from readFileByteArray, so the same root joining and missing-file
				// exception apply.
				byte[] buf			= readFileByteArray( path ) ;
				
				// Same file-name extraction as subFileName; the name only labels the texture.
				int index			= path.LastIndexOf( "/" ) + 1 ;
				string name			= path.Substring( index , path.Length - index ) ;
				
				// The 1x1 size is a placeholder, because LoadImage replaces the size with the
				// decoded image's dimensions.
				Texture2D texture	= new Texture2D( 1 , 1 , format , mipmap , linear ) ;
				
				texture.LoadImage( buf ) ;
				texture.name		= name ;
				
				return texture ;
			}
		
		
			/// <summary>
			/// read the file Sprite.
			/// path : file path name
			/// rect : rect data
			/// </summary>
			public Sprite readFileSprite( string path , Rect rect , Vector2 pivot , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
			{
				Texture2D texture	= readFileTexture2D( path , format , mipmap , linear ) ;
				// Sprite.Create takes the rect in texture pixels and the pivot relative to that
				// rect, so (0.5, 0.5) is its centre.
				Sprite sprite		= Sprite.Create( texture , rect , pivot );
			
				return sprite ;
			}

			/// <summary>
			/// read the file Sprite.
			/// path : file path name
			/// </summary>
			public Sprite readFileSprite( string path , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
			{
				Texture2D texture	= readFileTexture2D( path , format , mipmap , linear ) ;
				
				// Covers the whole image. Example: a 64x32 PNG gives Rect(0, 0, 64, 32), a
				// full-texture sprite pivoted at its centre.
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
				// The directory is created only when isDirectoryCheck is true, and CreateDirectory
				// also creates missing parents. With the check off, the directory must already
				// exist or the write throws.
				if( isDirectoryCheck == true && Directory.Exists( _path + "/" + path ) == false )
				{
					Directory.CreateDirectory( _path + "/" + path );
				}
		
		
				// No separator is inserted between path and name, so a non-empty path must end
				// with "/". Example: path "save/" and name "a.dat" give root + "/save/a.dat".
				File.WriteAllBytes( _path + "/" + path + name , data );
			}
			
			/// <summary>
			/// write file data
			/// path : file path
			/// name : file name
			/// strData : file data ( string )
			/// </summary>
			public void writeFileData( string path , string name , string strData , bool isDirectoryCheck = true )
			{
				// Encoding.UTF8.GetBytes emits no byte order mark, so the file holds only the
				// encoded text.
				byte[] data = Encoding.UTF8.GetBytes( strData ) ;
				
				writeFileData( path , name , data , isDirectoryCheck ) ;
			}
			
			
			
			
			/// <summary>
			/// Read and Write asyncronous
			/// read asynclonous file byte array.
			/// read from ThreadTask.commonParam.( byte[] )
			/// path : file path name
			/// </summary>
			public void readAsyncFileByteArray( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack )
			{
				//スレッドに預ける処理
				ThreadTask.threadFunctionDelegate func = (task) =>
				{
					// The delegate does the plain synchronous read, then leaves both the caller's
					// callback and the bytes on the task for the end handler.
					byte[] buf = readFileByteArray( path ) ;
					
					// endFunction carries the caller's callback to onEndReadAsyncFileByteArray,
					// which is the end delegate that EntryThread receives.
					task.endFunction	= endCallBack ;
					task.commonParam	= buf ;
				} ;
				
				
				// The bare file name goes to EntryThread next to the root and the relative path.
				string name = subFileName( path ) ;
				
				//スレッドに入れる
				ThreadManager.EntryThread( belong , func , onEndReadAsyncFileByteArray , cancelCallBack , _path , path , name , null ) ;
			}
			
			/// <summary>
			/// 非同期でファイルのbyte配列を読み込みます.
			/// ThreadTask.commonParam.( byte[] )から読み込みます.
			/// </summary>
			private void onEndReadAsyncFileByteArray( ThreadTask task )
			{
				// Recovers the callback stored by the delegate and passes it the same task, so the
				// caller reads the byte array from task.commonParam.
				ThreadTask.ThreadEndDelegate del = task.endFunction as ThreadTask.ThreadEndDelegate ;
				del( task ) ;
			}
			
			
			/// <summary>
			/// read asynclonous file string.
			/// read from ThreadTask.commonParam.(string)
			/// path : file path name
			/// </summary>
			public void readAsyncFileString( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack )
			{
				//スレッドに預ける処理
				ThreadTask.threadFunctionDelegate func = (task) =>
				{
					// Repeats the readFileString logic inside the delegate, and the text goes to
					// commonParam as a string.
					string loadData		= string.Empty;
					
					FileInfo info		= new FileInfo( _path + "/" + path );
					using( StreamReader sr = new StreamReader( info.OpenRead() , Encoding.UTF8) ) 
					{
						loadData		= sr.ReadToEnd();
					}
				
					task.endFunction	= endCallBack ;
					task.commonParam	= loadData ;
				} ;
				 
				
				string name = subFileName( path ) ;
				
				//スレッドに入れる
				ThreadManager.EntryThread( belong , func , onEndReadAsyncFileString , cancelCallBack , _path , path , name , null ) ;
			}

			/// <summary>
			/// 非同期でファイルの文字列を読み込みます.
			/// ThreadTask.commonParam.(string)から読み込みます.
			/// </summary>
			private void onEndReadAsyncFileString( ThreadTask task )
			{
				// Forwards to the caller's callback while commonParam holds the file text.
				ThreadTask.ThreadEndDelegate del = task.endFunction as ThreadTask.ThreadEndDelegate ;
				del( task ) ;
			}


			/// <summary>
			/// 非同期でファイルの文字列を一行づつ読み込みます.
			/// path : ファイルパス名
			/// </summary>
			public delegate void ReadAsyncStringLine( string lineString ) ;

			/// <summary>
			/// Each line goes to lineCallBack as it is read inside the delegate instead of being
			/// collected. This method puts nothing in commonParam, so the end callback gets no
			/// text.
			/// </summary>
			public void readAsyncFileStringLine( string path , MonoBehaviour belong , ReadAsyncStringLine lineCallBack , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack )
			{
				//スレッドに預ける処理
				ThreadTask.threadFunctionDelegate func = (task) =>
				{
					FileInfo info		= new FileInfo( _path + "/" + path );
					using( StreamReader sr = new StreamReader( info.OpenRead() , Encoding.UTF8) ) 
					{
					    // ReadLine strips the line terminator, and an empty file produces no
					    // lineCallBack calls.
					    while( sr.EndOfStream == false )
						{
                            string line = sr.ReadLine() ;
                            lineCallBack( line ) ;
					    }
					}
				
					// Only the callback is stored, since every line has already been delivered.
					task.endFunction	= endCallBack ;
				} ;
				 
				
				string name = subFileName( path ) ;
				
				//スレッドに入れる
				ThreadManager.EntryThread( belong , func , onEndReadAsyncFileStringLine , cancelCallBack , _path , path , name , null ) ;
			}
			private void onEndReadAsyncFileStringLine( ThreadTask task )
			{
				// Same forwarding as the other end handlers.
				ThreadTask.ThreadEndDelegate del = task.endFunction as ThreadTask.ThreadEndDelegate ;
				del( task ) ;
			}



			/// <summary>
			/// Carries the raw bytes, texture name, caller's callback and Texture2D settings from
			/// the read delegate to the end handler through task.commonParam. ReadSpriteData reuses
			/// it for sprites.
			/// </summary>
			private class ReadTextureData
			{
				public string		name				= string.Empty ;
				public byte[]		buf					= null ;
				public ThreadTask.ThreadEndDelegate	endCallBack 		;
				 
				public TextureFormat format				= TextureFormat.ARGB4444 ;
				public bool			mipmap				= false ;
				public bool			linear				= false ;
   				   
				public ReadTextureData( string nameData , byte[] bufData , ThreadTask.ThreadEndDelegate endCallBackData , TextureFormat formatData = TextureFormat.ARGB4444, bool mipmapData = false , bool linearData = false )
				{
					name	 		= nameData ;
					buf				= bufData ;
					endCallBack		= endCallBackData ;
					
					format			= formatData ;
					mipmap			= mipmapData ;
					linear			= linearData ;
				}
			}
			 
			/// <summary>
			/// read async file teture2D.
			/// read from ThreadTask.commonParam.( Texture )
			/// path : file path name
			/// </summary>
			public void readAsyncFileTexture2D( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
			{
				// The delegate only reads and packages bytes; no Texture2D is created here, only
				// in onEndReadAsyncFileTexture2D.
				ThreadTask.threadFunctionDelegate func = (task) =>
				{
					byte[] buf				= readFileByteArray( path ) ;
					
					int index				= path.LastIndexOf( "/" ) + 1 ;
					string fileName			= path.Substring( index , path.Length - index ) ; 
					
					ReadTextureData data 	= new ReadTextureData( fileName , buf , endCallBack , format , mipmap , linear ) ;
					
					// commonParam holds the ReadTextureData for now, and the end handler swaps it
					// for the texture.
					task.commonParam		= data ; 
				} ;
				 
				string name = subFileName( path ) ;
				
				//スレッドに入れる
				ThreadManager.EntryThread( belong , func , onEndReadAsyncFileTexture2D , cancelCallBack , _path , path , name , null ) ;
			}
			 
			 

			private void onEndReadAsyncFileTexture2D( ThreadTask task )
			{
				// Casts back the holder stored by the delegate, because on this path the callback
				// lives in the holder and task.endFunction is never set.
				ReadTextureData data		= task.commonParam as ReadTextureData ;
 				
				// Built like readFileTexture2D: a 1x1 placeholder that LoadImage resizes to the
				// image.
				Texture2D texture			= new Texture2D( 1 , 1 , data.format , data.mipmap , data.linear ) ;
 				
				texture.LoadImage( data.buf ) ;
				
				texture.name				= data.name ;
				
				// Replacing commonParam before the callback means the caller reads a Texture2D,
				// not the internal holder.
				task.commonParam			= texture ;
				
				data.endCallBack( task ) ;
				
				data						= null ;
			}
 
 
 

			/// <summary>
			/// Adds the sprite rect and pivot to a ReadTextureData, so one commonParam object gives
			/// the end handler everything needed for both texture and sprite.
			/// </summary>
			private class ReadSpriteData
			{
				public ReadTextureData textureData ;
				public Rect rect ;
				public Vector2 pivot ;
				
				
			    public ReadSpriteData( string nameData , byte[] bufData , Rect rectData , Vector2 pivotData , ThreadTask.ThreadEndDelegate endCallBackData , TextureFormat formatData = TextureFormat.ARGB4444, bool mipmapData = false , bool linearData = false )
				{
					rect 				= rectData ;
					pivot				= pivotData ;
					
					textureData			= new ReadTextureData( nameData , bufData , endCallBackData , formatData , mipmapData , linearData ) ;
				}
			}
			
			
			/// <summary>
			/// read asyncFileSprite
			/// read from ThreadTask.commonParam.( Sprite )
			/// path : file path name
			/// </summary>
			public void readAsyncFileSprite( string path , Rect rect , Vector2 pivot , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
			{
				ThreadTask.threadFunctionDelegate func = (task) =>
				{
					byte[] buf				= readFileByteArray( path ) ;
					
					int index				= path.LastIndexOf( "/" ) + 1 ;
					string fileName			= path.Substring( index , path.Length - index ) ; 
					
					ReadSpriteData data 	= new ReadSpriteData( fileName , buf , rect , pivot , endCallBack , format , mipmap , linear ) ;
					
					task.commonParam		= data ; 
				} ;
				 
				string name = subFileName( path ) ;
				
				//スレッドに入れる
				ThreadManager.EntryThread( belong , func , onEndReadAsyncFileSprite , cancelCallBack , _path , path , name , null ) ;
			}
			public void readAsyncFileSprite( string path , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack , TextureFormat format = TextureFormat.ARGB4444 ,  bool mipmap = false , bool linear = false )
			{
				// A zero rect acts as a marker that onEndReadAsyncFileSprite replaces with the
				// full texture bounds once the image size is known.
				readAsyncFileSprite( path , new Rect( 0 , 0 , 0 , 0 ) , DEFAULT_PIVOT , belong , endCallBack , cancelCallBack , format , mipmap , linear ) ;
			}
			 
			private void onEndReadAsyncFileSprite( ThreadTask task )
			{
			    ReadSpriteData data			= task.commonParam as ReadSpriteData ;
			    ReadTextureData textureData = data.textureData ;
			    
 				Texture2D texture			= new Texture2D( 1 , 1 , textureData.format , textureData.mipmap , textureData.linear ) ;
 				
				texture.LoadImage( textureData.buf ) ;
				
				texture.name				= textureData.name ;
				
				// The rect is replaced only when both width and height are 0, because the size is
				// unknown until LoadImage runs. Example: a 256x128 image gives Rect(0, 0, 256,
				// 128), while a rect with one zero side is kept.
				if( data.rect.width == 0 && data.rect.height == 0 )
				{
      				data.rect				= new Rect( new Vector2( 0 , 0 ) , new Vector2( texture.width , texture.height ) );
				}
				
				
				
				Sprite sprite				= Sprite.Create( texture , data.rect , data.pivot );
				
				// The caller receives the Sprite in commonParam and can reach the texture through
				// sprite.texture.
				task.commonParam			= sprite ;
				
				textureData.endCallBack( task ) ; 
 				
				textureData	= null ;
			} 
			
			
			/// <summary>
			/// Writes the file data asynchronous.
			/// path : file path name
			/// </summary>
			/// <param name="data">written file data.</param>
			/// <param name="belong">monoBehaviour</param>
			/// <param name="endCallBack">callback after writeng document</param>
			/// <param name="isDirectoryCheck">Is directory check.</param>
			public void writeAsyncFileData( string path , string name , byte[] data , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack , bool isDirectoryCheck = true )
			{
				
				//スレッドに預ける処理
				ThreadTask.threadFunctionDelegate func = (task) =>
				{
					// Uses the same directory handling and path joining as writeFileData, so path
					// needs a trailing "/". The caller's endCallBack goes straight to EntryThread
					// as the end delegate, since there is no result to unpack.
					if( isDirectoryCheck == true && Directory.Exists( _path + "/" + path ) == false )
					{
						Directory.CreateDirectory( _path + "/" + path );
					}
         			
					File.WriteAllBytes( _path + "/" + path + name , data );
				} ; 
				
				//スレッドに入れる
				ThreadManager.EntryThread( belong , func , endCallBack , cancelCallBack , _path , path , name , null ) ;
			}
			
			/// <summary>
			/// 非同期でファイルの文字列を書き込みます.
			/// path : ファイルパス名
			/// </summary>
			/// <param name="strData">書き込みたいファイル文字列</param>
			/// <param name="belong">呼び出し元の MonoBehaviour</param>
			/// <param name="endCallBack">ファイル書きこみの成功後の処理</param>
			/// <param name="isDirectoryCheck">ディレクトリの存在チェックを行うか</param>
			public void writeAsyncFileData( string path , string name , string strData , MonoBehaviour belong , ThreadTask.ThreadEndDelegate endCallBack , ThreadTask.ThreadCancelDelegate cancelCallBack , bool isDirectoryCheck = true )
			{
				// Encodes without a byte order mark and delegates to the byte overload, so both
				// share the directory and path rules.
				byte[] data = Encoding.UTF8.GetBytes( strData ) ;
				
				writeAsyncFileData( path , name , data , belong , endCallBack , cancelCallBack , isDirectoryCheck ) ;
			}
 			
		}
	}
}
