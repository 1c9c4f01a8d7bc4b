/*
 * Builds and switches between deck layouts for a league selection screen. SubWnd is a base class
 * whose virtual window hooks, by default, only activate or deactivate the GameObject.
 * SelectTeamEdit clones the given deck list and creates one TeamEditTeam per deck from the
 * "SelectEdit_base" template under "TeamList". It keeps a single active index, and UpdateParam
 * shows only that team and refreshes the deck number, formation, page icons, event total and team
 * battle total. Startup has to run before StartWnd because it caches the child objects StartWnd
 * and UpdateParam use. The click, change-team and team battle setters must come before StartWnd,
 * since their values are handed to each team when it is created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;

namespace League2Select
{
	/* SubWnd(MWS) 派生クラス */
	//======================================================================
	public class SubWnd : MonoBehaviour
	{
		//======================================================================
		public virtual void StartupWnd () {}
		/// <summary>
		/// StartupWnd の改造ver : 外部から条件を付けて,表示タイミングを設定
		/// </summary>
		public virtual bool IsOKStartWnd () {return true;}
		/// <summary>
		/// In this base, StartWnd and StartWnd_Quick both just activate the GameObject; a subclass
		/// can override either one.
		/// </summary>
		public virtual void StartWnd () {gameObject.SetActive (true);}
		public virtual void StartWnd_Quick () {gameObject.SetActive(true);}
		//======================================================================
		/// <summary>
		/// ページが.Menu(メニュー)へ遷移する際のスタートアップ処理
		/// .Nowloading の次
		/// </summary>
		//======================================================================
		public virtual void StartupMenu () {}
		//======================================================================
		// MWSKernel::EndWnd の中から呼ばれます.
		public virtual void EndWnd (bool is_back) {gameObject.SetActive (false);}
		//======================================================================
		// MWSKernel::DestroyWindow の中から呼ばれます.
		public virtual void DestoryWnd () {}
		//======================================================================
		// ページが次のページへ遷移する際に呼ばれます.
		public virtual void MoveNextWnd (int param_val = 0, params System.Object[] param_obj_ary) {}
		//======================================================================
		// ページが前のページへ遷移する際に呼ばれます.
		public virtual void MovePrevWnd (int param_val = 0, params System.Object[] param_obj_ary) {}
		//======================================================================
		/// <summary>
		/// モチベーション通知を表示する
		/// </summary>
		//======================================================================
		public virtual bool IsShowMotivation () {return false;}
		//======================================================================
	};
}
/*
 * 部隊編成リスト
 * */
