/*
 * Keeps the starting-lineup units in a list indexed by deck slot, and forwards display changes for
 * each slot to the unit component on that entry. SetStartingMemberHarfTime fills the list for the
 * half-time screen: it spawns one HarfTimeCharaUnit per deck character at formation offsets from a
 * root object, and registers each character's position index with HarfTimeEditManager. The
 * half-time methods read HarfTimeCharaUnit from the entries, while SetMemberDetail, SetParamStatus
 * and SetSelectCursor read TeamCharaUnit, so the list's contents decide which methods apply.
 * SetParamStatus and both cursor loops walk indexes 0 to 10, so the list must hold at least eleven
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using static StdChara;

using static Deck2;

namespace Team
{
public class TeamStartingMember : MonoBehaviour
{
	//---------------------------------------------------------
	[SerializeField] List<GameObject> _starting_member;
	/// <summary>
	/// Assigned only by SetStartingMemberHarfTime, which also reads formation data through it.
	/// </summary>
	HarfTimeEditManager _root = null;


	//=========================================================
	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>初期設定（スタメン編成）</summary>
	public void SetStartingMemberHarfTime( HarfTimeEditManager root, List<CharaDataEx> deck_data )
	{
		_root = root;

		// Serves as the deck slot, the index into both formation arrays and the unit's slot
		// number, so the formation must have at least as many positions as deck_data has
		// characters.
		int count = 0;
		CommonManager mgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();
		int formation_id = -1;

		GameLib.FormationMasterData.NODE formation_node = null;
		GameObject pos_root= null;

		formation_id = _root.GetFormationId();

		//ノード取得
		formation_node = _root.GetFormationDataAll()[formation_id];

		//フォーメーション極地起点データ取得
		pos_root = _root.GetFormationPosRootData();

		foreach( StdChara.CharaDataEx chara in deck_data )
		{
			float pos_x		= formation_node._pos_ary[count].x;
			float pos_y		= formation_node._pos_ary[count].y;

			GameObject _obj = Instantiate( Resources.Load( "Prefabs/Team/HarfTimeCharaUnit" )) as GameObject;
			// Formation coordinates are offsets from the position root, with z kept at 0.
			_obj.transform.position = pos_root.transform.position + new Vector3( pos_x, pos_y, 0 );

			string temp_id = formation_node._postion_id_ary[count];
			// Drops the first eight characters, and the rest must be a decimal integer: a
			// remainder of "3" gives index 2. A shorter id throws from Substring, and a
			// non-numeric rest throws from int.Parse.
			temp_id = temp_id.Substring(8);
			int temp_int = int.Parse( temp_id );
			int index = (temp_int - 1);

			_root.SetAffiliationPositionIndex( chara.GetGlobalManId(),index );

			HarfTimeCharaUnit unit = _obj.GetComponent<HarfTimeCharaUnit>();
			// Passing count as the slot number keeps each unit's slot equal to its index in
			// _starting_member, which the deck_num lookups below depend on.
			unit.Init( _root, chara, "Default", "front", 10, count, false );

			//スタメンのオブジェクトを登録しておく
			_starting_member.Add( unit.gameObject );

			// The list is appended to and never cleared here, so a second call places its units
			// after those from the first call.
			count++;
		}
	}

	/// <summary>詳細表示情報更新（スタメン編成）</summary>
	public void SetMemberDetail( CharaDataEx chara_data, int deck_num, bool detail_flg = true )
	{
		GameObject _child = _starting_member[deck_num];
		TeamCharaUnit unit = _child.GetComponent<TeamCharaUnit>();

		// Needs the active manager to be a TeamSelectManager; only the currently selected slot may
		// show its detail.
		int select_num = ((TeamSelectManager)CommonManager.Instance).GetSelectMemberNum();
		// A caller's true is overridden for any slot other than the selected one.
		if( deck_num != select_num ) { detail_flg = false; }

		unit.UpdateIcon( chara_data, detail_flg );
	}

	/// <summary>詳細表示情報更新（スタメン編成）</summary>
	public void SetMemberDetailHarfTime( CharaDataEx chara_data, int deck_num )
	{
		GameObject _child = _starting_member[deck_num];
		HarfTimeCharaUnit unit = _child.GetComponent<HarfTimeCharaUnit>();
		unit.UpdateIcon( chara_data );
	}

	/// <summary>選手の丸を表示する（HarfTime）</summary>
	public void SetSelectCircleHarfTime( int deck_num,bool flg )
	{
		GameObject _child = _starting_member[deck_num];
		HarfTimeCharaUnit unit = _child.GetComponent<HarfTimeCharaUnit>();
		unit.SetCircle( flg );
	}

	/// <summary>パラメータを表すアイコンを表示する</summary>
	public void SetParamStatus( int type, DeckData deck_data )
	{
		//全スタメンを回す
		int count = 11;

		ObjectIcon.DECK_PARAM param = ObjectIcon.DECK_PARAM.NONE;
		// Types 0 to 4 choose a parameter, and any other value leaves NONE.
		switch( type )
		{
		case 0: param = ObjectIcon.DECK_PARAM.RARITY; break;
		case 1: param = ObjectIcon.DECK_PARAM.SHOOT; break;
		case 2: param = ObjectIcon.DECK_PARAM.DRIBBLE; break;
		case 3: param = ObjectIcon.DECK_PARAM.PASS; break;
		case 4: param = ObjectIcon.DECK_PARAM.TECHNIC; break;
		default: break;
		}

		for( int i = 0; i < count; i++ )
		{
			TeamCharaUnit unit = _starting_member[i].GetComponent<TeamCharaUnit>();

			unit.SetParam( param );
		}
	}

	// カーソルを表示する
	public void SetSelectCursor( int num, bool is_bench, int select_deck_num = -1 )
	{
		// With num == -1 no slot is targeted, and in SETPOSITION mode with a STAMEN selection only
		// slot select_deck_num keeps a cursor. Otherwise the slot whose index and bench flag both
		// match gets the cursor. Example: num 3, bench false, select_deck_num 5, SETPOSITION and
		// STAMEN turns slot 3 on with the swap flag, leaves slot 5 as it was and turns the rest
		// off.
		int count = 11;

		TeamSelectManager mgr = (TeamSelectManager)CommonManager.Instance;
		TeamSelectManager.Mode edit_mode = mgr.GetEditMode();
		TeamSelectManager.POSITION_TYPE select_position_type = mgr.GetSelectPositionType();

		bool swap_flg = false;

		for( int i = 0; i < count; i++ )
		{
			//全ての要素に対してカーソルを off （処理が安定するまで）
			TeamCharaUnit unit = _starting_member[i].GetComponent<TeamCharaUnit>();

			if( num == -1 )
			{
				if( edit_mode == TeamSelectManager.Mode.SETPOSITION )
				{
					if( i == select_deck_num && select_position_type == TeamSelectManager.POSITION_TYPE.STAMEN )
					{
						unit.SetCursor( true );
					}
					else
					{
						unit.SetCursor( false );
					}
				}
				else
				{
					unit.SetCursor( false );
				}
			}
			else
			{
				// The bench flag must match as well, so a bench call with the same index does not
				// light a starting unit.
				bool _is_bench = unit.GetBenchFlg();

				//現在の index と制御している index が等しい場合カーソルを ON に
				if( num == i && is_bench == _is_bench )
				{
					if( select_deck_num != -1 ) { swap_flg = true; }
					unit.SetCursor( true, swap_flg );
				}
				else
				{
					if( edit_mode == TeamSelectManager.Mode.SETPOSITION )
					{
						if( select_position_type == TeamSelectManager.POSITION_TYPE.BENCH )
						{
							unit.SetCursor( false );
						}
						else if( i != select_deck_num ) // メンバー選択中の選手以外はカーソルを外す
						{
							unit.SetCursor( false );
						}
					}
					else
					{
						unit.SetCursor( false );
					}
				}
			}
		}
	}
	/// <summary>カーソル表示（HarfTime）</summary>
	public void SetSelectCursorHarfTime( int num, bool is_bench )
	{
		int count = 11;

		//全スタメンを回す
		for( int i = 0; i < count; ++i )
		{
			//全ての要素に対してカーソルを off （処理が安定するまで）
			HarfTimeCharaUnit unit = _starting_member[i].GetComponent<HarfTimeCharaUnit>();

			// Same index-plus-bench match as SetSelectCursor, but without edit modes or a swap
			// flag.
			bool _is_bench = unit.GetBenchFlg();

			//現在の index と制御している index が等しい場合カーソルを ON に
			if( num == i && is_bench == _is_bench )
			{
				unit.SetCursor( true );
			}
			else
			{
				unit.SetCursor( false );
			}
		}
	}

	/// <summary>所属ポジションを設定する</summary>
	public void SetAffiliationPosition( int deck_num, int affiliation_pos, int affiliation_pos_index )
	{
		GameObject _child = _starting_member[deck_num];
		HarfTimeCharaUnit unit = _child.GetComponent<HarfTimeCharaUnit>();
		unit.SetAffiliationPosition( affiliation_pos, affiliation_pos_index );
	}

}//public class TeamStartingMember : MonoBehaviour

}//namespace Team
