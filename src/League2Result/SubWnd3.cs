/*
 * Builds and runs the reward page of a league result screen. Startup gathers championship, win,
 * join and play-mode rewards from the root's result data into a fixed six-slot buffer. It then
 * clones a template icon under each filled animation slot and wires the next or return button
 * according to tutorial, exhibition or normal mode. StartWnd runs a coroutine that plays
 * event-specific result windows (arche, mira, dragon league or team battle) and then shows the
 * reward-confirm balloon or runs the tutorial. Tapping an icon fills and opens the shared reward
 * detail dialog, while the normal next button walks through event point results and rewards before
 * switching to SubWnd4.
 */
using System.Collections;
using System.Collections.Generic;
using GameLib;
using UnityEngine;

namespace League2Result
{
	public class SubWnd3 : SubWnd
	{
		/// <summary>
		/// Pairs a reward node with the category it came from. A NONE type marks an unused slot,
		/// while a non-NONE type with a null reward marks a placeholder that is drawn as an empty
		/// item.
		/// </summary>
		public class WorkRewardData
		{
			public enum TYPE
			{
				NONE = 0, 
				CHAMPIONSHIP, 
				WIN, 
				MANUAL, 
				JOIN
			}

			public SubWnd3.WorkRewardData.TYPE _type = SubWnd3.WorkRewardData.TYPE.NONE;
			public RewardNode _reward = null;

			public WorkRewardData ()
			{
			}

			/// <summary>
			/// Returns the detail dialog's category label for the type; NONE matches no case and
			/// yields an empty string.
			/// </summary>
			public string GetTypeName ()
			{
				string result = string.Empty;
				switch (this._type) {
				case SubWnd3.WorkRewardData.TYPE.CHAMPIONSHIP:
					result = "優勝報酬";
					break;
				case SubWnd3.WorkRewardData.TYPE.WIN:
					result = "勝利報酬";
					break;
				case SubWnd3.WorkRewardData.TYPE.MANUAL:
					result = "マニュアル報酬";
					break;
				case SubWnd3.WorkRewardData.TYPE.JOIN:
					result = "参加報酬";
					break;
				}
				return result;
			}

			public bool IsEmpty ()
			{
				return this._reward == null;
			}
		}

		/// <summary>
		/// Next free slot in _reward_data_ary. It is reset by InitRewardData and advanced only by
		/// AddRewardData, so it never exceeds the array length.
		/// </summary>
		private int _reward_data_idx;
		/// <summary>
		/// The six slots match the animation_item1 to animation_item6 anchors that Startup looks up
		/// by index plus one; rewards beyond six are dropped.
		/// </summary>
		private SubWnd3.WorkRewardData[] _reward_data_ary = new SubWnd3.WorkRewardData[6];
		/// <summary>
		/// Local position of the rarity sprite, captured at Startup so SetRewardWindow offsets from
		/// the original x on every open instead of accumulating shifts.
		/// </summary>
		private Vector3 _chara_rarity_obj_base_pos;
		private Coroutine _anim_coroutine = null;

		public SubWnd3 ()
		{
		}

