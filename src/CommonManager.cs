/*
 * Scene-level base component that drives a fixed startup pipeline for every scene manager
 * subclass. Awake resets systems through ResetSystem and registers this object as the shared
 * static instance. Start runs InitScene_System and the Start hooks, then launches a coroutine over
 * many frames. That coroutine boots GameMgr, sets up the camera, and walks the subclass through
 * InitScene, IsStartSceneOK and StartScene, then the Step2 trio, then Preparation and
 * scene-tutorial startup, polling each readiness check once per frame. Only when the coroutine
 * finishes does _isPreparaionEnd turn true, and until then Update does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

/// <summary>
/// 共通機能管理クラス
/// </summary>
public class CommonManager : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances. Whichever manager ran Awake last is stored here, and DestoryScene
	/// sets it back to null whichever instance calls it.
	/// </summary>
	private static CommonManager _manager_obj = null;

	protected Indicator _indicator = null;							// 画面遷移中の待ちインジケーター
	protected GameObject _obj_topmenu = null;
	protected GameObject _review_confirm = null;
	//
	[SerializeField]
	private bool _check_login	= true;								// ログインの管理を行いたい場合はTrue ログアウトやBanをするシーンはFalseにする。
	[SerializeField]
	protected bool _install_start	= true;							// インストールを管理したいシーンかどうか　インストール後に表示するシーンになるのであればTrue
	[SerializeField]
	protected BGFromAssetBundle[]	_bgAry	= null;				// 背景
	/// <summary>
	/// Set only at the very end of the startup coroutine. Update skips all of its work while this
	/// is false.
	/// </summary>
	public bool		_isPreparaionEnd = false;						// すべての準備が終わったか

	/// <summary>
	/// "default" means look the BGM up by the loaded scene name. null means stop the BGM, an empty
	/// string leaves the current BGM alone, and any other value is a BGM key to play.
	/// </summary>
	protected string _play_bgm	= "default";						// 指定するBGM

	/// <summary>
	/// 時限爆弾タイプのイベントでタップジョイの起動が間に合わない場合があるので
	/// 真っ白の画面が表示されている間にタップジョイの読み込みを開始する
	/// そのため何もタップしてなくても動くようになっている
	/// </summary>
	int tapjoy_cnt = 0;

	//ゲームマネージャーに渡すパラメータ　リスト型
	private List<string> _param_list = new List<string>();
	//事前処理が一回でいいもの
	static private bool _is_prestart_system = false;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static object Instance {
		get {
			// Typed as object, so callers must cast the result to CommonManager or a subclass.
			return _manager_obj;
		}
	}
	/// <summary>
	/// Sets the manager object.
	/// </summary>
	/// <param name="a_manager_obj">オブジェクト</param>
	public void SetManagerObject(CommonManager a_manager_obj) {
		_manager_obj = a_manager_obj;
	}

	/// <summary>
	/// Returns the string at index, or null_val when index is at or past the end of the list. A
	/// null null_val becomes string.Empty, so GetParam(5) on a two-item list returns "". index must
	/// not be negative.
	/// </summary>
	public string GetParam(int index, string null_val = null)
	{
		if (null_val == null)
			null_val = string.Empty;

		if (_param_list.Count <= index)
			return null_val;

		return _param_list[index];
	}

	public int GetParamInt(int index, int null_val = 0)
	{
		// The default is turned into a string and parsed back, so a missing entry yields null_val.
		// A stored entry that is not an integer makes int.Parse throw FormatException.
		return int.Parse(GetParam(index, null_val.ToString()));
	}

	public string GetParamAllStr()
	{
		if(_param_list.Count <= 0)
			return string.Empty;

		// The output starts with a separator and puts one between items but none at the end. For
		// example, ["10","abc"] gives "%10%abc", and an empty list gives "" with no separator.
		string outData = "%";
		for(int i=0;i<_param_list.Count;++i)
		{
			outData+=_param_list[i];
			if(i != _param_list.Count-1)
			{
				outData+="%";
			}
		}
		return outData;
	}

	public void SetParamList(List<string> param_list)
	{
		// Stores the caller's list by reference, so later changes the caller makes to that list
		// show up here.
		_param_list = param_list;
	}

	public int GetParamNum()
	{
		return _param_list.Count;
	}

	protected virtual void ResetSystem()
	{
	}

	public virtual void Awake()
	{
		// Runs before this object is registered, so during a subclass ResetSystem, Instance still
		// holds whatever was registered before.
		ResetSystem();

		// シーンマネージャーを登録
		SetManagerObject(this);
		GameLib.GameMgr mgr = GameLib.GameMgr.GetInstance();
		//AwakeBefore
		AwakeBefore();

		//AwakeAfter
		AwakeAfter();
	}

	/// <summary>
	/// Start this instance.
	/// 初期化
	/// </summary>
	void Start()
	{
		InitScene_System();

		// StartBefore
		StartBefore();

		// StartAfter
		StartAfter();

		// Started by method name, so renaming tmp_StartupScene_coroutine breaks startup without a
		// compile error. The coroutine keeps running over many frames after Start returns.
		StartCoroutine("tmp_StartupScene_coroutine");
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update()
	{
		// Nothing below runs until the startup coroutine has finished, so subclass UpdateBefore
		// and UpdateAfter never run on a half-built scene.
		if (_isPreparaionEnd == false)
			return;

		//*******************チュートリアル更新と表示更新********************//
		SceneTutorialManager manager = Singleton<SceneTutorialManager>.GetInstance();
		if (manager.IsTutorialFileLoadEnd()==true && manager.IsTutorialFileLoadEnd()==true)
		{
			string scene_name = manager.GetUpdateSceneName();
			int scene_num = manager.GetUpdateSceneNum();
			//チュートリアルによって表示を更新するか
			if (manager.UpdateSceneTutorial())
			{
				// The name and number passed here are the ones read before UpdateSceneTutorial
				// ran.
				EndSceneTutorial(scene_name, scene_num);
			}
		}
		//*************タップジョイの時限爆弾対策************/
		if(tapjoy_cnt < 2)
		{
			// Counting starts only after preparation ends. The first prepared frame takes the
			// count to 1, and the second takes it to 2 and calls UpdateTapJoy. After that the
			// guard stays false, so this instance never calls UpdateTapJoy again.
			tapjoy_cnt ++;
			if(tapjoy_cnt >= 2 )
			{
				UpdateTapJoy();
			}
		}
		// UpdateBefore
		UpdateBefore();

		// UpdateAfter
		UpdateAfter();
	}
	/// <summary>
	/// シーン初期化。
	/// StartScene は継承先で使用されており、そのタイミングではまだシーン編集ができないので
	/// Start で最初に呼ばれる関数を用意
	/// </summary>
	virtual public void InitScene_System()
	{
		// 画面の向きを自動回転にします
		Screen.orientation = ScreenOrientation.AutoRotation;
		// These are warnings only. The flags keep their set values and are returned as-is through
		// IsCheckLogin and IsInstall.
		if(_check_login == false)
		{
			Common.Log2( "警告:Check_login:falseになっていますがいいですか？ログインした後に表示されるSceneはtrueにする必要があります。" ,1	 );
		}
		if(_install_start == false)
		{
			Common.Log2( "警告:Install_start:falseになっていますがいいですか？インストール後に表示されるSceneはtrueにする必要があります。" ,1	 );
		}
	}

	/// <summary>
	/// シーン初期化
	/// </summary>
	virtual public void InitScene(){}

	/// <summary>
	/// シーン初期化完了判定。
	/// </summary>
	virtual public bool IsStartSceneOK()
	{
		return true;
	}

	/// <summary>
	/// シーン開始。
	/// </summary>
	virtual public void StartScene(){}

	// ========================================================================

	/// <summary>
	/// シーン初期化。続き
	/// </summary>
	virtual public void InitScene_Step2(){}

	/// <summary>
	/// シーン初期化完了判定。続き
	/// </summary>
	virtual public bool IsStartSceneOK_Step2()
	{
		return true;
	}

	/// <summary>
	/// シーン開始。続き
	/// </summary>
	virtual public void StartScene_Step2(){}

	public virtual bool IsStartSceneAllOK()
	{
		// Combines both readiness checks for outside callers. The startup coroutine instead polls
		// each check separately at its own stage.
		if( !IsStartSceneOK()			)return false;
		if( !IsStartSceneOK_Step2()		)return false;
		return true;
	}


	// ========================================================================


	public void StartPreEndSceneMain()
	{
		// DelaySprite is told that the scene is ending before the subclass's StartPreEndScene
		// runs.
		DelaySprite.EndScene();
		StartPreEndScene();
	}
	/// <summary>
	/// シーン終了の事前処理開始。
	/// </summary>
	virtual protected void StartPreEndScene(){}

	/// <summary>
	/// シーン終了の事前処理完了判定。
	/// </summary>
	virtual	public bool IsPreEndSceneOK()
	{
		return true;
	}

	/// <summary>
	/// シーン終了開始。
	///	</summary>
	virtual	public void StartEndScene(){}
	/// <summary>
	/// シーン終了完了判定。
	/// </summary>
	virtual	public bool IsEndSceneOK()
	{
		return true;
	}
	/// <summary>
	/// シーン破棄
	/// </summary>
	virtual public void DestoryScene()
	{
		_manager_obj = null;
	}


	public void StartAudioEndScene()
	{
		AudioManager.EndSence( 2 );
	}
	public bool IsEndAudioOK()
	{
		// Turns true once AudioManager no longer reports a scene end in progress, so poll it after
		// StartAudioEndScene.
		return ! AudioManager.IsEndScene ;
	}


	//*********************************************
	//BGM判定
	//*********************************************
	virtual public bool IsBGMName(string key)
	{
		return AudioManager.BGM_LIST.ContainsKey(key);
	}

	virtual public string GetBGMName()
	{
		if( !AudioManager.BGM_LIST.ContainsKey( Application.loadedLevelName ) )
		{
			return null;
		}
		return AudioManager.BGM_LIST[ Application.loadedLevelName ];
	}

	public void StartAudioBeginScene()
	{
		// Resolved only once: after a successful lookup, _play_bgm holds the real key or null, so
		// later calls skip this branch. If the scene has no entry, _play_bgm stays "default" and
		// nothing plays or stops.
		if( _play_bgm == "default" )
		{
			if( !IsBGMName( Application.loadedLevelName ) )
			{
				return;
			}
			_play_bgm = GetBGMName();
		}

		// If the scene's entry is null, the BGM stops with a 0.5 fade time. A non-empty key plays
		// looped with 0.5, and an empty string changes nothing.
		if( _play_bgm == null )	//曲の再生を止める
		{
			AudioManager.StopBgm(0.5f);
		}
		else
		if( _play_bgm != "" )	//曲の再生を命令する
		{
			AudioManager.PlayBgm(_play_bgm, 0.5f, true);
		}
	}
	public bool IsEndAudioBeginOK()
	{
		// While _play_bgm is still "default", no BGM was requested and there is nothing to wait
		// for. Otherwise this waits until AudioManager stops loading.
		if (_play_bgm != "default")
			return ! AudioManager.IsLoadingBgm() ;
		else
			return true ;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	virtual public void Init(){}
	/// <summary>
	/// Inits the last.
	/// </summary>
	virtual public void InitLast(){}
	/// <summary>
	/// Preparations all.
	/// </summary>
	virtual public void Preparation(){}
	virtual public void PreparationLast(){}
	/// <summary>
	/// Readys all.
	/// </summary>
	virtual public void Ready(){}

	/// <summary>
	/// Awakes the before.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void AwakeBefore(){}
	/// <summary>
	/// Awakes the after.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void AwakeAfter(){}
	/// <summary>
	/// Starts the before.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void StartBefore(){}
	/// <summary>
	/// Starts the after.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void StartAfter(){}

	/// <summary>
	/// Updates the before.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void UpdateBefore(){
	}
	/// <summary>
	/// Updates the after.
	/// サブクラスで動かすにはオーバーライドしてください
	/// </summary>
	virtual public void UpdateAfter(){
	}

	//タップジョイのパフォーマンス向上のためシーンの途中でタップジョイを有効化する
	virtual public void UpdateTapJoy(){}


	//*****************************************************************************
	/// <summary>
	/// チュートリアル終了時の表示更新
	/// </summary>
	/// <param name="sceneName">敵START、敵BATTLE、敵セットなどシーンの名前</param>
	/// <param name="sceneNum">シーンの通し番号</param>
	public virtual void EndSceneTutorial(string sceneName, int sceneNum){}


	protected bool IsDebugFirstBoot()
	{
		return false;		//本番リリース品では必ず False になっている必要がある。
	}

	protected virtual IEnumerator PreStartScene_sytem()
	{
		// Waits one frame at a time until the asset bank reports that boot initialisation is done.
		GameLib.AssetBank.BootInit( this );
		while ( !GameLib.AssetBank.IsBootInitEnd() ) 
		{
			yield return 0;
		}
	}
	private IEnumerator tmp_StartupScene_coroutine()
	{
		Common.DebugTimeOut( "+*+*+*+*   "+GetType().ToString()+"   +*+*+*+*" );
		//***************************************//
		//*		ゲームマネージャーを初期化する  *//
		//*		StartupSceneが呼ばれたら終了	*//
		//***************************************//
		GameLib.GameMgr		game_mgr			= GameLib.GameMgr.GetInstance();
		SceneTutorialManager sceneTutorialManager = Singleton<SceneTutorialManager>.GetInstance();

		// StartupGame runs only while GameMgr's flag is false. The flag is set right after, so
		// later scenes skip this for as long as the flag keeps its value.
		if( !game_mgr.STARTUP_GAME_FLAG )
		{
			game_mgr.StartupGame();
			game_mgr.STARTUP_GAME_FLAG = true;
			yield return 0;
		}


		// Marks loading as started on the fade manager. SetLoadEnd at the end of this coroutine
		// closes it.
		FadeManager.Instance.SetLoadStart();

		//***************************************//
		//*						カメラの配置	*//
		//***************************************//
		game_mgr.SetupCamera();
		yield return 0;

		// Discards the previous scene's DelaySprite resources before this scene's Init and GameMgr
		// StartupScene run.
		DelaySprite.DiscardPrevSceneResource();

		Init();

		game_mgr.StartupScene( this );
		yield return 0;

		Common.DebugTimeOut("game_mgr StartupScene");

		// Every manager except DownLoadSceneManager waits here until GameMgr reports that startup
		// is done. The download scene goes straight on.
		if (this is DownLoadSceneManager)
		{
		}
		else
		{
			while (true)
			{
				if (game_mgr.IsStartupGame())
					break;
				yield return 0;
			}
		}

		//Scene開始前にシーンチュートリアルが終わっているか

		bool isSceneTutorial = sceneTutorialManager.ShowSceneTutorial();


		//***************************************//
		//*		シーン初期化(バトル管理)実行	*//
		//*		IsStartScene..がOKになるまで	*//
		//***************************************//


		Common.DebugTimeOut("Before InitScene");

		// Whether a scene tutorial shows was decided just above, before InitScene. That answer
		// later controls the indicator panel and the tutorial start.
		InitScene();

		Common.DebugTimeOut("After InitScene");

		while (true)
		{
			// Polled once per frame with no timeout, so a subclass whose IsStartSceneOK never
			// returns true keeps the scene in loading.
			if (IsStartSceneOK()  )
				break;
			yield return 0;
		}

		//システム構築用プリロード関数
		if( !_is_prestart_system )
		{
			// The static flag makes this one-time preload run for the first scene only, after that
			// scene's IsStartSceneOK. Every later scene skips it.
			yield return StartCoroutine( PreStartScene_sytem() );
			_is_prestart_system = true;
		}
		
		Common.DebugTimeOut("After IsStartSceneOK");

		StartScene();

		Common.DebugTimeOut("After StartScene");

		yield return 0;

		Common.DebugTimeOut("Before InitScene2");

		InitScene_Step2();

		Common.DebugTimeOut("After InitScene2");

		while (true)
		{
			if (IsStartSceneOK_Step2() )
				break;
			yield return 0;
		}

		Common.DebugTimeOut("After IsStartSceneOK2");

		StartScene_Step2();

		Common.DebugTimeOut("After StartScene2");

		// Waits for the DelaySprite loads still running after the Step2 stage, then tells
		// DelaySprite that loading in this scene is over.
		while ( DelaySprite.isNowLoading() )
		{
			//エフェクトの読み込みが終わるまでインジケータ
			yield return 0;
		}

		DelaySprite.LoadingEndInScene();

		// The indicator panel opens only when a scene tutorial was known before InitScene. A
		// midstream tutorial found later does not open it.
		bool isLoadPanel = isSceneTutorial;
		if(isLoadPanel == true)
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0f);

		yield return 0;

		//***************************************//
		//*		最終準備処理					*//
		//***************************************//
		Preparation();


		// The canvas text refresh sits between Preparation and PreparationLast, so PreparationLast
		// runs after the refresh.
		GameLib.GameMgr.GetInstance().UpdateCanvasText();

		PreparationLast();

		yield return 0;

		Common.DebugTimeOut("After PreparationLast");

		//***********************//
		//*		シーンチュートリアルの表示開始	*//
		//***********************//
		if (isSceneTutorial == true)
		{
			//fileのロードが終わるまで待つ
			while (true)
			{
				// Waits for the tutorial file only when a tutorial will show, then starts the
				// tutorial.
				if (sceneTutorialManager.IsTutorialFileLoadEnd())
					break;
				yield return 0;
			}

			sceneTutorialManager.StartSceneTutorial();

			yield return 0;
		}
		else
		{
			//途中から始まるシーンチュートリアルがある場合
			isSceneTutorial = sceneTutorialManager.ShowSceneTutorialMidstream();
			// A midstream tutorial only waits for its file here. StartSceneTutorial is not called
			// for it in this coroutine.
			if (isSceneTutorial == true)
			{

				//fileのロードが終わるまで待つ
				while (true)
				{
					if (sceneTutorialManager.IsTutorialFileLoadEnd())
						break;
					yield return 0;
				}

				yield return 0;
			}
		}

		Common.DebugTimeOut("After StartSceneTutorial");

		game_mgr.StartupDebug3();

		// The panel opened earlier is closed only after the tutorial stage, so it stays up through
		// all of preparation.
		if(isLoadPanel == true)
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();

		FadeManager.Instance.SetLoadEnd();

		//準備完了
		_isPreparaionEnd = true;

	}


	public bool IsInstall()
	{
		return _install_start;
	}
	public bool IsCheckLogin()
	{
		return _check_login;
	}

	protected void LoadBGAsset( string ctrl_key )
	{
		// A scene with no backgrounds assigned leaves _bgAry null, and both background methods
		// then do nothing.
		if( _bgAry == null )
		{
			return ;
		}

		foreach( BGFromAssetBundle v in _bgAry )
		{
			// Each background receives the same control key and this component.
			v.LoadAsset( ctrl_key , this );
		}

	}

	protected void SetupBG()
	{
		if( _bgAry == null )
		{
			return ;
		}

		foreach( BGFromAssetBundle v in _bgAry )
		{
			v.Setup( );
		}
	}


}
