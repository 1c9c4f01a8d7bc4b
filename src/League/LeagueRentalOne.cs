/*
 * Fills one rental card in the list from a LeagueRentalData and wires its two buttons. The card
 * shows the character icon, name, parameters, rarity, an event bonus mark, a friend marker and the
 * owner's details. The submit button stores the chosen rental on the LeagueManager and moves the
 * league scene on to choosing a position. The detail button opens the shared detail window on its
 * status panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace League {
	public class LeagueRentalOne : MonoBehaviour {
		[SerializeField] private ObjectIcon _rental_chara_icon;				// 1人のキャラクター情報
		[SerializeField] private RarityEmblem _rental_chara_rarity;			// レアリティ情報
		[SerializeField] private PresetName _rental_chara_name;				// キャラクター名情報
		[SerializeField] private PresetParam _rental_chara_param;			// キャラクターパラメータ情報
		[SerializeField] private GameObject _rental_owner_info_obj;			// オーナー情報
		[SerializeField] private ButtonAction _rental_submit_button;		// 貸出する前に確認する用のボタン
		[SerializeField] private ButtonAction _rental_detail_button;		// 貸出詳細を表示するボタン

		// レンタルデータを登録する
		public void SetRentalData( LeagueRentalData a_rental_data ) {
			// リーグデータを取得する
			LeagueData t_league_data = StdLeague.GetSelectLeagueData();

			// アイコン
			if( _rental_chara_icon == null ) {
				// The icon is created only when none is assigned, so a reused card keeps its first
				// icon and only refreshes its contents.
				GameObject t_icon_00 = Instantiate( Resources.Load("Prefabs/Common/Icon") ) as GameObject;
				_rental_chara_icon = t_icon_00.GetComponent< ObjectIcon >();
				_rental_chara_icon.gameObject.transform.parent = gameObject.transform;
				// The icon is placed under this card at a fixed local offset and drawn on the
				// "List" layer.
				_rental_chara_icon.gameObject.transform.localPosition = new Vector3( -4.711F, 0.033F, 0.0F );
				_rental_chara_icon.SetLayer( "List", "middle", 10 );
			}
			_rental_chara_icon.SetIcon( a_rental_data._rental_chara_data, ObjectIcon.SIZE.SIZE_96, ObjectIcon.FRAME.NOT_TOUCH, true  );

			// 名前や属性と速さを設定する
			_rental_chara_name.SetParam( a_rental_data._rental_chara_data );

			// AP,BP
			_rental_chara_param.SetParam( a_rental_data._rental_chara_data, true, true, -1, null );

			// レアリティ
			_rental_chara_rarity.SetRarity( a_rental_data._rental_chara_data );

			// イベントポイントアップ中のキャラクターやスキルだったら表示する
			_rental_chara_icon.SetEventPointUp( a_rental_data._rental_chara_data, t_league_data._event_id );

			// 貸し出し先の種別で貸し出し先を表示
			bool t_select_own_flag = ( a_rental_data._rental_user_kind == int.Parse( GameLib.Def.GetConstData( GameLib.Def.RENTAL_KIND_LEAGUE_FRIEND ) ) )? true: false;
			Common.GetFindGameObj( _rental_owner_info_obj, "_if_friend" ).SetActive( t_select_own_flag );

			// オーナー情報を表示-----
			Common.GetFindGameObj( _rental_owner_info_obj, "_dytext_owner_name" ).GetComponent< TextUnit >().SetText( a_rental_data._rental_user_name );
			// The owner level text sits under a "flag_owner_level" child, so two lookups are
			// chained.
			Common.GetFindGameObj( Common.GetFindGameObj( _rental_owner_info_obj, "flag_owner_level" ), "_dytext_owner_lv" ).GetComponent< TextUnit >().SetText( a_rental_data._rental_user_lv.ToString() );
			Common.GetFindGameObj( _rental_owner_info_obj, "_dytext_owner_league" ).GetComponent< TextUnit >().SetText( a_rental_data._rental_user_progress );

			_rental_submit_button.SetActionFunction( 
				delegate() {
					// ボタンを押せなくする
					LeagueManager t_league_manager = CommonManager.Instance as LeagueManager;
					// The mask is turned on first so no further input gets through while the scene
					// changes.
					t_league_manager.SetActiveMask3( true );

					// レンタルデータを保存しておく
					t_league_manager.SetSelectRentalData( a_rental_data );

					// 配置したいキャラクターのポジションを選択する場面に変更する
					StdLeague.SetLeagueSceneState( StdLeague.SCENE_STATE.RENTAL_POSITION );
					// The main scene state moves to rental position selection, and the second
					// state is cleared to NONE.
					StdLeague.SetLeagueSceneState2( StdLeague.SCENE_STATE2.NONE );
				}
			);

			_rental_detail_button.SetActionFunction( 
				delegate() {
					LeagueManager t_league_manager = CommonManager.Instance as LeagueManager;

					// 詳細情報を表示する
					LeagueRentalDetail t_rental_detail_window = t_league_manager.GetRentalDetailWindow().GetComponent< LeagueRentalDetail >();
					// Every card opens the same manager-owned window, always on the status panel,
					// with this card's data.
					t_rental_detail_window.OpenRentalDetailWindow( a_rental_data, LeagueRentalDetail.DETAIL_TYPE.STATUS );
				}
			);
		}

		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