		public override void Startup (Main_League2Result root)
		{
			base.Startup (root);
			// The rarity base position is read only if the node is found; otherwise it stays at
			// the zero vector.
			GameObject findGameObj_formPath = Common.GetFindGameObj_formPath (this._root.gameObject, "DialogRewardDetail/item_name/texts/Rarity");
			if (findGameObj_formPath != null) {
				this._chara_rarity_obj_base_pos = findGameObj_formPath.transform.localPosition;
			}
			League2ResultDataI leagueResultData = this._root.GetLeagueResultData ();
			GameObject findGameObj_formPath2 = Common.GetFindGameObj_formPath (base.gameObject, "reward_title");
			findGameObj_formPath2.SetActive (true);
			// Must run before any add: it resets the index and fills every slot with a NONE entry,
			// so the loop below can read _type on all six slots without a null check.
			this.InitRewardData ();
			if (leagueResultData.IsExhibition ()) {
				this.AddRewardData_fromNodeList (SubWnd3.WorkRewardData.TYPE.CHAMPIONSHIP, leagueResultData.GetRewardChampionshipList ());
			} else {
				this.AddRewardData_fromNodeList (SubWnd3.WorkRewardData.TYPE.CHAMPIONSHIP, leagueResultData.GetRewardChampionshipList ());
			}
			// The order of these calls sets the slot order: championship first, then win, join and
			// play-mode rewards, filling until six slots are used.
			this.AddRewardData_fromNodeList (SubWnd3.WorkRewardData.TYPE.WIN, leagueResultData.GetRewardWinList ());
			this.AddRewardData_fromNodeList (SubWnd3.WorkRewardData.TYPE.JOIN, leagueResultData.GetRewardJoinList ());
			this.AddRewardData_fromNodeList (SubWnd3.WorkRewardData.TYPE.MANUAL, leagueResultData.GetRewardPlayModeList ());
			GameObject findGameObj_formPath3 = Common.GetFindGameObj_formPath (base.gameObject, "items/animation_root6");
			GameObject findGameObj_formPath4 = Common.GetFindGameObj_formPath (this._root.gameObject, "Items/reward_confirm_icon");
			// Only filled slots get an icon, and slot i goes under animation_item(i+1), so the
			// third reward lands in animation_item3. Each clone is parented with
			// worldPositionStays false so it takes the anchor's local layout.
			for (int i = 0; i < this._reward_data_ary.Length; i++) {
				if (this._reward_data_ary [i]._type != SubWnd3.WorkRewardData.TYPE.NONE) {
					GameObject findGameObj_formPath5 = Common.GetFindGameObj_formPath (findGameObj_formPath3, "animation_item" + (i + 1));
					GameObject gameObject = global::UnityEngine.Object.Instantiate (findGameObj_formPath4);
					gameObject.transform.SetParent (findGameObj_formPath5.transform, false);
					this.tmp_SetupRewardIcon (gameObject, this._reward_data_ary [i]);
					gameObject.SetActive (true);
				}
			}
			findGameObj_formPath3.SetActive (true);
			GameObject findGameObj_formPath6 = Common.GetFindGameObj_formPath (base.gameObject, "btn_next");
			GameObject findGameObj_formPath7 = Common.GetFindGameObj_formPath (base.gameObject, "btn_return_exhivition");
			// The tutorial check comes before the exhibition check, so a tutorial run uses
			// btn_next to go to treatment even for an exhibition; tmp_tutorial later replaces this
			// action.
			if (this._root.IsTutorial ()) {
				findGameObj_formPath6.SetActive (true);
				findGameObj_formPath7.SetActive (false);
				ButtonAction component = findGameObj_formPath6.GetComponent<ButtonAction> ();
				component.SetActionFunction (delegate {
					this._root.MoveNextScene ("treatment");
				});
			} else if (leagueResultData.IsExhibition ()) {
				findGameObj_formPath6.SetActive (false);
				findGameObj_formPath7.SetActive (true);
				ButtonAction component2 = findGameObj_formPath7.GetComponent<ButtonAction> ();
				component2.SetActionFunction (delegate {
					this._root.MoveNextScene ("league2_select%1");
				});
			} else {
				findGameObj_formPath6.SetActive (true);
				findGameObj_formPath7.SetActive (false);
				ButtonAction component3 = findGameObj_formPath6.GetComponent<ButtonAction> ();
				// On the normal path the coroutine runs on the root, so it keeps running after
				// this sub window is switched away.
				component3.SetActionFunction (delegate {
					this._root.StartCoroutine (this.StartEventResultWnd ());
				});
			}
		}

		/// <summary>
		/// tmp_startup activates this window itself, so it is started on the root, because Unity
		/// cannot start a coroutine on an inactive object.
		/// </summary>
		public override void StartWnd ()
		{
			this._root.StartCoroutine (this.tmp_startup ());
		}

