/*
 * Shows a player detail window with a status panel and a skill panel, and keeps its injury and
 * condition timers running while it is open. OpenDetailWindow stores the character data and fills
 * every widget through SetCharaDetailData. It then runs LoadCoroutine on the caller's
 * MonoBehaviour, which loads the character model if it is not cached, selects the requested panel
 * and only then activates the window. The status and skill buttons switch panels through
 * ChangeDetailInfo. Outside half-time, Update refreshes either the injury countdown or the
 * condition recovery timer every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace Team
{
	//---------------------------------------------------------------------------------------------------------
	//	選手の詳細ウインドウの説明
	//	
	//	------------------------------------
	//	SetCharaDetailData()	---	(キャラのステータスをウインドウに表示)
	//	  ↓
	//	OpenDetailWindow()		---	(キャラのステータスを表示するウインドウを開ける)
	//	  ↓
	//	LoadCoroutine()			---	(必要なアセットを読み込んだら、ウインドウを表示する)
	//	  ↓
	//	ChangeDetailInfo() 		---	(ステータス状態にする)
	//	  ↓
	//	CloseDetailWindow()		---	(ウインドウを閉じる)
	//	------------------------------------
	//
	//---------------------------------------------------------------------------------------------------------

	/// <summary>
	/// キャラ詳細画面表示コンポーネント
	/// </summary>
	public class CharaDetailWindow : MonoBehaviour
	{
		/// <summary>
		/// Only STATUS and SKILL change which panel is shown; passing NONE to ChangeDetailInfo
		/// stores it but leaves both panels as they were.
		/// </summary>
		public enum DETAIL_TYPE
		{
			NONE = -1,
			STATUS,
			SKILL
		}

		public delegate void DelegateFunc();
		protected DelegateFunc _close_action = null;

		[SerializeField] GameObject _charaStatusSet;					// 選手ステータスの親
		[SerializeField] RarityEmblem _charaRarity;		// レアリティ
		[SerializeField] PresetName _charaNameSet;					// 選手名
		[SerializeField] PresetParam _charaParam;					// 各種数値
		[SerializeField] GameObject _charaSkillSet;						// 選手スキルの親
		[SerializeField] GameObject[] _charaSkillList;				// 選手スキルの情報

		[SerializeField] NaviChara _naviChara = null;
		[SerializeField] GameObject _conditionSet;						// コンディションゲージ表示の親
		[SerializeField] GameObject _objBarCondition;					// コンディションゲージ本体
		[SerializeField] SpriteUtil.BarSpriteRenderer _bar_condition = null;
		[SerializeField] TextUnit _conditionTime;						// コンディションの回復時間
		[SerializeField] GameObject[] _obj_condition_max;				// コンディションの状態アイコン
		[SerializeField] TextUnit _text_stamina;						// スタミナテキスト表示
		[SerializeField] SpriteUtil.BarSpriteRenderer _bar_stamina;		// スタミナゲージ表示
		[SerializeField] TextUnit _text_favor;							// お気に入りポイント

		[SerializeField] GameObject _injuryDetailObj;					// 怪我状態表示
		[SerializeField] TextUnit _text_injury_time;					// 怪我状態の回復時間

		/// <summary>
		/// Upper bound on the model ids kept in _loaded_chara; the load that pushes the list past
		/// this count releases the oldest entry.
		/// </summary>
		private readonly int LOADED_CHARA_NUM = 30;

		DETAIL_TYPE _now_detail_type = DETAIL_TYPE.NONE;				// 今どっちの状態になっているか
		/// <summary>
		/// Shared by every instance because it is static. LoadCoroutine builds both the load key
		/// and the release key from its current value, so changing it while models are cached makes
		/// later releases use a different prefix than the matching load.
		/// </summary>
		private static string ASSET_KEY = "CharaDetailWindow";
		public static string asset_key
		{
			get
			{
				return ASSET_KEY;
			}
			set
			{
				ASSET_KEY = value;
			}
		}

		StdChara.CharaDataEx _charaData;							// 選択している選手のデータ
		/// <summary>
		/// Ids from StdChara.CharaFormat in load order, oldest first, so index 0 is always the next
		/// one evicted.
		/// </summary>
		List<string> _loaded_chara = new List<string>();			// キャラが読み込まれてるかどうか

		private bool _isHalfTime;									// ハーフタイム中かどうか

		/// <summary>
		/// Set when the window opens on an injured character; updateCondition reads it once, after
		/// the injury has ended, to swap the injury display back to the condition gauge.
		/// </summary>
		private bool _injuryFlg = false;				// 負傷していたかどうか
		/// <summary>
		/// Once set, updateCondition stops refreshing the recovery timer; SetCharaDetailData clears
		/// it when the window is reused.
		/// </summary>
		private bool _conditionCureFlg = false;			// 調整値が回復しきったかどうか

		/// <summary>
		/// ステータス/スキル表示の詳細ウインドウにチーム編成選手情報を反映する関数
		/// </summary>
		/// <param name="a_close_action">ウインドウを閉じた時の処理</param>
		/// <param name="is_half_time">ハーフタイム中かどうか</param>
		/// <param name="affiliation_position_index">所属ポジション</param>
		private void SetCharaDetailData( DelegateFunc a_close_action = null, bool is_half_time = false, int affiliation_position_index = -1 )
		{
			// Each fill starts on the status panel. Every read below uses _charaData, so
			// OpenDetailWindow must assign it before calling this.
			_charaStatusSet.SetActive(true);
			_charaSkillSet.SetActive(false);

			// Stored before SetConditionStatus runs further down, because that method hides the
			// whole condition display when this flag is set.
			_isHalfTime = is_half_time;
			_conditionCureFlg = false;
			if( !_isHalfTime )
			{
				SetActiveConditionTimeText(true);
			}

			CommonManager cmn_mgr = GameMgr.GetInstance().GetActiveCommonMgr();
			string cur_scene_name = Application.loadedLevelName;
			// In half-time the caller's position index is ignored: it comes from the half-time
			// edit manager when that manager is active, otherwise from the character's own stored
			// index.
			if( is_half_time )
			{
				if( cmn_mgr.GetType() == typeof(HarfTimeEditManager) )
				{
					affiliation_position_index = ((HarfTimeEditManager)cmn_mgr).GetAffiliationPositionIndex(_charaData.GetGlobalManId());
				}
				else
				{
					affiliation_position_index = _charaData._affiliation_position_index;
				}
			}


			// レアリティの表示
			_charaRarity.SetRarity( _charaData );
			// キャラ名
			_charaNameSet.SetParam( _charaData );
			// 能力値
			_charaParam.SetParam( _charaData, false, false, affiliation_position_index );

			if(is_half_time)
			{

				int now_stamina = _charaData._stamina;
				// The stamina gauge is only set while the half-time edit manager is the active
				// instance.
				HarfTimeEditManager ht_mgr = CommonManager.Instance as HarfTimeEditManager;
				if( ht_mgr != null )
				{
					int max_st = ht_mgr.GetMaxStamina(_charaData.GetGlobalManId(), true);
					SetStaminaGauge( now_stamina, max_st );
				}
			}

			// 好感度
			if( _charaData.IsRental == false )
			{
				// Favor is read from the appearance entry keyed "0000" and clamped to its maximum,
				// so favor 120 with max 100 shows "100".
				StdChara.AppearanceData app = _charaData._appearance_data["0000"];
				int favor = app._favor;
				int max_favor = app._max_favor;
				favor = Mathf.Min(favor, max_favor);

				_text_favor.SetText( favor.ToString() );
			}
			else
			{
				// Rental characters have no favor value to show, so the text is cleared.
				_text_favor.SetText( string.Empty );
			}


			// 怪我状態
			SetConditionStatus();
			// Any non-zero injury value swaps the condition gauge for the injury countdown. Update
			// keeps refreshing the same countdown every frame.
			if( _charaData.GetInjury() != 0L )
			{
				_injuryFlg = true;

				_conditionSet.SetActive(false);

				_text_injury_time.SetText( Common.GetTimeLeft(0L, 1L, _charaData.GetInjuryTime() ) );
				_injuryDetailObj.SetActive(true);
			}
			else
			{
				_injuryDetailObj.SetActive(false);

				// During half-time the condition set stays hidden even when the character is
				// healthy.
				if( !_isHalfTime )
				{
					_conditionSet.SetActive(true);
				}
			}


			// スキル表示ボタンの処理を登録
			GameObject btn_skill = Common.GetFindGameObj_formPath( this.gameObject, "Confirm/StatusAndOwnerInfo(ステータスを表示)/btn_skill");
			ButtonAction skill = btn_skill.GetComponent<ButtonAction>();
			if( skill )
			{
				// The lambda only calls ChangeDetailInfo, so pressing the button switches panels
				// without reloading any data.
				skill.SetActionFunction( delegate() {
					ChangeDetailInfo( DETAIL_TYPE.SKILL );
				});
			}



			// 服の名前を入れる
			StdChara.AppearanceData app_data = GameMgr.GetInstance().GetAppearanceData(_charaData._chara_id, _charaData._pose, _charaData._costume);
			// The costume name comes from the appearance for the character, pose and costume,
			// while slot 0's skill comes from the current appearance data.
			SkillData skill_data = GameMgr.GetInstance().GetSkillData(_charaData._now_appearance_data._skill_id);

			GameObject obj_cloth = Common.GetFindGameObj_formPath( this.gameObject, "Confirm/StatusAndOwnerInfo(ステータスを表示)/skill_and_cloth");
			TextUnit text_cloth_name = Common.GetFindGameObj( obj_cloth, "_dytext_clothName").GetComponent<TextUnit>();
			text_cloth_name.SetText(app_data._name);


			// Slot 0 shows the appearance skill, slot 1 shows _venus_skill, and slots 2 to 7 show
			// _lern_skill[i - 2]. A missing skill clears the name and hides the cost and rarity.
			// Cost text appears only for skills whose IsActive is true.
			for( int i = 0; i < _charaSkillList.Length; i++)
			{
				// 取得したコンポーネントをテキストにセット
				TextUnit text_skill_name = Common.GetFindGameObj( _charaSkillList[i], "_dytext_skill_name" ).GetComponent<TextUnit>();
				TextUnit text_skill_cost = Common.GetFindGameObj( _charaSkillList[i], "_dytext_skill_cost" ).GetComponent<TextUnit>();
				SkillRarityEmblem obj_rarity = Common.GetFindGameObj( _charaSkillList[i], "skill_rarity_emblem" ).GetComponent<SkillRarityEmblem>();

				_charaSkillList[i].SetActive(true);
				
				switch (i)
				{
				//1つ目のスキルスロットにスキルを割り当てる
				case 0 :
					if (skill_data != null)
					{
						skill_data.SetCharaData(_charaData);
						obj_rarity.gameObject.SetActive(true);
						obj_rarity.SetType(skill_data);
				
						text_skill_name.SetText( skill_data._skill_name );
						text_skill_cost.gameObject.SetActive(false);
						if (skill_data.IsActive == true)
						{
							text_skill_cost.gameObject.SetActive(true);
							text_skill_cost.SetText(skill_data.ActiveData.GetCostStr());
						}
					}
					else
					{
						text_skill_name.SetText( string.Empty );
						text_skill_cost.gameObject.SetActive(false);
						obj_rarity.gameObject.SetActive(false);
					}
					break;
					
				//2つ目のスキルスロットにスキルを割り当てる
				case 1 :
					if(_charaData._venus_skill != null)
					{
						_charaData._venus_skill.SetCharaData(_charaData);
						obj_rarity.gameObject.SetActive(true);
						obj_rarity.SetType(_charaData._venus_skill);
				
						text_skill_name.SetText( _charaData._venus_skill._skill_name );
						text_skill_cost.gameObject.SetActive(false);
						if (_charaData._venus_skill.IsActive == true)
						{
							text_skill_cost.gameObject.SetActive(true);
							text_skill_cost.SetText(_charaData._venus_skill.ActiveData.GetCostStr());
						}
					}
					else
					{
						text_skill_name.SetText( string.Empty );
						text_skill_cost.gameObject.SetActive(false);
						obj_rarity.gameObject.SetActive(false);
					}
					break;
				
				case 2 :
				case 3 :
				case 4 :
				case 5 :
				case 6 :
				case 7 :
					// Slot index minus 2 past the last learned skill means an empty slot. With 3
					// learned skills, slots 2 to 4 are filled and slots 5 to 7 are blank.
					if (i-2 > _charaData._lern_skill.Count-1)
					{
						text_skill_name.SetText( string.Empty );
						text_skill_cost.gameObject.SetActive(false);
						obj_rarity.gameObject.SetActive(false);
					}
					else
					{
						SkillData data = _charaData._lern_skill[ i-2 ];
						data.SetCharaData(_charaData);
			
						// A learned entry with skill id -1 is shown as an empty slot, like a
						// missing one.
						if(data._skill_id == -1)
						{
							text_skill_name.SetText( string.Empty );
							text_skill_cost.gameObject.SetActive(false);
							obj_rarity.gameObject.SetActive(false);
						}
						else
						{
							obj_rarity.gameObject.SetActive(true);
							obj_rarity.SetType(data);
				
							text_skill_name.SetText( data._skill_name );
							text_skill_cost.gameObject.SetActive(false);
							if (data.IsActive == true)
							{
								text_skill_cost.gameObject.SetActive(true);
								text_skill_cost.SetText(data.ActiveData.GetCostStr());
							}
						}
					}
					break;
				}
			}



			// 説明表示ボタンの処理を登録
			GameObject btn_status = Common.GetFindGameObj_formPath( this.gameObject, "Confirm/SkillListAndCloth(スキルを表示)/btn_status");
			ButtonAction status = btn_status.GetComponent<ButtonAction>();
			if( status )
			{
				status.SetActionFunction( delegate() {
					ChangeDetailInfo( DETAIL_TYPE.STATUS );
				});
			}


			GameObject btn_close = Common.GetFindGameObj_formPath( this.gameObject, "Confirm/Close" );
			ButtonAction close = btn_close.GetComponent<ButtonAction>();
			if ( close )
			{
				// The caller's callback runs first, while the window is still active; the window
				// is deactivated afterwards.
				close.SetActionFunction( delegate() {
					if(a_close_action != null)
						a_close_action();
					CloseDetailWindow();
				});
			}
			
			
		}

		
		/// <summary>
		/// スタミナゲージの表示
		/// </summary>
		/// <param name="a_now">現在のスタミナ.</param>
		/// <param name="a_max">スタミナ最大値.</param>
		public void SetStaminaGauge( int a_now, int a_max )
		{
			// テキスト
			if( _text_stamina != null )
			{
				_text_stamina.SetText( a_now.ToString() );
			}
			// バー
			if( _bar_stamina != null )
			{
				// Value and max are assigned before UpdateSprite so the redraw uses both new
				// numbers; with a_now 30 and a_max 60 the bar is drawn half full.
				_bar_stamina.Val = a_now;
				_bar_stamina.MaxVal = a_max;
				_bar_stamina.Dir = SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
				_bar_stamina.UpdateSprite();
			}
		}
		
		/// <summary>
		/// 詳細ウインドウの情報を切り替える（ステータス状態/スキル、説明状態）
		/// </summary>
		/// <param name="a_detail_type"></param>
		public void ChangeDetailInfo(DETAIL_TYPE a_detail_type)
		{
			// The type is stored even for NONE, for which the switch below matches no case.
			_now_detail_type = a_detail_type;

			switch (_now_detail_type)
			{
			// ステータス状態にする
			case DETAIL_TYPE.STATUS:
				_charaStatusSet.SetActive(true);
				_charaSkillSet.SetActive(false);
				break;

			// スキル、説明状態にする
			case DETAIL_TYPE.SKILL :

				_charaStatusSet.SetActive(false);
				_charaSkillSet.SetActive(true);
				break;
			}

		}

		/// <summary>
		/// 選手のコンディション状態の表示を更新
		/// </summary>
		public void SetConditionStatus()
		{
			// In half-time the condition gauge and its background are hidden and the method
			// returns before the icon is chosen.
			if( _isHalfTime )
			{
				_conditionSet.SetActive( false );
				GameObject target = Common.GetFindGameObj_formPath( this.gameObject, "Confirm/StatusAndOwnerInfo(ステータスを表示)/front_condition_back" );
				if(target != null)
					target.SetActive(false);
				return;
			}
			// コンディション値
			int condition = _charaData.GetCondition();
			int condition_max_time = int.Parse( GameLib.Def.GetConstData( GameLib.Def.MAX_CHARA_CONDITION_TIME ) );
			// 0からの境界指標
			int border0 = int.Parse( GameLib.Def.GetConstData( GameLib.Def.CHARA_CONDITION_BORDER_ZERO ) );

			// 現在のコンディション状態アイコンを表示
			StdChara.CONDITION con_state = StdChara.GetCondition (_charaData.GetCondition());

			// 先ずは表示しているマークを全て消す
			foreach (GameObject ob in _obj_condition_max)
			{
				ob.SetActive (false);
			}
			
			// Icons are indexed from best to worst: GOLD uses element 0 and RED uses element 5, so
			// _obj_condition_max needs at least six entries. A state outside these cases leaves
			// every icon hidden.
			switch( con_state )
			{
			case StdChara.CONDITION.RED :
				_obj_condition_max[5].SetActive( true );
				break;
				
			case StdChara.CONDITION.ORANGE:
				_obj_condition_max[4].SetActive( true );
				break;
				
			case StdChara.CONDITION.YELLOW:
				_obj_condition_max[3].SetActive( true );
				break;
				
			case StdChara.CONDITION.NORMAL :
				_obj_condition_max[2].SetActive( true );
				break;
				
			case StdChara.CONDITION.SILVER:
				_obj_condition_max[1].SetActive( true );
				break;
				
			case StdChara.CONDITION.GOLD :
				_obj_condition_max[0].SetActive( true );
				break;

				default :
					break;
			}

			if(_isHalfTime)
				SetActiveConditionTimeText(false);

		}
		public void SetActiveConditionTimeText(bool active)
		{
			// The label is looked up by path and skipped if absent, while _conditionTime is
			// toggled directly.
			GameObject target = Common.GetFindGameObj_formPath( this.gameObject, "Confirm/StatusAndOwnerInfo(ステータスを表示)/condition_status/text_allcuretime" );
			if(target != null)
				target.SetActive(active);
			_conditionTime.gameObject.SetActive(active);
		}
		public void SetActiveCondition(bool a_active)
		{
			_conditionSet.SetActive(a_active);
		}
		public void SetActiveInjury(bool a_active)
		{
			_injuryDetailObj.SetActive(a_active);
		}

		/// <summary>
		/// 選手の詳細ウインドウを開ける関数
		/// </summary>
		/// <param name="a_mono_behaviour">MonoBehaviourを参照できる親</param>
		/// <param name="a_chara_data">選手情報参照</param>
		/// <param name="a_detail_type">どっちのウインドウを開けるか（ステータス／スキル）</param>
		public void OpenDetailWindow( MonoBehaviour a_mono_behaviour, StdChara.CharaDataEx a_chara_data, DETAIL_TYPE a_detail_type, int affi_pos = -1, DelegateFunc a_close_action = null, bool is_half_time = false)
		{
			// The data must be stored before SetCharaDetailData, which reads it throughout.
			_charaData = a_chara_data;
			SetCharaDetailData(a_close_action, is_half_time, affi_pos);	// ウインドウにキャラ情報をセット

			// The coroutine runs on the caller's MonoBehaviour because this window stays inactive
			// until the coroutine finishes, and Unity cannot start a coroutine on an inactive
			// object. If the caller is deactivated before then, the window is never shown.
			a_mono_behaviour.StartCoroutine( LoadCoroutine( a_mono_behaviour, a_detail_type, a_close_action, is_half_time) );

		}
		/// <summary>
		/// ウインドウを閉じる関数
		/// </summary>
		public void CloseDetailWindow()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs only while the window is active. Injury takes priority: the condition timer
		/// refreshes only once GetInjury returns 0.
		/// </summary>
		void Update()
		{
			if( !_isHalfTime )
			{
				// 怪我状態
				if( _charaData.GetInjury() != 0L )
				{
					_text_injury_time.SetText( Common.GetTimeLeft(0L, 1L, _charaData.GetInjuryTime() ) );
				}
				else
				{
					// コンディション状態
					updateCondition();
				}
			}
		}

		private void updateCondition()
		{
			// コンディション値
			int condition = _charaData.GetCondition();
			int condition_max_time = int.Parse( GameLib.Def.GetConstData( GameLib.Def.MAX_CHARA_CONDITION_TIME ) );
			// 0からの境界指標
			int border0 = int.Parse( GameLib.Def.GetConstData( GameLib.Def.CHARA_CONDITION_BORDER_ZERO ) );
			// 回復に掛かる時間
			int recovery_sec = int.Parse( GameLib.Def.GetConstData( GameLib.Def.REC_CHARA_CONDITION_INTERVAL ) );

			if( !_conditionCureFlg )
			{	
				// Full recovery is reached when the condition value meets or exceeds the
				// MAX_CHARA_CONDITION_TIME constant. For example, with a constant of 100 and a
				// condition of 100 the difference is 0, so the timer is hidden and "全快" is shown
				// once.
				if( condition_max_time - condition <= 0 )
				{
					SetActiveConditionTimeText(false);
					_conditionCureFlg = true;
					GameObject target = Common.GetFindGameObj_formPath( _objBarCondition, "text_time" );
					if(target)
					{
						TextUnit text_time = target.GetComponent<TextUnit>();
						text_time.SetText2("全快");
					}					
				}
				else
				{
					// Otherwise the remaining time is rebuilt each frame from the current
					// condition, the constant, the condition time and the recovery interval, with
					// "0:00" passed as the fallback text.
					_conditionTime.SetText( Common.GetTimeLeft( condition, condition_max_time, _charaData.GetConditionTime(), recovery_sec, "0:00" ) );
				}
			}
			// Reached only after the injury has ended, so the gauge replaces the injury display
			// once and the flag is cleared.
			if( _injuryFlg )
			{
				_injuryDetailObj.SetActive(false);
				_conditionSet.SetActive(true);
				_injuryFlg = false;
			}
		}


		private IEnumerator LoadCoroutine( MonoBehaviour a_mono_behabiour, DETAIL_TYPE a_detail_type, DelegateFunc a_close_action = null, bool is_half_time = false )
		{
			// The same id is used as the cache key, as the suffix of the asset key, and parsed as
			// an int when the character is released.
			string id = StdChara.CharaFormat( _charaData._chara_id, _charaData._pose, _charaData._costume );
			
			// アセットが読み込まれてない
			if( !_loaded_chara.Contains( id ) )
			{
				_naviChara.gameObject.SetActive( false );
				
				GameMgr.GetInstance().StartIndicatorPanel();
				GameAssetMgr.GetInstance().StartLoadAsset_Chara( a_mono_behabiour, _charaData._chara_id, _charaData._pose, _charaData._costume, ASSET_KEY + "_" + id );
				// Polls once per frame until the load manager reports that character loading has
				// finished; the indicator panel stays up meanwhile.
				while( GameMgr.GetInstance().IsLoading_Chara() )
				{
					yield return 0;
				}
				_loaded_chara.Add( id );
				
				// 上限を超えたので一番古いものを外す
				if( _loaded_chara.Count > LOADED_CHARA_NUM )
				{
					// With the limit of 30, the 31st distinct load releases the asset and the
					// character at index 0, then drops that id, keeping the list at 30.
					GameAssetMgr.GetInstance().ReleaseAsset( ASSET_KEY + "_" + _loaded_chara[0] );
					GameMgr.GetInstance().ReleaseChara( int.Parse( _loaded_chara[0] ) );
					_loaded_chara.RemoveAt( 0 );
				}
				
				_naviChara.SetChara( _charaData, StdChara.FACE.BASIC, false );
				
				// One frame passes after SetChara before the model object is made visible again.
				yield return 0;
				
				// 3ｄキャラの表示
				_naviChara.gameObject.SetActive( true );

				GameMgr.GetInstance().EndIndicatorPanel();
			}
			else
			{
				// A cached model needs no indicator or release; it is only reassigned, and a frame
				// is awaited before the window opens.
				_naviChara.SetChara( _charaData, StdChara.FACE.BASIC, false );
				yield return 0;
			}


			// 指定された状態にする
			ChangeDetailInfo( a_detail_type );

			// ウインドウを開ける（ステータス状態にしてから開けるので、ステータスウインドウが表示されるときはステータス詳細ウインドウが開かれる）
			gameObject.SetActive( true );
		}
	}
}
