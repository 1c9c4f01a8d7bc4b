/*
 * Fills one row of the team-select character list from a man id. The character is looked up and
 * checked for membership elsewhere, then shown through preset parameters, icon, preset name and
 * event badge; change and detail buttons are wired only when the character is free to place.
 * SetSelectMask makes that check by showing a staff or expedition overlay and rerouting its remove
 * button to ask TeamSelectManager to remove the character. SetPositionMaching can be called
 * afterwards with a formation position to refresh that position's parameters, the match marker and
 * the proper-rate part. Every path casts the active manager directly to TeamSelectManager.
 */
using UnityEngine;

using GameLib;

namespace Team
{
	public class TeamCharaListDetail : MonoBehaviour
	{
		[SerializeField] TeamCharaUnit			_charaUnit;			// キャラユニットへの参照

		[SerializeField] ObjectIcon				_icon;				// アイコンへの参照

		[SerializeField] GameObject				_preset_name;		// プリセット名への参照

		[SerializeField] ButtonAction 			_btn_change = null;	// ボタン
		[SerializeField] ButtonAction 			_btnDetail = null;

		[SerializeField] GameObject 			_positionMaching;	// ポジション一致

		[SerializeField] PositionPanel 			_position_panel;	// ポジション表示への参照

		[SerializeField] TextUnit				_text_stamina;		// スタミナ数値
		[SerializeField] SpriteUtil.BarSpriteRenderer			_bar_stamina;		// スタミナゲージ

		[SerializeField] TextUnit[]				_text_param_total;	// パラメータトータルバー数値
		[SerializeField] GameObject				_canNotSelectMask;	// 編成不能マスク

		[SerializeField] GameObject				_caseStaff;			// ケースが他に所属しているとき
		[SerializeField] GameObject[]			_caseStaffList;		// ケースが他に所属しているとき、表示する会社

		[SerializeField] GameObject				_caseExpedition;	// ケースが他に所属しているとき

		// とりあえず、ポジション一致
		[SerializeField] TextUnit[]				_text_param_pos_match;	// パラメータ数値
		[SerializeField] GameObject[]			_obj_param_pos_match;	// パラメータ名前のobj
		[SerializeField] GameObject[]			_obj_param;				// スタミナとパラメータのObject

		[SerializeField] PositionPanelProperRate[]	_proper_rate;		// 6mas 適正値パーツ

		/// <summary>
		/// Set by SetCharaDetail and read by the button callbacks and SetPositionMaching, so those
		/// rely on SetCharaDetail having run first.
		/// </summary>
		StdChara.CharaDataEx _chara_data;											// キャラデータ

		int					_index;													// リストの順番

		[SerializeField] PresetParam		_presetParam;


		[SerializeField] NumericObj			_specialPointUpObj;
		[SerializeField] ButtonAction		_expeditionMenberObj;						// 現在遠征中です
		[SerializeField] ButtonAction		_manageMenberObj;							// 選択したキャラがケース

