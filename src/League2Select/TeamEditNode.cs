/*
 * Represents one character chip in a team layout and ties a League2DeckNode to its icon
 * GameObject. UpdateParam draws the icon, rarity, position, condition, event bonus and team battle
 * bonus, and hides the chip when the slot has no character. Taps and long presses are routed to
 * the owning TeamEditTeam, which decides what they do. Startup must run first because it caches
 * the cursor objects and the label position that UpdateParam relies on. GetCalcCharaSpVal gives
 * this character's event bonus, which the team adds into its totals.
 */
using UnityEngine;
using System.Collections.Generic;

namespace League2Select
{
///======================================================================
	public class TeamEditNode : MonoBehaviour
	{
		//======================================================================
		// 入力(元となるデッキデータ)
		private League2DeckNode _deck_node;
		/// <summary>
		/// The owning team supplies the condition flag, event data, league ids and team battle data
		/// read in UpdateParam.
		/// </summary>
		private TeamEditTeam _team_edit_team;
		//----------------------------------------------------------------------
		// リンクしている画像
		private GameObject _rental_obj;
		private GameObject _select_obj;
		// 初期位置
		private Vector3 _base_event_point_pos;
		//======================================================================
		public void Startup(TeamEditTeam team_edit_team,League2DeckNode deck_node)
		{
			//----------------------------------------------------------------------
			// 各番地初期化
			this._team_edit_team = team_edit_team;
			this._rental_obj = Common.GetFindGameObj_formPath(this.gameObject, "icon_cursor_rental");
			this._select_obj = Common.GetFindGameObj_formPath(this.gameObject, "icon_cursor");
			// 初期位置を随時位置変更するので,初期位置を取得しておく
			GameObject icon = Common.GetFindGameObj_formPath(this.gameObject, "Icon");
			GameObject base_event_point_up = Common.GetFindGameObj_formPath(icon, "event_pointUp");
			// Captured once because UpdateParam moves this label. Each later offset is taken from
			// this base rather than from the current position, so repeated refreshes do not shift
			// it further.
			_base_event_point_pos = base_event_point_up.transform.localPosition;
			//----------------------------------------------------------------------
			// 入力データ設定
			this._deck_node = deck_node;
			//----------------------------------------------------------------------
			this.UpdateParam();
		}

