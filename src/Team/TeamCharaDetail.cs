/*
 * Fills one character's detail panel during team editing. It picks a position index according to
 * which manager is active, then feeds the character to the preset parameters, icon, preset name
 * and position panel, wires the detail button, and shows or hides the event special-point badge.
 * SetCharaDetail is the entry point. SetStaminaGauge is called from it in half time and can also
 * be called on its own to refresh the stamina bar. The character passed in is kept, so the detail
 * button opens the window for the latest one set.
 */
using UnityEngine;

using GameLib;

namespace Team
{
	public class TeamCharaDetail : MonoBehaviour
	{
		[SerializeField] ObjectIcon				_icon;					// アイコンへの参照

		[SerializeField] GameObject				_preset_name;			// プリセット名への参照

		[SerializeField] GameObject				_obj_favor_base;		//		なつき度ベース
		[SerializeField] GameObject				_obj_favor_extra;		//		なつき度追加

		[SerializeField] TextUnit				_text_favor;			//		なつき度数値
		[SerializeField] SpriteUtil.BarSpriteRenderer			_bar_favor;				//		なつき度バー

		[SerializeField] PositionPanel 			_position_panel;		// ポジション表示への参照

		[SerializeField] TextUnit				_text_stamina;			// スタミナ数値
		[SerializeField] SpriteUtil.BarSpriteRenderer			_bar_stamina;			// スタミナゲージ

		[SerializeField] TextUnit[]				_text_param_total;		// パラメータトータルバー数値
		[SerializeField] PresetParam			_presetParam;

		[SerializeField] ButtonAction			_btnDetail;				// 詳細ボタン

		[SerializeField] GameObject				_favorObj;

		[SerializeField] NumericObj				_specialPointUpObj;

		/// <summary>
		/// Read by the detail-button callback at click time, so it holds the character from the
		/// most recent non-null SetCharaDetail call, not necessarily the call that registered the
		/// callback.
		/// </summary>
		StdChara.CharaDataEx		_charaData;
		bool		_isHalfTile;

