/*
 * Saves to an encrypted JSON file under the local data path the numbers that decide whether the
 * file and chara lists must be downloaded again, along with boot counting and install state.
 * GetInstance creates the single instance and loads the file once. Set methods compare new server
 * numbers with the stored ones and raise update flags, and Save writes the state back. The update
 * flags are not saved, so they last only for the current run.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.IO;
using System;

namespace GameLib
{
	public class FileListNoFile
	{
		const string fileName = "fileListNo" ;

		const string FILE_CRYPTO_SALT = "YOUR_FILE_CRYPTO_SALT" ;

		/// <summary>
		/// Unless the server sends -1, a fresh instance treats the first number it receives as a
		/// change.
		/// </summary>
		int _fileListNo = -1;
		int _charaDateListNo = -1;
		DateTime _cacheCheckTime = DateTime.MinValue ;

		int _bootNum ;

		int _installCtrlNo ;

		bool _isforceReinstall ;

		bool _isCheckInstallFileExist ;

		public bool IsForceReinstall
		{
			get{ return _isforceReinstall ;}
		}


		public bool IsCheckInstallFileExist
		{
			get { return _isCheckInstallFileExist ;}
		}

		public bool IsUpdateFileList
		{
			get {return _isUpdateFileList ;}
		}

		public bool IsUpdateCharaDateList
		{
			get { return _isUpdateCharaDateList ;}
		}

		public int CharaDateListNo
		{
			get { return _charaDateListNo2 ; }
		}

		bool _isUpdateFileList ;
		bool _isUpdateCharaDateList ;

		/// <summary>
		/// This is the value committed by UpdateCharaCacheListNo. SetCharaCacheListNo compares
		/// against it rather than _charaDateListNo, so the update flag stays raised until the new
		/// number is committed.
		/// </summary>
		int _charaDateListNo2 = -1 ;

		int _isFileExistCheck ;

		bool _isInstallNotEnd ;

		public bool IsInstallNotEnd
		{
			get{ return _isInstallNotEnd ;}
			set{ _isInstallNotEnd = value ;}
		}

		public void SetForceFileUpdate()
		{
			_fileListNo = -1 ;
			_charaDateListNo = -1 ;
			_isUpdateFileList = true ;
			_isUpdateCharaDateList = true;
		}

		public void SetInstallCtrlNo( int installCtrlNo )
		{
			// Any change, including the first one away from the default 0, marks a forced
			// reinstall.
			if( _installCtrlNo != installCtrlNo )
			{
				_installCtrlNo = installCtrlNo ;
				_isforceReinstall = true ;
			}
		}

		public void SetCheckDateInstallFile( DateTime checkDate )
		{
			_cacheCheckTime = checkDate ;
		}

		public void CountBootNum(  )
		{

			// 直前の起動がチェックありで起動してから、この起動でのチェックは行なう.
			if( _isFileExistCheck != 0 )
			{
				_isCheckInstallFileExist = true ;
				// The reset only persists once Save runs.
				_isFileExistCheck = 0 ;
			}

			_bootNum ++ ;
			// Every third boot also turns on the check: counts 3, 6 and 9 do, counts 1, 2 and 4 do
			// not.
			if( _bootNum %3 ==  0 )
			{
				_isCheckInstallFileExist = true ;
			}
		}

		public void SetFileListNo( int fileListNo)
		{
			if( _fileListNo != fileListNo )
			{
				_isUpdateFileList  = true ;
				_fileListNo = fileListNo ;
			}
		}

		public void SetCharaCacheListNo( int charaCacheListNo )
		{
			if( _charaDateListNo2 != charaCacheListNo )
			{
				_isUpdateCharaDateList = true ;
				_charaDateListNo = charaCacheListNo ;
			}
		}
		public void UpdateCharaCacheListNo()
		{
			_charaDateListNo2 = _charaDateListNo ;
		}

		public void SetFileExistCheckFlag()
		{
			_isFileExistCheck = 1 ;
		}


		/// <summary>
		/// セーブ
		/// </summary>
		public void Save()
		{
			Dictionary<string,object> data = new Dictionary<string,object>() ;
			data[ fileName ] = _fileListNo ;
			data[ "charaDateListNo" ] = _charaDateListNo ;
			data[ "cacheCheckTime" ] =  TimeManager.DateTime2String( _cacheCheckTime ,"yyyy-MM-dd HH:mm:ss" ) ;
			data[ "installCtrlNo" ] = _installCtrlNo ;
			data[ "bootNum" ] = _bootNum ;
			data[ "charaDateListNo2" ] = _charaDateListNo2 ;
			data[ "isFileExistCheck" ] =  _isFileExistCheck ;
			data[ "isInstallNotEnd" ] = _isInstallNotEnd ? 1 : 0 ;

			string json = JsonMapper.ToJson( data ) ;
			string filePath = GetFilePath();
			TextUtil.SaveTextFile_Cryptography( filePath , json , FILE_CRYPTO_SALT );
		}

		public bool Load()
		{
			string filePath = GetFilePath()  ;
			// A missing file or a nonzero decryption result returns false and leaves every field
			// at its default.
			if( !File.Exists( filePath ) )
			{
				return false ;
			}
			int resultCode ;
			string strJson = TextUtil.LoadTextFile_Cryptography( filePath , FILE_CRYPTO_SALT ,out resultCode ) ;
			if( resultCode != 0 )
			{
				return false ;
			}
			Dictionary<string,object> temp = Common.JsonData2DictionaryEx( JsonMapper.ToObject( strJson ) ) ;
			// These four keys are required and parsed outside the try block, so a missing one
			// throws out of Load.
			_fileListNo = int.Parse( temp[fileName].ToString() );
			_charaDateListNo = int.Parse( temp["charaDateListNo"].ToString() );
			_installCtrlNo = int.Parse( temp[ "installCtrlNo" ].ToString() );
			_cacheCheckTime = TimeManager.String2DateTime( temp["cacheCheckTime"].ToString() );
			if( temp.ContainsKey( "bootNum" ) )
			{
				_bootNum = int.Parse( temp[ "bootNum" ]. ToString() );
			}

			//2キーの設定
			_charaDateListNo2 = -1 ;
			_isFileExistCheck = 0 ;
			_isInstallNotEnd = true ;
			// The later keys are optional. Any parse failure is swallowed and leaves the defaults
			// set just above, so the install is treated as not finished.
			try{
				if( temp.ContainsKey( "charaDateListNo2" ) )
				{
					_charaDateListNo2 = int.Parse( temp[ "charaDateListNo2" ].ToString(  ) ) ;
				}
				// A mismatch means a chara list number was stored but never committed in an
				// earlier run, so the update is raised again.
				if( _charaDateListNo2 != _charaDateListNo )
				{
					_isUpdateCharaDateList = true ;
				}

				if( temp.ContainsKey( "isFileExistCheck" ) )
				{
					_isFileExistCheck = int.Parse( temp[ "isFileExistCheck" ].ToString( ) ) ;
				}

				if( temp.ContainsKey( "isInstallNotEnd" ) )
				{
					int is_installEnd = int.Parse( temp[ "isInstallNotEnd" ].ToString() ) ;
					if( is_installEnd == 1 )
					{
						_isInstallNotEnd = true ;
					}
					else
					{
						_isInstallNotEnd = false ;
					}
				}
			}catch{}

			return true ;
		}

		// インスタンス------------------------
		static FileListNoFile _inst = null ;
		public static FileListNoFile GetInstance()
		{
			// Created on first use. Release drops the instance, so the next GetInstance reloads
			// from disk.
			if( _inst == null )
			{
				_inst = new FileListNoFile() ;
				_inst.Load() ;
			}
			return _inst ;
		}

		public static void Release()
		{
			_inst = null ;
		}

		public static string GetFilePath()
		{
			return Common.GetLocalFilePath(  fileName ) ;
		}

		public  FileListNoFile()
		{
		}
	}

}