//======================================================================
namespace League2Select
{
	/// <summary>
	/// _work_deck_data_ary and _team_edit_team_ary are index-aligned: entry i of each belongs to
	/// the same deck, and _active_index selects one entry in both.
	/// </summary>
	public class SelectTeamEdit : MonoBehaviour
	{
		//======================================================================
		// 入力(入力したデッキデータリスト)
		private League2DeckData[] _work_deck_data_ary;				// 入力として与えられた雛形
		// 出力(編成された編成リスト)
		private TeamEditTeam[] _team_edit_team_ary;
		//======================================================================
		// チップ
		private GameObject _team_list_obj;
		// デッキ切り替え部分
		private int _active_index;					// デッキ配列上,選択している index
		private GameObject _next_deck_btn;			// 次へボタン
		private GameObject _prev_deck_btn;			// 前へボタン
		private GameObject _deck_no_obj;			// エディットナンバー
		private GameObject _formation;				// フォーメーション
		private GameObject _edit_num_point;			// エディットナンバーポイント
		/// <summary>
		/// StartWnd shows this object only when event data is given; UpdateParam writes the active
		/// team's event total into it either way.
		/// </summary>
		private GameObject _event_point_obj;			// イベントポイント
		/// <summary>
		/// StartWnd shows this object only when team battle data has been set, and it is passed to
		/// every team so each can write its own total here.
		/// </summary>
		private GameObject _team_btl_point_obj;			// チームバトルポイント
		// 必要な外部からの情報
		private TeamBtlDataI _team_btl_data_i;
		// ロケーション
		private Action<TeamEditNode> _click_pressed_act;
		/// <summary>
		/// Called with the newly active team after every index change that redraws, and once at the
		/// end of StartWnd.
		/// </summary>
		private Action<TeamEditTeam> _change_team_act;
		// スクワッド情報
		private GameLib.EventDataMgr.OneEventData _event_data;
		private LEAGUE_TYPE _league_type;
		private int _league_id;
		private int _division_id;
		/// <summary>
		/// Defaults to 1.0f until SetTeamBtlDataI supplies another rate; StartWnd gives it to every
		/// team, and the teams pass it to the bonus lookup.
		/// </summary>
		private float _team_btl_team_rate = 1.0f;
		//======================================================================
		public LEAGUE_TYPE GetSelectLeagueType () {return _league_type;}
		public int GetSelectLeagueId () {return _league_id;}
		public int GetSelectDivisionId () {return _division_id;}
		/// <summary>
		/// These stored values are only read back by the getters above; StartWnd gives the teams
		/// its own league arguments and does not change these fields.
		/// </summary>
		public void SetLeagueId (LEAGUE_TYPE league_type,int league_id,int division_id) {_league_type = league_type; _league_id = league_id; _division_id = division_id;}
		// 入力データ
		public void SetClickPressedAction (Action<TeamEditNode> act) {_click_pressed_act = act;}
		public Action<TeamEditNode> GetClickPressedAction () {return _click_pressed_act;}
		public void SetChangeTeamAction (Action<TeamEditTeam> act) {_change_team_act = act;}
		public Action<TeamEditTeam> GetChangeTeamAction () {return _change_team_act;}
		// チームバトル用情報(付加的な情報)
		public void SetTeamBtlDataI (TeamBtlDataI data,float team_rate) {_team_btl_data_i = data; _team_btl_team_rate = team_rate;}
		//======================================================================
		public void Startup ()
		{
			// All paths are relative to this GameObject. StartWnd and UpdateParam use the cached
			// objects without null checks, so Startup must have run first.
			_team_list_obj = Common.GetFindGameObj_formPath (this.gameObject,"TeamList");
			_next_deck_btn = Common.GetFindGameObj_formPath (this.gameObject,"BtnObjNest/btn_next");
			_prev_deck_btn = Common.GetFindGameObj_formPath (this.gameObject,"btn_prev");
			_deck_no_obj = Common.GetFindGameObj_formPath (this.gameObject,"edit_num");
			_formation = Common.GetFindGameObj_formPath (this.gameObject,"formation");
			_edit_num_point = Common.GetFindGameObj_formPath (this.gameObject,"edit_num_point");
			_event_point_obj = Common.GetFindGameObj_formPath (this.gameObject,"eventPointUp");
			_team_btl_point_obj = Common.GetFindGameObj_formPath (this.gameObject,"teamBtlPointUp");
		}
		/// <summary>
		/// Destroys the team GameObjects from an earlier StartWnd and nulls their slots, so a
		/// repeated StartWnd does not leave old copies under the list. It does nothing on the first
		/// call, while the array is still null.
		/// </summary>
		private void CleanTeamEditItem () {
			if (_team_edit_team_ary != null) { for (int i = 0; i < _team_edit_team_ary.Length; ++i) {
				if (_team_edit_team_ary [i] != null) {
					UnityEngine.Object.DestroyObject (_team_edit_team_ary [i].gameObject);
					_team_edit_team_ary [i] = null;
				}
			} }
		}
		//======================================================================
		public void StartWnd (List<League2DeckData> src_deck_data_list,GameLib.EventDataMgr.OneEventData event_data=null,
			LEAGUE_TYPE league_type=LEAGUE_TYPE.NONE,int league_id=-1,int division_id=-1)
		{
			// Stored before the creation loop, because each new team is given _event_data.
			_event_data = event_data;
			//======================================================================
			Common.SetActive_OneChild (_team_list_obj, false);
			// Existing teams are removed before _team_edit_team_ary is replaced; once the array is
			// reassigned, the old instances can no longer be reached.
			CleanTeamEditItem ();
			//======================================================================
			_work_deck_data_ary = new League2DeckData [src_deck_data_list.Count];
			for (int i = 0; i < _work_deck_data_ary.Length; ++i) {
				// Each deck is held as its own Clone(). Swaps made later act on the held copies,
				// and GetDeckDataAry returns those copies.
				_work_deck_data_ary [i] = src_deck_data_list [i].Clone ();
			}
			//======================================================================
			// 全ての編成データの設定
			_team_edit_team_ary = new TeamEditTeam[_work_deck_data_ary.Length];
			//======================================================================
			GameObject event_val_obj = Common.GetFindGameObj_formPath(this.gameObject,"eventPointUp");
			//======================================================================
			GameObject item = Common.GetFindGameObj_formPath (_team_list_obj, "SelectEdit_base");
			//======================================================================
			for (int i = 0; i < _work_deck_data_ary.Length; ++i) {
				League2DeckData data = _work_deck_data_ary [i];
				// Each team is a copy of the template. SetParent with false keeps the template's
				// local layout under the list instead of its world position.
				GameObject obj = UnityEngine.Object.Instantiate<GameObject> (item);
				obj.transform.SetParent (_team_list_obj.transform, false);
				TeamEditTeam edit_team = Common.Add_OR_GetComponent<TeamEditTeam> (obj);
				// The loop index becomes the team's deck number, and GetDeckNo()+1 later picks the
				// edit number label.
				edit_team.Startup (i,_click_pressed_act);
				edit_team.SetEventData (_event_data,event_val_obj);
				edit_team.SetTeamBtlData (_team_btl_data_i,_team_btl_team_rate,_team_btl_point_obj);
				edit_team.SetLeagueId (league_type,league_id,division_id);
				_team_edit_team_ary [i] = edit_team;
			}
			//======================================================================
			// 次へボタン
			_next_deck_btn.GetComponent<ButtonAction> ().SetActionFunction (()=>{
				// With the default update flag, AddActiveIndex already invokes _change_team_act
				// inside SetActiveIndex, so the call below runs the listener a second time for the
				// same team.
				AddActiveIndex (+1);
				if (_change_team_act != null) {
					_change_team_act.Invoke (GetActiveTeamEditTeam ());
				}
			});
			// 戻るボタン
			_prev_deck_btn.GetComponent<ButtonAction> ().SetActionFunction (()=>{
				AddActiveIndex (-1);
				if (_change_team_act != null) {
					_change_team_act.Invoke (GetActiveTeamEditTeam ());
				}
			});
			//======================================================================
			if (_event_data != null) {
				_event_point_obj.SetActive (true);
			}else{
				_event_point_obj.SetActive (false);
			}
			// チームバトル数値強化 表示チェック
			_team_btl_point_obj.SetActive (false);
			// Team battle data comes from SetTeamBtlDataI and persists between StartWnd calls
			// until it is set again.
			if (_team_btl_data_i != null) {
				_team_btl_point_obj.SetActive (true);
			}
			//======================================================================
			if (_active_index >= _team_edit_team_ary.Length) {_active_index = 0;}
			// Builds the chips of the active team. The listener below therefore receives a team
			// whose nodes already exist.
			UpdateParam ();
			// Called once at the end so the listener sees the initially active team. _active_index
			// is not reset here, so a value left from an earlier call carries over while it is
			// still in range for the new deck count; otherwise it starts again at 0.
			if (_change_team_act != null) {
				_change_team_act.Invoke (GetActiveTeamEditTeam ());
			}
			//======================================================================
		}
		//======================================================================
		/// <summary>
		/// 編集済みの出撃データを返す
		/// </summary>
		/// <returns>The deck data ary.</returns>
		//======================================================================
		public League2DeckData[] GetDeckDataAry () {return _work_deck_data_ary;}
		//======================================================================
		public League2DeckData GetActiveDeckData () {return _work_deck_data_ary [_active_index];}
		//======================================================================
		private TeamEditTeam GetActiveTeamEditTeam () {return _team_edit_team_ary [_active_index];}
		//======================================================================
		public void UpdateParam () {
			// TeamEditTeam
			for (int i = 0; i < _team_edit_team_ary.Length; ++i) {
				// Only the active team is rebuilt from its deck data; every other team has its
				// nodes removed and is hidden. A switch therefore rebuilds the chips from scratch.
				TeamEditTeam team = _team_edit_team_ary [i];
				if (team == null) {continue;}
				if (_active_index == i) {
					team.StartWnd (_work_deck_data_ary [i]);
				}else{
					team.EndWnd ();
				}
			}
			//--------------------------------------------------------------------
			// 現在アクティブになって居る配列の index
			TeamEditTeam cur_team_edit_team = GetActiveTeamEditTeam ();
			//--------------------------------------------------------------------
			// デッキ配列         : [0],[1],[2]
			// TeamDeckData の no : No1,No2,No3
			// edit_num : no       [0],[1],[2]
			// この場合、no に対応した番号
			Common.SetActive_OneChild (_deck_no_obj, false);
			// The label is looked up by name: a team whose deck number is 2 shows the child named
			// "3". If no such child exists, no number is shown.
			GameObject edit_num = Common.GetFindGameObj_formPath (_deck_no_obj, (cur_team_edit_team.GetDeckNo () + 1).ToString ());
			if (edit_num != null) {
				edit_num.SetActive (true);
			}
			//--------------------------------------------------------------------
			// フォーメーション
			{
				League2DeckData data = cur_team_edit_team.GetDeckData ();
				// The formation type string is the name of the child to show; an unknown type
				// leaves every formation child hidden.
				string formation_str = data.GetFormationData ().GetFormationTypeStr ();
				Common.SetActive_OneChild (_formation, false);
				GameObject formation_obj = Common.GetFindGameObj_formPath (_formation, formation_str);
				if (formation_obj != null) {
					formation_obj.SetActive (true);
				}
			}
			//--------------------------------------------------------------------
			// エディットナンバーポイント
			{
				Common.SetActive_OneChild (_edit_num_point, false);
				for (int i = 0; i < _work_deck_data_ary.Length; ++i) {
					// One indicator per deck, named "OnOffIcon (0)", "OnOffIcon (1)" and so on.
					// With 3 decks and the active index at 1, icons 0 to 2 are activated and only
					// icon 1 is set on; icons beyond the deck count are not reactivated here.
					string str = string.Format ("OnOffIcon ({0})", i);
					GameObject obj = Common.GetFindGameObj_formPath (_edit_num_point, str);
					if (obj != null) {
						if (i == _active_index) {
							OnOffBehaviour on_off_behaviour = obj.GetComponent<OnOffBehaviour> ();
							on_off_behaviour.setOn (true);
						}else{
							OnOffBehaviour on_off_behaviour = obj.GetComponent<OnOffBehaviour> ();
							on_off_behaviour.setOn (false);
						}
						obj.SetActive (true);
					}
				}
			}
			//--------------------------------------------------------------------
			// イベントポイント
			{
				// Must follow the loop above, because the total is summed over the nodes that the
				// active team's StartWnd just created.
				int val = cur_team_edit_team.GetCalcEventTotalPoint ();
				GameObject btn_event_point_up = Common.GetFindGameObj_formPath (_event_point_obj, "btn_eventPointUp/event_pointUp");
				NumericObj num_obj = btn_event_point_up.GetComponent<NumericObj> ();
				num_obj.SetNum (val, Common.GetFindGameObj_formPath (num_obj.gameObject, "+(3ケタの時のみ使用)"));
			}
			//--------------------------------------------------------------------
			// チームバトル
			{
				// Returns early inside the team when no team battle data or display object is set.
				cur_team_edit_team.UpdateTeamBtlBonusTotal ();
			}
			//--------------------------------------------------------------------
		}
		//======================================================================
		public void SetActiveDeckId (int deck_id,bool is_update_param=true) {
			// Linear search for the first deck with this id. If nothing matches, index stays 0, so
			// the first deck becomes active.
			int index = 0;
			for (int i = 0; i < _work_deck_data_ary.Length; ++i) {
				if (deck_id == _work_deck_data_ary [i].GetDeckId ()) {
					index = i;
					break;
				}
			}
			SetActiveIndex (index, is_update_param);
		}
		public void SetActiveIndex (int val,bool is_update_param=true) {
			_active_index = val;
			// Wraps around: with 3 decks, prev from 0 gives -1 and becomes 2, and next from 2
			// gives 3 and becomes 0. Any negative value becomes the last index, and any value past
			// the end becomes 0.
			if (_active_index < 0) {_active_index = _team_edit_team_ary.Length - 1;}
			if (_active_index >= _team_edit_team_ary.Length) {_active_index = 0;}
			// With false, only the index changes: nothing is redrawn and the listener is not
			// called.
			if (is_update_param == true) {
				UpdateParam ();
				if (_change_team_act != null) {
					_change_team_act.Invoke (GetActiveTeamEditTeam ());
				}
			}
		}
		public void AddActiveIndex (int val,bool is_update_param=true) {
			SetActiveIndex (_active_index + val, is_update_param);
		}
		public int GetActiveIndex () {return _active_index;}
		public int GetActiveDeckId () {return _work_deck_data_ary [_active_index].GetDeckId ();}
		//======================================================================
	};
}