		/// <summary>
		/// A null chara_data leaves every view and the stored character untouched.
		/// affiliation_position defaults to -1, meaning no explicit position. isharftime switches
		/// stamina, the button target and the badge to the half-time path.
		/// </summary>
		public void SetCharaDetail(StdChara.CharaDataEx chara_data, int affiliation_position = -1, bool favor = false,
			bool isharftime = false)
		{
			_isHalfTile = isharftime;

			if (chara_data != null)
			{

				_charaData = chara_data;

				CommonManager	commonMgr = GameMgr.GetInstance().GetActiveCommonMgr();
	
				// The index given to the preset parameters depends on the active manager. Team
				// select uses the caller's affiliation_position, half-time edit asks its manager
				// by global id, and any other manager falls back to the index stored on the
				// character.
				int	affiliationPosIndex = -1;
				if (commonMgr.GetType() == typeof(TeamSelectManager))
				{
					affiliationPosIndex = affiliation_position;
				}
				else if (commonMgr.GetType() == typeof(HarfTimeEditManager))
				{
					affiliationPosIndex = (commonMgr as HarfTimeEditManager).GetAffiliationPositionIndex(chara_data.GetGlobalManId());
				}
				else
				{
					affiliationPosIndex = chara_data._affiliation_position_index;
				}

				_presetParam.SetParam(chara_data, false, true, affiliationPosIndex);

				// The caller's position is written onto the character data even when it is -1.
				chara_data._affiliation_position = affiliation_position;

				if (isharftime)
				{
					// Current stamina comes from the character and the cap from the half-time
					// manager by global id. For example, 40 of 100 gives the bar value 40 and
					// maximum 100.
					int		now		= chara_data._stamina;
					int		max		= (CommonManager.Instance as HarfTimeEditManager).GetMaxStamina(chara_data.GetGlobalManId(), true);
					SetStaminaGauge(now, max);
				}

				// Rental characters hide the favor object; nothing here turns it back on for a
				// non-rental character.
				if (chara_data.IsRental == true)
				{
					_favorObj.SetActive(false);
				}

				_icon.gameObject.SetActive(true);
				_icon.SetIcon(chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
				_icon.SetBackActive(false);
				_icon.SetRarity(chara_data._rarity, chara_data._rank);
				_icon.SetCondition(chara_data);

				TeamSelectManager.SetIcon_TeamBtlBonus(ref _icon, commonMgr, chara_data);

				// プリセット名
				PresetName	preset_name = _preset_name.GetComponent< PresetName >();
				preset_name.SetParam(chara_data);
				if (affiliation_position != -1)
				{
					preset_name.SetPosition(affiliation_position);
				}
				// On team select this overrides the earlier SetPosition with the position
				// TeamSelectManager derives from affiliation_position, so the earlier call only
				// stands under other managers.
				if (commonMgr.GetType() == typeof(TeamSelectManager))
				{
					int	position = (int)TeamSelectManager.GetPosition(affiliation_position);
					preset_name.SetPosition(position);
				}

				// ポジション
				_position_panel.SetProper(chara_data, true);

				if (_btnDetail != null)
				{
					_btnDetail.SetActionFunction(() => {
						// isharftime is captured from this call, so the button opens the half-time
						// or team-select detail window according to the mode at setup time.
						if (isharftime)
						{
							(HarfTimeEditManager.Instance as HarfTimeEditManager).ShowCharaDetailWindow(_charaData);
						}
						else
						{
							(TeamSelectManager.Instance as TeamSelectManager).ShowCharaDetailWindow(_charaData);
						}
					});
				}

				// In half time the badge follows the half-time manager's event flag. Otherwise it
				// is hidden first, then shown by any active team-edit special-point event unless
				// the team-select selection is on the bench.
				if (isharftime == true)
				{
					if ((CommonManager.Instance as HarfTimeEditManager).IsEventEnable() == true)
					{
						if (_specialPointUpObj != null)
						{
							int		specialTotalParam = chara_data.GetSpecialTotalParam();

							// Only a positive special total shows the badge; the number is drawn
							// using the child object found at that path under the badge.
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
					else if (_specialPointUpObj != null)
					{
						_specialPointUpObj.SetActive(false);
					}
				}
				else
				{
					if (_specialPointUpObj != null)
					{
						_specialPointUpObj.SetActive(false);
					}

					// Each matching active event repeats the same update, so several such events
					// give the same result as one.
					foreach (EventDataMgr.OneEventData currentEventData in EventDataMgr.GetInstance().GetEventActiveList())
					{
						if (currentEventData.IsEventType_TeamEditCharaSpPoint() == true)
						{
							if (_specialPointUpObj != null)
							{
								int		specialTotalParam = chara_data.GetSpecialTotalParam();

								if (specialTotalParam > 0)
								{
									bool	is_bench = (TeamSelectManager.Instance as TeamSelectManager).GetSelectIsBench();

									if (is_bench == true)
									{
										_specialPointUpObj.SetActive(false);
									}
									else
									{
										_specialPointUpObj.SetActive(true);
										_specialPointUpObj.SetNum(specialTotalParam, Common.GetFindGameObj_formPath(_specialPointUpObj.gameObject, "+(3ケタの時のみ使用)"));
									}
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
		}

		/// <summary>
		/// スタミナバーの更新
		/// </summary>
		public void SetStaminaGauge(int a_now, int a_max)
		{
			// Either view may be unassigned and is then skipped. The text shows only the current
			// value, while the bar gets value, maximum and a horizontal direction before
			// UpdateSprite redraws it.
			if (_text_stamina != null)
			{
				_text_stamina.SetText(a_now.ToString());
			}

			if (_bar_stamina != null)
			{
				_bar_stamina.Val		= a_now;
				_bar_stamina.MaxVal	= a_max;
				_bar_stamina.Dir		= SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
				_bar_stamina.UpdateSprite();
			}

			return;
		}

		void Start()
		{
		}
		
		void Update()
		{
		}
	}
}
