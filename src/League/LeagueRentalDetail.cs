/*
 * Fills in and shows a popup that describes one rental character: its owner, rarity, name,
 * parameters and skills. OpenRentalDetailWindow runs SetRentalDetailData first, then
 * ChangeRentalDetailInfo to pick which of two panels is visible, and only then activates the
 * object. The status and skill panels switch to each other through buttons whose callbacks are
 * rebound on every fill, and the close button only deactivates the object. The field for the
 * current panel type is the only state kept between calls.
 */
using UnityEngine;
using GameLib;

namespace League {
	public class LeagueRentalDetail : MonoBehaviour {
		public enum DETAIL_TYPE {
			NONE = -1,
			STATUS = 0,
			SKILL = 1
		};

		[SerializeField] private GameObject _rental_status_set;					// ステータス情報

		[SerializeField] private GameObject _rental_owner_info;					// 貸出デッキのオーナー情報
		[SerializeField] private RarityEmblem _rental_chara_rarity;				// キャラクターのレアリティ
		[SerializeField] private PresetName _rental_chara_name;					// キャラクター名情報
		[SerializeField] private PresetParam _rental_chara_param;				// キャラクターパラメータ情報
		[SerializeField] private ButtonAction _rental_skill_button;				// スキル情報表示用のボタン
		[SerializeField] private GameObject _rental_skill_set;					// スキル情報

		[SerializeField] private GameObject _rental_cloth_info;					// キャラクター固有スキル情報
		[SerializeField] private GameObject[] _rental_skill_list;				// キャラクターの習得スキル情報
		[SerializeField] private ButtonAction _rental_status_button;			// ステータス表示用のボタン
		[SerializeField] private NaviChara _rental_navi_chara;					// ナビチャラ

		[SerializeField] private ButtonAction _close_button;					// 閉じるボタン

		/// <summary>
		/// Stays NONE until a panel is chosen. Storing NONE later leaves both panels as they were.
		/// </summary>
		private DETAIL_TYPE _now_detail_type = DETAIL_TYPE.NONE;				// 現在表示している情報のタイプ