		/// <summary>
		/// Adds two parts. The first is the character's special total for this event id with the
		/// event point special type, which is parsed as an int from constant data. The second is
		/// the league bonus found by chara id, pose and costume, evaluated for its rarity at rate
		/// 1.0f. Returns 0 when there is no character or the event id has no event data.
		/// </summary>
		public int GetCalcCharaSpVal (int event_id,LEAGUE_TYPE league_type,int league_id,int division_id) {
			StdChara.CharaDataEx chara_data_ex = GetDeckNode ().GetCharaDataEx ();
			if (chara_data_ex == null) {return 0;}
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance ();
			GameLib.EventDataMgr event_data_mgr = GameLib.EventDataMgr.GetInstance ();
			GameLib.EventDataMgr.OneEventData event_data = event_data_mgr.GetEventData (event_id);
			if (event_data == null) {return 0;}
			int val = 0;
			val += chara_data_ex.GetSpecialTotalParam (new List<int>{event_id},new List<int>{int.Parse(GameLib.Def.GetConstData(GameLib.Def.CHARA_SPECIAL_TYPE_EVENT_PT))});
			Event2LeagueCharaSpDataM data = game_mgr.GetEventLeagueCharaSpDataM (event_id,league_type,league_id,division_id,chara_data_ex._chara_id,chara_data_ex._pose,chara_data_ex._costume);
			if (data != null) {
				val += data.GetBonusVal (chara_data_ex._rarity, 1.0f);
			}
			return val;
		}
		//======================================================================
		public void UpdateParam () {
			//--------------------------------------------------------------------
			// リンク
			SetRental (this._deck_node.IsRental ());
			// The selection cursor is cleared on every refresh; after a swap, both refreshed chips
			// therefore show as unselected.
			SetSelect (false);
			//--------------------------------------------------------------------
			GameObject icon = Common.GetFindGameObj_formPath(this.gameObject, "Icon");
			icon.SetActive(true);
			//--------------------------------------------------------------------
			// キャラクター情報
			StdChara.CharaDataEx chara_data_ex = this._deck_node.GetCharaDataEx();
			if (chara_data_ex == null)
			{
				//--------------------------------------------------------------------
				// キャラが存在しなければ、単純削除
				this.gameObject.SetActive(false);
				// An empty slot returns before the button handlers are registered, so a hidden
				// chip is given no tap actions here.
				return;
				//--------------------------------------------------------------------
			}
			//--------------------------------------------------------------------
			// アイコン
			ObjectIcon object_icon = icon.GetComponent<ObjectIcon>();
			object_icon.SetIcon(chara_data_ex, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH, true);
			//--------------------------------------------------------------------
			// レアリティ
			object_icon.SetRarity(chara_data_ex);
			//--------------------------------------------------------------------
			// ポジション
			object_icon.SetPosition((int)this._deck_node.GetCalcFormationPosition(), -1, this._deck_node.GetDeckIndex(), false);
			//--------------------------------------------------------------------
			// コンディションも表示する設定の場合
			if (_team_edit_team.GetEnableIconCondition () == true) {
				// The team-wide flag decides whether every chip shows its condition or hides it.
				object_icon.SetCondition (chara_data_ex);
			}else {
				// 無効化
				object_icon.HideCondition ();
			}
			//--------------------------------------------------------------------
			// イベント時プラス値
			GameLib.EventDataMgr.OneEventData event_data = _team_edit_team.GetEventData ();
			if (event_data != null) {
				object_icon.SetEventPointUp (chara_data_ex, 0,_team_edit_team.GetSelectLeagueType(),_team_edit_team.GetSelectLeagueId(),_team_edit_team.GetSelectDivisionId());
				GameObject event_point_up = Common.GetFindGameObj_formPath (icon, "event_pointUp");
				// 位置調整
				Vector3 trans = _base_event_point_pos + new Vector3 (0.1f, 0, 0);
				Vector3 scale = new Vector3 (0.7f,0.7f,1f);
				object_icon.SetEventPointUpTransform (trans,scale);
			}
			//--------------------------------------------------------------------
			// チームバトル時プラス値
			TeamBtlDataI team_btl_data_i =  _team_edit_team.GetTeamBtlDataI ();
			float team_rate = _team_edit_team.GetTeamBtlTeamRate ();
			if (team_btl_data_i != null) {
				GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance ();
				int exhibition_id = team_btl_data_i.GetExhibitionId ();
				TEAM_BTL_TEAM_ID select_team_id = team_btl_data_i.GetSelectTeamId ();
				TeamBtlDataM team_btl_data_m = game_mgr.GetTeamBtlDataM (exhibition_id);
				// The team battle bonus is shown only while the master data reports its view
				// phase; otherwise the icon is left without it.
				if (team_btl_data_m.IsViewBounsPtPhase () == true) {
					// チーム強化ボーナスグループ、強化値取得
					TeamBtlCharaSpDataM btl_chara_sp_data_m = game_mgr.GetTeamBtlCharaSpDataM (exhibition_id,select_team_id,chara_data_ex);
					if (btl_chara_sp_data_m != null) {
						// The rate comes from the owning team, so it matches the rate used in the
						// team's own total.
						int bonus_val = btl_chara_sp_data_m.GetBonusVal (chara_data_ex._rarity,team_rate);
						// 表示上のプラスをオブジェクトに添付
						object_icon.SetTeamBtlPointUp (bonus_val);
					}
				}
			}
			//--------------------------------------------------------------------
			// ボタンイベント登録
			ButtonAction btn_act = this.gameObject.GetComponent<ButtonAction>();
			// Handlers are set again on each refresh. They call the team's ClickAction and
			// ClickPressedAction, so whatever icon action the team holds at that moment decides
			// the result.
			btn_act.SetIsPressed(true);

			// ボタン長押し用を登録
			btn_act.SetSelectingActionFunction (()=>{
				this._team_edit_team.ClickPressedAction (btn_act,this);
			});
			//======================================================================
			btn_act.SetActionFunction(()=>{
				this._team_edit_team.ClickAction (btn_act,this);
				//------------------------------------------------------------------
			});
			//--------------------------------------------------------------------
			this.gameObject.SetActive(true);
		}
		//======================================================================
		public void SetSelect (bool enable) {this._select_obj.SetActive (enable);}
		public void SetRental (bool enable) {this._rental_obj.SetActive (enable);}
		//======================================================================
		public League2DeckNode GetDeckNode () {return this._deck_node;}
		/// <summary>
		/// Changes only the reference; UpdateParam must be called for the chip to show the new
		/// node.
		/// </summary>
		public void SetDeckNode (League2DeckNode deck_node) {this._deck_node = deck_node;}
		public TeamEditTeam GetTeamEditTeam () {return this._team_edit_team;}
		//======================================================================
	};
}