		private IEnumerator tmp_startup ()
		{
			base.gameObject.SetActive (true);
			League2ResultDataI result_data_i = this._root.GetLeagueResultData ();
			ScoreAttackUserDataICls score_attack_user_data_i_cls = this._root.GetScoreAttackUserDataICls ();
			EventMasterDataHolder.EventMasterData event_data_m = null;
			event_data_m = _root.GetEventDataM();
			// Event data is fetched from the division data only when the root reports event master
			// data; with none, the branches below fall through to the non-event path.
			EventDataMgr.OneEventData event_data = null;
			if (event_data_m != null) {
				event_data = _root.GetDivisionDataM().getEventData();
			}

			// Arche events play a chain only on a win with score attack data present: the roton
			// window, the type-5 effect, the point animation up to the after-point value, then the
			// event point result, each awaited in turn.
			if (event_data != null && event_data.IsArcheEvent ()) {
				if (score_attack_user_data_i_cls != null && result_data_i.IsWinResult ()) {
					yield return this._root.StartCoroutine (this._root.StartEventRotonWnd (true));
					GameObject item_obj = Common.GetFindGameObj_formPath (this._root.gameObject, "Event_Type5_Effect2");
					Item_Event_Type5_Effect2 item_cls = item_obj.GetComponent<Item_Event_Type5_Effect2> ();
					item_cls.Startup (this._root);
					yield return this._root.StartCoroutine (item_cls.StartWnd_Coroutine ());
					League2DivisionDataM division_data_m = this._root.GetDivisionDataM ();
					ScoreAttackUserDataI score_attack_user_data_i = this._root.GetScoreAttackUserDataICls ().GetScoreAttackUserDataI (division_data_m._division_id);
					League2ResultDataI league_result_data_i = this._root.GetLeagueResultData ();
					League2ResultEtcData league_result_etc_data = league_result_data_i.GetResultEtcData ();
					League2ResultEtcDataEventType5Data event_type5_data = league_result_etc_data.GetEventType5Data ();
					this._root._item_mira2_ev_pt_wnd.Startup (this._root);
					this._root._item_mira2_ev_pt_wnd.gameObject.SetActive (true);
					// The point window is shown only for its animation and is hidden again before
					// the point result window opens.
					yield return base.StartCoroutine (this._root._item_mira2_ev_pt_wnd.StartAnimCoroutine (event_type5_data.GetAfterPoint ()));
					this._root._item_mira2_ev_pt_wnd.gameObject.SetActive (false);
					yield return base.StartCoroutine (this._root.StartEventPointResultWnd ());
				}
			} else if (event_data != null && event_data.IsMiraEvent ()) {
                AudioManager.PlaySe("se_0115");
                if (score_attack_user_data_i_cls != null && result_data_i.IsWinResult ()) {
					yield return this._root.StartCoroutine (this._root.StartMiraLeagueWnd_Coroutine ());
					yield return this._root.StartCoroutine (this._root.StartEventRotonWnd (false));
				}
			} else {
				AudioManager.PlaySe ("se_0115");
				// On the non-event path, a dragon league result takes precedence over exhibition,
				// and its window gets a callback that restores the footer and the SD character
				// position. For an exhibition, team battle leagues first await their team result
				// window.
				DragonLeague2ResultData dragon_league_result_data = this._root.GetDragonLeagueResultData ();
				if (dragon_league_result_data != null) {
					this._root.StartDragonLeagueWnd (delegate {
						this._root.SetActiveFooterMenu (true);
						base.StartCoroutine (this._root.UpdateSDCharaPos ());
					});
				}
				else if (result_data_i.IsExhibition ()) {
					int exhibition_id = League2Util.GetLeagueId_fromLeagueManId (result_data_i.GetLeagueManId ());
					if (League2Util.IsTeamBtlId (exhibition_id)) {
						yield return this._root.StartCoroutine (this._root.StartTeamBtlResultWnd ());
					}
					this._root.SetActiveFooterMenu (true);
					base.StartCoroutine (this._root.UpdateSDCharaPos ());
				}
			}
			// In the tutorial the scripted steps run; otherwise the reward-confirm balloon on the
			// SD character is shown.
			if (this._root.IsTutorial ()) {
				// !!!! チュートリアト用
				yield return base.StartCoroutine (this.tmp_tutorial ());
			} else {
				GameObject sd_fukidashi_reward_confirm = Common.GetFindGameObj_formPath (this._root.gameObject, "SDChara/fukidashi_reward_confirm");
				sd_fukidashi_reward_confirm.SetActive (true);
			}
			yield return null;
		}

