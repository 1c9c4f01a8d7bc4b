/*
 * Lays out one deck. StartWnd rebuilds the chips from the "icon_item" template and places each at
 * its formation position or in a bench slot with a TeamEditNode. Taps go through _icon_act, which
 * is this object unless SetIconAction replaces it. The default OnClick is a two-tap
 * select-and-swap: it exchanges two deck nodes' content except _deck_index, then refreshes both
 * chips and the event and team battle totals. Event data, team battle data, league ids and flags
 * should be set before StartWnd, because each chip reads them while it is built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;

namespace League2Select
{
	/* メンバー配置 */
	//======================================================================
	public class TeamEditTeam : MonoBehaviour,TeamEditTeam_IconActInterface
	{
		//======================================================================
		// 入力情報
		// 外部から与えられる情報
		private GameLib.EventDataMgr.OneEventData _event_data;
		private TeamBtlDataI _team_btl_data_i;
		private GameObject _team_btl_point_obj;
		/// <summary>
		/// Display object from the owner; OnSwap writes the recalculated event total into it.
		/// </summary>
		private GameObject _event_val_obj;
		// 出撃データに含まれる情報
		private League2DeckData _deck_data;			// 出撃完了データを受け取っている.
		private GameObject _items;
		// ロケーション
		private List<TeamEditNode> _node_list = new List<TeamEditNode>();
		private Action<TeamEditNode> _click_pressed_act;
		//----------------------------------------------------------------------
		// 動作系
		private TeamEditNode _click_node;		// クリックされたノードを保持
		/// <summary>
		/// This team's index in the owner's deck array, set by Startup.
		/// </summary>
		private int _deck_no;									// デッキ配列  [0],[1],[2]
		//----------------------------------------------------------------------
		// オプション系
		// リーグID
		private LEAGUE_TYPE _league_type;
		private int _league_id;
		private int _division_id;
		// イベントフラグ
		private bool _is_event_flg = true;
		// コンディション表示の有効化
		private bool _enable_icon_condition = true;
		// ベンチメンバー有効
		private bool _enable_bench_member = true;
		//----------------------------------------------------------------------
		private TeamEditTeam_IconActInterface _icon_act;
		private float _team_btl_team_rate = 1.0f;
		//======================================================================
		public bool IsEventFlg () {return _is_event_flg;}
		//======================================================================
		public LEAGUE_TYPE GetSelectLeagueType () {return _league_type;}
		public int GetSelectLeagueId () {return _league_id;}
		public int GetSelectDivisionId () {return _division_id;}
		// コンディション表示の有効化 ( 表示してほしくない場合は無効化、そうでなければ有効化 )
		public void SetEnableIconCondition (bool enable_icon_condition) {_enable_icon_condition = enable_icon_condition;}
		public bool GetEnableIconCondition () {return _enable_icon_condition;}
		// ベンチメンバー有効
		public void SetEnableBenchMember (bool enable_bench_member) {_enable_bench_member = enable_bench_member;}
		public bool GetEnableBenchMember () {return _enable_bench_member;}
		//======================================================================
		// リーグID設定(得られるボナス数値変動のため)
		public void SetLeagueId (LEAGUE_TYPE league_type,int league_id,int division_id) {_league_type = league_type; _league_id = league_id; _division_id = division_id;}
		//======================================================================
		public void Startup (int deck_no,Action<TeamEditNode> click_pressed_act=null,bool is_event_flg=true)
		{
			//======================================================================
			_items = Common.GetFindGameObj_formPath (this.gameObject, "Items");
			_deck_no = deck_no;
			//======================================================================
			this._click_pressed_act = click_pressed_act;
			_is_event_flg = is_event_flg;		// イベントフラグ
			//======================================================================
			this._icon_act = this;				// 自分自身をセット
			// Hides the template objects under Items.
			Common.SetActive_OneChild (_items,false);
		}
		//======================================================================
		public void SetEventData (GameLib.EventDataMgr.OneEventData event_data,GameObject event_val_obj) {
			_event_data = event_data;
			_event_val_obj = event_val_obj;
		}
		public GameLib.EventDataMgr.OneEventData GetEventData () {return _event_data;}
		// チームバトル用データ表示
		public void SetTeamBtlData (TeamBtlDataI data,float team_rate,GameObject team_btl_point_obj) {_team_btl_data_i = data; _team_btl_team_rate = team_rate; _team_btl_point_obj = team_btl_point_obj;}
		public TeamBtlDataI GetTeamBtlDataI () {return _team_btl_data_i;}
		public float GetTeamBtlTeamRate () {return _team_btl_team_rate;}
		//======================================================================
		// デッキデータを反映し,描画更新する
		public void StartWnd (League2DeckData deck_data)
		{
			//======================================================================
			_deck_data = deck_data;
			//======================================================================
			GameObject icon_item = Common.GetFindGameObj_formPath (_items, "icon_item");
			// ポジションオブジェクト取得
			GameObject position_root = Common.GetFindGameObj_formPath(this.gameObject, "Base/position_root");         // 編成
			// ベンチユニットオブジェクト取得
			GameObject bench_member = Common.GetFindGameObj_formPath(this.gameObject, "Base/bench_member"); // 控え
			// ベンチポジションオブジェクト取得   // 控えユニット
			GameObject bench_root = null;
			// When the bench container exists but has no "position_root", one is created so bench
			// chips have a parent. Without a "Base/bench_member" object, bench_root stays null.
			if (bench_member != null) {
				bench_root = Common.GetFindGameObj_formPath(bench_member, "position_root");
				// 配置するものが見つからない場合は作る
				if (bench_root == null) {
					bench_root = new GameObject("position_root");
					bench_root.transform.SetParent(bench_member.transform, false);
				}
			}
			//======================================================================
			FormationMasterData.NODE formation_data = _deck_data.GetFormationData ();
			//======================================================================
			// 出演メンバー前，再配置前に、ノード削除して置く、
			Common.DeleteChildAll (position_root);
			// 控え前，再配置前に、ノード削除して置く、
			if (bench_root != null) {
				Common.DeleteChildAll (bench_root);
			}
			//======================================================================
			this._node_list.Clear();	// 配列初期化
			//======================================================================
			List<League2DeckNode> deck_data_list = deck_data.GetNodeList ();
			for (int idx = 0; idx < deck_data_list.Count; ++idx) {
				League2DeckNode deck_node = deck_data_list [idx];
				// ベンチ不要ならスキップ
				if (_enable_bench_member == false) {
					if (deck_node.IsBench () == true) {continue;}
				}
				// チップ作成
				GameObject node_obj = UnityEngine.Object.Instantiate<GameObject> (icon_item);
				//--------------------------------------------------------------------
				// 出演メンバー配置が必要な場合
				if (deck_node.IsMember ()) {
					// The formation position is read at the same index as the node in the deck's
					// node list. z comes from the template so the chips keep its depth.
					Vector3 pos = formation_data._pos_ary [idx];
					pos.z = icon_item.transform.localPosition.z;
					node_obj.transform.SetParent (position_root.transform, false);
					node_obj.transform.localPosition = pos;
				}
				//--------------------------------------------------------------------
				// 控えメンバー配置が必要な場合
				else if(bench_root != null) {
					// "ベンチユーザー参照時index" は ベンチユーザー( 11,12,13,14 )参照を、
					// ( 1,2,3,4 )出演で行なうように -11 してます、
					// 更に、Clamp していますが、これはこのプログラム外でベンチが
					// 増えた場合の対策用に上限値を設けておいた物です。
					int bench_member_charcter_data_idx = idx - 11 + 1;		// ベンチユーザー参照時index
					// Example: idx 11 becomes 11-11+1 = 1 and uses "member1", and idx 14 uses
					// "member4". idx 15 would give 5, which is clamped to 4 and so shares
					// member4's position.
					Common.Clamp(ref bench_member_charcter_data_idx, 1, 4);
					GameObject bonches = Common.GetFindGameObj_formPath(bench_member, "member"+bench_member_charcter_data_idx);
					node_obj.transform.SetParent(bench_root.transform, false);
					node_obj.transform.localPosition = bonches.transform.localPosition;
				}
				//--------------------------------------------------------------------
				TeamEditNode comp = Common.Add_OR_GetComponent <TeamEditNode> (node_obj);	// ノード更新(メンバー配置/控えメンバー配置)
				// Startup runs the node's UpdateParam, which reads this team's flags and data;
				// these must therefore be set before StartWnd.
				comp.Startup (this,deck_node);
				this._node_list.Add (comp);
			}
			//======================================================================
			base.gameObject.SetActive (true);
			//======================================================================
		}

		//======================================================================
		public void EndWnd () {
			for (int i = 0; i < this._node_list.Count; ++i) {
				// Destroys the TeamEditNode components; the chip GameObjects stay until the next
				// StartWnd deletes the children, and this team is hidden meanwhile.
				UnityEngine.Object.DestroyObject (this._node_list [i]);
			}
			this._node_list.Clear ();
			base.gameObject.SetActive (false);
		}
		//======================================================================
		public List<TeamEditNode> GetTeamEditNodeList () {return _node_list;}
		public int GetDeckNo () {return _deck_no;}
		public League2DeckData GetDeckData () {return _deck_data;}
		//======================================================================
		public void SetIconAction (TeamEditTeam_IconActInterface icon_act) {
			_icon_act = icon_act;
			// Passing null restores the default click handling of this class.
			if (icon_act == null) {
				_icon_act = this;		// デフォルト(自分自身)に戻す
			}
		}
		//======================================================================
		public void OnClick (ButtonAction btn_act,TeamEditNode edit_node) {
			// The first tap selects a node and plays se_0008. A second tap on another node swaps
			// the two and plays se_0009, while a second tap on the same node only deselects it.
			// Either way the pending selection is cleared.
			if (_click_node == null) {
				// クリック時
				_click_node = edit_node;
				_click_node.SetSelect (true);
				// SE
				AudioManager.PlaySe("se_0008");
			} else {
				// 交換動作
				_click_node.SetSelect (false);
				if (_click_node != edit_node) {
					OnSwap (edit_node,_click_node);
					// SE
					AudioManager.PlaySe("se_0009");
				}
				_click_node = null;
			}
		}
		// 長押し時
		public void OnClickPressed (ButtonAction btn_act,TeamEditNode edit_node) {
			// Forwards a long press to the action the owner supplied at Startup; without one it
			// does nothing.
			if (_click_pressed_act != null) {
				_click_pressed_act.Invoke (edit_node);
			}
		}
		// アクションインターフェスを使用して、処理を上書き出来るように改造したもの。
		public void ClickAction (ButtonAction btn_act,TeamEditNode edit_node) {
			_icon_act.OnClick (btn_act,edit_node);
		}
		// アクションインターフェスを使用して、処理を上書き出来るように改造したもの。
		public void ClickPressedAction (ButtonAction btn_act,TeamEditNode edit_node) {
			_icon_act.OnClickPressed (btn_act,edit_node);
		}
		//======================================================================
		public void OnSwap (TeamEditNode edit_node1,TeamEditNode edit_node2) {
			League2DeckNode deck_node1 = edit_node1.GetDeckNode ();
			League2DeckNode deck_node2 = edit_node2.GetDeckNode ();
			// The backup is needed because deck_node1 is overwritten first. deck_node2 is copied
			// into deck_node1, then the old deck_node1 into deck_node2. _deck_index is excluded,
			// so each slot keeps its index while the rest of its content moves across.
			League2DeckNode deck_node1_buckup = deck_node1.Clone ();
			// 位置情報関連のみ、交換
			// _deck_index は入れ替えない
			Common.CopyMembery<League2DeckNode> (deck_node1, deck_node2, new string[]{"_deck_index"});
			Common.CopyMembery<League2DeckNode> (deck_node2, deck_node1_buckup, new string[]{"_deck_index"});
			// UI更新
			edit_node1.UpdateParam ();
			edit_node2.UpdateParam ();
			//--------------------------------------------------------------------
			// イベントポイント計算
			{
				// Recalculated after both chips are refreshed, so the totals reflect the swapped
				// nodes.
				int val = GetCalcEventTotalPoint ();
				GameObject btn_event_point_up = Common.GetFindGameObj_formPath (_event_val_obj, "btn_eventPointUp/event_pointUp");
				NumericObj num_obj = btn_event_point_up.GetComponent<NumericObj> ();
				num_obj.SetNum (val, Common.GetFindGameObj_formPath (num_obj.gameObject, "+(3ケタの時のみ使用)"));
			}
			//--------------------------------------------------------------------
			// チームバトルポイント計算
			{
				UpdateTeamBtlBonusTotal ();
			}
			//--------------------------------------------------------------------
		}
		//======================================================================
		// チームバトルボーナスポイント取得を更新
		public void UpdateTeamBtlBonusTotal () {
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance ();
			// Does nothing unless both team battle data and a display object were given through
			// SetTeamBtlData.
			if (_team_btl_data_i == null) {return;}
			if (_team_btl_point_obj == null) {return;}
			int total = GetCalcTeamBtlTotalPoint ();
			GameObject btn_num_obj = Common.GetFindGameObj_formPath (_team_btl_point_obj, "btn_eventPointUp/event_pointUp");
			NumericObj num_obj = btn_num_obj.GetComponent<NumericObj> ();
			num_obj.SetNum (total, Common.GetFindGameObj_formPath (num_obj.gameObject, "+(3ケタの時のみ使用)"));
		}
		//======================================================================
		// イベントポイントの合計値を計算
		public int GetCalcEventTotalPoint () {
			int point = 0;
			if (_event_data != null) {
				List<TeamEditNode> node_list = this.GetTeamEditNodeList ();
				for (int i = 0; i < node_list.Count; ++i) {
					// Only node list entries 0 to 10 count: with 15 nodes, entries 11 to 14 are
					// ignored. When bench nodes are skipped, the list holds fewer entries.
					if (i > 10) {break;}
					TeamEditNode node = node_list [i];
					StdChara.CharaDataEx chara_data_ex = node.GetDeckNode ().GetCharaDataEx ();
					// Empty slots add nothing to the total.
					if (chara_data_ex != null) {
						point += node.GetCalcCharaSpVal (_event_data._eventId,_league_type,_league_id,_division_id);
					}
				}
			}
			return point;
		}
		//======================================================================
		private bool IsTeamBtl () {
			if (_team_btl_data_i == null) {return false;}
			return true;
		}
		//======================================================================
		// チームバトル計算用
		public int GetCalcTeamBtlTotalPoint () {
			// Without team battle data the total is 0, so no master data is read.
			if (IsTeamBtl () == false) {return 0;}
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance ();
			int exhibition_id = _team_btl_data_i.GetExhibitionId ();
			TEAM_BTL_TEAM_ID select_team_id = _team_btl_data_i.GetSelectTeamId ();
			int val = 0;
			if (IsTeamBtl () == true) {
				List<TeamEditNode> node_list = this.GetTeamEditNodeList ();
				for (int i = 0; i < node_list.Count; ++i) {
					// Uses the same limit as the event total: entries after index 10 are not
					// counted.
					if (i > 10) {break;}
					StdChara.CharaDataEx chara_data_ex = node_list [i].GetDeckNode ().GetCharaDataEx ();
					TeamBtlCharaSpDataM data = game_mgr.GetTeamBtlCharaSpDataM (exhibition_id, select_team_id, chara_data_ex);
					if (data != null) {
						// Uses this team's rate, which is the same one given to each chip for its
						// displayed bonus.
						val += data.GetBonusVal (chara_data_ex._rarity, _team_btl_team_rate);
					}
				}
			}
			return val;
		}
	};
}
