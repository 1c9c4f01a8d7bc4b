/*
 * Boot-scene manager that performs process-wide initialisation and then moves on to the title
 * scene. On its first Awake in a process, it loads local user data and checks native build flags.
 * It also initialises crash reporting, advertising, URL scheme and purchase plugins, and starts a
 * coroutine that fetches the advertising ID. On later Awakes it resets audio, assets and domain
 * state instead, and both paths then rebuild shared singletons and caches in a fixed order.
 * IsStartSceneOK waits for both the ID fetch and an embedded-audio copy coroutine, after which
 * StartScene loads the title scene.
 */
using System.Collections;
using UnityEngine;
using System;
using System.IO;
using GameLib;

/// <summary>
/// 共通機能管理クラスページ版
/// 初期化と事前ロードのまとめ
/// </summary>
public class CommonManagerPage : CommonManager
{
	/// <summary>
	/// 初期化
	/// </summary>
	static bool		_isInit = false;
	bool			_initEnd = false;

	bool			_isEndGetDeviceInfo = true;

	protected override void ResetSystem()
	{

		// _isInit is static, so this branch runs only on the first Awake in the process. The else
		// branch handles every later visit to this scene.
		if (_isInit == false)
		{
			//デバイスデータ読み込み
			UserData.LoadUserData_fromLoacalDB();

			CrashReport.Init();

			// Throws if the native IsForGooglePlay or IsRelease call returns false. The exception
			// stops the rest of ResetSystem and Awake, and _isInit stays false.
			CheckAndroidJarFile();

			AdvertiseTapjoy tapjoy = AdvertiseTapjoy.GetInstance();
			tapjoy.Initialize();
			tapjoy.SetAPPDataVersion();
			//パーティトラック
			Advertise.PartyTrackInit();
			URLSchemeReader.Init();


			PurchasePlugin.SetupAfterBoot();

			// Cleared before the coroutine starts, so IsStartSceneOK holds the scene until the
			// advertising ID fetch ends.
			_isEndGetDeviceInfo = false;
			StartCoroutine(getGAIDRoutine());
		}
		else
		{
			AudioManager audioMgr = SingletonMonoBehaviour2<AudioManager>.GetInstance();
			audioMgr.Reset();

			GameAssetMgr assetMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
			assetMgr.ReleaseAll();

			Common.ResetDomain();
		}
		_isInit = true;

		// Everything from here runs on every Awake. Singletons are destroyed first, then fade,
		// GameMgr, assets, audio, caches and DelaySprite are set up again.
		SingletonMonoBehaviour2Destroyer.RemoveAllInheritancedClass();
		SingletonDestroyer.RemoveAllInheritancedClass();

		//フェード初期化
		FadeManager.InstanceRelease();
		FadeManager fademgr = FadeManager.GetInstance();

		GameMgr mgr = GameLib.GameMgr.GetInstance();
		// GameMgr is reset before its instance is freed.
		mgr.ResetSystem();

		GameLib.GameMgr.FreeInstance();

		GameAssetMgr asset_mgr_1 = Singleton<GameLib.GameAssetMgr>.GetInstance();
		asset_mgr_1.ReleaseAll();

		AudioManager.Initialize();

		HttpRequest2.SystemSyncFlagReset();

		Singleton<DataCache>.GetInstance().SetCacheTimeStamp();

		Singleton<UserInfo>.GetInstance().Init();

		//キャッシュ機能初期化
		GameLib.CacheMgr cache = Singleton<GameLib.CacheMgr>.GetInstance();
		// Each cache is given GameMgr's system MonoBehaviour and reads its header immediately
		// after.
		cache.setup(GameMgr.GetInstance().GetSystemMonobehaviour());
		cache.ReadCacheHeader();

		//イベント用キャッシュ機能初期化イベントマネージャーもこの前にインスタンスを生成しないと上書きされる
		GameLib.EventCacheMgr cache_event = Singleton<GameLib.EventCacheMgr>.GetInstance();
		cache_event.setup(GameMgr.GetInstance().GetSystemMonobehaviour());
		cache_event.ReadCacheHeader();

		DelaySprite.Init(GameMgr.GetInstance().GetSystemMonobehaviour());

		//データ保障修正
		DataRequestPool.Reset();

	}
	void CheckAndroidJarFile()
	{
		AndroidJavaClass cls = new AndroidJavaClass("jp.co.amazing.obretia1406jar.obretia1406Activity");
		AndroidJavaObject clsObj = cls.CallStatic<AndroidJavaObject>("GetInstance");
		bool isForGooglePlay = clsObj.Call<bool>("IsForGooglePlay");
		bool isRelease = clsObj.Call<bool>("IsRelease");

		if(isForGooglePlay == false)
		{
			throw new Exception( "build target Error" );
		}

		if(isRelease == false)
		{
			throw new Exception( "build target Error" );
		}
	}