		/// <summary>
		/// Run by btn_next on the normal path. Without event data it goes straight to SubWnd4.
		/// </summary>
		private IEnumerator StartEventResultWnd ()
		{
			EventDataMgr.OneEventData event_data = this._root.GetDivisionDataM ().getEventData ();
			if (event_data == null) {
                this._root.SetActiveSubWnd(this._root.GetSubWnd<SubWnd4>());
                yield break;
			}
			// Point results are shown here only for non-score-attack events that have a point-type
			// special node for this event id.
			if (!event_data.IsScoreAttackEvent ()) {
				League2ResultDataI result_data_i = this._root.GetLeagueResultData ();
				EventSpecialNode event_speial_node = result_data_i.GetEventSpecialNode_fromEventId (EVENT_SPECIAL_TYPE.TYPE_POINT, event_data._eventId, 0);
				if (event_speial_node != null) {
					yield return this._root.StartCoroutine (this._root.StartEventPointResultWnd ());
				}
			}
			// Each reward node of each point-reward entry gets its own window, awaited in turn,
			// with the entry index r passed along. Two entries holding 2 and 1 nodes give three
			// windows in the order r=0, 0, 1, and empty lists show nothing.
			List<EventPointRewardData> event_point_reward_data = this._root.GetEventPointRewardData ();
			if (event_point_reward_data.Count > 0) {
				for (int r = 0; r < event_point_reward_data.Count; r++) {
					List<RewardNode> tmp_reward_node_list = event_point_reward_data [r]._item_data_list;
					if (tmp_reward_node_list.Count > 0) {
						for (int s = 0; s < tmp_reward_node_list.Count; s++) {
							RewardNode tmp_reward_node = tmp_reward_node_list [s];
							yield return this._root.StartCoroutine (this._root.StartEventPointRewardWnd (event_point_reward_data [r], tmp_reward_node, r));
						}
					}
				}
			}
            // Reached on every path past the early exit, once all awaited windows have finished.
            this._root.SetActiveSubWnd(this._root.GetSubWnd<SubWnd4>());
        }

		/// <summary>
		/// Waits for one press on mask: it sets the button's action to a closure that clears a
		/// local flag, then yields one frame at a time until the flag is cleared.
		/// </summary>
		private IEnumerator tmp_wait_click (GameObject mask)
		{
			ButtonAction btn_act = mask.GetComponent<ButtonAction> ();
			while (true) {
				bool is_wait = true;
				btn_act.SetActionFunction (delegate {
					is_wait = false;
				});
				while (is_wait) {
					yield return null;
				}
				break;
			}
		}

