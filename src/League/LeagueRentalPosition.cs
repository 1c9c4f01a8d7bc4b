/*
 * Shows a league team's eleven starters and bench, a rented character, and the deck member the
 * player has picked, and lets the player put the rental into a starting slot or onto the reserve.
 * SetRentalPositionData is the entry point. It clears the formation root, rebuilds starters and
 * bench, resets the selection and the rental deck index to -1, wires the toggle, and finally
 * totals event bonus points. Taps on starter icons come back through SetSelectChara, which stores
 * the picked index in the LeagueManager and switches which rental placement panel is visible. The
 * placement buttons write a deck index into the shared LeagueRentalData and ask the manager to
 * update the registration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class LeagueRentalPosition : MonoBehaviour
	{
		/// リーグフォーメーション情報
		[SerializeField] private GameObject _formation_pos_root;
		/// <summary>
		/// Filled from the deck's bench list in SetReserveChara, using the same layer and sorting
		/// settings as the starter icons.
		/// </summary>
		[SerializeField] private LeagueBenchMember _bench_member;

		/// ベンチメンバーBOXオープン
		[SerializeField] private GameObject _bench_case_open_set;
		[SerializeField] private ButtonAction _bench_close_button;

		/// ベンチメンバーBOXクローズ
		[SerializeField] private GameObject _bench_case_close_set;
		[SerializeField] private ButtonAction _bench_open_button;

		/// レンタルメンバー
		[SerializeField] private ObjectIcon _rental_chara_icon;
		[SerializeField] private GameObject _rental_set;
		[SerializeField] private GameObject _rental_name_set;
		[SerializeField] private GameObject _rental_param_set;
		/// <summary>
		/// SetRentalPositionButton keeps exactly one of the first two active and hides the third;
		/// only SetRentalChara_afterChange turns the after-change panel on.
		/// </summary>
		[SerializeField] private GameObject _rental_position_starting_case_select_set;
		[SerializeField] private GameObject _rental_position_starting_case_not_select_set;
		[SerializeField] private GameObject _rental_position_starting_case_after_change_set;
		/// <summary>
		/// The first press places the rental on the reserve; a press once it is placed moves the
		/// scene on to game confirmation.
		/// </summary>
		[SerializeField] private ButtonAction _rental_position_reserve_button;

		/// 選択したキャラクター
		[SerializeField] private GameObject _select_set;
		[SerializeField] private ObjectIcon _select_chara_icon;
		[SerializeField] private GameObject _select_name_set;
		[SerializeField] private GameObject _select_param_set;

		/// トグルボタン
		[SerializeField] private ButtonAction _toggle_btn;
		[SerializeField] private GameObject _toggle_rarity_obj;
		[SerializeField] private GameObject _toggle_power_obj;
		[SerializeField] private GameObject _toggle_speed_obj;
		[SerializeField] private GameObject _toggle_technic_obj;
		[SerializeField] private GameObject _toggle_sense_obj;

#region レンタル交換ボタンガード

		/// <summary>
		/// Raised when the reserve button is pressed and lowered again at the start of
		/// SetRentalPositionData.
		/// </summary>
		[SerializeField] private GameObject _button_front_mask;

#endregion

		/// レンタル大会特別演出
		[SerializeField] private GameObject _special_num_obj;

		/// <summary>
		/// Cached by SetStartingChara; SetEventPointNum reads _deck_data and _formation_data, so
		/// SetStartingChara must have run before it.
		/// </summary>
		int _formation_id;
		Deck2.FormationData _formation_data;
		Deck2.DeckData _deck_data;

		/// <summary>
		/// Parallel lists of 11 entries, where index i in both describes the same starting slot;
		/// both are rebuilt on every SetStartingChara call.
		/// </summary>
		List<GameObject> _starting_member;
		List<Dictionary<string, object>> _starting_position;

		/// <summary>
		/// Current stat mode for starter icons; SetStartingParam reads this field rather than its
		/// own argument.
		/// </summary>
		StdLeague.TOGGLE_BUTTON _toggle_btn_idx;


		public LeagueRentalPosition()
		{
		}

		public LeagueStartingMember GetLeagueStartingMember()
		{
			return _formation_pos_root.GetComponent<LeagueStartingMember>();
		}

		/// <summary>
		/// Returns the list built by the last SetStartingChara call, or null if it has not run yet.
		/// </summary>
		public List<GameObject> GetStartingMemberObj(int a_starting_member_idx = -1)
		{
			return _starting_member;
		}

		public List<Dictionary<string, object>> GetStartingPosition()
		{
			return _starting_position;
		}

		public StdLeague.TOGGLE_BUTTON GetToggleButtonIdx()
		{
			return _toggle_btn_idx;
		}

		/// <summary>
		/// The order matters: the team must be rebuilt before the selection is reset, and
		/// SetEventPointNum needs the deck and formation cached by SetStartingChara.
		/// </summary>
		public void SetRentalPositionData(int a_select_chara_idx = -1, StdLeague.TOGGLE_BUTTON a_toggle_btn = StdLeague.TOGGLE_BUTTON.RARITY)
		{
			// Lowers the guard raised by the reserve button, so the placement buttons respond
			// again.
			_button_front_mask.SetActive(false);

			// Removes children left under the formation root by a previous call before new starter
			// icons are made.
			ClearTeamData();

			// SetToggleButton below sets the mode to RARITY, so this argument only holds for the
			// steps in between.
			_toggle_btn_idx = a_toggle_btn;

			SetStartingChara();

			SetReserveChara();

			// With null data this stores -1 as the manager's rental change index and hides the
			// selected panel without refreshing the rental buttons.
			SetSelectChara(-1, null);	// 初期化に使用

			LeagueManager l_lm = (LeagueManager)CommonManager.Instance;
			LeagueRentalData l_select_rental_data = l_lm.GetSelectRentalData();

			// -1 marks the rental as not yet placed; the reserve button branches on it.
			l_select_rental_data.SetRentalCharaDeckIdx(-1);

			// Because the change index was just set to -1, SetRentalPositionButton inside this
			// call shows the not-selected panel.
			SetRentalChara(l_select_rental_data);

			_toggle_btn.SetActionFunction(delegate
				{
					ChangeToggleButton();
				});

			SetToggleButton(StdLeague.TOGGLE_BUTTON.RARITY);	// 初期はレアリティ

			SetEventPointNum();
		}

		public void SetStartingChara()
		{
			_deck_data = ((LeagueManager)CommonManager.Instance).GetDeckData();
			_formation_id = _deck_data._formation_id;
			_formation_data = ((LeagueManager)CommonManager.Instance).GetFormationList()[_formation_id];

			_starting_member = new List<GameObject>();
			_starting_position = new List<Dictionary<string, object>>();

			// Always eleven starters; the formation's _pos, _pos_x and _pos_y must each hold at
			// least eleven entries or indexing throws.
			for(int i = 0; i < 11; i++) {
				GameObject l_starting_member_obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/League/LeagueFormationIcon")) as GameObject;
				Common.SetLayer(l_starting_member_obj, "Default", null);

				_starting_member.Add(l_starting_member_obj);

				_starting_position.Add(new Dictionary<string, object>
					{
						{ "pos", _formation_data._pos[i] },
						{ "pos_x", _formation_data._pos_x[i] },
						{ "pos_y", _formation_data._pos_y[i] },
					});
			}

			LeagueStartingMember l_sr = _formation_pos_root.GetComponent<LeagueStartingMember>();
			l_sr.SetLayerName("Default");
			l_sr.SetSortingName("middle");
			l_sr.SetSortingOrder(12);
			// SetSelectChara is handed over as the tap callback, so touching a starter reports its
			// slot index and character data back here.
			l_sr.SetStartingMember(_starting_member, _starting_position, _deck_data, SetSelectChara, _formation_pos_root);
		}

		public void SetReserveChara()
		{
			Deck2.DeckData l_deck_data = ((LeagueManager)CommonManager.Instance).GetDeckData();

			_bench_member.SetLayerName("Default");
			_bench_member.SetSortingName("middle");
			_bench_member.SetSortingOrder(12);
			// The closed bench panel starts shown and the open one hidden. Each button then shows
			// one panel and hides the other.
			_bench_member.SetBenchMember(l_deck_data._bench_list);

			_bench_case_open_set.SetActive(false);
			_bench_open_button.SetActionFunction(delegate
				{
					_bench_case_open_set.SetActive(true);
					_bench_case_close_set.SetActive(false);
				});

			_bench_case_close_set.SetActive(true);
			_bench_close_button.SetActionFunction(delegate
				{
					_bench_case_open_set.SetActive(false);
					_bench_case_close_set.SetActive(true);
				});
		}

		/// <summary>
		/// A null rental object or a null character hides the whole rental panel; otherwise the
		/// icon gets the RENTAL background and event bonus marks.
		/// </summary>
		public void SetRentalChara(LeagueRentalData a_rental_data)
		{
			if(a_rental_data == null || a_rental_data._rental_chara_data == null) {
				_rental_set.SetActive(false);
			} else {
				LeagueData l_ld = StdLeague.GetSelectLeagueData();

				_rental_set.SetActive(true);
				
				_rental_chara_icon.SetIcon(a_rental_data._rental_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
				_rental_chara_icon.SetBack(ObjectIcon.BACK.RENTAL);
				_rental_chara_icon.SetEventPointUp(a_rental_data._rental_chara_data, l_ld._event_id);
				_rental_chara_icon.SetEventPointUpTransform(new Vector3(0.2f, 0.36f, -1.2f), new Vector3(0.6f, 0.6f, 1.0f));

				_rental_name_set.GetComponent<PresetName>().SetParam(a_rental_data._rental_chara_data);
				Common.GetFindGameObj(_rental_name_set, "position(どこか配置されていたら表示)").SetActive(false);
				_rental_param_set.GetComponent<PresetParam>().SetParam(a_rental_data._rental_chara_data,
				                                                       true, true, -1, null);

				// Places the rental in the starter slot currently picked, read from the manager's
				// rental change index, then updates registration with false.
				ButtonAction l_ba = _rental_position_starting_case_select_set.GetComponent<ButtonAction>();
				l_ba.SetActionFunction(delegate
					{
						Common.Log("rental position starting touched !!!!!!!");

						a_rental_data.SetRentalCharaDeckIdx(((LeagueManager)CommonManager.Instance).GetRentalChangeIdx());
						((LeagueManager)CommonManager.Instance).UpdateRentalRegist(false);
					});
				// The closure keeps a_rental_data, so a change made by one press is seen by the
				// next. Example: the first press finds -1, stores deck index 13 and updates
				// registration with true; a second press finds 13 and switches the scene state to
				// GAME_CONFIRM.
				_rental_position_reserve_button.SetActionFunction(delegate 
					{
						Common.Log("rental position reserve touched !!!!!!!");

						_button_front_mask.SetActive(true);

						if(a_rental_data._rental_chara_deck_idx == -1) {
							a_rental_data.SetRentalCharaDeckIdx(13);
							((LeagueManager)CommonManager.Instance).UpdateRentalRegist(true);
						} else {
							StdLeague.SetLeagueSceneState(StdLeague.SCENE_STATE.GAME_CONFIRM);
							StdLeague.SetLeagueSceneState2(StdLeague.SCENE_STATE2.NONE);
						}

					});

				SetRentalPositionButton();
			}
		}

		/// <summary>
		/// Unlike SetRentalChara, this sets no RENTAL background or button actions, adds position
		/// suitability via SetProper, and swaps the select panel for the after-change panel.
		/// </summary>
		public void SetRentalChara_afterChange(StdChara.CharaDataEx a_chara_data)
		{
			if(a_chara_data == null) {
				_rental_set.SetActive(false);
			} else {
				LeagueData l_ld = StdLeague.GetSelectLeagueData();

				_rental_set.SetActive(true);
				
				_rental_chara_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
				_rental_chara_icon.SetEventPointUp(a_chara_data, l_ld._event_id);
				_rental_chara_icon.SetEventPointUpTransform(new Vector3(0.2f, 0.36f, -1.2f), new Vector3(0.6f, 0.6f, 1.0f));
				
				_rental_name_set.GetComponent<PresetName>().SetParam(a_chara_data);
				Common.GetFindGameObj(_rental_name_set, "position(どこか配置されていたら表示)").SetActive(false);

				_rental_param_set.GetComponent<PresetParam>().SetParam(a_chara_data,
				                                                       true, true, -1, null);
				_rental_param_set.GetComponent<PresetParam>().SetProper(a_chara_data, -1);

				_rental_position_starting_case_select_set.SetActive(false);
				_rental_position_starting_case_after_change_set.SetActive(true);
			}
		}

		/// <summary>
		/// A change index of 0 or more, meaning a starter was picked, shows the select panel; -1
		/// shows the not-selected panel. The after-change panel is hidden in both cases.
		/// </summary>
		public void SetRentalPositionButton()
		{
			CommonManager l_cm = CommonManager.Instance;
			int l_change_idx = ((LeagueManager)l_cm).GetRentalChangeIdx();

			if(l_change_idx >= 0) {
				_rental_position_starting_case_select_set.SetActive(true);
				_rental_position_starting_case_not_select_set.SetActive(false);
				_rental_position_starting_case_after_change_set.SetActive(false);
			} else {
				_rental_position_starting_case_select_set.SetActive(false);
				_rental_position_starting_case_not_select_set.SetActive(true);
				_rental_position_starting_case_after_change_set.SetActive(false);
			}
		}

		/// <summary>
		/// The index is stored even when the data is null, which is how SetSelectChara(-1, null)
		/// clears the choice; with data, the character is also stored in the manager and the
		/// buttons are refreshed.
		/// </summary>
		public void SetSelectChara(int a_chara_idx, StdChara.CharaDataEx a_chara_data)
		{
			((LeagueManager)CommonManager.Instance).SetRentalChangeIdx(a_chara_idx);

			if(a_chara_data == null) {
				_select_set.SetActive(false);
			} else {
				LeagueData l_ld = StdLeague.GetSelectLeagueData();

				_select_set.SetActive(true);

				Common.GetFindGameObj(_select_set, "arrow_both").SetActive(true);

				_select_chara_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
				_select_chara_icon.SetEventPointUp(a_chara_data, l_ld._event_id);
				_select_chara_icon.SetEventPointUpTransform(new Vector3(0.2f, 0.36f, -1.2f), new Vector3(0.6f, 0.6f, 1.0f));

				_select_name_set.GetComponent<PresetName>().SetParam(a_chara_data);
				_select_param_set.GetComponent<PresetParam>().SetParam(a_chara_data,
				                                                       true, true, -1, null);

				((LeagueManager)CommonManager.Instance).SetRentalChangeCharaData(a_chara_data);

				SetRentalPositionButton();
			}
		}

		/// <summary>
		/// a_chara_idx must be a valid index into the deck's member list, because the suitability
		/// and position shown come from the deck member's own character data, not from
		/// a_chara_data.
		/// </summary>
		public void SetSelectChara_afterChange(int a_chara_idx, StdChara.CharaDataEx a_chara_data)
		{
			if(a_chara_data == null) {
				_select_set.SetActive(false);
			} else {
				Deck2.DeckData l_deck_data = ((LeagueManager)CommonManager.Instance).GetDeckData();
				LeagueRentalData l_rental_data = ((LeagueManager)CommonManager.Instance).GetSelectRentalData();
				LeagueData l_ld = StdLeague.GetSelectLeagueData();

				_select_set.SetActive(true);

				Common.GetFindGameObj(_select_set, "arrow_both").SetActive(false);

				_select_chara_icon.SetIcon(a_chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH, true);
				// Only the slot that holds the rental gets the RENTAL background; the arrow above
				// is hidden in this post-change view.
				if(l_rental_data._rental_chara_deck_idx == a_chara_idx) {
					_select_chara_icon.SetBack(ObjectIcon.BACK.RENTAL);
				}
				_select_chara_icon.SetEventPointUp(a_chara_data, l_ld._event_id);
				_select_chara_icon.SetEventPointUpTransform(new Vector3(0.2f, 0.36f, -1.2f), new Vector3(0.6f, 0.6f, 1.0f));

				_select_name_set.GetComponent<PresetName>().SetParam(a_chara_data);
				_select_param_set.GetComponent<PresetParam>().SetParam(a_chara_data,
				                                                       true, true, -1, null);

				_select_param_set.GetComponent<PresetParam>().SetProper(a_chara_data, GameMgr.GetInstance().GetCharaData(l_deck_data._member_list[a_chara_idx])._affiliation_position_index);
				
				_select_name_set.GetComponent<PresetName>().SetPosition(GameMgr.GetInstance().GetCharaData(l_deck_data._member_list[a_chara_idx])._affiliation_position);
			}
		}

		/// トグルボタン
		public void SetToggleButton(StdLeague.TOGGLE_BUTTON a_toggle_button)
		{
			// All five markers are hidden first, so exactly one shows for any of the five modes.
			_toggle_rarity_obj.SetActive(false);
			_toggle_power_obj.SetActive(false);
			_toggle_speed_obj.SetActive(false);
			_toggle_technic_obj.SetActive(false);
			_toggle_sense_obj.SetActive(false);

			_toggle_btn_idx = a_toggle_button;

			switch(_toggle_btn_idx) {
				case StdLeague.TOGGLE_BUTTON.RARITY: 
					_toggle_rarity_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.SHOOT: 
					_toggle_power_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.DRIBBLE: 
					_toggle_speed_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.PASS: 
					_toggle_technic_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.TECHNIC: 
					_toggle_sense_obj.SetActive(true);
					break;
			}

			SetStartingParam(_toggle_btn_idx);
		}

		/// <summary>
		/// Advances the mode in the order RARITY, SHOOT, DRIBBLE, PASS, TECHNIC and back to RARITY;
		/// for example SHOOT becomes DRIBBLE, which shows the speed marker.
		/// </summary>
		public void ChangeToggleButton()
		{
			_toggle_rarity_obj.SetActive(false);
			_toggle_power_obj.SetActive(false);
			_toggle_speed_obj.SetActive(false);
			_toggle_technic_obj.SetActive(false);
			_toggle_sense_obj.SetActive(false);

			switch(_toggle_btn_idx) {
				case StdLeague.TOGGLE_BUTTON.RARITY: 
					_toggle_btn_idx = StdLeague.TOGGLE_BUTTON.SHOOT;
					break;
				case StdLeague.TOGGLE_BUTTON.SHOOT: 
					_toggle_btn_idx = StdLeague.TOGGLE_BUTTON.DRIBBLE;
					break;
				case StdLeague.TOGGLE_BUTTON.DRIBBLE: 
					_toggle_btn_idx = StdLeague.TOGGLE_BUTTON.PASS;
					break;
				case StdLeague.TOGGLE_BUTTON.PASS: 
					_toggle_btn_idx = StdLeague.TOGGLE_BUTTON.TECHNIC;
					break;
				case StdLeague.TOGGLE_BUTTON.TECHNIC: 
					_toggle_btn_idx = StdLeague.TOGGLE_BUTTON.RARITY;
					break;
			}
			
			switch(_toggle_btn_idx) {
				case StdLeague.TOGGLE_BUTTON.RARITY: 
					_toggle_rarity_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.SHOOT: 
					_toggle_power_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.DRIBBLE: 
					_toggle_speed_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.PASS: 
					_toggle_technic_obj.SetActive(true);
					break;
				case StdLeague.TOGGLE_BUTTON.TECHNIC: 
					_toggle_sense_obj.SetActive(true);
					break;
			}

			SetStartingParam(_toggle_btn_idx);
		}

		/// <summary>
		/// Both callers set _toggle_btn_idx to the wanted mode before calling; RARITY maps to NONE,
		/// so icons show no stat.
		/// </summary>
		public void SetStartingParam(StdLeague.TOGGLE_BUTTON a_toggle_button)
		{
			ObjectIcon.DECK_PARAM l_deck_param = ObjectIcon.DECK_PARAM.NONE;
			switch(_toggle_btn_idx) {
				case StdLeague.TOGGLE_BUTTON.RARITY: 
					l_deck_param = ObjectIcon.DECK_PARAM.NONE;
					break;
				case StdLeague.TOGGLE_BUTTON.SHOOT: 
					l_deck_param = ObjectIcon.DECK_PARAM.SHOOT;
					break;
				case StdLeague.TOGGLE_BUTTON.DRIBBLE: 
					l_deck_param = ObjectIcon.DECK_PARAM.DRIBBLE;
					break;
				case StdLeague.TOGGLE_BUTTON.PASS: 
					l_deck_param = ObjectIcon.DECK_PARAM.PASS;
					break;
				case StdLeague.TOGGLE_BUTTON.TECHNIC: 
					l_deck_param = ObjectIcon.DECK_PARAM.TECHNIC;
					break;
			}

			LeagueStartingMember l_lsm = _formation_pos_root.GetComponent<LeagueStartingMember>();
			l_lsm.SetStartingMemberParam(l_deck_param);
		}

		/// <summary>
		/// Bonus points appear only for an event league whose event id is among the active event
		/// ids; otherwise the panel is hidden and nothing is computed.
		/// </summary>
		public void SetEventPointNum()
		{
			int l_total_sp = 0;
			int l_ff_sp 		= 0;
			int l_mf_sp 		= 0;
			int l_df_sp 		= 0;
			int l_gk_sp 		= 0;
			int l_sp_point 	= 0;

			bool l_special_flg = false;

			LeagueData l_ld = StdLeague.GetSelectLeagueData();
			if(l_ld._event_flg == 1 && l_ld._event_id >= 0) {
				List<int> l_event_cup_ids = Singleton<EventDataMgr>.GetInstance().GetEventActiveIds();
				foreach(int l_event_cup_id in l_event_cup_ids) 
				{
					if(l_event_cup_id == l_ld._event_id) {
						l_special_flg = true;
						break;
					}
				}
			}

			if(l_special_flg == false) {
				_special_num_obj.SetActive(false);
				return;
			} else {
				_special_num_obj.SetActive(true);
			}

			LeagueManager l_lm = (LeagueManager)CommonManager.Instance;

			LeagueRentalData l_select_rental_data = l_lm.GetSelectRentalData();
			
			// The slot holding the rental uses the rental character, with the deck flag false, in
			// place of the deck member.
			for(int i = 0; i < _deck_data._member_list.Count; i++) {
				int l_chara_idx = _deck_data._member_list[i];
				
				StdChara.CharaDataEx l_sccde = GameMgr.GetInstance().GetCharaData(l_chara_idx);
				
				bool l_deck_flg = true;
				
				if(i == l_select_rental_data._rental_chara_deck_idx) {
					l_sccde = l_select_rental_data._rental_chara_data;
					l_deck_flg = false;
				}

				int[] l_chara_proper_idx_list = new int[l_sccde._proper.Count];

				// The slot's position comes from the formation by the same index, so _pos must
				// have at least as many entries as the member list.
				string l_position = _formation_data._pos[i];
				
				// Each position group is tested at one j: forwards (position1-3) at 0, midfield
				// (4-6) at 1, defence (7-9) at 2, and position10 at 3. The first three groups keep
				// their highest value; for example forwards scoring 120, 90 and 150 leave 150. The
				// position10 value is assigned directly, and any other position string adds
				// nothing.
				for(int j = 0; j < 4; j++) {
					l_sp_point = l_sccde.GetSpecialTotalParam(null, null, l_deck_flg);
					
					if(l_position == "position1" || l_position == "position2" || l_position == "position3") {
						if(j == 0) {
							if(l_sp_point > l_ff_sp) {
								l_ff_sp = l_sp_point;
								break;
							}
							continue;
						}
					}
					if(l_position == "position4" || l_position == "position5" || l_position == "position6") {
						if(j == 1) {
							if(l_sp_point > l_mf_sp) {
								l_mf_sp = l_sp_point;
								break;
							}
							continue;
						}
					}
					if(l_position == "position7" || l_position == "position8" || l_position == "position9") {
						if(j == 2) {
							if(l_sp_point > l_df_sp) {
								l_df_sp = l_sp_point;
								break;
							}
							continue;
						}
					}
					if(l_position == "position10") {
						if(j == 3) {
							l_gk_sp = l_sp_point;
							break;
						}
					}
				}
			}

			// The total is the sum of the four group values; for example 150 + 80 + 60 + 40 gives
			// 330.
			l_total_sp = l_ff_sp + l_mf_sp + l_df_sp + l_gk_sp;

			Team.EventSpPointManager l_eq = _special_num_obj.GetComponent<Team.EventSpPointManager>();
			l_eq.SetPointNum(l_total_sp, l_ff_sp, l_mf_sp, l_df_sp, l_gk_sp);
		}

		/// <summary>
		/// Stops the "IconParam" timer and deletes every child of the formation root.
		/// </summary>
		public void ClearTeamData()
		{
			Common.Log("ClearTeamData() ------------------------------------------------------------");
			TimeCounter.StopTimer("IconParam");

			Common.DeleteChildAll(_formation_pos_root);
		}

		/// Use this for initialization
		private void Start()
		{
			// This is the same mode SetRentalPositionData ends on, so whichever of the two runs
			// first, the mode is RARITY.
			_toggle_btn_idx = StdLeague.TOGGLE_BUTTON.RARITY;
		}

		/// Update is called once per frame
		private void Update()
		{
		}
	}
}
