/*
 * Keeps the substitution dialog's cards in step with the match's current lineup. Bench-for-field
 * substitutions are held as reservations in a list, and field-to-field position swaps go straight
 * to the league. Init must run first: it stores the formation and league and wires the close
 * button, then hides the dialog. Open and every Exe call rebuild all cards through UpdateData, so
 * each card shows an OUT, IN or NONE mark from the live reservation list. ExeReset drops the
 * reservations that are marked EXCHANGE, and GetChangeLog rebuilds exchange records from saved
 * player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LeagueGame2
{
	/// <summary>
	/// Substitution dialog (prefab "League/ConfirmMemberChange"): one MemberChangeUnit card per
	/// player, field players under "Field", the bench under "Bench". Dropping a bench card on a
	/// field card reserves a change, which the match carries out at its next member-change event;
	/// dropping one field card on another swaps their positions at once.
	/// </summary>
	public class MemberChange : MonoBehaviour
	{
		public enum STATE
		{
			NONE = -1,
			RESERVE,	// 予約.
			EXCHANGE,	// 交代済み.
		}

		// 交代データ：ベンチのindexとフィールドのindex.
		public class ChangeData
		{
			public int _index = -1;
			public int _field_index = -1;
			public STATE _state = STATE.NONE;

			/// <summary>
			/// Stores state as an int so SetData_fromMetaObj can cast it back to STATE. The keys
			/// must match, or the reader throws on the missing key.
			/// </summary>
			public IDictionary CreateMetaObj()
			{
				Dictionary<string, object> dic = new Dictionary<string, object>();
				dic.Add( "index", _index );
				dic.Add( "field_index", _field_index );
				dic.Add( "state", (int)_state );
				return dic;
			}

			public void SetData_fromMetaObj( Dictionary<string, object> meta_obj )
			{
				// ToString then int.Parse accepts whatever integer type the deserializer boxed.
				_index = int.Parse( meta_obj["index"].ToString() );
				_field_index = int.Parse( meta_obj["field_index"].ToString() );
				_state = (STATE)int.Parse( meta_obj["state"].ToString() );
			}
		}

		// 次の交代の順番.
		public int order = 0;

		public MemberChangeUnit select_field;
		public MemberChangeUnit select_field_target;
		public MemberChangeUnit select_bench;

		private LeagueGame2 _league;
		private List<StdChara.CharaDataEx> _deck_chara_data_list;
		private FormationData[] _pos_ary;
		private Action _close_act;
		private Action _open_close_act;
		/// <summary>
		/// Holds both RESERVE and EXCHANGE entries. Only RESERVE entries mark cards, and ExeReset
		/// removes the EXCHANGE ones.
		/// </summary>
		private List<ChangeData> _reserve_list = new List<ChangeData>();
		private Chara[] _all_player_ary;

		public Camera GetCameara { get { return Camera.main; } }

		public void Init( List<StdChara.CharaDataEx> deck_chara_data_list, FormationData[] pos_ary, LeagueGame2 league, Action close_act )
		{
			_deck_chara_data_list = deck_chara_data_list;
			_pos_ary = pos_ary;
			_league = league;
			_close_act = close_act;

			ButtonAction close_btn = LeagueUtil.CreateButtonAction( Common.GetFindGameObj( gameObject, "Close" ), "se_0001" );
			// Runs the callback from the latest Open before the one from Init.
			close_btn.SetActionFunction( () => {
				if( _open_close_act != null ) _open_close_act();
				_close_act();
			} );
			Off();
		}

		public void Open( Chara[] all_player_ary, Action close_act )
		{
			_open_close_act = close_act;
			gameObject.SetActive( true );
			// Needs _pos_ary, so Init must come before Open.
			UpdateData( all_player_ary );
		}

		public bool IsOpen() { return gameObject.activeSelf; }

		public void Off()
		{
			select_field = null;
			select_field_target = null;
			select_bench = null;
			gameObject.SetActive( false );
		}

		// カードを選手の今の並びで作り直す（member_index 0-10はフィールド、11からベンチ）.
		public void UpdateData( Chara[] all_player_ary )
		{
			_all_player_ary = all_player_ary;
			foreach( Chara chara in all_player_ary ) {
				int index = chara.member_index;
				if( index < 0 ) continue;
				MemberChangeUnit unit;
				// Members 0-10 map to "Field/n", and bench members map from 11 down, so member 13
				// uses "Bench/2".
				if( index < 11 ) {
					unit = Common.Add_OR_GetComponent<MemberChangeUnit>( Common.GetFindGameObj_formPath( gameObject, "Field/" + index ) );
					unit.Init( index, chara, _pos_ary[index], this );
				} else {
					unit = Common.Add_OR_GetComponent<MemberChangeUnit>( Common.GetFindGameObj_formPath( gameObject, "Bench/" + ( index - 11 ) ) );
					// ベンチの選手には配置データがないので、ポジション表示なし.
					unit.Init( index, chara, StdChara.POSITION.NONE, this );
					unit.bench_flg = true;
				}
				unit.SetState( tmp_GetUnitState( index ) );
			}
		}

		public List<ChangeData> GetReserveData() { return _reserve_list; }

		// 予約を実行した後：交代済みを消す.
		public void ExeReset()
		{
			_reserve_list.RemoveAll( data => data._state == STATE.EXCHANGE );
			// The null check lets ExeReset run before the first Open without rebuilding.
			if( _all_player_ary != null ) UpdateData( _all_player_ary );
		}

		// ベンチの選手とフィールドの選手の交代を予約する（同じ選手の予約は置き換え）.
		public void ExeReserve( int bench_index, int field_index )
		{
			// Each bench player and each field slot keeps at most one live reservation. For
			// example, reserving (0,3) and then (1,3) leaves only (1,3). EXCHANGE entries are
			// never removed here.
			_reserve_list.RemoveAll( data => data._state == STATE.RESERVE && ( data._index == bench_index || data._field_index == field_index ) );
			ChangeData change_data = new ChangeData();
			change_data._index = bench_index;
			change_data._field_index = field_index;
			change_data._state = STATE.RESERVE;
			_reserve_list.Add( change_data );
			UpdateData( _all_player_ary );
		}

		// フィールドの選手同士のポジション交換.
		public void ExeChangePosition( int target_index, int field_index )
		{
			_league.PositionChangeProc( false, target_index, field_index );
			UpdateData( _all_player_ary );
		}

		public int GetEventId() { return _league.GetLeagueEventId(); }
		public LeagueGame2 GetLeagueGame() { return _league; }

		// セーブされた選手データの交代記録（exchange_order順）.
		public static Dictionary<int, ChangeData> GetChangeLog( IDictionary<string, object> player_log )
		{
			Dictionary<int, ChangeData> change_dic = new Dictionary<int, ChangeData>();
			foreach( KeyValuePair<string, object> pair in player_log ) {
				IDictionary<string, object> meta_obj = pair.Value as IDictionary<string, object>;
				// Players without an exchange order, or with a negative one, never came on. A
				// later player with the same order overwrites an earlier one.
				if( !meta_obj.ContainsKey( "exchange_order" ) ) continue;
				int exchange_order = int.Parse( meta_obj["exchange_order"].ToString() );
				if( exchange_order < 0 ) continue;
				ChangeData change_data = new ChangeData();
				change_data._field_index = int.Parse( meta_obj["exchange_field"].ToString() );
				change_data._index = int.Parse( meta_obj["exchange_bench"].ToString() );
				change_data._state = STATE.EXCHANGE;
				change_dic[exchange_order] = change_data;
			}
			return change_dic;
		}

		/// <summary>
		/// _index counts from the first bench slot, so reserving bench 2 for field 5 marks card 5
		/// OUT and card 13 IN. The first matching reservation decides the card's state.
		/// </summary>
		private MemberChangeUnit.STATE tmp_GetUnitState( int index )
		{
			foreach( ChangeData data in _reserve_list ) {
				if( data._state != STATE.RESERVE ) continue;
				if( data._field_index == index ) return MemberChangeUnit.STATE.OUT;
				if( data._index + 11 == index ) return MemberChangeUnit.STATE.IN;
			}
			return MemberChangeUnit.STATE.NONE;
		}
	}
}