		// 詳細情報を構築
		public void SetRentalDetailData( LeagueRentalData a_rental_data ) {

			// デッキのオーナー情報---------------------
			TextUnit t_owner = Common.GetFindGameObj( _rental_owner_info, "_dytext_owner_name" ).GetComponent< TextUnit >();
			// Each text is found under the owner object by child name, so renaming a child in the
			// prefab breaks the lookup.
			t_owner.SetText( a_rental_data._rental_user_name );

			TextUnit t_owner_lv = Common.GetFindGameObj( _rental_owner_info, "_dytext_owner_lv" ).GetComponent< TextUnit >();
			t_owner_lv.SetText( a_rental_data._rental_user_lv.ToString() );

			TextUnit t_my_league_rank = Common.GetFindGameObj( _rental_owner_info, "_dytext_myLeague" ).GetComponent< TextUnit >();
			t_my_league_rank.SetText( a_rental_data._rental_user_progress );

			// The team name sits one level deeper, under a "team_name" child, so two lookups are
			// chained.
			TextUnit t_mypt = Common.GetFindGameObj( Common.GetFindGameObj( _rental_owner_info, "team_name" ), "_dytext_team_name" ).GetComponent< TextUnit >();
			t_mypt.SetText( a_rental_data._rental_team_name );

			// キャラクターのステータス-----------------
			// レアリティを表示する
			_rental_chara_rarity.SetRarity( a_rental_data._rental_chara_data  );

			// 名前や属性と速さを設定する
			_rental_chara_name.SetParam( a_rental_data._rental_chara_data );

			// AP,BP
			_rental_chara_param.SetParam( a_rental_data._rental_chara_data, false, true, -1, null );

			// Callbacks are rebound on every fill, so each button always acts on this window.
			_rental_skill_button.SetActionFunction( 
				delegate() {
					ChangeRentalDetailInfo( DETAIL_TYPE.SKILL );
				}
			);

			// スキル---------------------------
			StdChara.AppearanceData t_appearance_data = GameMgr.GetInstance().GetAppearanceData( a_rental_data._rental_chara_data._chara_id, a_rental_data._rental_chara_data._pose, a_rental_data._rental_chara_data._costume );
			// The appearance skill comes from the rental data's own skill id. When that lookup
			// gives null, slot 0 is hidden below.
			SkillData t_appearance_skill_data = GameMgr.GetInstance().GetSkillData( a_rental_data._rental_chara_appearance_skill_id );

			TextUnit t_skill_name = Common.GetFindGameObj( _rental_cloth_info, "_dytext_skill_name" ).GetComponent< TextUnit >();
			t_skill_name.SetText( t_appearance_data._name );

			// スキルの情報を登録
			for( int i = 0;i < _rental_skill_list.Length;i++ ){
				// Every slot is reactivated first, because the window is reused and a slot hidden
				// for an earlier character must show again when it has data.
				_rental_skill_list[ i ].SetActive( true );

				// Slot 0 holds the appearance skill, and slots 1 to 5 hold learned skills 0 to 4.
				switch( i ) {

				// 固有スキル
				case 0:
					// 固有スキルがない場合
					if( t_appearance_skill_data == null ) {
						_rental_skill_list[ i ].SetActive( false );
						break;
					}
					
					// スキルが貸出したキャラクターによって変化するのでキャラクターデータを渡しておく
					t_appearance_skill_data.SetCharaData( a_rental_data._rental_chara_data );

					// スキルレアリティ
					SkillRarityEmblem t_skill_rarity_emblem = Common.GetFindGameObj( _rental_skill_list[ i ], "skill_rarity_emblem" ).GetComponent<SkillRarityEmblem>();
					t_skill_rarity_emblem.SetType( t_appearance_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL );

					// スキル名
					TextUnit t_appearance_skill_name = Common.GetFindGameObj( _rental_skill_list[ i ], "_dytext_skill_name" ).GetComponent< TextUnit >();
					t_appearance_skill_name.SetText( t_appearance_skill_data._skill_name );

					// スキルコスト
					TextUnit t_appearance_skill_cost = Common.GetFindGameObj( _rental_skill_list[ i ], "_dytext_skill_cost" ).GetComponent< TextUnit >();
					// The cost text is reactivated for the same reuse reason and hidden again only
					// when the skill has no active cost.
					t_appearance_skill_cost.gameObject.SetActive( true );

					// 固有スキルのコストが無い場合は表示しない
					if( !t_appearance_skill_data.IsActive ) {
						t_appearance_skill_cost.gameObject.SetActive( false );
						break;
					}

					t_appearance_skill_cost.SetText( t_appearance_skill_data.ActiveData.GetCostStr() );
					break;

				// 習得スキル
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					// Slot i shows learned skill i-1 only if that index exists. For example, with
					// 3 learned skills, slots 1 to 3 show skills 0 to 2, and slot 4 fails the test
					// because 3 > 2, so it is hidden.
					if( ( i - 1 ) > ( a_rental_data._rental_chara_data._lern_skill.Count - 1 ) ) {
						_rental_skill_list[ i ].SetActive( false );
						break;
					}

					// スキル情報
					SkillData t_skill_data = a_rental_data._rental_chara_data._lern_skill[ i - 1 ];

					// スキルが貸出したキャラクターによって変化するのでキャラクターデータを渡しておく
					t_skill_data.SetCharaData( a_rental_data._rental_chara_data );

					// スキルレアリティ
					SkillRarityEmblem t_lern_skill_rarity_emblem = Common.GetFindGameObj( _rental_skill_list[ i ], "skill_rarity_emblem" ).GetComponent<SkillRarityEmblem>();
					t_lern_skill_rarity_emblem.SetType( t_skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL );

					// スキル名
					TextUnit t_ser_skill_name = Common.GetFindGameObj( _rental_skill_list[ i ], "_dytext_skill_name" ).GetComponent< TextUnit >();
					t_ser_skill_name.SetText( t_skill_data._skill_name );

					// スキルコスト
					TextUnit t_ser_skill_cost = Common.GetFindGameObj( _rental_skill_list[ i ], "_dytext_skill_cost" ).GetComponent< TextUnit >();
					t_ser_skill_cost.gameObject.SetActive( true );

					// アクティブスキルじゃなかったら表示しない
					if( !t_skill_data.IsActive ) {
						t_ser_skill_cost.gameObject.SetActive( false );
						break;
					}

					t_ser_skill_cost.SetText( t_skill_data.ActiveData.GetCostStr() );
					break;
				}
			}

			// The skill panel's button returns to the status panel, matching the status panel's
			// button that opens skills.
			_rental_status_button.SetActionFunction( 
				delegate() {
					ChangeRentalDetailInfo( DETAIL_TYPE.STATUS );
				}
			);
			// ナビチャラ--------------------------------------------
			_rental_navi_chara.SetChara( a_rental_data._rental_chara_data, StdChara.FACE.BASIC, false );

			// 閉じるボタン
			_close_button.SetActionFunction( 
				delegate() {
					CloseRentalDetailWindow();
				}
			);
			// Plays this sound when the close button is pressed.
			_close_button.SetPlaySe( "se_0002" );
		}

		// 貸出のかの詳細表示をチェンジする
		public void ChangeRentalDetailInfo( DETAIL_TYPE a_detail_type ) {
			// The type is stored before the switch, so a type that no case handles is still
			// recorded.
			_now_detail_type = a_detail_type;

			// The two panels are always set as a pair, so exactly one of them is visible after
			// STATUS or SKILL.
			switch( _now_detail_type ) {
			// ステータスを表示状態にする
			case DETAIL_TYPE.STATUS:
				_rental_status_set.SetActive( true );
				_rental_skill_set.SetActive( false );
				break;
			// スキルを表示状態にする
			case DETAIL_TYPE.SKILL:
				_rental_status_set.SetActive( false );
				_rental_skill_set.SetActive( true );
				break;
			}
		}

		/// <summary>
		/// Data is filled before the panel is chosen and the object activated, so the window never
		/// appears with stale contents.
		/// </summary>
		public void OpenRentalDetailWindow( LeagueRentalData a_rental_data, DETAIL_TYPE a_detail_type ) {
			//===============================================
			// 情報をセット
			//===============================================
			SetRentalDetailData( a_rental_data );

			//=================================================
			// 表示情報を変更
			//=================================================
			ChangeRentalDetailInfo( a_detail_type );

			gameObject.SetActive( true );
		}

		/// <summary>
		/// Only hides the window and clears nothing. The next open refills every field.
		/// </summary>
		public void CloseRentalDetailWindow() {
			gameObject.SetActive( false );
		}

		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
