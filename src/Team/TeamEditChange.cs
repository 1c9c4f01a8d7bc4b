/*
 * Runs deck switching for team editing: each deck has one TeamSelectEdit, picked by a 1-based deck
 * id kept in _nowSelectDeckId. InitDeckData must run first, because it builds every deck's members
 * and stores the deck dictionary that SetFormationNum later reads. It then shows the start deck
 * and wires the left and right buttons to step the id with wrap-around. SetDeckOn shows only the
 * chosen deck's list, number panel and on/off icon, then refreshes the formation icon. The
 * formation, cursor and detail calls forward to the list entry at _nowSelectDeckId - 1.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace Team
{
	// ----------------------------------------------------------------------------
	// チーム編集の変更処理を司る
	// ----------------------------------------------------------------------------
	public class TeamEditChange : MonoBehaviour
	{
		/// <summary>
		/// Six decks, the same count as the 1..6 range the change buttons wrap within.
		/// </summary>
		public	const	int	ON_OFF_ICON_NUM		= 6;									// デッキ数

		[SerializeField] [Header( "■変更ボタン左右" )]
		ButtonAction							_changeBtnPrev;							// @param	ButtonAction						変更ボタン左
		[SerializeField]
		ButtonAction							_changeBtnNext;							// @param	ButtonAction						変更ボタン右
		[SerializeField] [Header( "■チームデータリスト" )]
		List < TeamSelectEdit >					_teamSelectList;						// @param	List< TeamSelectEdit >				チームセレクトリスト
		[SerializeField] [Header( "■OnOffアイコンリスト" )]
		List < GameObject >						_onOffIconlist;							// @param	List< GameObject >					onoffアイコン

		/// <summary>
		/// Keyed by 1-based deck id. It is set by InitDeckData and read by SetFormationNum, so the
		/// init call must come before any deck switch.
		/// </summary>
		Dictionary< int, Deck2.DeckData >		_deckDataList;							// @param	Dictionary< int, Deck2.DeckData >	デッキデータリスト
		/// <summary>
		/// 1-based; the list entry, on/off icon and number panel for this deck sit at index
		/// _nowSelectDeckId - 1.
		/// </summary>
		int										_nowSelectDeckId			= 1;		// @param	int									現在選択しているデッキID

		/// --------------------------------------------------------------------
		/// デッキデータの初期化
		/// @param	Dictionary< int, Deck2.DeckData >	デッキデータリスト
		/// @param	int									デッキ開始ID
		/// --------------------------------------------------------------------
		public void		InitDeckData( Dictionary< int, Deck2.DeckData > deck_data_list, int start_deck_id = 1 )
		{
			_nowSelectDeckId	= start_deck_id;

			// Kept by reference; later formation lookups read this dictionary as given.
			_deckDataList		= deck_data_list;

			// 配布されたIDに応じて、正しいものをセットする
			for( int i = 0, num = deck_data_list.Count; i < num; i++ )
			{
				// Deck id i + 1 fills list slot i, so the dictionary needs keys 1..Count and
				// _teamSelectList needs at least Count entries.
				_teamSelectList[ i ].InitDeckMember( deck_data_list[ i + 1 ] );
			}

			this.SetDeckOn( _nowSelectDeckId );

			// Each button is wired only when assigned. Its delegate changes _nowSelectDeckId on
			// this instance and redraws through SetDeckOn.
			if( _changeBtnPrev )
			{
				_changeBtnPrev.SetActionFunction(
					delegate(){
						--_nowSelectDeckId;

						// Stepping left from deck 1 gives 0, which wraps to 6.
						if( _nowSelectDeckId < 1 ) { _nowSelectDeckId = 6; }

						this.SetDeckOn( _nowSelectDeckId );
					} );
			}

			if( _changeBtnNext )
			{
				_changeBtnNext.SetActionFunction(
					delegate(){
						++_nowSelectDeckId;

						// Stepping right from deck 6 gives 7, which wraps back to 1.
						if( _nowSelectDeckId > 6 ) { _nowSelectDeckId = 1; }
						
						this.SetDeckOn( _nowSelectDeckId );
					} );
			}
		}

		/// --------------------------------------------------------------------
		/// 現在選択しているデッキIDを取得
		/// --------------------------------------------------------------------
		public int		GetSelectDeckId()
		{
			return _nowSelectDeckId;
		}

		/// --------------------------------------------------------------------
		/// 現在選択しているデッキIDをセット
		/// @param	int	設定するデッキID
		/// --------------------------------------------------------------------
		public void		SetSelectDeckId( int deck_id )
		{
			// Stores the id only; unlike SetDeckOn, it changes nothing on screen.
			_nowSelectDeckId	= deck_id;
		}

		/// --------------------------------------------------------------------
		/// デッキの切り替え
		/// @param	int	切り替えたいデッキID
		/// --------------------------------------------------------------------
		public void		SetDeckOn( int deck_id )
		{
			for( int i = 0, num = _teamSelectList.Count; i < num; i++ )
			{
				// 選択したやつだけオン、それ以外オフ
				if( i == deck_id - 1 )
				{
					_teamSelectList[ i ].gameObject.SetActive( true );

					// The number panel is found by child path, so deck 3 uses edit_num/3; the
					// panel must exist for every deck index.
					GameObject edit_num_panel	= Common.GetFindGameObj_formPath( this.gameObject,
																				  "edit_num/" + deck_id.ToString() );

					edit_num_panel.SetActive( true );

					// onoffアイコンオン設定
					OnOffBehaviour onoff	= _onOffIconlist[ i ].GetComponent< OnOffBehaviour >();

					onoff.setOn( true );
				}
				else
				{
					_teamSelectList[ i ].gameObject.SetActive( false );

					GameObject edit_num_panel	= Common.GetFindGameObj_formPath( this.gameObject,
																				  "edit_num/" + ( i + 1 ).ToString() );

					edit_num_panel.SetActive( false );
					
					// onoffアイコンオフ設定
					OnOffBehaviour onoff	= _onOffIconlist[ i ].GetComponent< OnOffBehaviour >();

					onoff.setOn( false );
				}
			}

			// フォーメーション設定
			this.SetFormationNum( deck_id );

			// ここから特殊処理
			string	level_name = Application.loadedLevelName;
			
			// Only in the team_edit scene is the scene manager told of the new deck number; in
			// other scenes the switch ends here.
			switch( level_name )
			{
				case	"team_edit"	:

					if( (TeamSelectManager)CommonManager.Instance )
					{
						((TeamSelectManager)CommonManager.Instance).OnChagneDeckNumber( deck_id );
					}
					
					break;

				default				: break;
			}
		}

		/// --------------------------------------------------------------------
		/// デッキのフォーメーションの番号セットのみ行う関数（コーチ設定などのため）
		/// @param	int	デッキ番号
		/// --------------------------------------------------------------------
		public void		SetFormationNum( int deck_id )
		{
			// フォーメーションタイプを設定する
			int		formation_id	= _deckDataList[ deck_id ]._formation_id;

			// Master node of the deck's formation; its _type is compared with each formation type
			// name below.
			FormationMasterData.NODE	formation_node
										= GameMgr.GetInstance().GetFormationMasterData().GetFormationDataNode( formation_id );

			var		formation_data_ary	= GameMgr.GetInstance().GetFormationDataAry();

			for( int i = 0, num = formation_data_ary.Count; i < num; i++ )
			{
				// The formation array is read with keys 1..Count.
				string	type_name	= formation_data_ary[ i + 1 ]._type;
				string	find_obj_name	= type_name;

				// Type 4-4-2 has its icon under the name 4-4-2A; each other type's icon is named
				// after the type itself.
				if( find_obj_name == "4-4-2" )
				{
					find_obj_name	= "4-4-2A";
				}

				GameObject		form_icon = Common.GetFindGameObj_formPath( this.gameObject,
																		 "formation/" + find_obj_name.ToString() );

				// Types with no icon object under formation/ are skipped.
				if( form_icon != null )
				{
					// The icon whose type equals the deck's formation type is shown and the rest
					// are hidden.
					if( formation_node._type == type_name )
					{
						form_icon.SetActive( true );
					}
					else
					{
						form_icon.SetActive( false );
					}
				}
			}
		}

		/// --------------------------------------------------------------------
		/// フォーメション変更
		/// TeamSectDetailから呼ばれる
		/// @param	Deck2.DeckData	デッキデータ
		/// --------------------------------------------------------------------
		public void		ChangeFormation( Deck2.DeckData deck_data )
		{
			// The current deck's starting members and bench are refreshed from the new data before
			// its formation icon is updated.
			_teamSelectList[ _nowSelectDeckId - 1 ].SetStamen( deck_data );
			_teamSelectList[ _nowSelectDeckId - 1 ].SetBenchMenber( deck_data );

			this.SetFormationNum( _nowSelectDeckId );
		}

		/// --------------------------------------------------------------------
		/// カーソル セット
		/// @param	int		位置 前者
		/// @param	bool	ベンチかどうか
		/// @param	int		位置 後者
		/// @param	bool	ベンチかどうか
		/// @param	int		トレード・選手配置入替のフラグ
		/// --------------------------------------------------------------------
		public void		SetSelectCursor( int num = -1, bool is_bench = false, int select_num = -1, bool select_is_bench = false, int mode = 0 )
		{
			// Cursor handling belongs to the currently shown deck's TeamSelectEdit.
			_teamSelectList[ _nowSelectDeckId - 1 ].SetSelectCursor( num, is_bench, select_num, select_is_bench, mode );
		}

		/// --------------------------------------------------------------------
		/// 詳細のキャラデータセットする
		/// @param	StdChara.CharaDataEx	押したキャラのデータ
		/// @param	int						押したキャラの位置
		/// @param	StdChara.CharaDataEx	変更対象キャラのデータ
		/// @param	int						変更対象キャラの位置
		/// --------------------------------------------------------------------
		public void		SetMemberDetail( StdChara.CharaDataEx chara_data, int num,
										 StdChara.CharaDataEx change_chara_data = null, int change_num = -1 )
		{
			// Forwards to the shown deck; num and change_num are starting-slot indexes there.
			_teamSelectList[ _nowSelectDeckId - 1 ].SetMemberDetail( chara_data, num, change_chara_data, change_num );
		}

		/// --------------------------------------------------------------------
		/// 詳細のキャラデータセットする
		/// @param	StdChara.CharaDataEx	押したキャラのデータ
		/// @param	int						押したキャラの位置
		/// @param	StdChara.CharaDataEx	変更対象キャラのデータ
		/// @param	int						変更対象キャラの位置
		/// --------------------------------------------------------------------
		public void		SetBenchDetail( StdChara.CharaDataEx chara_data, int num,
										StdChara.CharaDataEx change_chara_data = null, int change_num = -1 )
		{
			// Forwards to the shown deck's bench, with num and change_num as bench positions.
			_teamSelectList[ _nowSelectDeckId - 1 ].SetBenchDetail( chara_data, num, change_chara_data, change_num );
		}

		/// --------------------------------------------------------------------
		/// カーソルをクリアする
		/// --------------------------------------------------------------------
		public void		ClearCursor()
		{
			_teamSelectList[ _nowSelectDeckId - 1 ].ClearCursor();
		}
	}

}