		/// <summary>
		/// A missing character leaves the row's views as they were; only _index and _chara_data
		/// change. The direct cast below throws if a manager other than TeamSelectManager is
		/// active.
		/// </summary>
		public void SetCharaDetail(int a_man_id, int index)
		{
			TeamSelectManager	commonMgr = (TeamSelectManager)CommonManager.Instance;

			_index = index;
			
			_chara_data = GameMgr.GetInstance().GetCharaData(a_man_id);

			// 所属がおかしくないかチェック
			if (_chara_data != null)
			{
				// True means the character belongs elsewhere, which below disables the change
				// button and hides the detail button.
				bool is_dispTile = SetSelectMask(_chara_data);

				_presetParam.SetParam(_chara_data, true, true);
				
				SetParam();

				_icon.gameObject.SetActive(true);
				_icon.SetBackActive(false);
				_icon.SetIcon(_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH, true);
				_icon.SetRarity(_chara_data._rarity, _chara_data._rank);
				_icon.SetCondition(_chara_data);

				TeamSelectManager.SetIcon_TeamBtlBonus(ref _icon, commonMgr, _chara_data);

				// プリセット名
				PresetName	preset_name = _preset_name.GetComponent< PresetName >();
				preset_name.SetParam(_chara_data);

				// 変更ボタン
				if (is_dispTile == false)
				{
					_btn_change._invalid_flg = false;
					if (_btn_change != null)
					{
						_btn_change.SetActionFunction(() =>
						{
							(TeamSelectManager.Instance as TeamSelectManager).ChangeDeckChara(_chara_data);
							AudioManager.PlaySe("se_0009");
						});
					}

					_btnDetail.SetVisible(true);
					if (_btnDetail != null)
					{
						_btnDetail.SetActionFunction(() => {
							(TeamSelectManager.Instance as TeamSelectManager).ShowCharaDetailWindow(_chara_data);
						});
					}
				}
				else
				{
					_btn_change._invalid_flg = true;
					_btnDetail.SetVisible(false);
				}

				for (int i = 0; i < _proper_rate.Length; ++i)
				{
					_proper_rate[i].SetSortingOrder("middle", 40);
				}

				// The badge is hidden first, so with no active special-point event, or a
				// non-positive special total, it stays hidden.
				if (_specialPointUpObj != null)
				{
					_specialPointUpObj.SetActive(false);
				}

				// イベント表示
				foreach (EventDataMgr.OneEventData currentEventData in EventDataMgr.GetInstance().GetEventActiveList())
				{
					if (currentEventData.IsEventType_TeamEditCharaSpPoint() == true)
					{
						if (_specialPointUpObj != null)
						{
							int		specialTotalParam = _chara_data.GetSpecialTotalParam();

							if (specialTotalParam > 0)
							{
								_specialPointUpObj.SetActive(true);
								_specialPointUpObj.SetNum(specialTotalParam, Common.GetFindGameObj_formPath(_specialPointUpObj.gameObject, "+(3ケタの時のみ使用)"));
							}
							else
							{
								_specialPointUpObj.SetActive(false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 編成不能マスクの切り替え
		/// </summary>
		/// <returns>true:黒枠表示</returns>
		bool SetSelectMask(StdChara.CharaDataEx chara_data)
		{
			// Resets all three overlays, then picks at most one. A company-type affiliation shows
			// the staff overlay with one of three labels. An expedition member shows the blocking
			// mask while an expedition runs, or the expedition overlay otherwise. Each of these
			// cases returns true; any other character returns false.
			ButtonAction	btnAction = null;
			bool			isEdit = false;

			_canNotSelectMask.SetActive(false);
			_caseExpedition.SetActive(false);
			_caseStaff.SetActive(false);

			GameLib.ExpeditionData.ExditionUserData data = GameLib.UserDataManager.GetInstance()._expeditionData;

			// 所属会社の場合
			if (chara_data._affiliation == (int)StdChara.AFFILIATION.CLUBHOUSE || chara_data._affiliation == (int)StdChara.AFFILIATION.STADIUM || chara_data._affiliation == (int)StdChara.AFFILIATION.COMPANY)
			{
				_caseStaff.SetActive(true);
				isEdit = true;

				int	affilIndex = 0;
				_caseStaffList[0].SetActive(false);
				_caseStaffList[1].SetActive(false);
				_caseStaffList[2].SetActive(false);

				// Affiliation 3 shows label 0, 2 shows label 1 and 1 shows label 2, so
				// _caseStaffList needs at least three entries.
				switch (chara_data._affiliation)
				{
					case  3:	affilIndex = 0;		break;
					case  2:	affilIndex = 1;		break;
					case  1:	affilIndex = 2;		break;
				}

				_caseStaffList[affilIndex].SetActive(true);
						
				GameObject	remove = Common.GetFindGameObj_formPath(_caseStaff, "btn_remove");
				btnAction = remove.GetComponent< ButtonAction >();
			}

			// 遠征所属
			else if (data.IsExpeditionMember(chara_data._man_id))
			{
				// 遠征中の時
				if(data.IsNowExpedition())
				{
					// During an expedition no remove button is found, so the preset parameters
					// stay visible and only the mask covers the row.
					isEdit = true;
					_canNotSelectMask.SetActive(true);
				}
				// 遠征中ではないときは外すか、未所属会社に行くか
				else
				{
					isEdit = true;
					_caseExpedition.SetActive(true);
						
					GameObject	remove = Common.GetFindGameObj_formPath(_caseExpedition, "btn_remove");
					btnAction = remove.GetComponent< ButtonAction >();
				}
			}

			// 「外す」処理を付け替え
			if (btnAction != null)
			{
				btnAction.SetActionFunction(() =>
				{
					onRemoveOtherMember();
				});

				_presetParam.gameObject.SetActive(false);
			}
			else
			{
				_presetParam.gameObject.SetActive(true);
			}

			return isEdit;
		}

		/// <summary>
		/// 各数値をセット
		/// </summary>
		void SetParam()
		{
		}

		/// <summary>
		/// ポジションマッチング
		/// </summary>
		public void SetPositionMaching(int positionIndex)
		{
			// Refreshes the parameters for positionIndex. The match marker is then shown only if
			// the character's proper value for that slot is at least 1.
			_presetParam.SetParam(_chara_data, true, false, positionIndex);

			_positionMaching.SetActive(false);
#region とりあえずポジションマッチング未対応
			// _obj_param is indexed up to the length of _text_param_pos_match, so it needs at
			// least that many entries.
			for (int i = 0; i < _text_param_pos_match.Length; i++)
			{
				_obj_param[i].SetActive(true);
			}
#endregion
			// Slot i is read under the key "position" + (i + 1); for example, positionIndex 3
			// reads "position4". An index at or beyond the number of proper entries leaves the
			// marker hidden and the rate parts unchanged.
			for (int i = 0; i < _chara_data._proper.Count; i++)
			{
				if (i == positionIndex)
				{
					// 適正値
					if (_chara_data._proper["position" + (i + 1)] >= 1)
					{
						_positionMaching.SetActive(true);
					}
					SetProperRate(positionIndex, _chara_data._proper["position" + (i + 1)]);
				}
			}
		}

		/// <summary>
		/// ポジション適正値
		/// </summary>
		void SetProperRate(int positionIndex, int proper_val)
		{
			// Hides the four rate parts. A positive value then shows one part chosen by position
			// group: 0–2 use part 0, 3–5 part 1, 6–8 part 2 and 9 part 3. The rate shown is five
			// times the value, so 3 gives 15; indexes outside 0–9 leave all parts hidden.
			_proper_rate[0].gameObject.SetActive(false);
			_proper_rate[1].gameObject.SetActive(false);
			_proper_rate[2].gameObject.SetActive(false);
			_proper_rate[3].gameObject.SetActive(false);

			if (proper_val <= 0)
			{
				return;
			}

			switch (positionIndex)
			{
				case 0:
				case 1:
				case 2:
					_proper_rate[0].gameObject.SetActive(true);
					_proper_rate[0].SetProperRate(proper_val * 5);
					break;
				case 3:
				case 4:
				case 5:
					_proper_rate[1].gameObject.SetActive(true);
					_proper_rate[1].SetProperRate(proper_val * 5);
					break;
				case 6:
				case 7:
				case 8:
					_proper_rate[2].gameObject.SetActive(true);
					_proper_rate[2].SetProperRate(proper_val * 5);
					break;
				case 9:
					_proper_rate[3].gameObject.SetActive(true);
					_proper_rate[3].SetProperRate(proper_val * 5);
					break;
			}
		}

		/// <summary>
		/// 所属を外すボタン
		/// </summary>
		void onRemoveOtherMember()
		{
			(TeamSelectManager.Instance as TeamSelectManager).RemoveMember(_chara_data);
		}
	}
}