		/// <summary>
		/// Fills a cloned icon. It shows the reward-type mark for the category, then either the
		/// empty-item look with taps disabled or the item icon, tap handler and count.
		/// </summary>
		private void tmp_SetupRewardIcon (GameObject reward_icon_obj, SubWnd3.WorkRewardData reward_data)
		{
			Common.SetActive_OneChild (reward_icon_obj, false);
			GameObject findGameObj_formPath = Common.GetFindGameObj_formPath (reward_icon_obj, "reward_type");
			GameObject findGameObj_formPath2 = Common.GetFindGameObj_formPath (reward_icon_obj, "reward_ratio");
			GameObject findGameObj_formPath3 = Common.GetFindGameObj_formPath (reward_icon_obj, "item_empty");
			GameObject findGameObj_formPath4 = Common.GetFindGameObj_formPath (reward_icon_obj, "Icon");
			GameObject gameObject = Common.GetFindGameObj_formPath (reward_icon_obj, "number");
			GameObject gameObject2 = null;
			NumericObj numericObj = null;
			if (gameObject != null) {
				numericObj = Common.Add_OR_GetComponent<NumericObj> (gameObject);
				gameObject2 = Common.GetFindGameObj_formPath (gameObject, "by");
			}
			findGameObj_formPath.SetActive (true);
			string text = string.Empty;
			// NONE and JOIN both map to the join mark through the shared default case.
			switch (reward_data._type) {
			case SubWnd3.WorkRewardData.TYPE.CHAMPIONSHIP:
				text = "mark_reward_victory";
				break;
			case SubWnd3.WorkRewardData.TYPE.WIN:
				text = "mark_reward_win";
				break;
			case SubWnd3.WorkRewardData.TYPE.MANUAL:
				text = "mark_reward_manual";
				break;
			case SubWnd3.WorkRewardData.TYPE.JOIN:
			default:
				text = "mark_reward_join";
				break;
			}
			GameObject findGameObj_formPath5 = Common.GetFindGameObj_formPath (findGameObj_formPath, text);
			if (findGameObj_formPath5 != null) {
				findGameObj_formPath5.SetActive (true);
			}
			// Empty placeholders get no tap handler, and disabling the BoxCollider2D keeps them
			// from taking taps.
			if (reward_data.IsEmpty ()) {
				findGameObj_formPath3.SetActive (true);
				reward_icon_obj.GetComponent<BoxCollider2D> ().enabled = false;
			} else {
				findGameObj_formPath4.SetActive (true);
				RewardNode reward = reward_data._reward;
				ObjectIcon component = findGameObj_formPath4.GetComponent<ObjectIcon> ();
				// CreateIconIdAry must return at least three ids; these are the same three ids
				// that SetRewardWindow uses.
				int[] array = reward.CreateIconIdAry ();
				component.SetIcon (reward.GetObjIconType (), ObjectIcon.SIZE.SIZE_120, array [0], array [1], array [2], ObjectIcon.FRAME.NOT_TOUCH);
				ButtonAction component2 = reward_icon_obj.GetComponent<ButtonAction> ();
				// The closure captures this slot's data, so each icon opens the detail dialog for
				// its own reward.
				component2.SetActionFunction (delegate {
					this.SetRewardWindow (reward_data);
				});
				component2.SetPlaySe ("se_0001");
				if (numericObj != null) {
					numericObj.gameObject.SetActive (true);
					// The count is formatted to text and parsed back so its digit count can place
					// the "by" mark. A count of 250 has three digits, giving x = 3 × -0.24 = -0.72
					// while keeping y and z.
					string text2 = reward_data._reward._num.ToString ();
					numericObj.SetNum (long.Parse (text2), null);
					Vector3 localPosition = gameObject2.transform.localPosition;
					localPosition.Set (text2.Length * -0.24f, localPosition.y, localPosition.z);
					gameObject2.transform.localPosition = localPosition;
					gameObject2.SetActive (true);
				}
			}
		}

		/// <summary>
		/// Gives every slot a fresh NONE entry and restarts filling at slot 0; Startup relies on
		/// this before any add.
		/// </summary>
		private void InitRewardData ()
		{
			for (int i = 0; i < this._reward_data_ary.Length; i++) {
				this._reward_data_ary [i] = new SubWnd3.WorkRewardData ();
			}
			this._reward_data_idx = 0;
		}

		/// <summary>
		/// Turns each node into a slot of the given category, skipping items whose category is
		/// EVENT_POINT. Non-item nodes and items with no item data are kept, and the list must not
		/// be null.
		/// </summary>
		private void AddRewardData_fromNodeList (SubWnd3.WorkRewardData.TYPE type, List<RewardNode> reward_node_list)
		{
			for (int i = 0; i < reward_node_list.Count; i++) {
				RewardNode rewardNode = reward_node_list [i];
				if (rewardNode._type == ObjectManager.OBJ_TYPE.ITEM) {
					ItemManager.ItemData itemData = ItemManager.GetItemData (rewardNode._id);
					if (itemData != null && itemData._item_category == ItemManager.CATEGORY.EVENT_POINT) {
						continue;
					}
				}
				SubWnd3.WorkRewardData workRewardData = new SubWnd3.WorkRewardData ();
				workRewardData._type = type;
				workRewardData._reward = rewardNode;
				this.AddRewardData (workRewardData);
			}
		}

		/// <summary>
		/// Silently ignores data once all six slots are taken.
		/// </summary>
		private void AddRewardData (SubWnd3.WorkRewardData data)
		{
			if (this._reward_data_idx < this._reward_data_ary.Length) {
				this._reward_data_ary [this._reward_data_idx] = data;
				this._reward_data_idx++;
			}
		}