	IEnumerator getGAIDRoutine()
	{
		// Yields one frame before touching the native object, so the rest of Awake and Start run
		// first.
		yield return 0;

		AndroidJavaClass cls = new AndroidJavaClass("jp.co.amazing.obretia1406jar.obretia1406Activity");
		AndroidJavaObject clsObj = cls.CallStatic<AndroidJavaObject>("GetInstance");
		string tmpId = string.Empty;
		int osVer = 0;
		string deviceName = "";
		DateTime prev = TimeManager.GetNowDateTime();
		Common.Log2("getGAID start");
		clsObj.Call("StartGetGAID");
		// Polls once per frame until the native side finishes or 1000 seconds pass on
		// TimeManager's clock. Either way, the ID is read afterwards.
		while (clsObj.Call<bool>("IsEndGetGAID") == false)
		{
			DateTime now = TimeManager.GetNowDateTime();
			TimeSpan span = now - prev;
			if (span.TotalSeconds >= 1000)
				break;
			yield return 0;
		}
		tmpId = clsObj.Call<string>("GetGAID");

		//OSバージョンとデバイス名を取得 どっちかでエラーが出ても進行に影響しない
		try
		{
			// A failure in either call is swallowed, leaving osVer at 0 and deviceName empty.
			osVer = clsObj.Call<int>("GetOSVersion");
			deviceName = clsObj.Call<string>("GetDevice");
		}catch (Exception) { }
		if (!string.IsNullOrEmpty(tmpId))
		{
			Common.Log2("getGAID :" + tmpId );
		}
		else
		{
			tmpId = string.Empty;
			Common.Log2("getGAID is empty");
		}

		// The flag and the three values are set in the same frame, so IsStartSceneOK never sees
		// the flag true before the ID is published.
		_isEndGetDeviceInfo = true;
		GameMgr.GetInstance().AdverId = tmpId;
		Common.OSVersion = osVer;
		Common.DeviceName = deviceName;
	}



	/// <summary>
	/// シーン初期化
	/// </summary>
	public override void InitScene()
	{
		Common.SetUnitTestState(1);

		GameMgr.GetInstance().initNoah();

		// _initEnd turns true only at the end of this coroutine, and IsStartSceneOK waits for it.
		StartCoroutine(InitEmbeddedFileRoutine());
	}

	/// <summary>
	/// シーン初期化完了判定。
	/// </summary>
	override public bool IsStartSceneOK()
	{
		if ( !_isEndGetDeviceInfo ) 
		{
			return false;
		}
		return _initEnd;
	}

	/// <summary>
	/// シーン開始。
	/// </summary>
	public override void StartScene()
	{
		FadeManager.Instance.LoadLevel( "title" , 0.2f , -0.2f );
	}

	/// <summary>
	/// AudioManager初期化前に読メなくてはならないファイルを配置するのであれば
	/// このタイミングで行うとよい。
	/// </summary>
	/// <returns>The embedded file routine.</returns>
	IEnumerator InitEmbeddedFileRoutine()
	{
		// ゲームで使う生ファイルのオブジェクト化
		yield return 0;
		AudioManager audioManager = SingletonMonoBehaviour2<AudioManager>.GetInstance();

		var copyAudioList = AudioManager.GetEmbeddedAudioList();

		string includeFilePath = Common.getStreamFolderFilePath();
		string fileExtension = AudioManager.GetAudioFileExtension();

		bool isExist = true;

		for (int i = 0; i < copyAudioList.Count; ++i)
		{
			string outPath = Common.GetLocalInstallFilePath(copyAudioList[i] + fileExtension);

			// One missing installed file is enough to stop checking. For example, with three files
			// where the second is missing, all three are copied again below.
			if (!File.Exists(outPath))
			{
				Common.Log2("file did not copied" + copyAudioList[i]);
				isExist = false;
				break;
			}
		}
		yield return 0;

		if (!isExist)
		{
			for (int i = 0; i < copyAudioList.Count; ++i)
			{
				string filePath = includeFilePath + copyAudioList[i] + fileExtension;
				string outPath = Common.GetLocalInstallFilePath(copyAudioList[i] + fileExtension);

				//コピー対象ファイルの読み込みを開始
				Common.Log2("copy : " + filePath);
				WWW w = new WWW(filePath);

				while (!w.isDone)
				{
					yield return 0;
				}

				// A file that fails to load is logged and skipped, and copying goes on with the
				// next file.
				if (!string.IsNullOrEmpty(w.error))
				{
					Common.Log2("load Error " + w.error + System.Environment.NewLine + w.url);
					continue;
				}

				//コピー先のフォルダがなかったら生成
				Directory.CreateDirectory(Path.GetDirectoryName(outPath));
				File.WriteAllBytes(outPath, w.bytes);
				
				Common.Log2("copy done : " + outPath);
				Common.Log2("copy done : " + outPath);
			}
		}

		if (!audioManager.setupEmbeddedAudio())
		{
			//ロードに失敗したファイルがあるようだが、今以上の対応がないので、このままで進ませる。
		}

		_initEnd = true;
	}


}
