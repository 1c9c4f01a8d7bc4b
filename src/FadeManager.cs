/*
 * Runs scene changes behind a black full-screen sprite, from a lazily created singleton that
 * survives scene loads. LoadLevel rewrites the target name through CheckMatching, sets up the menu
 * or footer through ReleaseMenu, pushes the scene being left onto a history stack and starts the
 * TransScene coroutine. That coroutine raises fadeAlpha and lets the active CommonManager finish
 * its end stages. It then loads the next scene asynchronously, waits for the new page and for any
 * load action in the EXE state, and lowers fadeAlpha again. Update copies fadeAlpha into the
 * sprite each frame, and GoBack reads the same history stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadeManager : MonoBehaviour
{
	protected GameObject _game_obj = null;


	public const float FADE_SPEED_DEF= 0.2f;
	
	//現在のシーン名
	public string _scene_now = string.Empty;//scene;
	//バック時のシーン名
	public string _scene_back = string.Empty;//scene;
	//次のシーン名
	protected string _scene_next = string.Empty;//scene;

	
	private Texture2D	_texture;//texture;
	/// <summary>
	/// Alpha of the black sprite, from 0 (clear) to 1 (black); TransScene writes it and Update
	/// applies it.
	/// </summary>
	private float fadeAlpha = 0;
	private bool	isFading	= false;		// フェード中か否か
	private bool	isLoading	= false;		// フェード中のシーン読み込みが始まったか


	/// <summary>
	/// Scenes left by LoadLevel, most recent on top; GetBackScene and GetBackScenePeek return
	/// "ownerroom" instead when it is empty.
	/// </summary>
	private Stack<string> _scene_name_stack = new Stack<string>();
	/// <summary>
	/// When false, the next LoadLevel does not push the scene being left.
	/// </summary>
	public bool	_is_set_current_scene_name	= true;

	//-----------------------------------------------------------------
	//ロード時のアクションスタート
	protected LoadState _load_state;
	//-----------------------------------------------------------------

	private List<string> _param_list = new List<string>();
	//..ここに登録されたシーン名が飛んで来たときはチェックしない
	protected List<string> _matching_check_exclude = new List<string>
	{
		"debug",
		"debug_chara",
		"title",
		"login_bonus",
		"shop",
		"caution",
		"downloading",
		"information",
		"information_list",
		"information_detail",
		"help",
		"help_detail",
		"league",
		"league_exhibition",
		"league_game2",
		"league_game_halftime",
		"league_game_skip",
		"league_result",
		"league2_result",
		"adv_scenario",
		"tutorial_chara",
	};



	/// <summary>
	/// コールバック関数ポインタ
	/// </summary>
	/// <returns></returns>
	public delegate void DelegateFunc();		// コールバック関数ポインタ


	//-----------------------------------------------------------------

	private AsyncOperation _ao = null;
	protected SpriteRenderer _blackback_sprite_render = null;
	public static FadeManager instance = null;
	public static FadeManager Instance { get { return GetInstance(); } }

	/// <summary>
	/// ロード時の状態
	/// </summary>
	public enum LoadState
	{
		NONE,
		STOP,
		/// <summary>
		/// After the new scene loads, TransScene holds the fade-in while the state is EXE; every
		/// other value, TIMEOUT and ERROR included, lets it continue.
		/// </summary>
		EXE,
		TIMEOUT,
		LOGINERROR,
		ERROR,
		END
	};



	/// <summary>
	/// The first call creates the host object, keeps it across loads, adds it to
	/// SingletonMonoBehaviour2Destroyer._list and runs Init; later calls return the same component.
	/// </summary>
	public static FadeManager GetInstance()
	{
		if ( instance == null )
		{
			GameObject _game_obj = new GameObject( "sys:" + typeof(FadeManager).Name );
			instance = _game_obj.AddComponent<FadeManager>();
			instance._game_obj = _game_obj;
			DontDestroyOnLoad( _game_obj );
			SingletonMonoBehaviour2Destroyer._list.Add( _game_obj );
			instance.Init();
		}

		return instance;
	}
	
	public static	void	InstanceRelease()
	{
		if ( instance != null )
		{
			GameObject.Destroy( instance._game_obj );
			instance._game_obj = null;
			instance = null;
		}
	}
	
	private	void	Init()
	{
		Application.targetFrameRate = 30;


		// シングルトンは画面が暗い方がわかりやすい。
		_texture = new Texture2D( 32, 32, TextureFormat.RGB24, false );
		_texture.SetPixel(0, 0, Color.black);
		_texture.Apply();
		
		if ( _blackback_sprite_render == null )
		{
			GameObject	obj	 = Instantiate( Resources.Load( "Prefabs/Common/BlackBack" ) ) as GameObject;
			_blackback_sprite_render = obj.GetComponent<SpriteRenderer>();
			DontDestroyOnLoad( _blackback_sprite_render.gameObject );	//共通GameObjectにブラックパネルをペアレント
			_blackback_sprite_render.transform.SetParent(_game_obj.transform);
		}

		_blackback_sprite_render.gameObject.SetActive(false);
		
		if(_scene_now != string.Empty){
			LoadLevel(_scene_now, FADE_SPEED_DEF, -0.2f);
		}
	}



	
	// Update is called once per frame
	public	void	Update ()
	{
		// Only fadeAlpha changes during a fade, so this per-frame copy is what darkens and clears
		// the sprite.
		Color	col	 = _blackback_sprite_render.color;
		col.a	 = fadeAlpha;
		_blackback_sprite_render.color	 = col;
	}
	
	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		_is_set_current_scene_name = false;
	}

	/// <summary>
	/// フェードを開始
	/// </summary>
	/// <param name="scene">次のシーン名</param>
	/// <param name="a_interval">フェードアウトの時間</param>
	/// <param name="a_interval_out">フェードインの時間</param>
	public void LoadLevel(string scene, float a_interval=0.2f, float a_interval_out = -0.2f)
	{
		// When OwnerRoomVer5Def.ENABLE_OWNER_ROOM_VER5_START is set, an exact "ownerroom" request,
		// including GoBack's fallback, becomes "ownerroom_v5".
		if(OwnerRoomVer5.OwnerRoomVer5Def.ENABLE_OWNER_ROOM_VER5_START && scene == "ownerroom"){
			scene = "ownerroom_v5";
		}
		
		_scene_next = scene;
		
		// 異常があれば、本来のシーンから変更
		CheckMatching();

		// Menuの長押し対策
		// returnはそのまま
		ReleaseMenu();

		// Pushes the scene being left unless it is the destination or already on top. Example: in
		// "shop" with "help" on top, going to "title" pushes "shop". With an empty stack the peek
		// gives "ownerroom", so leaving "ownerroom" pushes nothing.
		if( 
			_is_set_current_scene_name	&&
			( Application.loadedLevelName != _scene_next ) &&
			( Application.loadedLevelName != GetBackScenePeek() )
		)
		{
			SetCurrentSceneName( Application.loadedLevelName );
		}
		
		// Re-arms pushing, so a Reset or GoBack suppresses only this one call.
		FadeManager.Instance._is_set_current_scene_name	= true;

		// Only exactly -1 copies the fade-out time. Any other negative value, such as the default
		// -0.2, makes the fade-in loop run zero times, so the screen clears at once after loading.
		if( a_interval_out == -1.0f )
		{
			a_interval_out	= a_interval;
		}
		
		StartCoroutine(TransScene(a_interval, a_interval_out));

	}


	/// <summary>
	/// URLを基にシーン遷移
	/// </summary>
	/// <param name="app_local_url"></param>
	public void LoadLevel_FromAppLocalURL(string app_local_url)
	{
		if (app_local_url.IndexOf("scene://") == 0)
		{
			string buffer = app_local_url.Replace("scene://", string.Empty);
			List<string> tmp_param_list = Common.SplitText(buffer, ",");

			if (tmp_param_list[0] == "scout" && tmp_param_list.Count > 1)
			{
				SceneManager mgr = Singleton<SceneManager>.GetInstance();
				mgr._scout_init_id = int.Parse(tmp_param_list[1]);
			}

			LoadLevel(tmp_param_list[0], FADE_SPEED_DEF, -0.2f);
		}
	}

	/// <summary>
	/// フェード中か否か
	/// </summary>
	/// <returns></returns>
	public static bool isFade()
	{
		return Instance.isFading;
	}

	/// <summary>
	/// シーン移動時のパラメータを切り離す
	/// </summary>
	/// <param name="scene"></param>
	/// <returns></returns>
	private List<string> GetParseSceneParam(string scene)
	{
		List<string> param_list = new List<string>();
		// "league2_result%3%5" gives ["league2_result","3","5"]; a name without '%' gives one
		// element, so entry 0 is always the scene name.
		string[] buffer = scene.Split(new char[] { '%' });
		for (int i = 0; i < buffer.Length; i++)
		{
			param_list.Add(buffer[i]);
		}
		return param_list;
	}
	
	// フェードを開始するコルーチン
	private IEnumerator TransScene(float a_interval, float a_interval_out)
	{
		//暗転の為のBlackBackをアクティブにする
		_blackback_sprite_render.gameObject.SetActive(true);

		//暗転
		// A second call while the running transition still fades out ends here, and that transition
		// loads the latest _scene_next. One that comes after the load began waits for it to end.
		if( isFading && isLoading == false )
		{
			yield break;
		}
		//既に暗転中の時はループで待つ
		while( isFading )
		{
			yield return 0;
		}
		if( isFading == false )
		{
			isFading = true;
			
			float out_time	= 0.0f;
			fadeAlpha = 0.0f;
			// The fade is time-based, not frame-based: a_interval 0.2 at 30 frames per second
			// takes about 7 frames, and the assignment after the loop pins the alpha at 1.
			while( out_time <= a_interval)
			{
				fadeAlpha = Mathf.Lerp(0.0f, 1.0f, out_time / a_interval);
				out_time += Time.deltaTime;
				
				yield return 0;
			}
			
			fadeAlpha = 1.0f;
		}

		//.._commonシーン以外では読み込みパネルを表示
		bool on_loading_panel = Application.loadedLevelName != "_common";
		if( on_loading_panel )
		{
				GameLib.GameMgr.GetInstance().StartLoadingPanel();
		}

		_scene_now = Application.loadedLevelName;

		GameLib.GameMgr	gamge_mgr	 = GameLib.GameMgr.GetInstance();
		CommonManager	active_page	 = gamge_mgr.GetActiveCommonMgr();
		
		//..ファーストシーンの場合はComonManagerが見つからない
		if(active_page)
		{
		// The old page passes through pre-end, audio end and end in that order, each polled once
		// per frame, before it is destroyed and disabled.
		active_page.StartPreEndSceneMain ();
		while( active_page.IsPreEndSceneOK () == false) 
		{
			//エンドシーン前の処理で他にやる処理があるのかもしれない
			//あったときのためにいくつか返すことに
			yield return 0;
		}
		
		active_page.StartAudioEndScene ();
		while (active_page.IsEndAudioOK () == false) 
		{
			yield return 0;
		}
		
			// エンドシーン
		active_page.StartEndScene ();
		
		while( true )
		{

			if( active_page.IsEndSceneOK() )
			{
				break;
			}
			
			yield return 0;
		}

		NaviChara.DisableChara();

		active_page.DestoryScene();
		active_page.gameObject.SetActive(false);

		//シーンのアセットをメモリ上に残す限り解放
		//..ただし、バックグラウンド処理を使わないと逆に重くなるかもしれない。
		Resources.UnloadUnusedAssets();

		}
		
		// シーンのロード開始
		DelaySprite.StartNewScene();
		isLoading = true;
		SetLoadLevel(_scene_next);

		//読み込みの待機
		while( _ao.isDone == false )
		{
			yield return 0;	// １フレーム待つ
		}
		
		// 次画面の開始
		CommonManager page = Common.GetFindCommonMgr();
		if( page != null )
		{
			// Hands over everything after the scene name: "league2_result%3" gives the page ["3"],
			// and a plain name gives an empty list.
			page.SetParamList(_param_list.GetRange(1, _param_list.Count-1));
			GameLib.GameMgr.GetInstance().SetActiveCommonMgr( page );

			//シーンが開始してもいいか待つ
			while( page.IsStartSceneAllOK() == false )
			{
				yield return 0;
			}
			
			page.StartAudioBeginScene();
			while( page.IsEndAudioBeginOK() == false ) 
			{
				yield return 0;
			}
		}
		else
		{
			Common.Log("CommonManagerを継承してるクラスが見当たりません。シーンに必ず必要です。");
		}
		
		
		//ロードアクションが終了するのを待つ
		while( GetLoadState() == LoadState.EXE )
		{
			yield return 0;
		}
		
		
		if(_scene_next == "adv" || _scene_next == "adv_scenario")
		{
			Adv.StdAdv._adv_force_id = -1;
		}

		if( on_loading_panel )
		{
			GameLib.GameMgr.GetInstance().EndLoadingPanel();
		}

		// 明転
		fadeAlpha = 1.0f;		
		
		float in_time	= 0.0f;
		while(in_time <= a_interval_out){
			fadeAlpha = Mathf.Lerp(1.0f, 0.0f, in_time / a_interval_out);
			in_time += Time.deltaTime;
			yield return 0;
		}
		fadeAlpha = 0.0f;
		_blackback_sprite_render.gameObject.SetActive(false);

		// The history fields change only after the fade-in, so during a transition _scene_now
		// still names the scene being left.
		_scene_back = _scene_now;
		_scene_now = _scene_next;

		ResetLoadAction();
		
		// Cleared last, which releases any coroutine waiting in the isFading loop.
		isFading = false;
		isLoading = false;
	}

	// 指定したシーンの読み込みを開始
	private void SetLoadLevel(string scene_name)
	{
		//..パラメータが存在するか
		_param_list = GetParseSceneParam(scene_name);
		//.. シーン名のみ取得
		scene_name = _param_list[0];

		// Resetting before the load keeps an earlier EXE from holding the fade-in; a scene that
		// calls SetLoadStart makes TransScene wait until the state changes again.
		ResetLoadAction();
		
		Common.Log("SetLoadLevel(" + scene_name + ")");
		_ao = Application.LoadLevelAsync(scene_name);				
	}
	
	/// <summary>
	/// 現在のシーンの名前をスタックに追加
	/// </summary>
	public void SetCurrentSceneName( string scene_name )
	{
		_scene_name_stack.Push( scene_name );
	}
	
	
	/// <summary>
	/// シーン履歴にあるシーン名を取得
	/// </summary>
	public string GetBackScene()
	{
		if( _scene_name_stack.Count <= 0 ){
			return "ownerroom";
		}
		return _scene_name_stack.Pop();
	}
	
	/// <summary>
	/// シーン履歴にあるシーン名を取得
	/// </summary>
	public string GetBackScenePeek()
	{
		if(_scene_name_stack.Count <= 0){
			return "ownerroom";
		}
		return _scene_name_stack.Peek();
	}
	
	public void GoBack(float a_interval = 0.2f){
		_is_set_current_scene_name = false;
		
		//back_scene_nameをロードするとownerroomの場合がある
		//つまりスタック数よりも多く戻ろうとすると破綻する
		
		string back_scene_name = "ownerroom";
		// Pops until the name differs from the scene on screen. Example: in "help" with stack
		// ["help","shop"], "help" is skipped and "shop" is loaded. An empty stack yields
		// "ownerroom", which ends the loop, and in "ownerroom" the first popped name is taken.
		do {
			back_scene_name = GetBackScene();
		} while (Application.loadedLevelName != "ownerroom" && Application.loadedLevelName == back_scene_name);

		LoadLevel(back_scene_name, a_interval);
		
	}
	
	/// <summary>
	/// シーンスタックを全部捨てて初期化
	/// </summary>
	public void ResetBack()
	{
		_scene_name_stack.Clear();
	}

	public	void	setSceneNext( string a_scene_next ){
		_scene_next	 = a_scene_next;
	}
	
	/// <summary>
	/// 次シーンが何なのか
	/// </summary>
	/// <returns></returns>
	public	string	getSceneNext(){
		return	_scene_next;
	}

	//-----------------------------------------------------------------

	///-------------------------------------------------------------------------------------------
	///	ロード状態

	//-----------------------------------------------------------------
	/// <summary>
	/// ロード状態リセット
	/// </summary>
	public virtual void ResetLoadAction()
	{
		SetLoadState(LoadState.NONE);
	}
	
	/// <summary>
	/// ロード状態の取得
	/// </summary>
	/// <returns></returns>
	public LoadState GetLoadState()
	{
		return _load_state;
	}


	/// <summary>
	/// ロード開始状態を通知
	/// </summary>
	public void SetLoadStart()
	{
		SetLoadState(LoadState.EXE);
	}
	/// <summary>
	/// ロード終了状態を通知
	/// </summary>
	public void SetLoadEnd()
	{
		SetLoadState(LoadState.END);
	}
	/// <summary>
	/// ロード通信の状態を通知
	/// </summary>
	/// <param name="state">ロード状態</param>
	public void SetLoadState(LoadState state)
	{
		_load_state = state;
	}

	/// <summary>
	/// マッチング中にマスタデータが変更されていた時、新しい情報に切り替える
	/// </summary>
	private void CheckMatching()
	{
		// "league_result%2" becomes "league2_result%2", and "league" or "league%1" becomes
		// "league2_select" or "league2_select%1"; Replace rewrites every occurrence of the text.
		if (_scene_next.Contains("league_result"))
		{
			_scene_next = _scene_next.Replace("league_result", "league2_result");
		}
		else
		if(_scene_next == "league" || _scene_next.Contains("league%") )
		{
			_scene_next = _scene_next.Replace("league", "league2_select");
		}

		/// 除外した時は returnで置き換えない
		if( _matching_check_exclude.Contains(_scene_next) == false )
		{
			// The exclusion list needs an exact match, so a name that carries '%' parameters is
			// always checked. League states not listed below leave the name unchanged.
			int	state	 = GameLib.GameMgr.GetInstance().GetLeagueState();
			switch( state )
			{
			case (int)map.Def.State.ACCEPT:		// マッチング開始
			case (int)map.Def.State.MATCHING:	// マッチング中
			case (int)map.Def.State.DISPATCHED:	// 派遣し終わった状態
				_scene_next	 = LeagueGame2.LeagueGame2.GetSceneName();
				break;
			case (int)map.Def.State.HALFTIME:	// ハーフタイム中
				_scene_next	 = "league_game_halftime";
				break;
			// Keeps the '%' parameters only when the request already names this scene:
			// "league2_result%7" stays as it is, and "shop%7" becomes plain "league2_result".
			case 5:
				string scene	 = "league2_result";
				
				int idx	 = _scene_next.IndexOf("%");
				if( idx != -1 )
				{
					//..リザルト画面はパラメータが入ってるのでその処理
					string scene1	 = _scene_next.Substring(0, idx);
					string scene2	 = _scene_next.Substring(idx, _scene_next.Length-idx);
					if( scene1 == scene )
					{
						scene	 += scene2;
					}
				}
				
				_scene_next	 = scene;
				break;
			}
		}
	}

	// Menu を長押ししない対策
	private void ReleaseMenu()
	{
		// Compared after CheckMatching, by exact name only.
		string[] array	 = new string[]{
				"_common",
				"title",
				"caution",
				"adv_scenario",
				"league_game2",
				"league_game_halftime",
				"login_bonus",
				"scout_production",
				"scout_first",
				"scout_mira",
				"scout_shiratori",
				"scout_vividTown",
				};
		
		for( int i=0; i<array.Length; ++i )
		{
			// 途中で置き換えはしない
			if( _scene_next == array[i] )
			{
				GameLib.GameMgr.GetInstance().ReleaseMenu();
				return;
			}
		}

		GameLib.GameMgr.GetInstance().ReleaseFooter();
		GameLib.GameMgr.GetInstance().SetActiveMenu(false);
	}
}
