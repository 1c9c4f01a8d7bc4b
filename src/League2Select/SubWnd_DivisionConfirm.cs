/*
 * Drives the confirmation window shown before a league match. Startup caches child objects by path
 * once, and InitWnd stores the division data, picks the character, fills a six-slot reward array
 * in a fixed layout and decides whether skipping is offered. StartupWnd starts a loading coroutine
 * that loads reward and character assets, or for first and final games a venue banner, and then
 * sets the flag that IsOKStartWnd reports. StartWnd shows one of four left-side panels, fills the
 * reward icons and starts a once-per-second refresh of the start button from current motivation.
 * The start button leads to the rental window, the footer back action to league select, and the
 * skip dialog calls back into ExeSkip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace League2Select
{
	/// ====================================================================================
	/// リーグ対戦確認表示クラス
	/// ====================================================================================
	public class SubWnd_DivisionConfirm : League2Select.SubWnd
	{
		//----------------------------------------------------------------
		/// 定数
		//----------------------------------------------------------------
		private const string	ASSET_CTRL_KEY = "SubWnd_DivisionConfirm";
		/// <summary>
		/// Caps the running point total only where it is drawn, for the graph height and the scale
		/// markers; the text label still shows the uncapped total.
		/// </summary>
		private const int WIN_POINT_GRAF_MAX = 15; /// 勝ち点のスケールの最大

		//----------------------------------------------------------------
		/// 列挙型
		//----------------------------------------------------------------
		/// 次の対戦の種類
		private enum NEXT_GAME_TYPE
		{
			/// <summary>
			/// NORMAL covers every game that is neither first nor last, and every score-attack
			/// league. Only NORMAL games get the win-point graph and the running character; FIRST
			/// and FINAL show the downloaded venue banner instead.
			/// </summary>
			NORMAL = 0,
			FIRST, /// 1試合目
			FINAL, /// 最終試合
		}
		

		/// <summary>
		/// Pairs a reward category with its reward node. Padding entries keep a category but leave
		/// _reward null, so a slot can show its category mark with an empty frame.
		/// </summary>
		public class WorkRewardData
		{
			public enum TYPE
			{
				NONE = 0,
				CHAMPIONSHIP,
				WIN,
				MANUAL,
				JOIN,
			}
			public TYPE _type; // この報酬の種類
			public RewardNode _reward; // 報酬データ

			public WorkRewardData()
			{
			}
			/// <summary>
			/// Gives a display label per category; NONE and any unlisted value fall through with no
			/// label set.
			/// </summary>
			public string GetTypeName()
			{
				string res = string.Empty;
				switch(_type)
				{
				case TYPE.CHAMPIONSHIP: res = "優勝報酬"; break;
				case TYPE.WIN: res = "勝利報酬"; break;
				case TYPE.MANUAL: res = "マニュアル報酬"; break;
				case TYPE.JOIN: res = "参加報酬"; break;
				}
				return res;
			}
			/// <summary>
			/// Only _reward is checked, so a padding entry with a category set still counts as
			/// empty.
			/// </summary>
			public bool IsEmpty()
			{
				if (_reward == null)
				{
					return true;
				}
				return false;
			}
		}

		//----------------------------------------------------------------
		/// メンバ変数
		//----------------------------------------------------------------
		/// 次の対戦の種類
		private NEXT_GAME_TYPE _nextGameType;

		/// 画像
		private string _backImgUrl = string.Empty;
		/// <summary>
		/// Sprite built from the downloaded venue texture; _backImgUrl records which URL produced
		/// it, so reopening for the same banner skips the download.
		/// </summary>
		private Sprite _backImg;

		/// リーグ画像親オブジェクト
		private GameObject _leagueImgParentObj; 
		/// リーグ画像オブジェクト
		private GameObject _leagueImgGameObj;

		/// 星表示オブジェクト
		private GameObject _winPointLineParent;

		/// 勝ち点掛け線表示オブジェクト
		private League2WinPointLine _winPointLine;

		/// キャラクターSSP
		private SSPUnit _chara_ssp;
		/// キャラクターSSP 移動オブジェクト
		private GameObject _chara_ssp_posObj;
		/// キャラクター ssp_uniform
		private List<Texture2D> _chara_uniform_tex_list = new List<Texture2D>();
		/// キャラクター ssp 顔
		private Sprite _chara_head_sprite;

		/// キャラのレアリティ情報オブジェクトの基本座標
		Vector3 _chara_rarity_obj_base_pos;

		/// ゲームスキップ
		private GameObject _skipObjCan; /// スキップ可能
		private GameObject _skipObjNotCan; /// スキップ不可能
		private GameObject _skipDialogObj; /// スキップダイヤログ
		private League2GameSkipConfirm _skipConfirm;

		/// リーグデータ
		League2DivisionDataM _division_data_m;

		/// 各対戦情報
		GameObject[] _division_info_obj_ary = new GameObject[5];

		/// 本体
		private Main_League2Select _root;

		/// 試合開始ボタン
		private GameObject _game_start;

		/// 報酬表示
		private GameObject _reward_list;

		/// 報酬データ
		private WorkRewardData[] _reward_data_ary = new WorkRewardData[6];
		/// 報酬作成用のインデックス
		private int _reward_data_idx;

		/// 選択したキャラ
		StdChara.CharaDataEx _chara_data;

		/// 勝ち点表示オブジェクト
		GameObject _winPtDispObj;
		/// 勝ち点ダイス表示
		TextUnit _winPtText;
		/// 勝ち点ダイス基準座標
		Vector3 _winPtDispBasePos;

		/// セットアップ済みか
		bool _is_setup;

		/// 2倍にトライするか
		bool _is_dobule_try;


		//----------------------------------------------------------------
		/// クラスメソッド
		//----------------------------------------------------------------
		/// コンストラクタ
		public SubWnd_DivisionConfirm()
		{
		}

		/// 初期化
		public void Startup( Main_League2Select root )
		{
			// Must run before InitWnd and StartWnd, because every later method reads the objects
			// cached here; the window stays hidden until StartWnd activates it.
			_root = root;
			this.gameObject.SetActive(false);
			_winPointLineParent = Common.GetFindGameObj_formPath(this.gameObject, "left/normal");

			_game_start = Common.GetFindGameObj_formPath(this.gameObject, "right/game_start");
			_reward_list = Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list");

			GameObject wpl = Common.GetFindGameObj_formPath(_winPointLineParent, "LeagueWinPointLine");
			_winPointLine = wpl.GetComponent<League2WinPointLine>();

			_chara_ssp_posObj = Common.GetFindGameObj_formPath(_winPointLineParent, "ssp_view/player_one1");

			_winPtDispObj = Common.GetFindGameObj_formPath(_winPointLineParent, "ssp_view/league_point");
			// Kept so SetLineMoveObjPos can place the point display as an offset from its authored
			// position.
			_winPtDispBasePos = _winPtDispObj.transform.localPosition;
			_winPtText = Common.GetFindGameObj_formPath(_winPtDispObj, "_dytext_get_fan").GetComponent<TextUnit>();

			/// 優勝バナーオブジェクト
			_leagueImgParentObj = Common.GetFindGameObj_formPath(this.gameObject, "left/_if_gradeup_battle");
			_leagueImgGameObj = Common.GetFindGameObj_formPath(_leagueImgParentObj, "banner_img");

			/// スキップ
			_skipDialogObj = Common.GetFindGameObj_formPath(this.gameObject, "DialogGameSkip");
			_skipConfirm = _skipDialogObj.GetComponent<League2GameSkipConfirm>();

			_skipObjCan = Common.GetFindGameObj_formPath(this.gameObject, "_case_can_skip");
			_skipObjNotCan = Common.GetFindGameObj_formPath(this.gameObject, "_case_cannot_skip");

			ButtonAction button = Common.GetFindGameObj_formPath(_skipObjCan, "btn_gameskip").GetComponent<ButtonAction>();
			// The lambda reads _division_data_m when clicked, so the dialog gets whatever InitWnd
			// stored most recently, not the value at Startup.
			button.SetActionFunction(() => 
			{
				/// ダイヤログを表示する
				_skipConfirm.SetGameSkipConfirmData(this, _division_data_m);
				_skipConfirm.Show();
			});

			GameObject dmp = Common.GetFindGameObj_formPath(this.gameObject, "LeagueRewardWindow/item_name/texts/Rarity");
			// Only set if the object exists; otherwise it stays at Vector3.zero, which
			// SetRewardWindow then uses as the x origin for the rarity icon.
			if(dmp != null)
			{
				_chara_rarity_obj_base_pos = dmp.transform.localPosition;
			}

			/// 各対戦情報
			for (int ii = 0; ii < _division_info_obj_ary.Length; ++ii)
			{
				// Children are named "LeagueDivisionStageOne 1" to "LeagueDivisionStageOne 5", one
				// per array slot, so the graph in StartWnd covers at most five games.
				_division_info_obj_ary[ii] = Common.GetFindGameObj_formPath(this.gameObject, "left/normal/graph_base/LeagueDivisionStageOne " + (ii + 1));
			}
		}

		/// セットアップ
		public void InitWnd(League2DivisionDataM division_dasta_m)
		{
			// Cleared so IsOKStartWnd reports false until the loading coroutine started by
			// StartupWnd completes again for this division.
			_is_setup = false;

			/// リーグデータ
			_division_data_m = division_dasta_m;

			League2DivisionDataI lid = division_dasta_m.GetDivisionDataI();

			/// 試合に使用するキャラ
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
			// Uses the captain's character when there is one; otherwise falls back to the first
			// member of the friend battle deck.
			_chara_data = game_mgr.GetCharaData_fromCaptain();
			if(_chara_data == null)
			{
				Deck2.DeckData deck_data = game_mgr.GetDeckData( Const.CHARA_BTL_DECK.FRIEND );
				_chara_data = game_mgr.GetCharaData(deck_data._member_list[0]);
			}

			League2RewardDataM lds = division_dasta_m.GetLeagueRewardData();
			// Fills all six slots with fresh empty entries and rewinds the write index. If lds is
			// null nothing else is added, and every slot stays empty with type NONE.
			InitRewardData();
			if(lds != null)
			{
				// A division that was already cleared offers the repeat championship list;
				// otherwise the first-clear list is used.
				if(division_dasta_m.IsDivisionClear())
				{
					AddRewardData_fromNodeList(WorkRewardData.TYPE.CHAMPIONSHIP, lds._reward_championship_since_list);
				}
				else
				{
					AddRewardData_fromNodeList(WorkRewardData.TYPE.CHAMPIONSHIP, lds._reward_championship_first_list);
				}
				// Padding targets are cumulative slot counts: championship fills to 1, win to 3,
				// join to 5, manual to 6. Example: zero championship nodes and one win node give
				// [CHAMPIONSHIP empty, WIN node, WIN empty, ...]. A category with more nodes than
				// its share pushes later ones along, padding then adds nothing, and AddRewardData
				// drops anything past six.
				AddRewardData_PadingNop(WorkRewardData.TYPE.CHAMPIONSHIP, 1);

				AddRewardData_fromNodeList(WorkRewardData.TYPE.WIN, lds._reward_win_list);
				AddRewardData_PadingNop(WorkRewardData.TYPE.WIN, 1 + 2);

				AddRewardData_fromNodeList(WorkRewardData.TYPE.JOIN, lds._reward_join_list);
				AddRewardData_PadingNop(WorkRewardData.TYPE.JOIN, 1 + 2 + 2);

				AddRewardData_fromNodeList(WorkRewardData.TYPE.MANUAL, lds._reward_manual_list);
				AddRewardData_PadingNop(WorkRewardData.TYPE.MANUAL, 1 + 2 + 2 + 1);

			}

			/// 最終試合
			_nextGameType = GetNextGameType(division_dasta_m);
			// Score-attack divisions never offer skipping; otherwise only NORMAL games do, so
			// first and final games must be played.
			if(division_dasta_m.IsScoreAttackEvent())
			{
				/// 天元    スキップ不可能
				_skipObjCan.SetActive(false);
				_skipObjNotCan.SetActive(true);
			}
			else
			if(_nextGameType == NEXT_GAME_TYPE.NORMAL)
			{
				/// 決勝でない スキップ可能
				_skipObjCan.SetActive(true);
				_skipObjNotCan.SetActive(false);
			}
			else
			{
				/// 決勝である スキップ不可能
				_skipObjCan.SetActive(false);
				_skipObjNotCan.SetActive(true);
			}
		}
		
		/// 開始（アニメーションなしで）
		public override void StartupWnd()
		{
			/// キャラ データ DLロード
			_root.StartCoroutine(tmp_startup_loading());

			// Hidden until StartWnd positions them along the graph; in non-NORMAL games they stay
			// hidden.
			_chara_ssp_posObj.SetActive(false);
			_winPtDispObj.SetActive(false);

			/// ウィンドウの開始
			_root.SetActiveMenu_Token(false);
		}

		/// 素早くウィンドウを開始する
		public override void StartWnd_Quick() 
		{
			// In NORMAL games this rebuilds the character from textures already loaded;
			// SetupCharaSSP returns early if the face sprite is not loaded yet. A refresh
			// coroutine is started here as well.
			base.StartWnd_Quick();

			if(_nextGameType == NEXT_GAME_TYPE.NORMAL)
			{
				/// WEB3.0対応（通信ロード）関数化
				SetupCharaSSP();
			}
			StartCoroutine( coroutine_UpdateParam() );
		}

		/// ロード処理
		IEnumerator tmp_startup_loading()
		{
			GameLib.GameMgr					game_mgr = GameLib.GameMgr.GetInstance();
			GameLib.GameAssetMgr			asset_mgr = GameLib.GameAssetMgr.GetInstance();

			/// 報酬アイテムのアセット
			asset_mgr.StartLoadAsset_Item(_root, 6, ASSET_CTRL_KEY);

			for(int ii = 0; ii < _reward_data_ary.Length; ++ii)
			{
				/// 空の場合はスキップ
				if(_reward_data_ary[ii].IsEmpty())
				{
					continue;
				}

				/// 報酬データ
				RewardNode data = _reward_data_ary[ii]._reward;
				int[] id_ary = data.CreateIconIdAry();

				/// 報酬アイテムのアセット
				switch(data._type)
				{
					// Character rewards load both the icon and the full character from the three
					// ids. Item, G and VC rewards load one item asset by the first id, and any
					// other type loads nothing.
					case ObjectManager.OBJ_TYPE.CHARA: 
                {
						    /// キャラクター
						    Dictionary<string, int> format = StdChara.CharaFormat(data._id);
						    asset_mgr.StartLoadAsset_CharaIcon( _root, id_ary[0], id_ary[1], id_ary[2], ASSET_CTRL_KEY );
    					    
						    /// キャラクターのアセット
						    asset_mgr.StartLoadAsset_Chara( _root, id_ary[0], id_ary[1], id_ary[2], ASSET_CTRL_KEY );
                }
						    break;
					case ObjectManager.OBJ_TYPE.ITEM:
					case ObjectManager.OBJ_TYPE.G:
					case ObjectManager.OBJ_TYPE.VC:
                {
						    /// アイテム系
						    asset_mgr.StartLoadAsset_Item( _root, id_ary[0], ASSET_CTRL_KEY );
                }
						    break;
					default:
						    break;
				}
			}

			/// 試合用バトルキャラ
			while(!asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY))
			{
				yield return null;
			}

			while(game_mgr.IsLoading_CharaLeague())
			{
				yield return null;
			}

			CharaDataM chara_data_m = game_mgr.GetCharaDataM( _chara_data._chara_id );
			// The uniform id depends on the colour type the user picked for league select.
			string uniform_id = chara_data_m.GetUniformId3( UserData.GetLeagueSelectUnifromColorType(), false );

			if(_nextGameType == NEXT_GAME_TYPE.NORMAL)
			{
				/// 決勝ではない
				/// ユニフォーム
				asset_mgr.StartLoadAsset_CharaUniform3( _root, uniform_id, ASSET_CTRL_KEY );
				/// キャラクター（試合中の主人公のSSPリソース）
				game_mgr.StartLoad_CharaLeague( _chara_data._chara_id );

				// These requests share the same key, so the window waits on IsEndLoadAsset a
				// second time before reading the results.
				asset_mgr.StartLoadAsset_Ssp(this, "ssp_player_run1", ASSET_CTRL_KEY);
				while(!asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY))
				{
					yield return null;
				}

				while(game_mgr.IsLoading_CharaLeague())
				{
					yield return null;
				}

				/// テクスチャの取り出し
				Texture2D unifrom_tex1 = asset_mgr.Load2_chara_uniform3<Texture2D>( uniform_id, "uniform_00" );
				Texture2D unifrom_tex2 = asset_mgr.Load2_chara_uniform3<Texture2D>( uniform_id, "uniform_01" );;
				_chara_uniform_tex_list.Clear();
				_chara_uniform_tex_list.Add(unifrom_tex1);
				_chara_uniform_tex_list.Add(unifrom_tex2);

				/// canvas変更　sprite取ってくる
				_chara_head_sprite = asset_mgr.Load2_chara_league_face<Sprite>( _chara_data._chara_id, "sd_face_00" );

				/// SSPを作成する
				SetupCharaSSP();
			}
			else
			{
				/// 決勝の場合は、キャラ関連読み込まないで、会場の読み込みだけ
				string imgUrl = GetLeagueImgUrl(_division_data_m);
				// First and final games need only the banner, and the download is skipped when the
				// URL matches the one already held; a previous sprite is destroyed before it is
				// replaced.
				if (_backImgUrl != imgUrl)
				{/// 前回読み込んでしたのと画像が違う場合
					if (_backImg	!= null)
					{
						GameObject.Destroy(_backImg);
					}
					_backImgUrl = imgUrl;

					// This dictionary is passed as the callback parameter, and the loop polls its
					// isEnd flag once per frame. onEndLoadLeagueImg sets the flag on success and
					// on failure, so the wait ends either way.
					Dictionary<string, object> data = new Dictionary<string, object>();
					data["isEnd"] = false;
					DataLoaderMgr.GetInstance().requestLoad(1, imgUrl, data, this.onEndLoadLeagueImg);
					while(true)
					{
						bool isEnd = (bool)data["isEnd"];
						if(isEnd)
						{
							break;
						}
						yield return 0;
					}
				}
			}
			// Set only at the end of whichever branch ran; if the coroutine is stopped early,
			// IsOKStartWnd keeps returning false.
			_is_setup = true;
		}

		/// キャラのSSP設定する
		void SetupCharaSSP()
		{
			GameLib.GameAssetMgr			asset_mgr = GameLib.GameAssetMgr.GetInstance();
			// Both this coroutine and StartWnd_Quick call here, and whichever runs once the face
			// has loaded builds the character.
			if(_chara_head_sprite == null)
			{
				/// 顔がまだ用意されていない
				return;
			}

			/// ssp作成
			if(_chara_ssp != null)
			{
				// Deleting any earlier unit keeps only one character under the resize node when
				// this runs again.
				_chara_ssp.Delete();
				_chara_ssp = null;
			}
			_chara_ssp = new SSPUnit();

			/// キャラのssObject
			GameObject chara_ss_res_obj = asset_mgr.Load2_ssp<GameObject>("ssp_player_run1", "player_run1" );
			/// SSPxObject設定
			_chara_ssp.LoadFile_fromResourceObj(chara_ss_res_obj, false);

			/// 座標とか
			_chara_ssp._obj.transform.position = Vector3.zero;
			_chara_ssp._obj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			_chara_ssp._obj_ssp.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			_chara_ssp.AnimationPlay( 0, 0, -1, 0.0f );
			_chara_ssp._obj.layer = this.gameObject.layer;

			/// 各パーツをセット
			string key_name;
			for(int jj = 0; jj < _chara_uniform_tex_list.Count; ++jj)
			{
				// With two uniform textures the keys are "player_uf_00_00" and "player_uf_00_01",
				// and the head goes to "player_00_00".
				key_name = string.Format("player_uf_{0:D2}_{1:D2}", 0, jj);
				_chara_ssp.SetTexture(key_name, _chara_uniform_tex_list[jj]);
			}
			key_name = string.Format("player_{0:D2}_00", 0);
			_chara_ssp.SetTexture(key_name, _chara_head_sprite.texture);

			GameObject resize_obj = Common.GetFindGameObj_formPath(this.gameObject, "left/normal/ssp_view/player_one1/resize");
			// worldPositionStays is false, so the zero position and unit scales set above become
			// local values under the resize node.
			_chara_ssp._obj.transform.SetParent(resize_obj.transform , false);
		}

		// 会場の読み込み終了時に呼ばれる
		void onEndLoadLeagueImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			// cbParam is the same dictionary the coroutine created, which is how the coroutine
			// sees completion.
			Dictionary<string, object> data = (Dictionary<string, object>)cbParam;

			if (isSuccess)
			{
				Texture	tex		= loadingData as Texture;
				Texture2D	tex2d	= tex as Texture2D;
				// The texture is used as a Texture2D, with a sprite covering the whole image and
				// pivoting at its centre.
				_backImg	= Sprite.Create(tex2d, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}

			data["isEnd"] = true;
		}

		/// StartupWnd()中にタップして途中で帰る時に呼ばれる / 性能が悪い端末でStartupのアニメーションが終わる前にボタンの姿勢を戻すと操作不能になるケースがあるためその対策
		public override bool IsOKStartWnd()
		{
			// Reports whether tmp_startup_loading has finished for the current InitWnd.
			return _is_setup;
		}

		/// メニューセットアップ
		public override void StartupMenu()
		{
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

			game_mgr.GetMenu().SetHelpUrl( "web/html/help/help_league.html" );

			string pm = "試合の結果次第でリーグでの昇格や降格が決まります";
			// The footer hint leaves out demotion when the root is set not to show demotion
			// points.
			if(!_root.IsViewDemotePoint())
			{
				pm = "試合の結果次第でリーグでの昇格が決まります";
			}
			_root.SetCustomFooterMenu(
					()=>{
					this.MovePrevWnd();
				},
			   pm
			);
		}

		/// ２倍のトライが可能かどうか
		bool IsOk_TryDouble()
		{
			// Allowed only when InstallMgr.IsWeb_Ver500 returns true and fewer games have been
			// played than GetGameNum. Example: GetGameNum 5 with GetDivisionCnt 5 returns false.
			League2DataM lmd = _division_data_m.GetLeagueDataM();
			League2DivisionDataI did = _division_data_m.GetDivisionDataI();

			/// 端末の設定をみてトライ数倍をデフォ２倍よりも多いかどうか
			if(!GameLib.InstallMgr.IsWeb_Ver500())
			{
				return false;
			}

			/// 現在の戦い回数
			int lose_cnt = did.GetDivisionCnt();
			if(lose_cnt >= _division_data_m.GetGameNum())
			{
				return false;
			}

			return true;
		}

		/// 開始
		public override void StartWnd()
		{
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

			GameObject miraObj = Common.GetFindGameObj_formPath(this.gameObject, "left/_if_mira");
			GameObject archeObj = Common.GetFindGameObj_formPath(this.gameObject, "left/_if_arche");

			GameLib.LocalData loacl = game_mgr.Loacl_data;

			// All four left-side panels are hidden first; the branches below then show exactly
			// one: mira, arche, the point graph or the venue banner.
			miraObj.SetActive(false);
			archeObj.SetActive(false);
			_winPointLineParent.SetActive(false);
			_leagueImgParentObj.SetActive(false);

			/// イベントの表示
			GameLib.EventDataMgr event_data_mgr = GameLib.EventDataMgr.GetInstance();
			GameLib.EventDataMgr.OneEventData event_data = _division_data_m.getEventData();

			/// ３倍ダメージフラグ処理ここから
			_root.SetDoubleTry(loacl._league_is_double_try);
			
			/// ２倍トライ
			SetEnableDobuleTry(loacl._league_is_double_try);

			/// スタミナ回復後にアクションを追加
			this._root.SetMotivationCureAction( ()=>{
				/// ボタン更新
				UpdateParam();
			});

			/// 倍トライ選択
			GameObject trydoubleStartObj = Common.GetFindGameObj_formPath(_game_start, "willpower_x2_bg");
			// Each tap flips the stored flag, which also refreshes the button cost through
			// SetEnableDobuleTry.
			trydoubleStartObj.GetComponent<ButtonAction>().SetActionFunction( ()=>{

				/// 反転
				SetEnableDobuleTry( !_is_dobule_try );
			});

			/// 倍トライ
			if(IsOk_TryDouble())
			{
				/// 可能
				trydoubleStartObj.SetActive(true);
			}
			else
			{
				/// 不可能
				trydoubleStartObj.SetActive(false);
			}
			///　３倍ダメージフラグ処理ここまで

			/// ミラならミラ画像を表示する
			if(event_data != null && event_data.IsMiraEvent())
			{
				// Shows this division's high score and the total battle points, both
				// comma-formatted, plus the division name in brackets.
				miraObj.SetActive(true);
				/// ミラ
				ScoreAttackUserDataICls score_attack_user_data_i_cls = _root.GetScoreAttackUserDataICls();

				/// やった回数のデータ
				ScoreAttackUserDataI user_data_i = score_attack_user_data_i_cls.GetScoreAttackUserDataI(_division_data_m._division_id);

				/// ハイスコア
				string badge_max_get_str = Common.GetValueCommaStr(user_data_i.GetMaxPoint());
				/// アルケーミラ共通バトルポイント
				string miracaraHaveBadgeStr = Common.GetValueCommaStr(score_attack_user_data_i_cls.GetTotalPoint());

				Common.SetFindTextVal2(this.gameObject, "left/_if_mira/point/_dytext_highest", badge_max_get_str, 0);
				Common.SetFindTextVal2(this.gameObject, "left/_if_mira/point/_dytext_amount", miracaraHaveBadgeStr, 0);
				Common.SetFindTextVal2(this.gameObject, "left/_if_mira/title/rank/primary", "(" + _division_data_m._name + ")", 0);
			}
			/// アルケーミラならミラ画像を表示する
			else if(event_data != null && event_data.IsArcheEvent())
			{
				// Same data as the mira branch, written to the arche panel's own text paths.
				archeObj.SetActive(true);
				/// ミラ
				ScoreAttackUserDataICls score_attack_user_data_i_cls = _root.GetScoreAttackUserDataICls();

				/// やった回数のデータ
				ScoreAttackUserDataI user_data_i = score_attack_user_data_i_cls.GetScoreAttackUserDataI(_division_data_m._division_id);

				/// ハイスコア
				string badge_max_get_str = Common.GetValueCommaStr(user_data_i.GetMaxPoint());
				/// アルケーミラ共通バトルポイント
				string miracaraHaveBadgeStr = Common.GetValueCommaStr(score_attack_user_data_i_cls.GetTotalPoint());

				Common.SetFindTextVal2(this.gameObject, "left/_if_arche/point/window_blue/_dytext_highest", badge_max_get_str, 0);
				Common.SetFindTextVal2(this.gameObject, "left/_if_arche/point/window_green/_dytext_amount", miracaraHaveBadgeStr, 0);
				Common.SetFindTextVal2(this.gameObject, "left/_if_arche/title/rank/primary", "(" + _division_data_m._name + ")", 0);
			}
			else
			if(_nextGameType == NEXT_GAME_TYPE.NORMAL)
			{
				/// ポイント
				/// 通常時は勝ち点グラフ

				/// オブジェクト
				League2DataM lmd = _division_data_m.GetLeagueDataM();
				string point_name = "勝ち点";
				// The title combines team name, the point label, and the league and division
				// names.
				string title = string.Format(@"{0}の現在の{1}({2}{3})",UserData.GetTeamName(), point_name, lmd._name, _division_data_m._name);

				/// リーグタイトル
				Common.SetFindTextVal(_winPointLineParent, "_dytext_title", title);

				/// ポイントから試合情報リストの取得
				List<League2DivisionPlayDataI> dpd_list = null;
				League2DivisionDataI lid = _division_data_m.GetDivisionDataI();
				if(lid != null)
				{
					dpd_list = lid.GetDivisionPlayDataIList();
				}
				int work_total_point = 0;

				/// ラインリスト
				List<Vector3> pos_ary = new List<Vector3>();
				// Graph coordinates: x steps 0.86 per game and y rises 0.13 per point from -0.05.
				// Example: games worth 3 and 1 points give totals 3 and 4, so the points are (0,
				// 0.34) and (0.86, 0.47).
				Vector3 start_pos = new Vector3(0f, -0.05f, 0f);
				float val_x = (0.86f); /// 全部で15試合 15 / 15
				float val_y = (0.13f); /// 全部で15勝利 15 * 0.13
				for(int ii = 0; ii < _division_info_obj_ary.Length; ++ii)
				{
					// Every slot is reset even without data. A game with no result adds no point,
					// but later played games still keep their own x index.
					ResetdivisionInfoObj(ii, _division_info_obj_ary[ii]);

					if(dpd_list == null){continue;}

					/// 試合数に達していない
					if(ii >= dpd_list.Count){continue;}

					League2DivisionPlayDataI pddi = dpd_list[ii];

					/// 試合していない場合は果てもなし
					if(pddi.IsNoneResult()){continue;}

					/// 勝敗に従って情報を表示する
					UpdatedivisionInfoObj(ii, dpd_list[ii], _division_info_obj_ary[ii], ref work_total_point);
					// Only the drawing height is capped; work_total_point keeps accumulating for
					// the text label.
					int pt = work_total_point;
					if(pt > WIN_POINT_GRAF_MAX)
					{
						pt = WIN_POINT_GRAF_MAX;
					}
					Vector3 pos = start_pos;
					pos.x += (val_x * ii);
					pos.y += (val_y * pt);
					pos_ary.Add(pos);
				}
				// Repeats the last point one step to the right, so the line ends with a flat
				// segment. In the example above it adds (1.72, 0.47).
				if(pos_ary.Count > 0)
				{
					Vector3 last_pos = pos_ary[pos_ary.Count - 1];
					last_pos.x += val_x;
					pos_ary.Add(last_pos);
				}

				/// ライン
				_winPointLine.SetParam(pos_ary, UpdateLinePos);
				_winPointLine.SetStartDrawFlg(true);

				/// 勝ち点ダイスキャンバス
				_winPtText.SetText( work_total_point.ToString() + "点" );

				/// 移動オブジェクト
				SetLineMoveObjPos(Vector3.zero);

				_chara_ssp_posObj.SetActive(true);
				_winPtDispObj.SetActive(true);

				/// 昇格と降格
				int upP = _division_data_m._promote_point;
				int downP = _division_data_m._demote_point;
				if(!_root.IsViewDemotePoint())
				{
					downP = 0;
				}
				Vector3 local_pos;
                GameObject gup = Common.GetFindGameObj_formPath(this.gameObject, "left/normal/graph_base/grade_up");
                local_pos = gup.transform.localPosition;
                // The promote marker sits at (upP - 1) * 0.13 + 0.05 with the index clamped at 0,
                // so upP 10 gives 1.22. The demote marker uses downP without the minus one, so
                // downP 3 gives 0.44.
                int up_idx = upP - 1;
                if(up_idx < 0) {up_idx = 0;}

                gup.transform.localPosition = new Vector3(local_pos.x, (up_idx * val_y) + 0.05f, local_pos.z);
                Common.SetFindTextVal(gup, "_dytext_point", upP.ToString());

				GameObject gdown = Common.GetFindGameObj_formPath(this.gameObject, "left/normal/graph_base/grade_down");
                local_pos = gdown.transform.localPosition;
                gdown.transform.localPosition = new Vector3(local_pos.x, (downP * val_y) + 0.05f, local_pos.z);
                Common.SetFindTextVal(gdown, "_dytext_point", downP.ToString());

				// The demote marker is hidden when the division has no demote point or when the
				// root hides demotion points.
				if(downP > 0)
				{
					gdown.SetActive(true);
				}
				else
				{
					gdown.SetActive(false);
				}

				_winPointLineParent.SetActive(true);
			}
			else
			{
				/// Mira等以外は会場を表示する

				SpriteRenderer sp = _leagueImgGameObj.GetComponent<SpriteRenderer>();
				// Uses whatever sprite the loading coroutine left; if no banner was loaded the
				// renderer gets no image.
				sp.sprite = _backImg;
				_leagueImgParentObj.SetActive(true);
			}

			// The six icon objects map one-to-one onto the fixed slot layout built in InitWnd.
			int idx = 0;
			tmp_SetupRewardIcon( Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list/reward_icon"), _reward_data_ary[idx++]);
			tmp_SetupRewardIcon( Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list/reward_icon 1"), _reward_data_ary[idx++]);
			tmp_SetupRewardIcon( Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list/reward_icon 2"), _reward_data_ary[idx++]);
			tmp_SetupRewardIcon( Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list/reward_icon 3"), _reward_data_ary[idx++]);
			tmp_SetupRewardIcon( Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list/reward_icon 4"), _reward_data_ary[idx++]);
			tmp_SetupRewardIcon( Common.GetFindGameObj_formPath(this.gameObject, "right/reward_list/reward_icon 5"), _reward_data_ary[idx++]);

			/// 値の更新
			UpdateParam();

			// Activated only after everything is filled, so the window never shows stale values.
			this.gameObject.SetActive(true);

			/// 値の更新の開始
			StartCoroutine( coroutine_UpdateParam() );
		}

		/// 終了
		public override void EndWnd(bool is_back)
		{
			base.EndWnd(is_back);

			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
			GameLib.LocalData loacl = game_mgr.Loacl_data;
			// Persists the toggle so the next StartWnd restores it.
			loacl._league_is_double_try = _is_dobule_try;
			loacl.Save();
		}

		/// ウィンドウ破棄
		public override void DestoryWnd() 
		{
			GameLib.GameAssetMgr			asset_mgr = GameLib.GameAssetMgr.GetInstance();

			base.DestoryWnd();

			// Frees every asset loaded under the window's key, including reward, uniform and
			// character assets.
			asset_mgr.ReleaseAsset(ASSET_CTRL_KEY);
		}

		/// 2倍トライ設定
		private void SetEnableDobuleTry(bool enable)
		{
			GameObject actionObj = Common.GetFindGameObj_formPath(_game_start, "_case_can_play");
			GameObject trydoubleStartObj = Common.GetFindGameObj_formPath(_game_start, "willpower_x2_bg");

			GameObject check = Common.GetFindGameObj_formPath(trydoubleStartObj, "willpower_x2_check");
			GameObject icon0 = Common.GetFindGameObj_formPath(actionObj, "btn_game_start/btn_img1");
			GameObject icon1 = Common.GetFindGameObj_formPath(actionObj, "btn_game_start/btn_img2");
			GameObject detail = Common.GetFindGameObj_formPath(actionObj, "text_detail");
			
			// The checked look, alternate start icon and detail text appear only when doubling is
			// both requested and allowed. The raw flag is still stored, and UpdateParam checks
			// both conditions again.
			if(enable && IsOk_TryDouble())
			{
				check.SetActive(true);

				icon0.SetActive(false);
				icon1.SetActive(true);

				/// ３倍達成条件表示
				detail.SetActive(true);
			}
			else
			{
				check.SetActive(false);

				icon0.SetActive(true);
				icon1.SetActive(false);

				/// ３倍達成条件非表示
				detail.SetActive(false);
			}

			/// Extraが２倍前提なので、Extraが３倍の場合は、情報の更新
			_is_dobule_try = enable;
			UpdateParam();
		}

		/// パラメータを更新する
		private IEnumerator coroutine_UpdateParam()
		{
			// Refreshing every second keeps the button state current as motivation recovers over
			// time.
			while(true)
			{
				UpdateParam();

				yield return new WaitForSeconds(1.0f);
			}
		}
		
		/// ステータスクリアイベントを考慮した、行動力の更新
		public void UpdateParam()
		{
			/// 通常の時の開始ボタンオブジェクト
			GameObject actionObj_noPower = Common.GetFindGameObj_formPath(_game_start, "_case_lack_actionP");
			GameObject actionObj = Common.GetFindGameObj_formPath(_game_start, "_case_can_play");
			GameObject actionObj_injury = Common.GetFindGameObj_formPath(_game_start, "_case_injury");

			/// 通常の開始実行ボタンの押した時に情報
			ButtonAction startButtonAction = Common.GetFindGameObj_formPath(actionObj, "btn_game_start").GetComponent<ButtonAction>();

			int now_motivation = UserData.GetMotivationNow( false );
			int max_motivation = UserData.GetMotivationMax( false );
			// The final game costs 0, and doubling multiplies the cost by two. Example: cost 10
			// doubled is 20, and with 15 motivation the shortage label reads -5.
			int use_act = GetUseAct();
			/// ２倍か３倍か
			if(IsOk_TryDouble() && _is_dobule_try)
			{
				use_act *= 2;
			}

			// Everything is reset to hidden and clickable, and the branches at the end show
			// exactly one start variant.
			startButtonAction._invalid_flg = false;
			actionObj_noPower.SetActive(false);
			actionObj.SetActive(false);
			actionObj_injury.SetActive(false);

			{
				/// 行動力を消費しないのでまいなすが出ることが予想される

				/// 不足分行動リー
				string num_str = string.Empty;
				num_str = string.Format("{0}",now_motivation - use_act);

				Common.SetFindTextVal(Common.GetFindGameObj_formPath(actionObj_noPower, "btn_game_start"), "_dytext_need_actionP", num_str);

				/// 消費行動力
				string act_str = "行動力 なし";
				if(use_act > 0)
				{
					act_str = string.Format("行動力 {0}",use_act);
				}

				Common.SetFindTextVal(Common.GetFindGameObj_formPath(actionObj, "btn_game_start"), "_dytext_need_actionP", act_str);

				/// 試合開始ボタンを押したときのアクション
				Common.GetFindGameObj_formPath(actionObj, "btn_game_start").GetComponent<ButtonAction>().SetActionFunction(()=>{
					/// 開始ボタンを押したら

					this.SetSelectOK();
				});

				/// 試合開始ボタン（行動力不足）を押したときのアクション
				Common.GetFindGameObj_formPath(actionObj_noPower, "btn_game_start").GetComponent<ButtonAction>().SetActionFunction(()=>{
					/// スタミナ画面を開く
					_root.SetOpenMotivationWnd();
				});

				/// 試合開始ボタン（ケガ）を押したときのアクション
				Common.GetFindGameObj_formPath(actionObj_injury, "btn_game_start").GetComponent<ButtonAction>().SetActionFunction(()=>{
					/// スタミナ回復へ遷移
					FadeManager.Instance.LoadLevel("treatment" , 0.2f, -0.2f);
				});

				// A cost above both maximum and current motivation cannot be reached by waiting,
				// so the normal button is shown but made unclickable. A cost above only the
				// current amount shows the shortage button, which opens the motivation window.
				if(use_act > max_motivation && use_act > now_motivation)
				{
					/// 押せないボタン - 常に表示されるのは、押せなくてもエフェクトをつけていたいのと、押せない時の文字を表示したいから

					startButtonAction._invalid_flg = true;
					actionObj.SetActive(true);
				}
				else if(now_motivation < use_act)
				{
					/// スタミナ不足
					actionObj_noPower.SetActive(true);
				}
				else
				{
					actionObj.SetActive(true);
				}
			}
		}

		/// この試合での消費行動力
		private int GetUseAct()
		{
			// The last game of a division consumes no motivation.
			if(_division_data_m.IsLastGame())
			{
				/// 決勝戦は０
				return 0;
			}
			return _division_data_m._use_act;
		}

		/// 賞金
		private void InitRewardData()
		{
			for(int ii = 0; ii < _reward_data_ary.Length; ++ii)
			{
				_reward_data_ary[ii] = new WorkRewardData();
			}

			_reward_data_idx = 0;
		}
		
		/// 報酬データ Node
		private void AddRewardData_fromNodeList(WorkRewardData.TYPE type, List<RewardNode> reward_node_list)
		{
			for(int jj=0; jj < reward_node_list.Count; ++jj)
			{
				RewardNode node = reward_node_list[jj];

				WorkRewardData d = new WorkRewardData();
				d._type = type;
				d._reward = node;

				AddRewardData(d);
			}
		}

		/// 報酬データを追加される
		private void AddRewardData(WorkRewardData data)
		{
			// Entries past the sixth slot are dropped.
			if(_reward_data_idx >= _reward_data_ary.Length) { return; }

			_reward_data_ary[_reward_data_idx] = data;
			++_reward_data_idx;
		}
		/// 空データを呼び込み用に充填されます（勝利報酬が１で消えていた場合）
		private void AddRewardData_PadingNop(WorkRewardData.TYPE type, int num)
		{
			// num is the cumulative slot count this category should fill to. Example: with the
			// index at 1 and num 3, two empty entries of the given type are added; at or past num
			// nothing is added.
			if(_reward_data_idx >= num) { return; }

			int idx_num = (num - _reward_data_idx);
			for(int ii = 0; ii < idx_num; ++ii)
			{
				WorkRewardData d = new WorkRewardData();
				d._type = type; /// null

				AddRewardData(d);
			}
		}

		/// 対戦情報のリセット
		private void ResetdivisionInfoObj(int index, GameObject division_info_obj)
		{
			GameObject info_scales = Common.GetFindGameObj_formPath(division_info_obj, "scales");
			// Every game slot starts in the not-played look, numbered index + 1.
			Common.SetActive_OneChild(info_scales, false);

			GameObject info_score = Common.GetFindGameObj_formPath(division_info_obj, "score");
			Common.SetActive_OneChild(info_score, false);

			GameObject info_not_play = Common.GetFindGameObj_formPath(info_score, "_case_not_play");
			info_not_play.SetActive(true);

			Common.SetFindTextVal(info_not_play, "_dytext_stageNum", (index + 1).ToString());
		}

		/// 試合情報から対戦情報を更新する
		private void UpdatedivisionInfoObj(int index, League2DivisionPlayDataI division_play_data, GameObject division_info_obj, ref int work_total_point)
		{
			GameObject info_scales = Common.GetFindGameObj_formPath(division_info_obj, "scales");
			GameObject info_score = Common.GetFindGameObj_formPath(division_info_obj, "score");

			Common.SetActive_OneChild(info_scales, false);
			Common.SetActive_OneChild(info_score, false);

			/// 勝ち点の更新
			work_total_point += division_play_data._win_point_get;
			int pt = work_total_point;
			if(pt > WIN_POINT_GRAF_MAX)
			{
				pt = WIN_POINT_GRAF_MAX;
			}
			for(int ii = 0; ii < pt; ++ii)
			{
				GameObject onescale = Common.GetFindGameObj_formPath(info_scales, "one_scale_" + (ii + 1));
				onescale.SetActive(true);
			}

			// The label shows only this game's points, prefixed with a plus sign.
			string win_point_str = "+" + division_play_data._win_point_get.ToString();
			if(division_play_data.IsWinResult())
			{
				GameObject info_win = Common.GetFindGameObj_formPath(info_score, "_case_win");
				info_win.SetActive(true);

				// A PK result shown in the win case uses the draw text instead of the win text.
				if(division_play_data.IsPKResult())
				{
					Common.GetFindGameObj_formPath(info_win, "text_win").SetActive(false);
					Common.GetFindGameObj_formPath(info_win, "text_draw").SetActive(true);
				}
				else
				{
					Common.GetFindGameObj_formPath(info_win, "text_win").SetActive(true);
					Common.GetFindGameObj_formPath(info_win, "text_draw").SetActive(false);
				}

				Common.SetFindTextVal(info_win, "_dytext_challenge1", win_point_str);
			}
			else if(division_play_data.IsLoseResult())
			{
				GameObject info_lose = Common.GetFindGameObj_formPath(info_score, "_case_lose");
				info_lose.SetActive(true);

				Common.GetFindGameObj_formPath(info_lose, "text_lose").SetActive(true);
				Common.SetFindTextVal(info_lose, "_dytext_challenge1", win_point_str);
			}
		}

		/// 報酬アイコンのセットアップ
		private void tmp_SetupRewardIcon(GameObject reward_icon_obj, WorkRewardData reward_data)
		{
			// Hides all children first. The category mark is always shown, then either the empty
			// frame or the icon with its ratio.
			Common.SetActive_OneChild(reward_icon_obj, false);

			GameObject reward_type_obj = Common.GetFindGameObj_formPath(reward_icon_obj, "reward_type");
			GameObject reward_ratio_obj = Common.GetFindGameObj_formPath(reward_icon_obj, "reward_ratio");
			GameObject notFoundObj = Common.GetFindGameObj_formPath(reward_icon_obj, "item_empty");
			GameObject Icon_obj = Common.GetFindGameObj_formPath(reward_icon_obj, "Icon");
			reward_type_obj.SetActive(true);

			/// 報酬の種類
			string reward_type_key_str = string.Empty;
			switch(reward_data._type)
			{
				case WorkRewardData.TYPE.CHAMPIONSHIP: reward_type_key_str = "mark_reward_victory"; break;
				case WorkRewardData.TYPE.WIN: reward_type_key_str = "mark_reward_win"; break;
				case WorkRewardData.TYPE.MANUAL: reward_type_key_str = "mark_reward_manual"; break;
				// NONE entries share the join mark; they appear only when no reward data was
				// available.
				case WorkRewardData.TYPE.JOIN: default: reward_type_key_str = "mark_reward_join"; break;
			}
			GameObject reward_type_key_obj = Common.GetFindGameObj_formPath(reward_type_obj, reward_type_key_str);
			if(reward_type_key_obj != null)
			{
				reward_type_key_obj.SetActive(true);
			}


			/// 報酬が何もない場合
			if(reward_data.IsEmpty())
			{
				notFoundObj.SetActive(true);
				return;
			}
			Icon_obj.SetActive(true);

			/// 以下は中身がある場合
			RewardNode node = reward_data._reward;

			/// 確率表示
			reward_ratio_obj.SetActive(true);
			Common.SetFindTextVal(reward_ratio_obj, "_dytext_ratio", node.GetPerLvStr());

			/// Icon
			ObjectIcon obj_icon = Icon_obj.GetComponent<ObjectIcon>();
			int[] ids = node.CreateIconIdAry();
			ObjectIcon.TYPE icon_type = node.GetObjIconType();
			// Character rewards use the larger 96 icon with rarity taken from _extra; other
			// rewards use 76.
			if(icon_type == ObjectIcon.TYPE.CHARA_ICON)
			{
				obj_icon.SetIcon(icon_type, ObjectIcon.SIZE.SIZE_96, ids[0], ids[1], ids[2], ObjectIcon.FRAME.TOUCH);
				obj_icon.SetRarity( node._extra, 1);
			}
			else
			{
				obj_icon.SetIcon(icon_type, ObjectIcon.SIZE.SIZE_76, ids[0], ids[1], ids[2], ObjectIcon.FRAME.TOUCH);
			}

			/// フレームにタッチ時のアクションを設定し、詳細情報ウィンドウを表示する
			ButtonAction bac = reward_icon_obj.GetComponent<ButtonAction>();
			// The lambda captures this slot's entry, so each icon opens its own reward.
			bac.SetActionFunction(()=>{
				///-------------------------------------------
				// 通常の報酬画面起動
				///-------------------------------------------
				this.SetRewardWindow(reward_data);
			});
		}

		/// 報酬ウィンドウを開く
		private void SetRewardWindow(WorkRewardData reward_data)
		{
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

			/// 報酬データ
			RewardNode node = reward_data._reward;

			GameObject reward_window = Common.GetFindGameObj_formPath(this.gameObject, "LeagueRewardWindow");
			GameObject NaviChara_obj = Common.GetFindGameObj_formPath(reward_window, "NaviChara");
			GameObject large_icon_obj = Common.GetFindGameObj_formPath(reward_window, "large_icon");
			GameObject txt_obj = Common.GetFindGameObj_formPath(reward_window, "item_name/texts");

			/// リソースからデータ取得
			int[] ids = node.CreateIconIdAry();

			// Characters show the NaviChara and a rarity sprite; other rewards show a large 120
			// icon and hide the rarity object.
			if(node.IsType_Chara())
			{
				/// キャラ
				GameLib.CharaMasterData chara_md = game_mgr.GetCharaMasterData(ids[0]);

				NaviChara chara = NaviChara_obj.GetComponent<NaviChara>();
				chara.SetChara(ids[0], ids[1], ids[2], StdChara.FACE.BASIC);
				chara.gameObject.SetActive(true);

				/// コスチュームのマスターデータ取得
				StdChara.AppearanceData appearance_data = game_mgr.GetAppearanceData(ids[0], ids[1], ids[2]);

				/// レアリティの情報アイコン
				Sprite rarity = SpriteManager.SetSprite(Resource.GetRarity( (StdChara.RARITY)(node._extra), chara_md._rank, "icondata") );

				/// リワードオブジェクトのセット
				Common.SetFindTextVal(txt_obj, "_dytext_name", chara_md._name);
				Common.SetFindTextVal(txt_obj, "_dytext_type", reward_data.GetTypeName());
				Common.SetFindTextVal(txt_obj, "_dytext_explain", appearance_data._name);
				GameObject res_obj = Common.GetFindGameObj_formPath(txt_obj,"Rarity");
				((res_obj.GetComponent<Renderer>() as SpriteRenderer)).sprite = rarity;
				// Shifts the rarity icon right by 0.493 per name character from the base x; a
				// four-character name adds 1.972.
				res_obj.transform.localPosition = new Vector3(_chara_rarity_obj_base_pos.x + chara_md._name.Length * 0.493f, res_obj.transform.localPosition.y, res_obj.transform.localPosition.z);
				res_obj.SetActive(true);

				chara.gameObject.SetActive(true);
				large_icon_obj.SetActive(false);
			}
			else
			{
				/// アイテム
				ItemManager.ItemData item_data = ItemManager.GetItemData(ids[0]);
				ObjectIcon item_icon = Common.GetFindGameObj_formPath(large_icon_obj, "animation_base/Icon").GetComponent<ObjectIcon>();
				item_icon.SetIcon(node.GetObjIconType(), ObjectIcon.SIZE.SIZE_120, ids[0], ids[1], ids[2], ObjectIcon.FRAME.NOT_TOUCH);

				/// リワードオブジェクトのセット
				GameObject common_text = Common.GetFindGameObj_formPath(reward_window, "item_name/texts");
				Common.SetFindTextVal(txt_obj, "_dytext_name", item_data._item_name);
				Common.SetFindTextVal(txt_obj, "_dytext_type", reward_data.GetTypeName());
				Common.SetFindTextVal(txt_obj, "_dytext_explain", item_data._item_text);
				GameObject dmp_2 = Common.GetFindGameObj_formPath( txt_obj,"Rarity");
				dmp_2.SetActive(false);

				NaviChara_obj.SetActive(false);
				large_icon_obj.SetActive(true);
			}


			/// イベントを登録していく
			GameObject cse = Common.GetFindGameObj( reward_window, "Close" );
			ButtonAction cse_button = cse.GetComponent<ButtonAction>();

			// The close handler is registered again on every open.
			cse_button.SetActionFunction(()=> 
					{
					reward_window.SetActive(false);
					});

			reward_window.SetActive(true);
		}

        //-------------------------------------------------------
        /// 選択クリック時
        public void SetSelectOK()
        {
            // Passes the final double-try choice to the root before leaving for the rental window.
            _root.SetDoubleTry(_is_dobule_try);
            this.MoveNextWnd();
        }

        //-------------------------------------------------------
        /// ウィンドウ移動
        public override void MoveNextWnd( int param_val = 0, params System.Object[] param_obj_ary )
        {
            /// レンタル設定ウィンドウへ
            SubWnd_RentalSelect wnd = _root.GetSubWndClass<SubWnd_RentalSelect>();
            /// ウィンドウ更新
            wnd.InitWnd();
            /// 表示
            _root.SetMoveWnd( wnd );
        }

        //-------------------------------------------------------
        public override void MovePrevWnd( int param_val = 0, params System.Object[] param_obj_ary )
        {
            SubWnd_LeagueSelect wnd = _root.GetSubWndClass<SubWnd_LeagueSelect>();
            // Returns to league select using the root's quick move.
            _root.SetMoveWnd_Quick(wnd);
        }

		//-------------------------------------------------------
		/// 試合情報オブジェクトの位置割り出し
		private void UpdateLinePos(Vector3 nowEndLinePos)
		{
			SetLineMoveObjPos(nowEndLinePos);
		}
		private void SetLineMoveObjPos(Vector3 pos)
		{
			Vector3 res_pos = pos;
			// The character keeps its own depth, while the point display is placed at its base
			// position plus the same offset.
			res_pos.z = _chara_ssp_posObj.transform.localPosition.z;
			_chara_ssp_posObj.transform.localPosition = res_pos;

			/// 勝ち点表示オブジェクト
			Vector3 ptDispPos = _winPtDispBasePos + pos;
			_winPtDispObj.transform.localPosition = ptDispPos;
		}

		/// 次の対戦の種類
		static private NEXT_GAME_TYPE GetNextGameType(League2DivisionDataM a_division_data)
		{
			// Score-attack leagues are always NORMAL. Otherwise a count of 0 is FIRST and
			// _max_games - 1 is FINAL. Example: with _max_games 5, count 0 is FIRST, 4 is FINAL
			// and 1 to 3 are NORMAL.
			League2DataM lmd = a_division_data.GetLeagueDataM();
			League2DivisionDataI did = a_division_data.GetDivisionDataI();

			/// 現在の戦い回数
			int lose_cnt = did.GetDivisionCnt();

			/// Extra修正 : Extra対応で、リーダーリストには、スコアアタックイベントの情報もはいっているので除外する
			if(lmd.IsEvent_ScoreAttack())
			{
				/// スコアアタックイベントだったら通常の扱いで戻す
				return NEXT_GAME_TYPE.NORMAL;
			}

			if(lose_cnt == 0)
			{
				/// 0回目なら初回
				return NEXT_GAME_TYPE.FIRST;
			}
			else if(lose_cnt == (a_division_data._max_games - 1))
			{
				/// 最後の試合なら最終試合
				return NEXT_GAME_TYPE.FINAL;
			}
			return NEXT_GAME_TYPE.NORMAL;
		}

		/// 現在のリーグ会場の背景画像
		static public string GetLeagueImgUrl(League2DivisionDataM a_division_data)
		{
			string res = string.Empty;
			League2DataM lmd = a_division_data.GetLeagueDataM();
			League2DivisionDataI did = a_division_data.GetDivisionDataI();

			/// 現在の戦い回数
			int lose_cnt = did.GetDivisionCnt();

			string rel_url = string.Empty;
			// The first game uses the first-game banner. The final game uses the downgrade banner
			// when _demote_flg is 1 and the current win point is at or below the demote point, and
			// the upgrade banner otherwise.
			if(lose_cnt == 0)
			{
				if(lmd._event_flg == 1)
				{
					/// イベント用
					rel_url = "league/banner_first_game/banner_first_game_" + string.Format("ev{0:D3}", a_division_data._league_id % 1000 ) + "_" + a_division_data._division_id + ".png";
				}
				else
				{
					/// 通常用
					rel_url = "league/banner_first_game/banner_first_game_" + a_division_data._league_id + "_" + a_division_data._division_id + ".png";
				}
			}
			else if(lose_cnt == (a_division_data._max_games - 1))
			{
				/// 決勝専用
				if (a_division_data._demote_flg == 1 && did._now_win_point <= a_division_data._demote_point)
				{
					rel_url = "league/banner_downgrade_game/banner_downgrade_game.png";
				}
				else if(lmd._event_flg == 1)
				{
					/// イベント用
					rel_url = "league/banner_upgrade_game/banner_upgrade_game_" + string.Format("ev{0:D3}", a_division_data._league_id % 1000 ) + "_" + a_division_data._division_id + ".png";
				}
				else
				{
					/// 通常用
					rel_url = "league/banner_upgrade_game/banner_upgrade_game_" + a_division_data._league_id + "_" + a_division_data._division_id + ".png";
				}
			}
			// The relative path is resolved against the data server with the "cmn/" prefix.
			res = Common.GetDataServerURL(rel_url, "cmn/");
			return res;
		}

		/// スキップ実行
		public void ExeSkip(League2DivisionDataM divisionData)
		{
			// Clicks stay disabled because the coroutine finishes by loading the result scene.
			_root.SetEnableClick(false);
			StartCoroutine( ExeSkipSub(divisionData) );
		}
		/// スキップ実行処理
		IEnumerator ExeSkipSub(League2DivisionDataM division_data_m)
		{
			League2DivisionDataI division_data_i = division_data_m.GetDivisionDataI();

			/// 通信
			HttpLoader http_loader = new HttpLoader();

			/// リクエストクエリ 1回目
			Dictionary<string,object> query_1 = new Dictionary<string,object>();
			query_1["league_type"]	= (0).ToString(); /// リーグタイプ（0:ストーリー）
			query_1["league_id"]	= division_data_m._league_id; /// リーグID
			query_1["division_id"]	= division_data_m._division_id; /// ディビジョンID
			query_1["play_mode"]	= (2).ToString(); /// 再生モード（1:おまかせ再生 2:スキップ）

			/// リクエストクエリ 2回目
			Dictionary<string,object> query_2 = new Dictionary<string,object>();

			http_loader.Startup();
			http_loader.AddRequest("exe_start_league", Common.GetWebServerURL("web/league2/exe_start_league.php"), query_1, HttpRequest2.SIMPLE_MODE.NONE, true);
			http_loader.AddRequest("exe_result_league_game", Common.GetWebServerURL("web/league2/exe_result_league_game.php"), query_2, HttpRequest2.SIMPLE_MODE.NONE, true);
			// Both requests are queued together, and the coroutine waits until all have completed.
			http_loader.StartRequest();

			while(!http_loader.IsCmpAll())
			{
				yield return null;
			}

			/// レスポンスデータ取得
			Dictionary<string, object> league_result_data = http_loader.GetResponceData("exe_result_league_game");

			/// リザルトデータ解析
			League.StdLeagueResult.SetLeagueResultDBData( league_result_data );

			/// フェードしてリザルトへ移動
			FadeManager.instance.LoadLevel("league2_result" , 0.2f, -0.2f);

			/// スキップ確認終了
			_skipConfirm.Hide();
		}

		/// スタミナ表示をする順序か　@override
		public override bool IsShowMotivation()
		{
			/// スタミナが許す限り有効
			return true;
		}
	}
}
