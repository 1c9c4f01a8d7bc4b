/*
 * Builds and updates one deck's formation view: eleven starting-member units placed from formation
 * master data, plus a bench run by a BenchMember component. InitDeckMember must run first, because
 * it loads the formation node and fills _startingMemberList. Index 0..10 in that list is the
 * formation slot that later cursor, detail and SetStamen calls use. SetStamen moves and refreshes
 * those same units when the formation or members change. The cursor methods drive a two-step pick,
 * and the _League variants repeat it against League components.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace Team
{
	// ----------------------------------------------------------------------------
	// チーム編成処理
	// ----------------------------------------------------------------------------

	public class TeamSelectEdit : MonoBehaviour
	{
		/// <summary>
		/// Units are placed at offsets from this object's position and become its children.
		/// </summary>
		[SerializeField] [Header( "■キャラアイコン配置の原点" )]
		GameObject					_formationPosRoot;				// @param	GameObject					原点位置
		/// <summary>
		/// InitDeckMember builds units only when this path equals the TeamCharaUnit prefab path;
		/// any other value creates no units.
		/// </summary>
		[SerializeField] [Header( "■使用するキャラユニットのプレハブのパス" )]
		string						_charaUnitName	= "Prefabs/Team/TeamCharaUnit";
																	// @param	string						キャラユニット名
		[SerializeField] [Header( "■ベンチキャラ詳細" )]
		GameObject					_benchCharaObj;					// @param	GameObject					ベンチキャラ詳細

		/// <summary>
		/// Filled in formation-slot order during setup; later methods index slots 0..10 directly,
		/// so setup must have run before them.
		/// </summary>
		List< GameObject >			_startingMemberList	= new List< GameObject >();
																	// @param	List< GameObject >			スタメンリスト
		List< GameObject >			_benchMemberList	= new List< GameObject >();
																	// @param	List< GameObject >			ベンチメンバーリスト
		FormationMasterData.NODE	_formationData;					// @param	FormationMasterData.NODE	フォーメーション配置データ

		/// --------------------------------------------------------------------
		/// デッキメンバーのセットアップ
		/// @param	Deck2.DeckData	デッキデータ
		/// --------------------------------------------------------------------
		public void InitDeckMember( Deck2.DeckData deck_data )
		{
			int		formation_id	= deck_data._formation_id;

			_formationData			= GameMgr.GetInstance()
													.GetFormationMasterData()
													.GetFormationDataNode( formation_id );

			// キャラユニットが入れ替われば切り替える
			switch( _charaUnitName )
			{
				case "Prefabs/Team/TeamCharaUnit" : this.SetUpCharaUnit_TeamCharaUnit( deck_data ); break;
				default : break;
			}
		}

		/// --------------------------------------------------------------------
		/// チャラユニットのセットアップ TeamCharaUnit
		/// @param	Deck2.DeckData	デッキデータ
		/// --------------------------------------------------------------------
		public void SetUpCharaUnit_TeamCharaUnit( Deck2.DeckData deck_data  )
		{
			// A formation has eleven starting slots, so the deck member list and both formation
			// arrays need at least eleven entries.
			int	num = 11;

			int[]		member_ary	= deck_data._member_list.ToArray();
			StdChara.CharaDataEx	member_data;

			int			member_deck_id	= deck_data._deck_id;

			for( int i = 0; i < num; ++i )
			{
				float x = _formationData._pos_ary[i].x;
				float y = _formationData._pos_ary[i].y;

				// Each slot gets a fresh instance of the prefab, loaded from Resources by path.
				GameObject formation_icon	= GameObject.Instantiate
												( Resources.Load( _charaUnitName ) ) as GameObject;

				// Slot offset from the root with z fixed at 3; a root at (0,0,0) and slot (1.5,-2)
				// gives (1.5,-2,3).
				formation_icon.transform.position
					= _formationPosRoot.transform.position + new Vector3( x, y, 3 );

				TeamCharaUnit	unit		= formation_icon.GetComponent< TeamCharaUnit >();

				int		member_id	= member_ary[ i ];

				member_data	= GameMgr.GetInstance().GetCharaData( member_id );

				// A member id with no character data gives chara id -1.
				int		chara_id	= ( member_data != null ) ? member_data._chara_id : -1;

				string	pos_str			= _formationData._postion_id_ary[ i ];
				// Drops the first eight characters of the position id and parses the rest as a
				// 1-based number, so a suffix of 3 gives position_index 2. A non-numeric rest
				// makes int.Parse throw.
				pos_str					= pos_str.Substring( 8 );
				int pos_index			= int.Parse( pos_str );
				int	position_index		= pos_index - 1;
				
				// 初期化
				unit.Init( chara_id, "Default", "front", 10, i, false, member_deck_id, position_index );

				// The parent is set after placement, and Unity keeps the world position when
				// parenting.
				formation_icon.transform.parent = _formationPosRoot.gameObject.transform;

				// Each call adds eleven more entries; list order equals slot order i.
				_startingMemberList.Add( formation_icon.gameObject );
			}

			// ベンチメンバーをセット
			List< int >	bench_list	= deck_data._bench_list;
				
			BenchMember	benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();

			// The bench is initialised before its members are set, whereas SetBenchMenber only
			// sets members.
			benchCtrl.Init();

			benchCtrl.SetBenchMember( bench_list );
		}

		/// --------------------------------------------------------------------
		/// カーソルセット
		/// @param	int		位置 前者
		/// @param	bool	ベンチかどうか
		/// @param	int		位置 後者
		/// @param	bool	ベンチかどうか
		/// --------------------------------------------------------------------
		public void SetSelectCursor( int num = -1, bool is_bench = false, int select_num = -1, bool select_is_bench = false, int mode = 0 )
		{
			int	chara_num	= 11;

			// No position on either side: SetSelectCursor2 with -1 matches no slot, so every
			// starter cursor and the bench cursor go off.
			if( num == -1 && select_num == -1 )
			{
				this.SetSelectCursor2( num, false );
				return;
			}

			// Picking the same slot again on the same side changes nothing.
			if( num == select_num && is_bench == select_is_bench ){ return; }

			// With no earlier pick, this is the first selection, and it highlights num.
			if( select_num <= -1 )
			{
				this.SetSelectCursor2( num, is_bench );
			}
			else
			{
				// With a second pick, every starter cursor is cleared and the bench cursor is
				// reset, with mode passed on.
				for( int i = 0; i < chara_num; i++ )
				{
					TeamCharaUnit unit = _startingMemberList[i].GetComponent<TeamCharaUnit>();

					if( unit != null ){ unit.SetCursor( false ); }
				}

				BenchMember benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();
			
				benchCtrl.SetSelectCursor( -1, true, mode );
			}
		}

		/// --------------------------------------------------------------------
		/// 1回目のカーソル指定（1回押して変更させたいやつ）
		/// @param	int		位置
		/// @param	bool	ベンチかどうか
		/// --------------------------------------------------------------------
		public void SetSelectCursor2( int num, bool is_bench )
		{
			int chara_num = 11;

			// ベンチじゃないときの処理
			if( !is_bench )
			{
				for( int i = 0; i < chara_num; i++ )
				{
					TeamCharaUnit unit = _startingMemberList[i].GetComponent<TeamCharaUnit>();
				
					// Only slot num shows a cursor, and the bench cursor is reset.
					if( num == i )
					{
						if( unit != null ){ unit.SetCursor( true ); }
					}
					else
					{
						if( unit != null ){ unit.SetCursor( false ); }
					}
				}

				BenchMember	benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();
			
				benchCtrl.SetSelectCursor( -1, true );
			}
			else
			{
				// A bench pick highlights bench position num and turns off every starter cursor.
				BenchMember	benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();
			
				benchCtrl.SetSelectCursor( num, true );

				for( int i = 0; i < chara_num; i++ )
				{
					TeamCharaUnit unit = _startingMemberList[i].GetComponent<TeamCharaUnit>();

					if( unit != null ){ unit.SetCursor( false ); }
				}
			}
		}

		/// --------------------------------------------------------------------
		/// カーソルをクリアする
		/// --------------------------------------------------------------------
		public void ClearCursor()
		{
			int chara_num = 11;

			// Clears every starting slot, then resets the bench cursor to -1.
			for( int i = 0; i < chara_num; i++ )
			{
				TeamCharaUnit unit = _startingMemberList[i].GetComponent<TeamCharaUnit>();

				if( unit != null ){ unit.SetCursor( false ); }
			}

			BenchMember	benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();

			benchCtrl.SetSelectCursor( -1, true );
		}

		/// --------------------------------------------------------------------
		/// カーソルセット
		/// @param	int		位置 前者
		/// @param	bool	ベンチかどうか
		/// @param	int		位置 後者
		/// @param	bool	ベンチかどうか
		/// --------------------------------------------------------------------
		public void SetSelectCursor_League( int num = -1, bool is_bench = false, int select_num = -1, bool select_is_bench = false, int mode = 0 )
		{
			// Same flow as SetSelectCursor, but on League unit and bench components; units lacking
			// LeagueCharaUnit are skipped.
			int	chara_num	= 11;

			if( num == -1 && select_num == -1 )
			{
				this.SetSelectCursor2_League( num, false );
				return;
			}

			if( num == select_num && is_bench == select_is_bench ){ return; }

			if( select_num <= -1 )
			{
				this.SetSelectCursor2_League( num, is_bench );
			}
			else
			{
				for( int i = 0; i < chara_num; i++ )
				{
					League.LeagueCharaUnit unit = _startingMemberList[i].GetComponent<League.LeagueCharaUnit>();

					if( unit != null ){ unit.SetCursor( false ); }
				}

				League.LeagueBenchMember benchCtrl	= _benchCharaObj.GetComponent< League.LeagueBenchMember >();
			
				benchCtrl.SetSelectCursor( -1, true, mode );
			}
		}

		/// --------------------------------------------------------------------
		/// 1回目のカーソル指定（1回押して変更させたいやつ）
		/// @param	int		位置
		/// @param	bool	ベンチかどうか
		/// --------------------------------------------------------------------
		public void SetSelectCursor2_League( int num, bool is_bench )
		{
			// Same as SetSelectCursor2, but on the League components.
			int chara_num = 11;

			// ベンチじゃないときの処理
			if( !is_bench )
			{
				for( int i = 0; i < chara_num; i++ )
				{
					League.LeagueCharaUnit unit = _startingMemberList[i].GetComponent<League.LeagueCharaUnit>();
				
					if( num == i )
					{
						if( unit != null ){ unit.SetCursor( true ); }
					}
					else
					{
						if( unit != null ){ unit.SetCursor( false ); }
					}
				}

				League.LeagueBenchMember	benchCtrl	= _benchCharaObj.GetComponent< League.LeagueBenchMember >();
			
				benchCtrl.SetSelectCursor( -1, true );
			}
			else
			{
				League.LeagueBenchMember	benchCtrl	= _benchCharaObj.GetComponent< League.LeagueBenchMember >();
			
				benchCtrl.SetSelectCursor( num, true );

				for( int i = 0; i < chara_num; i++ )
				{
					League.LeagueCharaUnit unit = _startingMemberList[i].GetComponent<League.LeagueCharaUnit>();

					if( unit != null ){ unit.SetCursor( false ); }
				}
			}
		}

		/// --------------------------------------------------------------------
		/// 詳細のキャラデータセットする
		/// @param	StdChara.CharaDataEx	押したキャラのデータ
		/// @param	int						押したキャラの位置
		/// @param	StdChara.CharaDataEx	変更対象キャラのデータ
		/// @param	int						変更対象キャラの位置
		/// --------------------------------------------------------------------
		public void SetMemberDetail( StdChara.CharaDataEx chara_data, int num,
									 StdChara.CharaDataEx change_chara_data, int change_num )
		{
			// 押した場所のセットアップ
			if( chara_data != null )
			{
				// num is a starting slot index 0..10; a null chara_data leaves that slot
				// untouched.
				var unit	= _startingMemberList[ num ].GetComponent< TeamCharaUnit >();

				if( unit != null )
				{
					unit.UpdateIcon( chara_data, true );
				}
			}

			// 選択中の場所のセットアップ
			if( change_chara_data != null )
			{
				// change_num is used only when change_chara_data is given, so the default -1 is
				// never indexed.
				var unit	= _startingMemberList[ change_num ].GetComponent< TeamCharaUnit >();

				if( unit != null )
				{
					unit.UpdateIcon( change_chara_data, true );
				}
			}
		}

		/// --------------------------------------------------------------------
		/// 詳細のキャラデータセットする
		/// @param	StdChara.CharaDataEx	押したキャラのデータ
		/// @param	int						押したキャラの位置
		/// @param	StdChara.CharaDataEx	変更対象キャラのデータ
		/// @param	int						変更対象キャラの位置
		/// --------------------------------------------------------------------
		public void SetBenchDetail( StdChara.CharaDataEx chara_data, int num,
									StdChara.CharaDataEx change_chara_data, int change_num )
		{
			// 押した場所のセットアップ
			BenchMember	benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();

			// Both bench positions go to BenchMember, and each is skipped when its data is null.
			if( chara_data != null )
			{
				benchCtrl.SetMemberDetail( chara_data, num );
			}

			// 選択中の場所のセットアップ
			if( change_chara_data != null )
			{
				benchCtrl.SetMemberDetail( change_chara_data, change_num );
			}
		}

		/// --------------------------------------------------------------------
		/// スタメン変更
		/// @param	Deck2.DeckData	デッキデータ
		/// --------------------------------------------------------------------
		public void SetStamen( Deck2.DeckData deck_data )
		{
			int	num = 11;

			int[]		member_ary			= deck_data._member_list.ToArray();
			StdChara.CharaDataEx	member_data;

			int			formation_id		= deck_data._formation_id;
			// The formation is reloaded so new positions come from the deck's current formation.
			_formationData					= GameMgr.GetInstance()
													.GetFormationMasterData()
													.GetFormationDataNode( formation_id );

			for( int i = 0; i < num; ++i )
			{
				float x = _formationData._pos_ary[i].x;
				float y = _formationData._pos_ary[i].y;

				// The existing units are moved, not created anew.
				_startingMemberList[i].transform.position
					= _formationPosRoot.transform.position + new Vector3( x, y, 3 );

				TeamCharaUnit	unit		= _startingMemberList[ i ].GetComponent< TeamCharaUnit >();

				int		member_id	= member_ary[ i ];

				member_data	= GameMgr.GetInstance().GetCharaData( member_id );

				// Only slots with character data get a position index and icon refresh; empty
				// slots get no icon update here.
				if( member_data != null )
				{
					string	pos_str					= _formationData._postion_id_ary[ i ];
					pos_str							= pos_str.Substring( 8 );
					int		position_index			= int.Parse( pos_str );
					// Same suffix parse as in setup, stored zero-based on the member data.
					member_data._affiliation_position_index		= position_index - 1;

					// キャラ対応の位置IDを指定
					SetMemberDetail( member_data, i, null, -1 );
				}

				// キャラユニットの位置リセット
				unit.SetPosition( -1, -1 );
				// The position reset runs for every slot, filled or empty, after the object has
				// been moved.
				unit.SetBasePosition();
			}
		}

		/// --------------------------------------------------------------------
		/// ベンチ変更
		/// @param	Deck2.DeckData	デッキデータ
		/// --------------------------------------------------------------------
		public void SetBenchMenber( Deck2.DeckData deck_data )
		{
			// ベンチメンバーをセット
			List< int >	bench_list	= deck_data._bench_list;
				
			BenchMember	benchCtrl	= _benchCharaObj.GetComponent< BenchMember >();

			// Sets members only; the bench is not initialised again here.
			benchCtrl.SetBenchMember( bench_list );
		}

		/// --------------------------------------------------------------------
		/// チーム編成のチャラユニットのアップデート
		/// --------------------------------------------------------------------
		void Update ()
		{
		}
	}

}
