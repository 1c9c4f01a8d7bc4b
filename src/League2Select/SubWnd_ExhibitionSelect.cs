/*
 * Builds the exhibition picker. It first loads the reward icons and characters of every
 * exhibition, plus the previous dragon league rank rewards when a result exists, all under one
 * asset key. Once loading finishes, it instantiates one symbol per exhibition into a scroll list,
 * focuses the saved or requested one, and plays the dragon league result effect if a result
 * exists. SetSelectExhibition saves a choice and routes to the dragon league, friend match, team
 * battle or regular top window. InitWnd clears the ready flag that IsOKStartWnd reports, EndWnd
 * destroys the symbols StartWnd built, and DestoryWnd releases the loaded assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace League2Select
{
	public class SubWnd_ExhibitionSelect : SubWnd
	{
		/// <summary>
		/// Every load in tmp_startup_loading and LoadResourceRewardNode is grouped under this key,
		/// which is also used to wait on the loads and to release them.
		/// </summary>
		private const string ASSET_CTRL_KEY = "SubWnd_ExhibitionSelect";

		/* ------------------------------------------------------------ */
		/// <summary>
		/// ルート
		/// </summary>
		private Main_League2Select _root;

		/// <summary>
		/// 対戦場リスト
		/// </summary>
		private List<Exhibition2SymbolOne> _exhibition_symbol_node_list = new List<Exhibition2SymbolOne>();

		/// <summary>
		/// 読込済みフラグ
		/// </summary>
		private bool _is_setup;

		/// <summary>
		/// 対戦場ボタンの並び制御
		/// </summary>
		private ScrollControl	_exhibition_symbol_scroll;

		// ドラゴンリーグのリザルトさせるか
		private bool _isShowDragonLeagueEff = false;

		/// <summary>
		/// ドラゴンリーグのリザルトExh
		/// </summary>
		private GameObject _dragonLeagueEffObj;


		/* ------------------------------------------------------------ */
		public SubWnd_ExhibitionSelect ()
		{
		}

		/* ------------------------------------------------------------ */
		/// <summary>
		/// リーグ対戦場の選択画面初期化
		/// </summary>
		/// <param name="root"></param>
		public void Startup(Main_League2Select root)
		{
			// Stored first, since every later method calls into the root.
			_root = root;

			// 対戦場のリスト
			GameObject exhibition_symbol_top_ary = Common.GetFindGameObj_formPath(gameObject, "SymbolList/Symbol Camera");

			GameObject exhibition_symbol_csr_l = Common.GetFindGameObj_formPath(exhibition_symbol_top_ary, "Interface/Csr/Csr_L/arrow");
			GameObject exhibition_symbol_csr_r = Common.GetFindGameObj_formPath(exhibition_symbol_top_ary, "Interface/Csr/Csr_R/arrow");
			// The left and right arrows are registered as the scroll list's page buttons.
			ButtonAction[] exhibition_symbol_csr_ary = new ButtonAction[]
			{
				exhibition_symbol_csr_l.GetComponent<ButtonAction>(),
				exhibition_symbol_csr_r.GetComponent<ButtonAction>(),
			};


			//============================================================
			_exhibition_symbol_scroll = exhibition_symbol_top_ary.GetComponent<ScrollControl>();
			_exhibition_symbol_scroll.RegButton(exhibition_symbol_csr_ary);

		}


		public void SetActiveCsr ( bool enable )
		{
			// Toggles the container that holds both arrows.
			GameObject exhibition_symbol_top_ary = Common.GetFindGameObj_formPath(gameObject, "SymbolList/Symbol Camera/Interface/Csr");
			exhibition_symbol_top_ary.SetActive(enable);
		}


		/* ------------------------------------------------------------ */
		public void InitWnd()
		{
			// Forces tmp_startup_loading to finish again before this window reports ready.
			_is_setup = false;
		}

		/* ------------------------------------------------------------ */
		public override void StartupWnd()
		{
			// Started on _root, so it does not depend on this window's GameObject being active.
			_root.StartCoroutine(tmp_startup_loading());
		}

		/* ------------------------------------------------------------ */
		public override void StartupMenu()
		{
			MenuVer5 menu = GameMgr.GetInstance().GetMenu();
			menu.SetHelpUrl("web/html/help/help_league_exhibition.html");

			// No footer action and empty text.
			_root.SetCustomFooterMenu(null, string.Empty);
		}

		/* ------------------------------------------------------------ */
		/// <summary>
		/// 必要素材の読み込み
		/// シーケンスで左に移動した後に起動されます
		/// </summary>
		/// <returns></returns>
		private IEnumerator tmp_startup_loading()
		{
			// Starts every load, waits for all loads under ASSET_CTRL_KEY, waits for character
			// league loading, waits one more frame, and only then sets _is_setup.
			GameMgr game_mgr = GameMgr.GetInstance();
			GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();

			List<Exhibition2DataM> exhibition_list = _root.GetExhibitionDataMList();
			for ( int i = 0; i < exhibition_list.Count; i++)
			{
				Exhibition2DataM exhibition_data = exhibition_list[i];
				Exhibition2RewardDataM reward_data = exhibition_data.GetRewardData();
				// Exhibitions without reward data are skipped.
				if ( reward_data == null )
				{
					continue;
				}
				var reward_all_list = reward_data._reward_all_list;
				for ( int j = 0; j < reward_all_list.Count; j++ )
				{
					var reward_node = reward_all_list[j];
					// Characters use the first three icon ids; items, G and VC use only the first.
					// Other types load nothing.
					int[] id_ary = reward_node.CreateIconIdAry();

					switch ( reward_node._type )
					{
					case ObjectManager.OBJ_TYPE.CHARA:
						Dictionary<string, int> chara_id_format = StdChara.CharaFormat(reward_node._id);
						asset_mgr.StartLoadAsset_CharaIcon( _root, id_ary[0], id_ary[1], id_ary[2], ASSET_CTRL_KEY);
						asset_mgr.StartLoadAsset_Chara( _root, id_ary[0], id_ary[1], id_ary[2], ASSET_CTRL_KEY);
						break;
					case ObjectManager.OBJ_TYPE.ITEM:
					case ObjectManager.OBJ_TYPE.G:
					case ObjectManager.OBJ_TYPE.VC:
						asset_mgr.StartLoadAsset_Item( _root, id_ary[0], ASSET_CTRL_KEY);
						break;
					}
				}
			}
			
			// ドラゴンリーグの結果情報があったら読み込む
			if (IsShowDragonLeagueResult())
			{
				// The previous result's rank rewards are loaded so the result effect can show
				// them.
				DragonLeague2Data drgDataM = _root.GetDragonLeagueData();
				DragonLeague2Data.DragonLeague2PrevResultData prevResult = drgDataM.GetResult();

				foreach(RewardNode oneReward in prevResult.GetRankReward())
				{
					LoadResourceRewardNode(_root, asset_mgr, oneReward);
				}
			}

			// 読み込み完了を待つ
			while ( !asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY) )
			{
				yield return null;
			}

			// キャラデータの読めをチェック
			while ( game_mgr.IsLoading_CharaLeague() )
			{
				yield return null;
			}
			// One extra frame after both waits before the window is reported ready.
			yield return null;

			_is_setup = true;
		}


		/* ------------------------------------------------------------ */
		/// <summary>
		/// 報酬一個を読み込む
		/// </summary>
		private static void LoadResourceRewardNode(MonoBehaviour coroutineRoot, GameAssetMgr asset_mgr, RewardNode reward_node)
		{
			// Uses the same per-type rules as the loop in tmp_startup_loading, and is applied here
			// to the previous result rewards.
			int[] idAry = reward_node.CreateIconIdAry();
			
			switch ( reward_node._type )
			{
				case ObjectManager.OBJ_TYPE.CHARA:
					Dictionary<string, int> chara_id_format = StdChara.CharaFormat(reward_node._id);
					asset_mgr.StartLoadAsset_CharaIcon(coroutineRoot, idAry[0], idAry[1], idAry[2], ASSET_CTRL_KEY);
					asset_mgr.StartLoadAsset_Chara(coroutineRoot, idAry[0], idAry[1], idAry[2], ASSET_CTRL_KEY);
					break;
				case ObjectManager.OBJ_TYPE.ITEM:
				case ObjectManager.OBJ_TYPE.G:
				case ObjectManager.OBJ_TYPE.VC:
					asset_mgr.StartLoadAsset_Item(coroutineRoot, idAry[0], ASSET_CTRL_KEY);
					break;
			}
		}

		/* ------------------------------------------------------------ */
		public override bool IsOKStartWnd()
		{
			return _is_setup;
		}

		/* ------------------------------------------------------------ */
		public override void StartWnd_Quick()
		{
			// A quick start still builds the list through StartWnd.
			base.StartWnd_Quick();

			// 対戦場のセットアップ
			StartWnd();
		}


		/* ------------------------------------------------------------ */
		public override void StartWnd()
		{
			// Activated before symbols are instantiated and the scroll list is moved.
			gameObject.SetActive(true);

			// 対戦場のリスト
			_exhibition_symbol_node_list.Clear();
			// Recovering motivation refreshes every symbol through UpdateParam.
			_root.SetMotivationCureAction(() =>
			{
				UpdateParam();
			});
			GameObject src_exhibition_symbol_one = _root.GetSrcExhibitionSymbolOne();


			List<Exhibition2DataM> exhibition_list = _root.GetExhibitionDataMList();
			for ( int i = 0; i < exhibition_list.Count; i++)
			{
				Exhibition2DataM exhibition_data = exhibition_list[i];
				// Each exhibition gets a clone of the root's template, a new symbol component
				// initialized with this window, an entry in the node list, and a place in the
				// scroll list.
				GameObject exhibition_symbol_one = UnityEngine.Object.Instantiate(src_exhibition_symbol_one);

				exhibition_symbol_one.SetActive(true);
				Exhibition2SymbolOne exhibition_symbol_comp = exhibition_symbol_one.AddComponent<Exhibition2SymbolOne>();
				exhibition_symbol_comp.Startup( _root, this, exhibition_data);
				_exhibition_symbol_node_list.Add(exhibition_symbol_comp);
				
				GameObject hit_area_obj = Common.GetFindGameObj_formPath(exhibition_symbol_one, "league_symbol");

				//==================================================
				_exhibition_symbol_scroll.AddWithPosition(exhibition_symbol_one, true,true,true);
			}
			
			//現在選択されている対戦会のインデックスを取得
			GameMgr game_mgr = GameMgr.GetInstance();
			int selectIndex = 0;
			// Focus starts on the saved exhibition id, or index 0 when that id is not in the list.
			selectIndex = GetExhibitionIndex_fromExhibitionId(game_mgr.Loacl_data._select_exhibition_id, 0 );
			// 引数でリーグＩＤ指定したときは現在選択されているものじゃなく指定されている対戦場が選択状態で始まるようにする
			if (_root.GetParamNum() == 2) 
			{
				// リーグＩＤ指定
				int TargetId = _root.GetParamInt(1, 0);
				// With two parameters, a non-negative id focuses that exhibition (index 0 if it is
				// absent). A negative id keeps the saved focus unless it is a team battle, in
				// which case focus moves to index 0.
				if ( TargetId >= 0 )
				{
					selectIndex = GetExhibitionIndex_fromExhibitionId(TargetId, 0 );
				}
				else
				{
					// すでにチームエントリー中の場合のチーム対戦場は常駐リーグ(テストプレイ)を初期フォーカスにする
					Exhibition2DataM temp_exhibit_data = GetExhibitionDataM_fromExhibitionIndex(selectIndex);
					if ( temp_exhibit_data != null && temp_exhibit_data.IsTeamBtl() )
					{
						selectIndex = 0;
					}
				}
			}
			//現在選択されている対戦会のインデックスを指定して移動
			_exhibition_symbol_scroll.ListMoveIndex(selectIndex, 0f);

			// Loads the normal league scene with a fade.
			ButtonAction normal_button = Common.GetFindGameObj_formPath(gameObject,"btn_normal_league").GetComponent<ButtonAction>();
			normal_button.SetActionFunction(() =>
			{
				FadeManager.Instance.LoadLevel( "league2_select%0", 0.2f, -0.2f);
			});

			// リザルトのエフェクトを流す
			if (IsShowDragonLeagueResult())
			{
				// リザルトエフェクトの準備
				ShowDragonLeagueResult();
			}

			// Shows the action point and token menus.
			_root.SetActiveMenu_Act(true);
			_root.SetActiveMenu_Token(true);
		}

		/// <summary>
		/// Linear search that returns the first match, or null_val when no symbol has the id,
		/// including when the list is empty.
		/// </summary>
		private int GetExhibitionIndex_fromExhibitionId( int exhibition_id, int null_val = 0 )
		{
			for ( int i = 0; i < _exhibition_symbol_node_list.Count; i++ )
			{
				Exhibition2SymbolOne symbolOne = _exhibition_symbol_node_list[i].GetComponent<Exhibition2SymbolOne>();
				Exhibition2DataM exData = symbolOne.GetExhibitionDataM();
				if ( exData._exhibition_id == exhibition_id )
				{
					return i;
				}
			}
			return null_val;
		}

		private Exhibition2DataM GetExhibitionDataM_fromExhibitionIndex( int exhibition_index )
		{
			// The index must be inside the node list.
			Exhibition2SymbolOne symbolOne = _exhibition_symbol_node_list[ exhibition_index ].GetComponent<Exhibition2SymbolOne>();
			return symbolOne.GetExhibitionDataM();
		}

		/* ------------------------------------------------------------ */
		public override void EndWnd(bool is_back)
		{
			// Destroys the clones and clears both this list and the scroll list, so the next
			// StartWnd does not add duplicates.
			base.EndWnd(is_back);

			// 対戦場のリスト
			for ( int i = 0; i < _exhibition_symbol_node_list.Count; i++ )
			{
				UnityEngine.Object.Destroy(_exhibition_symbol_node_list[i].gameObject);
			}
			_exhibition_symbol_node_list.Clear();
			_exhibition_symbol_scroll.GetList().Clear();
		}

		/* ------------------------------------------------------------ */
		public override void DestoryWnd()
		{
			base.DestoryWnd();
			GameAssetMgr asset_mgr = GameAssetMgr.GetInstance();
			asset_mgr.ReleaseAsset(ASSET_CTRL_KEY, false);
		}

		/* ------------------------------------------------------------ */
		/// <summary>
		/// 各種配置パラメータを更新
		/// </summary>
		public void UpdateParam()
		{
			// Forwards the refresh to every symbol currently built.
			for ( int i = 0; i < _exhibition_symbol_node_list.Count; i++ )
			{
				_exhibition_symbol_node_list[i].UpdateParam();
			}
		}

		/// <summary>
		/// True only in the entry phase, when instance data exists, and when the player has not yet
		/// entered.
		/// </summary>
		private bool CanEntryTeamBtl(TeamBtlDataM team_btl_data_m)
		{
			TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(team_btl_data_m.GetExhibitionId());
			if ( !team_btl_data_m.IsPhase(TEAM_BTL_PHASE.ENTRY, true) )
			{
				return false;
			}
			if ( team_btl_data_i == null )
			{
				return false;
			}
			if ( team_btl_data_i.IsEntry() )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True only in the battle phase, when instance data exists, and when the player has
		/// already entered.
		/// </summary>
		private bool IsEnterTeamBtl(TeamBtlDataM team_btl_data_m)
		{
			TeamBtlDataI team_btl_data_i = _root.GetTeamBtlDataI(team_btl_data_m.GetExhibitionId());
			if ( !team_btl_data_m.IsPhase(TEAM_BTL_PHASE.BTL, true) )
			{
				return false;
			}
			if ( team_btl_data_i == null )
			{
				return false;
			}
			if ( !team_btl_data_i.IsEntry() )
			{
				return false;
			}
			return true;
		}

		/* ------------------------------------------------------------ */
		public void SetSelectExhibition(Exhibition2DataM exhibition_data_m)
		{
			GameMgr game_mgr = GameMgr.GetInstance();

			_root.SetSelectExhibitionData(exhibition_data_m);
			// Saved before routing, so the next StartWnd focuses this exhibition.
			game_mgr.Loacl_data._select_exhibition_id = exhibition_data_m._exhibition_id;
			game_mgr.Loacl_data.Save();

			// ドラゴンリーグの場合は特例遷移
			if (DragonLeague2Data.IsDragonLeagueId(exhibition_data_m._exhibition_id))
			{
				// ドラゴンリーグの場合は専用の遷移をする

				// ドラゴンリーグ
				SubWnd_DragonLeagueTop wnd = _root.GetSubWndClass<SubWnd_DragonLeagueTop>();
				// Dragon league ids go to the dragon league top, which reads this exhibition's
				// action point cost.
				wnd.InitWnd(exhibition_data_m);
				_root.SetMoveWnd(wnd);
			}
			else if (exhibition_data_m._exhibition_id == 5001)
			{
				// ともマの場合は特例遷移

				//フレンドマッチ
				SubWnd_FriendMatchTop wnd = _root.GetSubWndClass<SubWnd_FriendMatchTop>();
				wnd.InitWnd(exhibition_data_m);
				_root.SetMoveWnd(wnd);
			}
			else if ( exhibition_data_m.IsTeamBtl() )
			{
				// If the player can neither enter nor play, no transition happens.
				TeamBtlDataM team_btl_data_m = exhibition_data_m.GetTeamBtlDataM();
				// チーム選択を出す条件があるか
				if ( CanEntryTeamBtl(team_btl_data_m) )
				{
					SubWnd_TeamBtlTeamSelect wnd = _root.GetSubWndClass<SubWnd_TeamBtlTeamSelect>();
					wnd.InitWnd(exhibition_data_m);
					_root.SetMoveWnd(wnd);
				}
				else if ( IsEnterTeamBtl(team_btl_data_m) )
				{
					// チーム対戦
					SubWnd_TeamEdit wnd = _root.GetSubWndClass<SubWnd_TeamEdit>();
					wnd.InitWnd(false);
					_root.SetMoveWnd(wnd);
				}
			}
			else
			{
				// 通常通りに対戦場トップにすすむ

				// 上位ランカー
				SubWnd_ExhibitionTop wnd = _root.GetSubWndClass<SubWnd_ExhibitionTop>();
				// Every other exhibition goes to the regular top window.
				wnd.InitWnd(exhibition_data_m);
				_root.SetMoveWnd(wnd);
			}
		}
		
		/// <summary>
		/// Transitions from this window go through SetSelectExhibition instead.
		/// </summary>
		public override void MoveNextWnd(int param_val = 0,  params object[] param_obj_ary)
		{
		}

		public override void MovePrevWnd(int param_val = 0, params object[] param_obj_ary)
		{

		}

		public override bool IsShowMotivation()
		{
			return true;
		}



		//=================================================
		//ドラゴンリーグのリザルト面帳 /////
		//=================================================

		/// <summary>
		/// ドラゴンリーグのリザルト演出を表示し始める
		/// </summary>
		private void ShowDragonLeagueResult()
		{
			DragonLeague2Data drgDataM = _root.GetDragonLeagueData();
			DragonLeague2Data.DragonLeague2PrevResultData prevResult = drgDataM.GetResult();

			// Instantiates the effect prefab from Resources and passes it the league data, the
			// previous result and EffectEndCallback, then starts it.
			GameObject _dragonLeagueEffObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/League/DragonLeagueResultEffect")) as GameObject;
			DragonLeague2PrevResultEffect comp = _dragonLeagueEffObj.GetComponent<DragonLeague2PrevResultEffect>();

			comp.SetDragonLeaguePrevResultEffectData(drgDataM, prevResult, EffectEndCallback);
			comp.StartDragonLeaguePrevResultEffect();

			// 画面を隠す
			gameObject.SetActive(false);
		}

		/// <summary>
		/// ドラゴンリーグのリザルト演出が終了した
		/// </summary>
		private void EffectEndCallback()
		{
			// もとの画面を表示
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Hides and then destroys the effect object held in the _dragonLeagueEffObj field.
		/// </summary>
		private void HideDragonLeagueResult()
		{
			_dragonLeagueEffObj.SetActive(false);

			// 即削除
			UnityEngine.Object.Destroy(_dragonLeagueEffObj);
		}

		/// <summary>
		/// リザルトを表示すべきか
		/// </summary>
		/// <returns></returns>
		private bool IsShowDragonLeagueResult()
		{
			// ユーザが参加しているドラゴンリーグのデータを取得
			DragonLeague2Data drgDataM = _root.GetDragonLeagueData();
			// No league data means no result is shown.
			if (drgDataM == null)
			{
				return false;
			}

			// 前回のリザルトを取得
			DragonLeague2Data.DragonLeague2PrevResultData prevResult = drgDataM.GetResult();
			// Any non-null previous result is shown.
			if (prevResult != null)
			{
				return true;
			}

			// リザルトがなければ表示しない
			return false;
		}
	}
}