		/// <summary>
		/// Pads with reward-less entries of the given type until num slots are used. With four
		/// filled and num 6, two placeholders are added; if num exceeds six, AddRewardData caps the
		/// fill at six. These placeholders have a non-NONE type, so Startup draws them as empty
		/// items.
		/// </summary>
		private void AddRewardData_PadingNop (SubWnd3.WorkRewardData.TYPE type, int num)
		{
			if (this._reward_data_idx >= num) {
				return;
			}
			int num2 = num - this._reward_data_idx;
			for (int i = 0; i < num2; i++) {
				SubWnd3.WorkRewardData workRewardData = new SubWnd3.WorkRewardData ();
				workRewardData._type = type;
				this.AddRewardData (workRewardData);
			}
		}

		/// <summary>
		/// Fills and opens the shared DialogRewardDetail window. Character rewards show the navi
		/// character, the name, the appearance name and a rarity sprite taken from _extra. Other
		/// rewards show the large icon with the item name and text, and the rarity is hidden.
		/// </summary>
		private void SetRewardWindow (SubWnd3.WorkRewardData reward_data)
		{
			GameMgr gameMgr = GameMgr.GetInstance ();
			RewardNode reward = reward_data._reward;
			GameObject rewardWindow = Common.GetFindGameObj_formPath (this._root.gameObject, "DialogRewardDetail");
			GameObject rewardChara = Common.GetFindGameObj_formPath (rewardWindow, "NaviChara");
			GameObject rewardItem = Common.GetFindGameObj_formPath (rewardWindow, "large_icon");
			GameObject rewardTexts = Common.GetFindGameObj_formPath (rewardWindow, "item_name/texts");
			int[] array = reward.CreateIconIdAry ();
			if (reward.IsType_Chara ()) {
				CharaMasterData charaMaster = gameMgr.GetCharaMasterData (array [0]);
				NaviChara component = rewardChara.GetComponent<NaviChara> ();
				component.SetChara (array [0], array [1], array [2], StdChara.FACE.BASIC, false, false);
				component.gameObject.SetActive (true);
				StdChara.AppearanceData appearanceData = gameMgr.GetAppearanceData (array [0], array [1], array [2]);
				Sprite rarity_spr = SpriteManager.SetSprite (Resource.GetRarity ((StdChara.RARITY)reward_data._reward._extra, 1, "icondata"));
				Common.SetFindTextVal (rewardTexts, "_dytext_name", charaMaster._name, 0);
				Common.SetFindTextVal (rewardTexts, "_dytext_type", reward_data.GetTypeName (), 0);
				Common.SetFindTextVal (rewardTexts, "_dytext_explain", appearanceData._name, 0);
				GameObject findGameObj_formPath = Common.GetFindGameObj_formPath (rewardTexts, "Rarity");
				( findGameObj_formPath.GetComponent<Renderer> () as SpriteRenderer).sprite = rarity_spr;
				// The rarity sprite sits to the right of the name, shifted from the saved base x
				// by 0.493 per character; a four-character name moves it 1.972 to the right.
				findGameObj_formPath.transform.localPosition = new Vector3 (this._chara_rarity_obj_base_pos.x + charaMaster._name.Length * 0.493f, findGameObj_formPath.transform.localPosition.y, findGameObj_formPath.transform.localPosition.z);
				findGameObj_formPath.SetActive (true);
				rewardChara.SetActive (true);
				rewardItem.SetActive (false);
			} else {
				ItemManager.ItemData itemData = ItemManager.GetItemData (array [0]);
				ObjectIcon component2 = Common.GetFindGameObj_formPath (rewardItem, "animation_base/Icon").GetComponent<ObjectIcon> ();
				component2.SetIcon (reward.GetObjIconType (), ObjectIcon.SIZE.SIZE_120, array [0], array [1], array [2], ObjectIcon.FRAME.NOT_TOUCH);
				GameObject findGameObj_formPath2 = Common.GetFindGameObj_formPath (rewardWindow, "item_name/texts");
				Common.SetFindTextVal (rewardTexts, "_dytext_name", itemData._item_name, 0);
				Common.SetFindTextVal (rewardTexts, "_dytext_type", reward_data.GetTypeName (), 0);
				Common.SetFindTextVal (rewardTexts, "_dytext_explain", itemData._item_text, 0);
				GameObject findGameObj_formPath3 = Common.GetFindGameObj_formPath (rewardTexts, "Rarity");
				findGameObj_formPath3.SetActive (false);
				rewardChara.SetActive (false);
				rewardItem.SetActive (true);
			}
			// The close button's action only hides the dialog, and it is set again on each open.
			GameObject reward_wnd_closebutton = Common.GetFindGameObj (rewardWindow, "Close");
			ButtonAction component3 = reward_wnd_closebutton.GetComponent<ButtonAction> ();
			component3.SetActionFunction (delegate {
				rewardWindow.SetActive (false);
			});
			rewardWindow.SetActive (true);
		}

