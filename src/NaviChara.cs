/*
 * Shows a navigator character who speaks lines of dialogue (serifs). Its static loader asks the
 * server only for characters with no cached serifs. It then queues character and voice assets
 * under one bundle key and keeps a loading flag set until they finish. Each instance filters
 * serifs for a place by time, season, favor, injury and touch conditions, and keeps the
 * highest-priority ones. It stores them as numbered comment groups and cycles through the groups
 * with message-window callbacks and coroutines. Tap serifs are drawn when the tap count is
 * divisible by their TOUCH parameter. Call LoadSerifData and wait for IsLoadingSerifData to be
 * false, then SetChara, SetSerifForList and UpdateComment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

/// <summary>
/// Derives from ButtonAction so a tap on the character runs the handler installed by
/// SetTapCommentData through SetActionFunction.
/// </summary>
public class NaviChara : ButtonAction
{
	/// <summary>
	/// Wait in milliseconds: NextComment and AgainComment divide it by 1000, so 1000 gives a
	/// one-second pause.
	/// </summary>
	private const int _default_wait = 1000;
	/// <summary>
	/// One key groups every asset queued by the loaders. The loaders wait on this key in
	/// IsEndLoadAsset, and ReleaseAssetSerifData frees by it.
	/// </summary>
	public const string bundle_loead_key = "SerifAssetBundleKey";
	
	
	/// <summary>
	/// Instances register here from SetChara, SetSerifForList and the SetComment methods, once
	/// each. DisableChara deactivates and empties the list, and an instance rejoins on its next
	/// such call.
	/// </summary>
	private static List<NaviChara> _navi_chara_list = new List<NaviChara>();
	/// <summary>
	/// Write-only switch read by the tap handler. When false, taps neither count nor speak.
	/// </summary>
	public bool is_tap
	{
		set { _is_tap = value; }
	}
	
	
	/// <summary>
	/// Cast from SerifData._action integers. SetAction maps each value to a jump or a shake, and
	/// NONE only stops the running motion.
	/// </summary>
	public enum ACTION : int
	{
		NONE,
		HOP,
		HOP_3,
		BOW,
		TREMBLE,
	}
	/// <summary>
	/// These integers are compared with SerifData._place and passed as the place to GetSerifData,
	/// so they must match the server's place numbers. EXCHANGE_TOP is set to 3 explicitly, apart
	/// from both numbered runs.
	/// </summary>
	public enum PLACE_ID : int
	{
		RESULT_TRAINING    = 5,
		RESULT_TRAINING_GOOD,
		RESULT_PRESENT_GOOD,
		RESULT_PRESENT_BAD,
		RESULT_APPEARANCE,
		FEEL_THANK,
		LEAGUE_MVP,
		GAME_SHOOT,
		GAME_SAVE,
		GAME_WIN,
		GAME_LOSE,
		GAME_DRAW,
		FEEL_REMINDER,
		LEAGUE_CAPTAIN,
		ALARM,
		BOARD_S_VENUS_UP,

		ALL = 100,
		OWNER_ROOM,
		SHOP,
		CHALLENGE,
		SCENARIO,
		FRIEND,
		TREATMENT,
		PRESENT,
		VALSATIA_LIST,
		LEAGUE_SELECT_FRIENDMATCH,
		BINGO,
		EXCHANGE_TOP = 3,



	}
	/// <summary>
	/// Integers read from condition["id"]. NONE and any unlisted id hit no switch case, so they
	/// never block a serif.
	/// </summary>
	public enum CONDITION_ID : int
	{
		NONE,
		TOUCH,					// 1	
		TIME,					// 2	0:朝,1:昼,2:夕方,3:夜
		FAVOR,					// 3	0:恋愛不可,1:友情,2:親友,3:大好き
		INJURY,					// 4	0:健康,1:ケガ
		SEASON,					// 5	0:春,1:夏,2:秋,3:冬
	}

	/// <summary>
	/// One candidate line in a comment group. UpdateComment uses it as a dictionary key, and struct
	/// equality compares fields, so entries in one group must differ in some field.
	/// </summary>
	private struct COMMENT_DATA
	{
		public int				_rate;
		public int				_chara;
		public StdChara.FACE	_face;
		public bool				_dere;
		public string			_name;
		public string			_comment;
		public bool				_mouth_anim;
		public int				_wait;
		public ACTION			_action;
	}





	/* ======================================
	 * MEMBER
	-------------------------------------- */
	private Dictionary<int, List<COMMENT_DATA>> _comment_data = new Dictionary<int, List<COMMENT_DATA>>();
											
	/// <summary>
	/// Order key of the group shown last, or -1 before any. UpdateComment moves to the next larger
	/// key.
	/// </summary>
	private int	_comment_order = -1;

	/// <summary>
	/// Tap serifs keyed by serif id. Each value holds "serif_data" (the SerifData) and "count" (the
	/// TOUCH parameter used as the tap divisor).
	/// </summary>
	private Dictionary<int, Dictionary<string, object>> _tap_comment_data = new Dictionary<int, Dictionary<string, object>>();
	/// <summary>
	/// Taps since the last SetTapCommentData. It is also the text substituted for #TOUCH_COUNT# in
	/// comments.
	/// </summary>
	private int _tap_count;

	/// <summary>
	/// The comment last drawn by UpdateComment. AgainComment shows it again.
	/// </summary>
	private COMMENT_DATA _comment_data_now;



	public	CharaBase		_chara;
	public	Message			_msg;
	[SerializeField] 
	private TextUnit		_text_name;
	[SerializeField]
	private ButtonAction	_tap_message;
	/// <summary>
	/// True while a tap voice reaction plays. Update then leaves the mouth alone, and SetComment
	/// and SetCommentNext change only the text.
	/// </summary>
	private bool			_reaction;
	/// <summary>
	/// Pose and costume are remembered by SetChara, because the comment methods receive only a
	/// character id. The costume also selects the voice in PlayNaviVoice.
	/// </summary>
	private int				_pose;
	private int				_costume;
	/// <summary>
	/// When false, Update keeps the mouth closed. The comment methods set it from each serif's
	/// mouth-animation flag.
	/// </summary>
	public	bool			_mouse_anim	= true;
	[SerializeField]
	private int _message_line = 22;	// メッセージウィンドウの行数

	private bool _is_tap = true;		// タップ可能


	/* ======================================
	 * STATIC ACCESSOR
	-------------------------------------- */
	public static bool		IsLoadingSerifData()
	{
		// True from LoadSerifData until its coroutine has finished every load it queued.
		return _is_loading;
	}




	/* ======================================
	 * STATIC PRIVATE
	-------------------------------------- */
	static bool _is_loading = false;







	/* ======================================
	 *  STATIC PUBLIC
	-------------------------------------- */
	public static bool LoadSerifData(MonoBehaviour a_mono_behaviour ,List<int> a_chara_id_list, int a_place=-1, bool a_costume_all=false )
														
														
	{
		// Set before the coroutine starts as well, so a caller polling right after this call
		// already sees loading.
		_is_loading = true;
		// The coroutine runs on the caller's MonoBehaviour, so it lives only as long as that
		// object keeps running coroutines.
		a_mono_behaviour.StartCoroutine( LoadAssetSerifData_old( a_mono_behaviour, a_chara_id_list, a_place ,a_costume_all) );


		// The result is always true. Completion is reported only through IsLoadingSerifData.
		return true;
	}

	// コスチュームチェック付きのロード処理
	static IEnumerator LoadAssetSerifData_old(MonoBehaviour a_mono_behaviour, List<int> a_chara_id_list, int a_place,bool a_all_costume = false )
												
	{
		_is_loading = true;


		HttpLoader http_loader = new HttpLoader();
		GameMgr game_mgr = GameMgr.GetInstance();

		// Only characters whose cached serifs come back null from GetSerifData with place -1 are
		// requested. If all are cached, the server call is skipped.
		List<int> load_chara_id_list = new List<int>();
		foreach(int chara_id in a_chara_id_list)
		{
			if(game_mgr.GetSerifData(chara_id,-1,true) == null)
			{
				load_chara_id_list.Add(chara_id);
			}
		}


		// chara_idがすべて読み込まれている場合
		// get_serif_dataが空で返してくるのでそのまま処理してもいいがｻｰﾊﾞをへらすためにはいる

		bool serif_load = false;
		if(load_chara_id_list.Count > 0 )
		{
			http_loader.Startup();

			// セリフイベントテーブルを読みにいく
			http_loader.AddRequest( 
				"get_serif_data", 
				Common.GetWebServerURL( "web/chara/get_serif_data.php" ),
				new Dictionary<string, object>
				{
					{ "chara_id", Common.JoinText(load_chara_id_list,",") },
				});

			http_loader.StartRequest();
			serif_load = true;
		}

			if(serif_load)
			{
				// Yields one frame at a time until every queued HTTP request reports complete.
				while (!http_loader.IsCmpAll())
				{
					yield return 0;
				}


				// セリフデータの保存
				Dictionary<string, object> ret_data = http_loader.GetResponceData( "get_serif_data" );
				// The response must contain serif_data. special_user_data is optional and is
				// stored only when present.
				GameMgr.GetInstance().SetSerifData( ret_data["serif_data"] );
				if(ret_data.ContainsKey("special_user_data"))
				{
					GameMgr.GetInstance().SetSpecialUserData( ret_data["special_user_data"] );
				}
			}

		// セリフから読み込むボイス番号
		foreach( int chara_id in a_chara_id_list )
		{
			// Owned-character data for the whole input list, keyed by character id. It is fetched
			// again on each pass.
			Dictionary<int, StdChara.CharaDataEx> chara_data = GameMgr.GetInstance().GetCharaDataArray_fromCharaId(a_chara_id_list.ToArray());

			// The place filter applies only to the -1 entry. A specific character uses place -1,
			// meaning its serifs for all places.
			int place_id = (chara_id==-1)?a_place:-1;
			Dictionary<string, int>[] chara_list = GameMgr.GetInstance().GetSerifDataCharaIdExtra(chara_id, place_id , true);

			List<int> loaded_list = new List<int>();
			foreach(Dictionary<string,int> chara in chara_list)
			{
				// If the player owns the character, their current pose and costume replace the
				// serif's own, so the variant shown is the one that gets loaded.
				if( chara_data.ContainsKey(chara["chara_id"]))
				{
					chara["pose"] = chara_data[chara["chara_id"]]._pose;
					chara["costume"] = chara_data[chara["chara_id"]]._costume;
				}

				// CharaFormat builds a numeric string that is parsed to int. Duplicates are
				// skipped so each variant is queued once.
				string chara_no = StdChara.CharaFormat( chara["chara_id"], chara["pose"], chara["costume"] ) ;
				if(!loaded_list.Contains(int.Parse(chara_no)))
				{
					loaded_list.Add( int.Parse(chara_no) );
				}	
			}

			// キャラクターの事前データの読み込み
			GameMgr.GetInstance().StartLoad_Chara_ToDisk_ToMemory(
				loaded_list,
				bundle_loead_key);


			// Voice types per character. Types 5 and 4 pass the special user id (or -1), types 4
			// and 3 depend on costume, and any other type is loaded by type number alone.
			Dictionary<int, List<int>> voice_list = GameMgr.GetInstance().GetSerifDataCharaVoiceExtra(chara_id, place_id,true);
			foreach( int chara in voice_list.Keys )
			{
				foreach( int type in voice_list[chara] )
				{
					// ユーザー固有ボイス 
					if( type == 5)
					{
						int user = -1;
						SpecialUserData special_data = GameMgr.GetInstance().GetSpecialUserData(chara);
						if( special_data != null)
						{
							user = special_data._user_id;
						}

						GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice5(a_mono_behaviour,chara,user ,bundle_loead_key);

					}
					else if( type == 4 )
					{
						int user = -1;
						SpecialUserData special_data = GameMgr.GetInstance().GetSpecialUserData(chara);
						if( special_data != null)
						{
							user = special_data._user_id;
						}
						// 全コスチュームボイスセリフ
						if( a_all_costume && chara_data.ContainsKey(chara) )
						{
							// With a_all_costume, one voice load is queued for the costume of
							// every appearance the player owns. Otherwise only the current costume
							// is loaded.
							foreach( string appearance in chara_data[chara]._appearance_data.Keys)
							{
								Dictionary<string, int> appearance_data = StdChara.CharaAppearance(appearance);
								int costume = appearance_data["costume"];
								
								GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice4(a_mono_behaviour,chara,costume,user,bundle_loead_key);

							}
						}
						else
						{
							// A character the player doesn't own falls back to costume 0.
							int costume = chara_data.ContainsKey(chara)?chara_data[chara]._costume:0;
							GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice4(a_mono_behaviour,chara,costume,user,bundle_loead_key);

						}
					}
					else if( type == 3 )
					{




						// 全コスチュームボイスセリフ
						if( a_all_costume && chara_data.ContainsKey(chara) )
						{
							foreach( string appearance in chara_data[chara]._appearance_data.Keys)
							{
								Dictionary<string, int> appearance_data = StdChara.CharaAppearance(appearance);
								int costume = appearance_data["costume"];
								
								GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice3(a_mono_behaviour,chara,costume,bundle_loead_key);

							}
						}
						else
						{
							int costume = chara_data.ContainsKey(chara)?chara_data[chara]._costume:0;
							GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice3(a_mono_behaviour,chara,costume,bundle_loead_key);

						}

					}
					else
					{
						GameAssetMgr.GetInstance().StartLoadAsset_CharaVoice(a_mono_behaviour,chara,type,bundle_loead_key);

					}

				}
			}
		}


		// キャラクターの事前データ読み込み終わる
		while(!GameAssetMgr.GetInstance().IsEndLoadAsset(bundle_loead_key))
		{
			yield return 0;
		}

		// Resources上のデータの読み込み終わる
		while (GameMgr.GetInstance().IsLoading_Chara()) 
		{
			yield return 0;
		}


		// Cleared only after the bundle-key assets and the character resource loads have both
		// finished.
		_is_loading = false;
	}

	/// <summary>
	/// Builds the same character asset list as the loader above, but hands voice work to a
	/// CharaVoiceLoader. It sends no server request, and clears _is_loading after both kinds of
	/// load end.
	/// </summary>
	static IEnumerator LoadAssetSerifData( MonoBehaviour a_mono_behaviour ,List<int> a_chara_id_list , int a_place )
	{
		GameMgr game_mgr = GameMgr.GetInstance();
		
		List<int> load_chara_id_list = new List<int>();
		foreach(int chara_id in a_chara_id_list)
		{
			if(game_mgr.GetSerifData(chara_id,-1,true) == null)
			{
				break;
			}
		}

		CharaVoiceLoader chara_voice_loader = new CharaVoiceLoader();
		// セリフから読み込むキャラクターのリスト作成
		foreach( int chara_id in a_chara_id_list )
		{
			Dictionary<int, StdChara.CharaDataEx> chara_data = GameMgr.GetInstance().GetCharaDataArray_fromCharaId(a_chara_id_list.ToArray());

			int place_id = (chara_id==-1)?a_place:-1;
			Dictionary<string, int>[] chara_list = GameMgr.GetInstance().GetSerifDataCharaIdExtra(chara_id, place_id,true);

			List<int> loaded_list = new List<int>();
			foreach(Dictionary<string,int> chara in chara_list)
			{
				if( chara_data.ContainsKey(chara["chara_id"]))
				{
					chara["pose"] = chara_data[chara["chara_id"]]._pose;
					chara["costume"] = chara_data[chara["chara_id"]]._costume;
				}

				string chara_no = StdChara.CharaFormat( chara["chara_id"], chara["pose"], chara["costume"] ) ;
				if(!loaded_list.Contains(int.Parse(chara_no)))
				{
					loaded_list.Add( int.Parse(chara_no) );
				}	
				

				// Each serif's pose, costume and place are queued with the voice loader, which
				// runs after all characters are listed.
				chara_voice_loader.AddLoadData(chara_id, chara ["pose"],chara["costume"],place_id);
				
			}

			// キャラクターの事前データの読み込み
			GameMgr.GetInstance().StartLoad_Chara_ToDisk_ToMemory(
				loaded_list,
				bundle_loead_key);

		}


		// The voice loader's own coroutine runs beside this one on the caller's behaviour. Both
		// are awaited below.
		a_mono_behaviour.StartCoroutine(chara_voice_loader.LoadSerifData(a_mono_behaviour));



		while(GameMgr.GetInstance().IsLoading_Chara())
		{
			yield return 0;
		}

		while(!chara_voice_loader.IsEndLoad())
		{
			yield return 0;
		}


		_is_loading = false;
	}



	/* ======================================
	 * STATIC PUBLIC
	-------------------------------------- */
	// 全ナビキャラを非表示にする
	public static void DisableChara()
	{
		// Entries may have been destroyed since they registered, so null entries are skipped
		// rather than touched.
		if(_navi_chara_list == null)
		{
			return;
		}

		for(int i=0;i<_navi_chara_list.Count;i++)
		{
			if(_navi_chara_list[i] == null)
			{
				continue;
			}
			_navi_chara_list[i].gameObject.SetActive(false);
		}
		_navi_chara_list.Clear();
	}

	// ロードしたセリフのデータを解放
	public static void ReleaseAssetSerifData()
	{
		// Instances are hidden before their bundle-key assets are released.
		DisableChara();
		GameAssetMgr.GetInstance().ReleaseAsset(bundle_loead_key);
	}
	
	
	
	
	
	public static SerifData LotSerifData(SerifData[] a_serif_list)
	{
		// An empty array yields a new empty SerifData rather than null.
		if(a_serif_list.Length <= 0)
		{
			return new SerifData();
		}
		
		Dictionary<SerifData, int> lot_list = new Dictionary<SerifData, int>();
		for(int i=0; i<a_serif_list.Length; i++)
		{
			// Each serif is weighted by its _rate for Common.DrawLot.
			lot_list.Add(a_serif_list[i], a_serif_list[i]._rate);
		}
		return Common.DrawLot(lot_list);
	}















	/* ======================================
	 * MONO FUNCTION
	-------------------------------------- */
	public override void Awake()
	{
		base.Awake();

		// Turns off the base button's decision state and its colour and scale flags for this
		// character.
		SetDecisionState(ButtonAction.State.NONE);
		_color_flg = false;
		_scale_flg = false;

	}

	public override void Start () 
	{
		base.Start();


	}

	public override void Update () 
	{
		base.Update();

		// While no reaction plays, the mouth stays closed while _msg reports a wait and opens
		// otherwise. The current-state checks avoid re-setting it every frame.
		if(!_reaction)
		{
			if(_mouse_anim)
			{
				if(_msg.IsMessageWait() && _chara.GetMouthAnim())
				{
					_chara.SetMouthAnim(false);
				}
				else if(!_msg.IsMessageWait() && !_chara.GetMouthAnim())
				{
					_chara.SetMouthAnim(true);
				}
			}
			else
			{
				_chara.SetMouthAnim(false);
			}
		}
	}
	
	
	
	/* ======================================
	 * GET ACCESSOR
	-------------------------------------- */
	public int GetChara()
	{
		return _chara.GetChara();
	}
	public int GetPose()
	{
		return _chara.GetPose();
	}
	public int GetCostume()
	{
		return _chara.GetCostume();
	}

	
	
	
	
	/* ======================================
	 * SERIF FUNCTION
	-------------------------------------- */
	public void SetChara(StdChara.CharaDataEx a_chara_data, StdChara.FACE a_face=StdChara.FACE.BASIC, bool a_dere=false)
	{
		SetChara(a_chara_data._chara_id,a_chara_data._pose, a_chara_data._costume,a_face,a_dere);
	}
	
	public void SetChara(int a_chara_id,int a_pose,int a_costume,StdChara.FACE a_face=StdChara.FACE.BASIC, bool a_dere=false,bool is_update = false)
	{
		// 表情が同じ画像を指定する場合の対策
		_chara.ClearSpriteCache();

		// Kept for the comment methods, which re-init the character with these values.
		_pose = a_pose;
		_costume = a_costume;

		_chara.InitBase(a_chara_id,a_pose,a_costume,is_update);
		_chara.InitFace(a_face,true);
		_chara.SetDere(a_dere);

		// 親に属していなかったら親に登録する
		if(!_navi_chara_list.Contains(this))
		{
			_navi_chara_list.Add(this);
		}
	}


	// 条件を満たしているか
	public static bool IsSerifCondition(SerifData a_serif_data, StdChara.CharaDataEx a_chara_data,ref bool a_is_tap)
	{

		// Time zone and season are read once from the current time and used for every condition.
		TimeManager.TIME_ZONE time_zone = TimeManager.GetTimeZone( TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss") );
		TimeManager.SEASON season = TimeManager.GetSeason( TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss") );

		// Every condition must pass: the first failing one returns false. TOUCH never fails; it
		// only sets a_is_tap to true, which is never reset here.
		if(a_serif_data._conditions_ary.Length > 0 )
		{
			foreach ( Dictionary<string, int> condition in a_serif_data._conditions_ary)
			{
				switch((CONDITION_ID)condition["id"])
				{
					case CONDITION_ID.TOUCH:
						a_is_tap = true;
						break;
					case CONDITION_ID.TIME:
						if((int)time_zone != condition["param"])
						{
							return false;
						}
						break;
					case CONDITION_ID.FAVOR:
						// FAVOR and INJURY pass unchecked when no character data is given.
						if(a_chara_data == null)
						{
							break;
						}
						int favor = 0;											
						if(a_chara_data != null)								
						{															
							favor = a_chara_data._now_appearance_data._favor;	
						}
						// Favor bands: param 0 needs at least 100, 1 needs 100–299, 2 needs
						// 300–499, 3 needs at least 500. A favor of 350 passes params 0 and 2 and
						// fails 1 and 3.
						if((condition["param"] == 0 && favor >= 100) ||
							(condition["param"] == 1 && favor >= 100 && favor < 300) ||
							(condition["param"] == 2 && favor >= 300 && favor < 500) ||
							(condition["param"] == 3 && favor >= 500))
						{
						}
						else
						{
							return false;
						}
						break;
					case CONDITION_ID.INJURY:
						if(a_chara_data == null)
						{
							break;
						}
				// Param 0 needs GetInjury() equal to 0. Param 1 needs it to be 1 or more.
				if((condition["param"] == 0 && a_chara_data.GetInjury() == 0) ||
					(condition["param"] == 1 && a_chara_data.GetInjury() >= 1))
						{
						}
						else
						{
							return false;
						}
						break;
					case CONDITION_ID.SEASON:
						if((int)season != condition["param"])
						{
							return false;
						}
						break;
				}
			}
		}

		return true;
	}

	//リストのセリフ
	public void SetSerifForList( PLACE_ID a_place, int a_chara_id = -1, Dictionary<int, StdChara.CharaDataEx> a_chara_data = null)
	{
		//キャラクター  コメントデータ
		_comment_data = new Dictionary<int, List<COMMENT_DATA>>();

		// A character id survives only for OWNER_ROOM and TREATMENT. For SHOP with id 12, for
		// example, the id becomes -1 and place-wide serifs are used.
		if(a_place != PLACE_ID.OWNER_ROOM || a_chara_id == -1 )
		{
			if( a_place != PLACE_ID.TREATMENT || a_chara_id == -1 )
			{
				a_chara_id = -1;
			}
		}

		var game_mgr = GameMgr.GetInstance();
		// controlで作ったセリフ
		var a_serif_data	= game_mgr.GetSerifData( a_chara_id, (int)a_place ,true );
				

		// The character's serifs for all places are fetched only when a specific id was kept. They
		// supply extra tap serifs further down.
		var a_all_place_data	= ( a_place != (PLACE_ID)(-1) && a_chara_id != -1 ) ? game_mgr.GetSerifData( a_chara_id, -1 ,true ) : null;
		// With no data the method returns before any tap handler is installed or the instance
		// registers.
		if( a_serif_data == null )
		{
			return;
		}

		TimeManager.TIME_ZONE time_zone = TimeManager.GetTimeZone( TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss") );
		TimeManager.SEASON season = TimeManager.GetSeason( TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss") );
		
		List<SerifData> serif_list = new List<SerifData>();
		Dictionary<int, SerifData> tap_serif_list = new Dictionary<int,SerifData>();
		// Starting at -1 lets the first serif with priority 0 or more start a list.
		int priority = -1;
		int tap_priority = -1;

		for(int i = 0; i < a_serif_data.Length; i++)
		{
			// Unlike IsSerifCondition, a failing condition only clears is_arrow and the loop moves
			// to the next condition, so TOUCH is still noted.
			bool tap_flg = false;
			bool is_arrow = true;
			if(a_serif_data[i]._conditions_ary.Length > 0 )
			{
				foreach ( Dictionary<string, int> condition in a_serif_data[i]._conditions_ary)
				{
					switch((CONDITION_ID)condition["id"])
					{
						case CONDITION_ID.TOUCH:
							tap_flg = true;
							continue;
						case CONDITION_ID.TIME:
							if((int)time_zone != condition["param"])
							{
								is_arrow = false;
							}
							continue;
						case CONDITION_ID.FAVOR:
							if(a_chara_data == null)
							{
								continue;
							}
							// Serifs for characters missing from a_chara_data pass FAVOR and
							// INJURY unchecked.
							if(a_chara_data.ContainsKey(a_serif_data[i]._chara_id) )
							{
								int favor = a_chara_data[a_serif_data[i]._chara_id]._now_appearance_data._favor;
								if((condition["param"] == 0 && favor >= 100) ||
								   (condition["param"] == 1 && favor >= 100 && favor < 300) ||
								   (condition["param"] == 2 && favor >= 300 && favor < 500) ||
								   (condition["param"] == 3 && favor >= 500))
								{
								}
								else
								{
									is_arrow = false;
									continue;
								}
							}
							continue;
						case CONDITION_ID.INJURY:
							if(a_chara_data == null)
							{
								continue;
							}
							if(a_chara_data.ContainsKey(a_serif_data[i]._chara_id) )
							{
								int injury = int.Parse( a_chara_data[a_serif_data[i]._chara_id].GetInjury().ToString() );
								if((condition["param"] == 0 && injury == 0) ||
								   (condition["param"] == 1 && injury >= 1))
								{
								}
								else
								{
									is_arrow = false;
									continue;
								}
							}
							continue;
						case CONDITION_ID.SEASON:
						if((int)season != condition["param"])
							{
								is_arrow = false;
								continue;
							}
							continue;
					}
				}
			}

			// 場所があっているか
			if( is_arrow )
			{
				// Non-tap serifs must match the place exactly and only the top priority survives.
				// Priorities 2, 5, 5, 3 leave the two 5s.
				if(!tap_flg)
				{
					if(a_serif_data[i]._place == (int)a_place)
					{
						if(priority < a_serif_data[i]._priority)
						{
							serif_list.Clear();
							serif_list.Add(a_serif_data[i]);
							priority = a_serif_data[i]._priority;
						}
						else if(priority == a_serif_data[i]._priority)
						{
							serif_list.Add(a_serif_data[i]);
						}
					}
				}
				else
				{
					// タップ
					if((!string.IsNullOrEmpty(a_serif_data[i]._voice)))
					{
						// Tap serifs need a non-empty voice, and their place is not checked. They
						// are kept by top priority like the others, keyed by serif id.
						if(tap_priority < a_serif_data[i]._priority)
						{
							tap_serif_list.Clear();
							tap_serif_list.Add(a_serif_data[i]._serif_id , a_serif_data[i]);
							tap_priority = a_serif_data[i]._priority;
						}
						else if(tap_priority == a_serif_data[i]._priority)
						{
							tap_serif_list.Add(a_serif_data[i]._serif_id , a_serif_data[i]);
						}
					}
				}
			}
		}
		
		//カテゴリー別表示セリフ
		AddCommentData( serif_list.ToArray() );
		// all で探す
		if(a_all_place_data != null)
		{
			for(int i = 0; i < a_all_place_data.Length; i++)
			{
				// 優先度が合わないものは、登録できない
				if(a_all_place_data[i]._priority < tap_priority)
				{
					continue;
				}
					
				// 条件が特殊なものは表示しない
				bool tap_flg = false;
				// Only TOUCH is looked at here. SetTapCommentData re-checks time, favor, injury
				// and season for every tap serif.
				if(a_all_place_data[i]._conditions_ary.Length > 0 )
				{
					foreach ( Dictionary<string, int> condition in a_all_place_data[i]._conditions_ary)
					{
						CONDITION_ID id = (CONDITION_ID)condition["id"];
						
						if(id == CONDITION_ID.TOUCH)
						{
							tap_flg = true;
							continue;
						}
					}
				}
					
					// 重複しないように表示
				if(tap_flg)
				{
					// Skips a serif id already taken from the place list, so the same line is not
					// added twice.
					if(tap_serif_list.ContainsKey(a_all_place_data[i]._serif_id))
					{
						continue;
					}
					
					if((!string.IsNullOrEmpty(a_all_place_data[i]._voice)))
					{
						tap_serif_list.Add(a_all_place_data[i]._serif_id , a_all_place_data[i]);
					}
				}
				
			}
			
		}
		
			// The tap handler is replaced only when tap serifs were found. Otherwise any handler
			// set earlier stays.
			if(tap_serif_list.Count > 0)
			{
				//タップセリフ
				SetTapCommentData(new List<SerifData>(tap_serif_list.Values).ToArray() );
			}
		
		
			// Tapping the message window advances to the next comment group through UpdateComment.
			if(_tap_message!=null)
			{
				_tap_message._color_flg = false;
				_tap_message.SetDecisionState(ButtonAction.State.NONE);

                _tap_message.SetActionFunction(() => {
                    UpdateComment();
                }
                );
			}
		
		// 親に属していなかったら親に登録する
		if(!_navi_chara_list.Contains(this))
		{
			_navi_chara_list.Add(this);
		}
	
	}


	private void SetTapCommentData(SerifData[] a_list)
	{
		TimeManager.TIME_ZONE time_zone = TimeManager.GetTimeZone( TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss") );
		TimeManager.SEASON season = TimeManager.GetSeason( TimeManager.GetNowTime("yyyy-MM-dd HH:mm:ss") );
		
		// Each call restarts tap counting from zero and discards earlier tap serifs.
		_tap_count = 0;
		_tap_comment_data.Clear();
		
		for(int i = 0; i < a_list.Length; i++)
		{
			// Conditions are re-checked with each serif's own character data. A null lookup lets
			// FAVOR and INJURY pass.
			StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData_fromCharaId(a_list[i]._chara_id);
			int count = -1;
			bool is_arrow = true;
			if(a_list[i]._conditions_ary.Length > 0 )
			{
				foreach ( Dictionary<string, int> condition in a_list[i]._conditions_ary)
				{
					switch((CONDITION_ID)condition["id"])
					{
						case CONDITION_ID.TOUCH:
							count = condition["param"];
							continue;
						case CONDITION_ID.TIME:
							if((int)time_zone != condition["param"])
							{
								is_arrow = false;
							}
							continue;
						case CONDITION_ID.FAVOR:
							if(chara_data == null)
							{
								continue;
							}
							int favor = chara_data._now_appearance_data._favor;
							if((condition["param"] == 0 && favor >= 100) ||
								(condition["param"] == 1 && favor >= 100 && favor < 300) ||
								(condition["param"] == 2 && favor >= 300 && favor < 500) ||
								(condition["param"] == 3 && favor >= 500))
							{
							}
							else
							{
								is_arrow = false;
								continue;
							}
							continue;
						case CONDITION_ID.INJURY:
							if(chara_data == null)
							{
								continue;
							}
							int injury = int.Parse(chara_data.GetInjury().ToString());
							if((condition["param"] == 0 && injury == 0) ||
								(condition["param"] == 1 && injury >= 1))
							{
							}
							else
							{
								is_arrow = false;
								continue;
							}
							continue;
						case CONDITION_ID.SEASON:
						if((int)season != condition["param"])
							{
								is_arrow = false;
							}
							continue;
					}
				}
			}
			
			// A serif needs a TOUCH count above zero. That keeps the modulo below from dividing by
			// zero and leaves out serifs with no TOUCH condition. If an id appears twice, the
			// first one wins.
			if(is_arrow && count > 0)
			{
				Dictionary<string, object> data = new Dictionary<string,object>();
				data["serif_data"] = a_list[i];
				data["count"] = count;
				if(!_tap_comment_data.ContainsKey( a_list[i]._serif_id ))
				{
					_tap_comment_data.Add(a_list[i]._serif_id, data);
				}
			}
		}

		// Each tap raises _tap_count, and a serif is eligible when the count divides evenly by its
		// divisor. With divisors 3 and 5, tap 15 makes both eligible and the higher priority (or a
		// rate draw on a tie) wins, while tap 4 shows nothing.
		SetActionFunction( () => {
			if(!_is_tap)
			{return;}
				_tap_count++;
				
				int priority = -1;
				Dictionary<SerifData, int> lot_list = new Dictionary<SerifData, int>();
				
				foreach(int key in _tap_comment_data.Keys)
				{
					if(_tap_count % (int)_tap_comment_data[key]["count"] == 0)
					{
						if(priority < (_tap_comment_data[key]["serif_data"] as SerifData)._priority)
						{
							lot_list.Clear();
							lot_list.Add((SerifData)_tap_comment_data[key]["serif_data"],(_tap_comment_data[key]["serif_data"] as SerifData)._rate);
							priority = (_tap_comment_data[key]["serif_data"] as SerifData)._priority;
						}
						else if(priority == (_tap_comment_data[key]["serif_data"] as SerifData)._priority)
						{
							lot_list.Add((SerifData)_tap_comment_data[key]["serif_data"],(_tap_comment_data[key]["serif_data"] as SerifData)._rate);
						}
					}
				}
				
				if(lot_list.Count > 0)
				{
					SerifData serif_data = Common.DrawLot(lot_list);
					// Tap reactions always pass true for the voice flag, so a voice with three
					// parts is played.
					SetCommentReaction(serif_data._name, serif_data._serif, serif_data._mouth_anim, serif_data._chara_id, StdChara.ChangeFaceForInt(serif_data._face) , serif_data._dere_flg == 1 , serif_data._wait_time, (NaviChara.ACTION)serif_data._action, serif_data._voice ,true);
				}
		}
				
			);
	}

	/// <summary>
	/// Comments are grouped by order number, and _rate is each entry's weight when UpdateComment
	/// draws within a group.
	/// </summary>
	public void AddCommentData( int a_order, int a_rate, int a_chara, StdChara.FACE a_face, bool a_dere, string a_name, string a_comment, bool a_mouth_anim=true, int a_wait=_default_wait ,ACTION a_action=ACTION.NONE )
	{
		COMMENT_DATA data = new COMMENT_DATA();
		data._rate          = a_rate;
		data._chara         = a_chara;
		data._face          = a_face;
		data._dere          = a_dere;
		data._name          = a_name;
		data._comment       = a_comment;
		data._mouth_anim    = a_mouth_anim;
		data._wait          = a_wait;
		data._action        = a_action;


		if(!_comment_data.ContainsKey(a_order))
		{
			_comment_data.Add(a_order, new List<COMMENT_DATA>());
		}
		_comment_data[a_order].Add(data);
		
	}
	
	/// <summary>
	/// Converts each SerifData: the face goes through ChangeFaceForInt and a _dere_flg of 1 becomes
	/// true.
	/// </summary>
	public void AddCommentData( SerifData[] a_list )
	{
		for(int i=0; i<a_list.Length; i++)
		{
			AddCommentData(a_list[i]._order_no, a_list[i]._rate, a_list[i]._chara_id, StdChara.ChangeFaceForInt(a_list[i]._face) ,a_list[i]._dere_flg==1, a_list[i]._name, a_list[i]._serif, a_list[i]._mouth_anim, a_list[i]._wait_time, (NaviChara.ACTION)a_list[i]._action);
		}
	}	
	
	/// <summary>
	/// Picks the first sorted key greater than _comment_order, or the key equal to a_order, or else
	/// the smallest key. With keys 1, 2, 4: _comment_order 2 gives 4, and _comment_order 4 wraps
	/// back to 1.
	/// </summary>
	public void UpdateComment(int a_order = -1)
	{

		int order = -1;
		// The sorted copy gives ascending key order, which the plain dictionary does not.
		SortedDictionary<int, List<COMMENT_DATA>> dataDictionary = new SortedDictionary<int,List<COMMENT_DATA>>(_comment_data);
		
		foreach(int key in dataDictionary.Keys)
		{
			if(order == -1)
			{
				order = key;
			}
			
			if(_comment_order != -1 && _comment_order < key)
			{
				order = key;
				break;
			}
			else if(a_order == key)
			{
				order = key;
				break;
			}
		}
		
		// Stays -1 only when there are no comment groups at all.
		if(order == -1)
		{
			return;
		}

		Dictionary<COMMENT_DATA, int> lot_list = new Dictionary<COMMENT_DATA, int>();
		foreach(COMMENT_DATA comment_data in _comment_data[order])
		{
			lot_list.Add(comment_data, comment_data._rate);
		}

		var comment = Common.DrawLot(lot_list);

		_comment_order		= order;
		_comment_data_now	= comment;
		
		// SetCommentNext schedules NextComment after the message finishes, so the groups keep
		// cycling with each comment's wait between them.
		SetCommentNext(_comment_data_now._name, _comment_data_now._comment, _comment_data_now._mouth_anim,_comment_data_now._chara, _comment_data_now._face, _comment_data_now._dere, _comment_data_now._wait ,_comment_data_now._action);
	}
	
	
	
	//コメントセット
	//条件によってボイスを鳴らすパターン
	public void SetComment(SerifData a_serif_data, bool a_repeat = true,bool a_voice_flg = false)
	{
		// Maps a SerifData onto the full overload, with the dere flag true when _dere_flg is 1.
		SetComment(a_serif_data._name,a_serif_data._serif,a_serif_data._mouth_anim, a_serif_data._chara_id,(StdChara.FACE)a_serif_data._face,a_serif_data._dere_flg==1,a_serif_data._wait_time, 
		(NaviChara.ACTION)(a_serif_data._action),a_serif_data._voice, a_repeat,a_voice_flg);
	}
	
	public void SetComment(string a_name, string a_comment, bool a_mouth_anim, int a_chara, StdChara.FACE a_face, bool a_dere, int a_wait=_default_wait, ACTION a_action=ACTION.NONE, string a_voice = null, bool a_repeat=true,bool a_voice_flg = false)
	{
		// Both follow-up coroutines were started by name, so stopping them by name cancels any
		// pending repeat or advance before this comment takes over.
		StopCoroutine("AgainComment");
		StopCoroutine("NextComment");
		
		if(string.IsNullOrEmpty(a_comment))
		{
			a_comment = string.Empty;
		}
		
		// After 7 taps, "#TOUCH_COUNT#" in the text becomes "7".
		a_comment = a_comment.Replace("#TOUCH_COUNT#", _tap_count.ToString());


		

		// During a tap reaction the character's look, voice and motion stay as they are; only the
		// text and name below change.
		if(!_reaction)
		{
			_chara.ClearSpriteCache();

			_chara.InitBase(a_chara,_pose, _costume , false);
			_chara.InitFace(a_face, true);
			_chara.SetDere(a_dere);
			_mouse_anim	= a_mouth_anim;
			
			// 親に属していなかったら親に登録する
			if(!_navi_chara_list.Contains(this))
			{
				_navi_chara_list.Add(this);
			}
			
			if(a_voice != null && a_voice != string.Empty && a_voice_flg)
			{


				// A voice string of "a/b" plays voice b of character a. In "a/b/c" the middle part
				// is ignored, so "12/3/45" plays voice 45 of character 12.
				List<string> voice = Common.SplitText(a_voice,"/");
				if(voice.Count == 2)
				{
					PlayNaviVoice(int.Parse(voice[0]),int.Parse(voice[1]), null);
				}
				else if(voice.Count == 3)
				{
					PlayNaviVoice(int.Parse(voice[0]),int.Parse(voice[2]), null);

				}
			}
			
			SetAction(a_action);

			

		}
		
		_msg._message_loop = false;
		
		_msg.gameObject.SetActive(true);
		
		// With repeat, the finished message starts AgainComment, which after a_wait shows
		// _comment_data_now again rather than this comment.
		if(a_repeat)
		{
			_msg.SetMessage(a_comment, null, false, 
				()=>{StartCoroutine("AgainComment", a_wait);},_message_line);
		}
		else
		{
			_msg.SetMessage(a_comment, null, false,_message_line);
		}
		
		if(_text_name != null)
		{
			_text_name.SetText(a_name);
		}
	}
	
	/// <summary>
	/// Same display steps as SetComment but with no voice. When the message ends it always
	/// schedules NextComment, which moves to the next group.
	/// </summary>
	public void SetCommentNext(string a_name, string a_comment, bool a_mouth_anim, int a_chara, StdChara.FACE a_face, bool a_dere, int a_wait=_default_wait, ACTION a_action=ACTION.NONE)
	{
		StopCoroutine("AgainComment");
		StopCoroutine("NextComment");
		
		if(string.IsNullOrEmpty(a_comment))
		{
			a_comment = string.Empty;
		}
		
		a_comment = a_comment.Replace("#TOUCH_COUNT#", _tap_count.ToString());
		
		if(!_reaction)
		{
			_chara.ClearSpriteCache();

			_chara.InitBase(a_chara,_pose, _costume , false);
			_chara.InitFace(a_face, true);
			_chara.SetDere(a_dere);
			_mouse_anim	= a_mouth_anim;

			// 親に属していなかったら親に登録する
			if(!_navi_chara_list.Contains(this))
			{
				_navi_chara_list.Add(this);
			}
			
			SetAction(a_action);
		}
		
		_msg._message_loop = false;
		
		_msg.gameObject.SetActive(true);
		
		_msg.SetMessage(a_comment, null, false,()=>{StartCoroutine("NextComment", a_wait);},_message_line);
		
		
		if(_text_name != null)
		{
			_text_name.SetText(a_name);
		}
	}
	
	public void SetCommentReaction(SerifData a_serif_data)
	{
		SetCommentReaction(a_serif_data._name,
		                   a_serif_data._serif,
		                   a_serif_data._mouth_anim,
		                   a_serif_data._chara_id,
		                   StdChara.ChangeFaceForInt(a_serif_data._face),
		                   a_serif_data._dere_flg==1,
		                   a_serif_data._wait_time,
		                   (NaviChara.ACTION)a_serif_data._action,
		                   a_serif_data._voice,
		                   true
		                   );
	}
	
	public void SetCommentReaction(string a_name, string a_comment,bool a_mouth_anim, int a_chara, StdChara.FACE a_face, bool a_dere, int a_wait=_default_wait, ACTION a_action=ACTION.NONE, string a_voice = null,bool a_voice_flg = false)
	{

		_chara.ClearSpriteCache();

		_chara.InitBase(a_chara,_pose, _costume , false);
		_chara.InitFace(a_face, true);
		_chara.SetDere(a_dere);
		// The mouth stays closed unless a voice with three or more parts starts playing below.
		_mouse_anim = false;

		// 親に属していなかったら親に登録する
		if(!_navi_chara_list.Contains(this))
		{
			_navi_chara_list.Add(this);
		}
		
		SetAction(a_action);

		if(a_voice != null && a_voice != string.Empty && a_voice_flg)
		{
			_mouse_anim = a_mouth_anim;

			List<string> voice = Common.SplitText(a_voice,"/");
			// Needs more than two parts. A two-part voice string makes no sound on this path.
			if(voice.Count > 2)
			{
				StopNaviVoice();

				// Set before playback so Update leaves the mouth alone. The end callback closes
				// the mouth, stops the motion and clears the flag.
				_reaction = true;
				bool is_play = PlayNaviVoice(int.Parse(voice[0]),int.Parse(voice[2]), ()=>{
						_chara.SetMouthAnim(false);
						_mouse_anim = false;
						SetAction(ACTION.NONE);
						_reaction = false;
					});
				// The mouth is opened only if playback started. Otherwise the callback never runs,
				// so _reaction is cleared here.
				if(is_play)
				{
					_chara.SetMouthAnim(a_mouth_anim);
				}
				else
				{
					_reaction = false;
				}
			}
		}
	}

	/// <summary>
	/// Waits up to a_wait frames (counted by Time.frameCount) for the navi_chara voice group to
	/// start, then keeps the mouth open until the group stops.
	/// </summary>
	private IEnumerator ReactionCoroutine(int a_chara_id, int a_voice_no, int a_wait)
	{
		_reaction = true;
		
		int start = Time.frameCount;
		while((Time.frameCount - start) <= a_wait)
		{
			if(AudioManager.IsPlayVoiceGroup("navi_chara"))
			{
				break;
			}
			yield return 0;
		}
		_chara.SetMouthAnim(true);
		while(AudioManager.IsPlayVoiceGroup("navi_chara"))
		{
			yield return 0;
		}
		_chara.SetMouthAnim(false);
		
		_reaction = false;
		SetAction(ACTION.NONE);
	}

	private IEnumerator NextComment(int a_ms)
	{
		// The wait is in milliseconds, so 1500 becomes 1.5 seconds. Advancing also waits until the
		// character has stopped moving.
		yield return new WaitForSeconds(a_ms/1000f);

		// 移動待ち
		while(_chara._trans.IsMoveOffset())
		{
			yield return null;
		}

		UpdateComment();
	}
	
	private IEnumerator AgainComment(int a_ms)
	{
		// Re-shows the current comment through SetCommentNext, so the cycle after this one
		// advances instead of repeating again.
		yield return new WaitForSeconds(a_ms/1000f);
		// 移動待ち
		while(_chara._trans.IsMoveOffset())
		{
			yield return null;
		}
		SetCommentNext(_comment_data_now._name, _comment_data_now._comment, _comment_data_now._mouth_anim,_comment_data_now._chara, _comment_data_now._face, _comment_data_now._dere, _comment_data_now._wait ,_comment_data_now._action);
	}
	
	
	
	public bool PlayNaviVoice(int a_chara_id, int a_voice_no, System.Action a_callback = null)
	{
		// Plays in the "navi_chara" group with the remembered costume. The result tells
		// SetCommentReaction whether playback started.
		return AudioManager.PlayVoice(a_chara_id, a_voice_no, "navi_chara", true, a_callback,_costume);
	}
	
	public void StopNaviVoice()
	{
		AudioManager.StopVoiceGroup("navi_chara");
	}
	
	
	public int GetMessageLine()
	{
		return _message_line;
	}
	
	
	public void ShowChara()
	{
		gameObject.SetActive(true);
	}
	public void HideChara()
	{
		gameObject.SetActive(false);
	}
	
	
	public void HideWindow()
	{
		if(_tap_message != null)
		{
			_tap_message.gameObject.SetActive(false);
		}
		// The text is cleared before the window is hidden, so showing it again doesn't bring back
		// the old line.
		_msg.SetMessage("",true);
		_msg.gameObject.SetActive(false);
	}
	public void ShowWindow()
	{
		if(_tap_message != null)
		{
			_tap_message.gameObject.SetActive(true);
		}
		_msg.gameObject.SetActive(true);
	}
	
	
	
	public void SetAction(ACTION a_action)
	{
		// Any running jump or shake is completed first so motions don't stack. ACTION.NONE only
		// does this.
		_chara.JumpComp();
		_chara.ShakeComp();
		switch(a_action)
		{
			case ACTION.HOP:
				_chara.Jump(0.2f, 0.09f,1);
				break;
			case ACTION.HOP_3:
				_chara.Jump(0.12f, 0.09f,3);
				break;
			case ACTION.BOW:
				_chara.Jump(-0.2f, 0.22f,1);
				break;
			case ACTION.TREMBLE:
				_chara.Shake(2f);
				break;
		}
	}
	

	#region エフェクト
	public enum EFFECT : int
	{
		NONE,
		FAVOR_UP,
		EXP_UP,
		RARITY_UP,
		RARITY_UP_S_VENUS,
		OTHER,
	}
	/// <summary>
	/// Filled on first use from child paths. An entry is null when its path is missing, and every
	/// user checks for that.
	/// </summary>
	private Dictionary<EFFECT, GameObject> _obj_effect;

	public void SetEffect(EFFECT a_effect, bool a_play_se=true)
	{
		if(_obj_effect == null)
		{
			_obj_effect	= new Dictionary<EFFECT, GameObject>();
			_obj_effect[ EFFECT.FAVOR_UP ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/love_UP(好感度アップ時に使用)");
			_obj_effect[ EFFECT.EXP_UP ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/Expup(Expアップ時に使用)");
			_obj_effect[ EFFECT.RARITY_UP ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/RarityUp(Rptアップ時に使用)");
			_obj_effect[ EFFECT.RARITY_UP_S_VENUS ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/RarityUp(Sビーナス)");
			_obj_effect[ EFFECT.OTHER ]		= Common.GetFindGameObj_formPath(gameObject, "Effect/other(上記3つ以外)");
		}
		
		StartCoroutine(EffectCoroutine(a_effect, a_play_se));
	}
	
	public void StopEffect(EFFECT a_effect)
	{
		if(_obj_effect == null)
		{
			return;
		}
		
		if(_obj_effect.ContainsKey(a_effect) && _obj_effect[a_effect] != null)
		{
			_obj_effect[a_effect].SetActive(false);
		}
	}
	
	/// <summary>
	/// With a_create the lookup runs even when no effect has been played yet, so all effects can be
	/// hidden in advance.
	/// </summary>
	public void StopEffectAll(bool a_create=false)
	{
		if(_obj_effect == null)
		{
			if(!a_create)
			{
				return;
			}
			
			_obj_effect	= new Dictionary<EFFECT, GameObject>();
			_obj_effect[ EFFECT.FAVOR_UP ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/love_UP(好感度アップ時に使用)");
			_obj_effect[ EFFECT.EXP_UP ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/Expup(Expアップ時に使用)");
			_obj_effect[ EFFECT.RARITY_UP ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/RarityUp(Rptアップ時に使用)");
			_obj_effect[ EFFECT.RARITY_UP_S_VENUS ]	= Common.GetFindGameObj_formPath(gameObject, "Effect/RarityUp(Sビーナス)");
			_obj_effect[ EFFECT.OTHER ]		= Common.GetFindGameObj_formPath(gameObject, "Effect/other(上記3つ以外)");
		}
		
		foreach(GameObject effect in _obj_effect.Values)
		{
			if(effect != null)
			{
				effect.SetActive(false);
			}
		}
	}
	
	IEnumerator EffectCoroutine(EFFECT a_effect, bool a_play_se=true)
	{
		// Every effect is switched off first, so only one shows at a time.
		foreach(EFFECT effect in _obj_effect.Keys)
		{
			StopEffect(effect);
		}
		
		GameObject obj_effect = _obj_effect.ContainsKey(a_effect)?_obj_effect[a_effect]:null;
		if(obj_effect == null)
		{
			yield break;
		}
		// The target stays off for one frame before it is reactivated, so an effect that is
		// already showing restarts. It is then moved to this object's layer.
		obj_effect.SetActive(false);
		
		yield return 0;
		
		
		obj_effect.SetActive(true);
		Common.SetLayer(obj_effect, gameObject);
		// FAVOR_UP and EXP_UP each have their own sound. The three remaining effects share one,
		// and NONE plays nothing.
		if(a_play_se)
		{
			switch(a_effect)
			{
				case EFFECT.FAVOR_UP:
					AudioManager.PlaySe("se_0105");
					break;
				case EFFECT.EXP_UP:
					AudioManager.PlaySe("se_0109");
					break;
				case EFFECT.RARITY_UP:
				case EFFECT.RARITY_UP_S_VENUS:
				case EFFECT.OTHER:
					AudioManager.PlaySe("se_0113");
					break;
			}
		}
		
	}
	#endregion
	
	
}