		/// <summary>
		/// Shows the SD character, mask and balloon and hides the footer. It then steps through
		/// three messages, each waiting for a tap on the mask, with StartSceneTutorial focusing a
		/// screen area between them.
		/// </summary>
		private IEnumerator tmp_tutorial ()
		{
			GameObject sd_parent = Common.GetFindGameObj_formPath (this._root.gameObject, "SDChara");
			GameObject sd_mask = Common.GetFindGameObj_formPath (this._root.gameObject, "SDChara/Mask");
			GameObject sd_tsugumi = Common.GetFindGameObj_formPath (this._root.gameObject, "SDChara/SD");
			GameObject sd_fukidashi_tutorial = Common.GetFindGameObj_formPath (this._root.gameObject, "SDChara/fukidashi_tutorial");
			sd_parent.SetActive (true);
			this._root.SetActiveFooterMenu (false);
			sd_mask.SetActive (true);
			sd_tsugumi.SetActive (true);
			sd_fukidashi_tutorial.SetActive (true);
			TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj (sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit> ();
			sd_tsugumi_text_unit.SetText ("試合報酬として、\n特訓パネルとチョコが手に入りました", 0, false);
			yield return this._root.StartCoroutine (this.tmp_wait_click (sd_mask));
			Common.SetLayer (sd_tsugumi, "TutorialSprite", null);
			Common.SetLayer (sd_fukidashi_tutorial, "TutorialSprite", null);
			this._root.StartSceneTutorial ("[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"-1.69,0.79\",\"sizeWH\":\"1.49,1.49\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
			sd_tsugumi_text_unit.SetText ("シュートは特訓パネルといい、選手を育成する\nのに使用するアイテムのことですよ", 0, false);
			yield return this._root.StartCoroutine (this.tmp_wait_click (sd_mask));
			this._root.StartSceneTutorial ("[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":10,\"focusPos\":\"-0.01,0.83\",\"sizeWH\":\"1.49,1.49\",\"isCircle\":0,\"isScreenTap\":0,\"isShowArrow\":0,\"isNaviShow\":0,\"naviPos\":\"\",\"isNaviRight\":1,\"naviMsg\":\"\"}\r\n]");
			sd_tsugumi_text_unit.SetText ("チョコは選手にプレゼントして好感度を上げる\nことができるアイテムですね", 0, false);
			yield return this._root.StartCoroutine (this.tmp_wait_click (sd_mask));
			sd_tsugumi.SetActive (false);
			sd_fukidashi_tutorial.SetActive (false);
			sd_parent.SetActive (false);
			// The last step hides the SD group and points at btn_next; its JSON adds isDark,
			// naviId and arrowType fields that the two earlier steps lack.
			this._root.StartSceneTutorial ("[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":0,\"focusPos\":\"0,-2.13\",\"sizeWH\":\"3,1\",\"isCircle\":1,\"isScreenTap\":0,\"isShowArrow\":1,\"isNaviShow\":0,\"isDark\":1,\"naviId\":0,\"arrowType\":1}\r\n]");
			// Replaces the action Startup set on btn_next, so the tap also removes the scene
			// tutorial and records the GameResult opening step before moving to treatment.
			ButtonAction btn_act = Common.GetFindGameObj_formPath (base.gameObject, "btn_next").GetComponent<ButtonAction> ();
			btn_act.SetActionFunction (delegate {
				this._root.DestroySceneTutorial ();
				Singleton<OpeningTutorial>.GetInstance ().SetStartOpeningStep (OpeningTutorial.OpeningTutorialStep.GameResult);
				this._root.MoveNextScene ("treatment");
			});
		}
	}
}
