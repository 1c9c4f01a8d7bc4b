/*
 * Shows one league exhibition as a tappable symbol with its image, title, time and event panels,
 * and a row of reward slots. SetSymbolData stores the exhibition data, requests its image from the
 * data server, and fills the panels. It then builds slot-indexed reward dictionaries through
 * SetRewardViewList and lays out each slot from them. SetSymbolCase and SetSymbolButton use the
 * action cost, the motivation and the injury flag to pick the warning overlay and what a tap on
 * the symbol does. A tap on a filled reward slot only writes _now_reward_idx; Update sees that it
 * differs from _before_reward_idx and opens the detail window, whose close button resets both to
 * -1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace LeagueExhibition {
	/// <summary>
	/// Expects its serialized references to be set in the inspector, and child objects named
	/// league_symbol, exhivision_title, _if_sp and limit_time to exist under it, because they are
	/// looked up by name when data is set and on every frame.
	/// </summary>
	public class LeagueExhibitionSymbol : MonoBehaviour {

		//---------------
		//シンボル変数
		//---------------

		//表示画像
		[SerializeField]
		private	SpriteRenderer	_symbol_renderer		=	null;

		/// <summary>
		/// Index handed in through SetSymbolData. It stays -1 until then and is read back only
		/// through GetExhibitionIdx.
		/// </summary>
		private	int				_exhibition_idx			=	-1;
		[SerializeField]
		private	GameObject		_case_lack_act			=	null;
		[SerializeField]
		private	GameObject		_case_injury			=	null;

        //------------------
        //ご褒美画像関連
        //------------------
		[SerializeField]
		private	GameObject		_reward_list			=	null;
		/// <summary>
		/// Reward slot objects indexed by slot number. The ranges in REWARD_EXHIBITION_TYPE_INFO
		/// give slots 0-1 to win, 2-3 to join, 4 to manual and 5 to semi-auto. Each slot needs
		/// children named Icon, item_empty, reward_ratio and the three mark objects, because
		/// SetSymbolData looks them all up.
		/// </summary>
		[SerializeField]
		private	GameObject[]	_reward_list_detail		=	null;
		/// <summary>
		/// Single rarity badge shared by the reward text panel and the detail window. Its x
		/// position is recomputed from the reward name length each time a character reward with a
		/// rarity is shown.
		/// </summary>
		[SerializeField]
		private	GameObject		_reward_rarity			=	null;
		/// <summary>
		/// Popup filled by SetRewardWindow. It is hidden by SetNowRewardIdx and by the close
		/// handlers that SetRewardWindow installs.
		/// </summary>
		[SerializeField]
		private	GameObject		_reward_detail_window	=	null;

		/// <summary>
		/// Null until SetSymbolData runs. SetSymbolCase returns early and Update skips its time
		/// checks while it is null.
		/// </summary>
		private	LeagueExhibitionData
								_league_exhibition_data	=	null;

		/// <summary>
		/// Reward group. Its int values are the keys of REWARD_EXHIBITION_TYPE_INFO and are also
		/// stored as decimal strings in _need_reward_sub_data, so a renumbering affects both. NONE
		/// is what GetLeagueRewardType returns for a slot that lies outside every range.
		/// </summary>
		public	enum	REWARD_EXHIBITION_TYPE			:	int
		{
			NONE							=	-1,
			WIN,
			JOIN,
			MANUAL,
			SEMI_AUTO
		};
		/// <summary>
		/// First slot of each group, chained so that each group's size is the gap to the next
		/// start: WIN is 0, JOIN is 2, MANUAL is 4 and SEMI_AUTO is 5.
		/// </summary>
		public	enum	REWARD_EXHIBITION_TYPE_START_INDEX
		{
			WIN								=	0,
			JOIN							=	WIN		+	2,
			MANUAL							=	JOIN	+	2,
			SEMI_AUTO						=	MANUAL	+	1
		};
		/// <summary>
		/// Per group, this holds the slot range, the name of the mark child object and the label
		/// text. end_index is the next group's start minus one, so JOIN spans 2 to 3 (4 - 1) and
		/// MANUAL spans 4 to 4. SEMI_AUTO ends at its own start, which gives it slot 5 only. The
		/// ranges must not overlap, because GetLeagueRewardType returns the first range that
		/// matches.
		/// </summary>
		public	static	Dictionary<int,	Dictionary<string,	object>>	REWARD_EXHIBITION_TYPE_INFO		=	new	Dictionary<int, Dictionary<string, object>>()
		{
			{(int)REWARD_EXHIBITION_TYPE.WIN,		new	Dictionary<string,	object>(){
				{"start_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.WIN},
				{"end_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.JOIN - 1},
				{"type_obj", "mark_reward_win"},
				{"type_text", "[勝利報酬]"}
			}},
								
			{(int)REWARD_EXHIBITION_TYPE.JOIN,	new	Dictionary<string,	object>(){
				{"start_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.JOIN},
				{"end_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.MANUAL - 1},
				{"type_obj", "mark_reward_join"},
				{"type_text", "[参加報酬]"}
			}},
			
			{(int)REWARD_EXHIBITION_TYPE.MANUAL,		new	Dictionary<string,	object>(){
				{"start_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.MANUAL},
				{"end_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.SEMI_AUTO - 1},
				{"type_obj", "mark_reward_manual"},
				{"type_text", "[マニュアル報酬]"}
			}},
			
			{(int)REWARD_EXHIBITION_TYPE.SEMI_AUTO,		new	Dictionary<string,	object>(){
				{"start_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.SEMI_AUTO},
				{"end_index", (int)REWARD_EXHIBITION_TYPE_START_INDEX.SEMI_AUTO},
				{"type_obj", "mark_reward_semiauto"},
				{"type_text", "[セミオート報酬]"}
			}}
		};

		/// <summary>
		/// Reward data for each filled slot, keyed by slot index. SetRewardViewList replaces it
		/// with a new dictionary on every SetSymbolData call, so slots from earlier data do not
		/// carry over.
		/// </summary>
		private Dictionary<int, GameLib.ObjectData2>						_need_reward_data		=	new	Dictionary<int, GameLib.ObjectData2>();
		/// <summary>
		/// Runs parallel to _need_reward_data with the same keys. Each entry holds the group under
		/// "reward_type" as a string, and that string is parsed back with int.Parse wherever the
		/// group is needed.
		/// </summary>
		private	Dictionary<int,	Dictionary<string,	string>>				_need_reward_sub_data	=	new	Dictionary<int,	Dictionary<string,string>>();
		/// <summary>
		/// Slot the player last tapped, or -1. The slot tap handlers write it and Update reads it.
		/// </summary>
		private	int															_now_reward_idx			=	-1;
		/// <summary>
		/// Last value of _now_reward_idx that Update acted on. While the two are equal, Update
		/// opens nothing, so a tap on the slot whose window is already open has no effect.
		/// </summary>
		private	int															_before_reward_idx		=	-1;

        /// <summary>
        /// Event panel with date, cost, points, rank and a ranking button. It is shown only for
        /// data whose event flag is above 0.
        /// </summary>
        [SerializeField] private GameObject _event_obj = null;

		/// <summary>
		/// Plain accessors. The two overlay objects are handed out so that callers can read or
		/// change them outside SetSymbolCase.
		/// </summary>
		public	int							GetExhibitionIdx()
											{
												return	_exhibition_idx;
											}
		public	LeagueExhibitionData		GetExhibitionData()
											{
												return	_league_exhibition_data;
											}
		public	GameObject					GetCaseLackActObj()
											{
												return	_case_lack_act;
											}
		public	GameObject					GetCaseInjuryObj()
											{
												return	_case_injury;
											}
		/// <summary>
		/// Sets both indices to the same value so that Update sees no change and opens no window,
		/// then closes the detail window. SetSymbolData passes -1 here to drop any open selection
		/// before it loads new data.
		/// </summary>
		public	void						SetNowRewardIdx(int	a_idx)
											{
												_now_reward_idx			=	a_idx;
												_before_reward_idx		=	a_idx;

												_reward_detail_window.SetActive(false);
											}
		/// <summary>
		/// Must run before SetSymbolCase, SetSymbolButton or Update can use the data. The symbol
		/// image arrives later through onEndLoadImg, while the text, panels and reward slots are
		/// filled immediately. Calling it again replaces the data and rebuilds every slot.
		/// </summary>
		public	void						SetSymbolData(int a_exhibition_idx, LeagueExhibitionData a_league_exhibition_data)
											{
												SetNowRewardIdx(-1);

												_exhibition_idx			=	a_exhibition_idx;
												_league_exhibition_data	=	a_league_exhibition_data;

												//シンボル画像のURLを取得して読み込む
												Dictionary<string, object>	cbParam			=	new	Dictionary<string, object>();
												// The image name is resolved against the data server
												// under "cmn/". cbParam starts empty and receives
												// the loaded texture under "img" in onEndLoadImg.
												string						url				=	Common.GetDataServerURL(_league_exhibition_data._exhibition_img,	"cmn/");

												Singleton<DataLoaderMgr>.GetInstance().requestLoad(
													DataLoaderMgr.REQUEST_TYPE.TEXTURE,
													url,
													cbParam,
													onEndLoadImg
												);

                                                // エキシビション名
                                                GameObject dyObjTitle = Common.GetFindGameObj(this.gameObject, "exhivision_title");

                                                // The title panel appears only for an event flag of
                                                // 0. Any other value, including a negative one,
                                                // hides it. The event panel below needs a flag above
                                                // 0, so a negative flag shows neither panel.
                                                if (a_league_exhibition_data._event_flg == 0) {
                                                    dyObjTitle.SetActive(true);
                                                    Common.SetFindTextVal(dyObjTitle, "_dytext_title", _league_exhibition_data._exhibition_name,0);
                                                    Common.SetFindTextVal(dyObjTitle, "_dytext_actionP", "行動力 " + _league_exhibition_data._use_act.ToString(), 0);
                                                } else 
                                                    dyObjTitle.SetActive(false);

                                                // もろもろ
                                                GameObject dyObjSpFlag = Common.GetFindGameObj(this.gameObject, "_if_sp");
                                                GameObject dyObjTime = Common.GetFindGameObj(this.gameObject, "limit_time");

                                                // Everything starts hidden so that a reused symbol
                                                // does not keep panels from its earlier data.
                                                // Guerrilla data and event data then switch their
                                                // own parts back on.
                                                dyObjSpFlag.SetActive(false);
                                                dyObjTime.SetActive(false);
                                                _event_obj.SetActive(false);

                                                // For a guerrilla exhibition, the remaining time is
                                                // written while the end-time check passes. Once it
                                                // fails, the "text_limit" label is blanked and the
                                                // time field shows the end text instead. Update
                                                // repeats this check on every frame afterwards.
                                                if (_league_exhibition_data._guerrilla_flg > 0) {
                                                    dyObjSpFlag.SetActive(true);
                                                    dyObjTime.SetActive(true);

                                                    //残り時間
                                                    if (StdLeagueExhibition.GetTimeCheck(0, 1, _league_exhibition_data._end_time, 0, "")) {
                                                        string time_left = Common.GetTimeLeft(0, 1, _league_exhibition_data._end_time, 0, "");
                                                        Common.SetFindTextVal(dyObjTime, "_dytext_limit_time", time_left, 0);
                                                    }
                                                    else
                                                    {
                                                        Common.SetFindTextVal(dyObjTime, "text_limit", "", 0);
                                                        Common.SetFindTextVal(dyObjTime, "_dytext_limit_time", "終了", 0);
                                                    }
                                                }
                                                if (_league_exhibition_data._event_flg > 0) {
                                                    Common.SetFindTextVal(_event_obj, "_dytext_date", _league_exhibition_data._end_time_str, 0);
                                                    Common.SetFindTextVal(_event_obj, "_dytext_actionP", "行動力 " + _league_exhibition_data._use_act.ToString(), 0);
                                                    Common.SetFindTextVal(_event_obj, "_dytext_point", Common.GetValueCommaStr(_league_exhibition_data._event_pt), 0);
                                                    // A rank of 0 shows a dash instead of a number.
                                                    // Points and other ranks are written with comma
                                                    // grouping.
                                                    Common.SetFindTextVal(_event_obj, "_dytext_ranking", _league_exhibition_data._event_rank == 0 ? "-" : Common.GetValueCommaStr(_league_exhibition_data._event_rank),0);
                                                    // The ranking button is given a fresh action each
                                                    // time, which loads the ranking_event scene through
                                                    // FadeManager.
                                                    Common.GetFindGameObj(_event_obj, "btn_event_ranking").GetComponent<ButtonAction>().SetActionFunction(
                                                        () => {
                                                            SingletonMonoBehaviour2<FadeManager>.GetInstance().LoadLevel("ranking_event");
                                                        }
                                                    );
                                                    _event_obj.SetActive(true);
                                                }

                                                //ご褒美画像一覧表示
												SetRewardViewList(_league_exhibition_data);

                                                // The reward row stays hidden while the slots are
                                                // rebuilt and is shown again after the loop.
                                                // SetRewardViewList has already filled the
                                                // dictionaries that the loop reads.
                                                _reward_list.SetActive(false);

												Debug.Log("_reward_list size:"+_reward_list_detail.Length);
												// Every slot object is reset, not just the filled
												// ones. A slot index with no reward data therefore
												// shows the empty frame and the mark of the group
												// its index falls in.
												for(int	idx = 0; idx < _reward_list_detail.Length; idx++)
												{
													GameObject				reward_img		=	Common.GetFindGameObj(_reward_list_detail[idx],		"Icon");
													GameObject				reward_empty	=	Common.GetFindGameObj(_reward_list_detail[idx],		"item_empty");

													//貰えるかも？画像消す
													Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.WIN][	"type_obj"])).SetActive(false);
													Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.JOIN][	"type_obj"])).SetActive(false);
													Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.MANUAL][	"type_obj"])).SetActive(false);

													//情報があればここで登録
													if(_need_reward_data.ContainsKey(idx))
													{
														reward_empty.SetActive(false);
														reward_img.SetActive(true);
														reward_img		=	Common.GetFindGameObj(_reward_list_detail[idx],		"Icon");

														ObjectIcon			tmp_icon			=	reward_img.GetComponent<ObjectIcon>();
														GameLib.ObjectData2	tmp_data			=	new GameLib.ObjectData2();	
														tmp_data								=	_need_reward_data[idx];

														// Collapses the reward into the id and the two extra
														// icon values that SetIcon takes. The extra values
														// are pose and costume for characters and 0
														// otherwise.
														Dictionary<string,int>	param			=	SetRewardDataParam(tmp_data);

														// Characters use the 96 icon with pose and costume,
														// items use the 76 icon with their id, and G uses
														// the 76 icon with id -1. A reward type outside
														// these three leaves the icon as it was before.
														switch(param["reward_type"])
														{
														case	(int)(StdLeagueExhibition.REWARD_TYPE.CHARACTER):
															tmp_icon.SetIcon(
																ObjectIcon.TYPE.CHARA,
																ObjectIcon.SIZE.SIZE_96, 
																param["icon_id"],
																param["icon_param_1"], 
																param["icon_param_2"],
																ObjectIcon.FRAME.TOUCH
															);
															int rarity3	=	-1;
															// _extra carries the character's rarity, with -1
															// meaning none. In that case no rarity is set on the
															// icon, so it keeps whatever SetIcon left.
															if (_need_reward_data[idx]._extra != -1)
															{
																rarity3	=	_need_reward_data[idx]._extra;
															}
															if (rarity3 != -1)
															{
																tmp_icon.SetRarity(rarity3, 1);
															}
															break;											
														case	(int)(StdLeagueExhibition.REWARD_TYPE.ITEM):
															tmp_icon.SetIcon(
																ObjectIcon.TYPE.ITEM,
																ObjectIcon.SIZE.SIZE_76, 
																param["icon_id"],
																0,
																0,
																ObjectIcon.FRAME.TOUCH
															);
															break;
														case	(int)(StdLeagueExhibition.REWARD_TYPE.G):
															tmp_icon.SetIcon(
																ObjectIcon.TYPE.G,
																ObjectIcon.SIZE.SIZE_76, 
																-1,
																0,
																0,
																ObjectIcon.FRAME.TOUCH
															);
															break;
														}

														// The mark comes from the group stored for the slot,
														// not from the slot range. Only the three groups
														// that SetRewardViewList fills have a case here.
														int	reward_type				=	int.Parse(_need_reward_sub_data[idx]["reward_type"]);
														switch(reward_type)
														{
														case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.WIN):
															Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.WIN][	"type_obj"])).SetActive(true);
															break;
														case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.JOIN):
															Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.JOIN][	"type_obj"])).SetActive(true);
														break;
														case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.MANUAL):
															Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.MANUAL][	"type_obj"])).SetActive(true);
															break;
														}

														Common.GetFindGameObj(_reward_list_detail[idx],					"reward_ratio").SetActive(true);
														string	odd	=	string.Empty;
														// Worked example: 7100 gets the second label, 7099
														// and 2600 get the third, and 2599 gets the fourth.
														// Any value under 600, including a negative one,
														// gets the last label. The bands cover every
														// integer, so exactly one label is always chosen.
														if(tmp_data._probability >= 10000)						//	10000
															odd		=	"[確定]";
														else if(	(tmp_data._probability >= 7100) && (tmp_data._probability < 10000)	)	//	7100	-	9999
															odd		=	"[高確率]";
														else if(	(tmp_data._probability >= 2600) && (tmp_data._probability < 7100)	)	//	2600	-	7099
															odd		=	"[中確率]";
														else if(	(tmp_data._probability >= 1100) && (tmp_data._probability < 2600)	)	//	1100	-	2599
															odd		=	"[低確率]";
														else if(	(tmp_data._probability >= 600) && (tmp_data._probability < 1100)	)		//	600	-	1099
															odd		=	"[稀]";
														else if(tmp_data._probability < 600)													//	0	-	599
															odd		=	"[極稀]";

                                                        Common.SetFindTextVal(_reward_list_detail[idx], "_dytext_ratio", odd, 0);

														//タッチイベントセット
														if(_reward_list_detail[idx].GetComponent<ButtonAction>() == null)														//	スクリプトが無ければ追加
															_reward_list_detail[idx].AddComponent<ButtonAction>();
														// A component kept from an earlier call may have
														// been marked invalid, so it is re-enabled here. The
														// slot index is stored as the user parameter so that
														// the one shared handler can tell which slot was
														// tapped.
														_reward_list_detail[idx].GetComponent<ButtonAction>()._invalid_flg		=	false;

														_reward_list_detail[idx].GetComponent<ButtonAction>().SetUserParamObj(idx);
														_reward_list_detail[idx].GetComponent<ButtonAction>().SetActionFunction2(
															(ButtonAction	btn) =>
															{
																Common.Log("touch reward_list_detail : "+(int)btn.GetUserParamObj());
																// Only records the tap. On the next frame, Update
																// compares it with _before_reward_idx and opens the
																// detail window if the slot has data.
																_now_reward_idx	=	(int)btn.GetUserParamObj();
															}
														);

													}
													else
													{
														// Empty slot: the empty frame is shown, and the mark
														// is chosen from the slot's position because no
														// stored group exists for it.
														reward_empty.SetActive(true);
														reward_img.SetActive(false);

														// GetLeagueRewardType maps the index to its range,
														// so slot 3 gives JOIN. Slot 5 gives SEMI_AUTO, and
														// slots past 5 give NONE; neither has a case below,
														// so no mark shows for them.
														int	reward_case		=	(int)GetLeagueRewardType(idx);
														switch(reward_case)
														{
														case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.WIN):
															Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.WIN][	"type_obj"])).SetActive(true);
															break;
														case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.JOIN):
															Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.JOIN][	"type_obj"])).SetActive(true);
															break;
														case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.MANUAL):
															Common.GetFindGameObj(_reward_list_detail[idx],	(string)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.MANUAL][	"type_obj"])).SetActive(true);
															break;
														}

														// Hides the ratio and removes any tap handler, so an
														// empty slot can no longer set _now_reward_idx.
														// Unity's Destroy removes the component at the end
														// of the frame, not at once.
														Common.GetFindGameObj(_reward_list_detail[idx],					"reward_ratio").SetActive(false);
														if(_reward_list_detail[idx].GetComponent<ButtonAction>() != null)
															Destroy(_reward_list_detail[idx].GetComponent<ButtonAction>());
													}
												}

                                                _reward_list.SetActive(true);


											}

		/// <summary>
		/// Picks the overlay by priority: a cost above the maximum motivation comes first, then
		/// injuries, then a cost above the current motivation. Example: a cost of 30 with a maximum
		/// of 25 shows the action overlay even with an injured member. A cost of 20 with a maximum
		/// of 25, a current value of 10 and no injury also shows it. A cost of 20 with a current
		/// value of 25 and no injury hides both.
		/// </summary>
		public	void						SetSymbolCase(bool	a_injury_in_team)
											{
												if(_league_exhibition_data == null)
													return;

												//エキシビションの行動力 > エキシビションディレクターのモチベーション
												if(_league_exhibition_data._use_act > UserData.GetMotivationMax(false))
												{
													_case_injury.SetActive(false);
													_case_lack_act.SetActive(true);
												}
												//参戦キャラにケガ人がいるかどうか
												else if(a_injury_in_team)
												{
													_case_injury.SetActive(true);
													_case_lack_act.SetActive(false);
												}
												//エキシビションの行動力 > 現在のモチベーション
												else if(_league_exhibition_data._use_act > UserData.GetMotivationNow(false))
												{
													_case_injury.SetActive(false);
													_case_lack_act.SetActive(true);
												}
												else
												{
													_case_injury.SetActive(false);
													_case_lack_act.SetActive(false);
												}
											}

		/// <summary>
		/// Uses the same priority as SetSymbolCase to choose the tap action. An injury sends the
		/// player to the treatment scene, missing current motivation opens the motivation confirm
		/// dialog, and otherwise the tap starts this exhibition.
		/// </summary>
		public	void						SetSymbolButton(bool a_injury_in_time)
											{
												ButtonAction.DelegateFunc	func	=	null;
												bool						invalid	=	false;

												//エキシビションの行動力 > エキシビションディレクターのモチベーション
												if(_league_exhibition_data._use_act > UserData.GetMotivationMax(false))
												{
													// This branch sets no function, so the button keeps
													// whatever action it had before and is only marked
													// invalid below.
													invalid		=	true;
												}
												//参戦キャラにケガ人がいるかどうか
												else if(a_injury_in_time)
												{
													func		=	() => 
													{
														SingletonMonoBehaviour2<FadeManager>.Instance.LoadLevel("treatment");
													};
												}
												//エキシビションの行動力 > 現在のモチベーション
												else if(_league_exhibition_data._use_act > UserData.GetMotivationNow(false))
												{
													func		=	() => 
													{
														((LeagueExhibitionManager)(CommonManager.Instance)).GetMotivationButton().GetComponent<MotivationManager>().OpenConfirm();
													};
												}
												else
												{
													// Masks the screen and stores the chosen
													// exhibition's id and action cost in
													// StdLeagueExhibition's static fields. Only then
													// does it set the scene state to EXHIBITION_TOP and
													// the second state to NONE.
													func		=	() => 
													{
														((LeagueExhibitionManager)(CommonManager.Instance)).SetActiveMask1(true);
														StdLeagueExhibition._select_exhibition			=	true;
														StdLeagueExhibition._select_exhibition_id	=	_league_exhibition_data._exhibition_id;
														StdLeagueExhibition._select_exhibition_use_act	=	_league_exhibition_data._use_act;

														Common.Log("select_exhibition_id = "	+	StdLeagueExhibition._select_exhibition_id);
														StdLeagueExhibition.SetLeagueSceneState(StdLeagueExhibition.SCENE_STATE.EXHIBITION_TOP);
														StdLeagueExhibition.SetLeagueSceneState2(StdLeagueExhibition.SCENE_STATE2.NONE);
													};
												}

												if(func != null)
																								
													Common.GetFindGameObj(gameObject, "league_symbol").GetComponent<ButtonAction>().SetActionFunction(func);


												// The invalid flag is written on every call, so a
												// later call with enough motivation re-enables a
												// button that an earlier call disabled.
												Common.GetFindGameObj(gameObject, "league_symbol").GetComponent<ButtonAction>()._invalid_flg		=	invalid;
											}

		/// <summary>
		/// Callback for the texture request. It stores the texture in cbParam under "img", then
		/// builds a sprite that covers the whole texture with a centred pivot. On failure nothing
		/// changes, and the renderer keeps its previous sprite.
		/// </summary>
		private		void						onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
											{
												if(isSuccess)
												{
													IDictionary obj				=	cbParam as IDictionary;
													var			sprite_image	=	loadingData as	Texture;	
													obj["img"]					=	sprite_image;

													if(_symbol_renderer != null)
													{
														Texture2D	print_image		=	((Texture2D)obj["img"]);
														Sprite		sprite_set		=	Sprite.Create		(		print_image,
																												new Rect(0, 0, print_image.width, print_image.height),
																												new Vector2(0.5f, 0.5f)
																											);
                                                        _symbol_renderer.sprite = sprite_set;
													}
												}
											}
		/// <summary>
		/// 画像郡の表示を操作するメソッド
		/// </summary>
		private	void						SetRewardViewList(LeagueExhibitionData	a_league_data)
											{
												_reward_list.SetActive(false);			// 画像郡の非表示化
												// New dictionaries on each call, so Add below never
												// meets an existing key: each group writes only its
												// own start_index plus i, and the groups' ranges do
												// not overlap.
												_need_reward_data						=new Dictionary<int,		GameLib.ObjectData2>();
												_need_reward_sub_data					=new Dictionary<int,		Dictionary<string,	string>>();

												//仮データ作成
												Dictionary<string,	List<GameLib.ObjectData2>>			reward_tmp			=	a_league_data._reward_list;
												// A null list skips its group, but the key itself
												// must exist, because the dictionary indexer throws
												// KeyNotFoundException when it is missing. At most
												// two win rewards go to slots 0 and 1; with three,
												// the third is not shown.
												if(reward_tmp["reward_win"] != null)
												{
													//賞品表示の制限（2枠）
													for(int	i = 0; i < reward_tmp["reward_win"].Count && i < 2; i++)
													{
														GameLib.ObjectData2	tmp_data																						=	reward_tmp["reward_win"][i];
														Debug.Log("win tmp_data:id:"+tmp_data._id+",type:"+tmp_data._type+",num:"+tmp_data._num);
														Dictionary<string,string>	sub_dic																			=	new Dictionary<string, string>();

														_need_reward_data.Add((int)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.WIN]["start_index"]) + i, tmp_data);
														sub_dic[	"reward_type"	]																					=	((int)(REWARD_EXHIBITION_TYPE.WIN)).ToString();
														_need_reward_sub_data.Add((int)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.WIN]["start_index"]) + i, sub_dic);
													}
												}
												// Join rewards go to slots 2 and 3, again capped at
												// two entries.
												if(reward_tmp["reward_join"] != null)
												{
													//賞品表示の制限（2枠）
													for(int	i = 0; i < reward_tmp["reward_join"].Count && i < 2; i++)
													{
														GameLib.ObjectData2	tmp_data																						=	reward_tmp["reward_join"][i];
														Debug.Log("join tmp_data:id:"+tmp_data._id+",type:"+tmp_data._type+",num:"+tmp_data._num);
														Dictionary<string,string>	sub_dic																			=	new Dictionary<string, string>();

														_need_reward_data.Add((int)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.JOIN]["start_index"]) + i, tmp_data);
														sub_dic[	"reward_type"	]																					=	((int)(REWARD_EXHIBITION_TYPE.JOIN)).ToString();
														_need_reward_sub_data.Add((int)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.JOIN]["start_index"]) + i, sub_dic);
													}
												}
												// Only the first manual reward is kept, in slot 4,
												// matching the one-slot range of MANUAL.
												if(reward_tmp["reward_manual"] != null)
												{
													for(int	i = 0; i < reward_tmp["reward_manual"].Count && i < 1; i++)
													{
														GameLib.ObjectData2	tmp_data																						=	reward_tmp["reward_manual"][i];
														Debug.Log("join tmp_data:id:"+tmp_data._id+",type:"+tmp_data._type+",num:"+tmp_data._num);
														Dictionary<string,string>	sub_dic																			=	new Dictionary<string, string>();

														_need_reward_data.Add((int)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.MANUAL]["start_index"]) + i, tmp_data);
														sub_dic[	"reward_type"	]																					=	((int)(REWARD_EXHIBITION_TYPE.MANUAL)).ToString();
														_need_reward_sub_data.Add((int)(REWARD_EXHIBITION_TYPE_INFO[(int)REWARD_EXHIBITION_TYPE.MANUAL]["start_index"]) + i, sub_dic);
													}
												}
											}
		/// <summary>
		/// Packs a reward into named ints for the slot icon. Example: a character reward with pose
		/// 2 and costume 1 gives icon_param_1 2 and icon_param_2 1, while an item reward keeps both
		/// at 0.
		/// </summary>
		private		Dictionary<string,int>	SetRewardDataParam(	GameLib.ObjectData2	a_reward_data)
											{
												Dictionary<string,int>	tmp_rtn		=	new Dictionary<string, int>();
												int						reward_type	=	a_reward_data._type;
												int						icon_id		=	a_reward_data._id;
												tmp_rtn[	"reward_type"	]	=	reward_type;
												tmp_rtn["icon_id"]				=	icon_id;
												tmp_rtn["icon_param_1"]			=	0;
												tmp_rtn["icon_param_2"]			=	0;

												if(tmp_rtn["reward_type"] == (int)(StdLeagueExhibition.REWARD_TYPE.CHARACTER))
												{
													tmp_rtn["icon_param_1"]	=	a_reward_data._chara_pose;
													tmp_rtn["icon_param_2"]	=	a_reward_data._chara_costume;
												}

												return	tmp_rtn;
											}

											#region - レアリティ表示 -
		/// <summary>
		/// Shows the badge for a character's own rarity and rank.
		/// </summary>
		public	void						SetRewardRarity(StdChara.CharaDataEx	a_chara_data)
											{
												SetRewardRarity(a_chara_data._rarity, a_chara_data._rank);
											}
		/// <summary>
		/// A rarity of -1 hides the badge; any other value sets its sprite from Resource.GetRarity.
		/// Callers that pass only a rarity get rank 1. Nothing happens if no badge object is set.
		/// </summary>
		public	void						SetRewardRarity(int a_rarity, int a_rank = 1)
											{
												if(_reward_rarity != null)
												{
													if(a_rarity != -1)
													{
														var	rarity_img	=	_reward_rarity.GetComponent<Renderer>() as	SpriteRenderer;
														_reward_rarity.SetActive(true);
														rarity_img.sprite	=	SpriteManager.SetSprite		(		Resource.GetRarity((StdChara.RARITY)a_rarity, a_rank, "icondata")
																												);
													}
													else
														_reward_rarity.SetActive(false);
												}
											}
		/// <summary>
		/// Moves only x and keeps the badge's y and z, so callers control only the horizontal
		/// offset.
		/// </summary>
		public	void						SetRewardRarityPosition(float	a_pos_x)
											{
												Vector3	bef_local_pos					=	_reward_rarity.transform.localPosition;
												_reward_rarity.transform.localPosition	=	new Vector3(	a_pos_x,
																												bef_local_pos.y,
																												bef_local_pos.z
																											);
											}
		public	void						HideRewardRarity()
											{
												_reward_rarity.SetActive(false);
											}
											#endregion
											#region - ご褒美画像文言選択の処理 -
		/// <summary>
		/// Fills the _reward_list panel text for one slot, and does nothing unless both
		/// dictionaries hold the index. The rarity badge is hidden first and shown again only for a
		/// character reward that has a rarity.
		/// </summary>
		private		void						SetRewardText(int	a_reward_idx)
											{
												if(	_need_reward_data.ContainsKey(		a_reward_idx	) && 
													_need_reward_sub_data.ContainsKey(	a_reward_idx	)
												)
												{
													int	reward_type		=	int.Parse(_need_reward_sub_data[	a_reward_idx	]["reward_type"]);
													switch(reward_type)
													{
													case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.WIN):
														Common.SetFindTextVal(	_reward_list,
																				"_dytext_reward_type",
																				(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.WIN	]["type_text"])
																			);
														break;
													case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.JOIN):
														Common.SetFindTextVal(	_reward_list,
																				"_dytext_reward_type",
																				(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.JOIN	]["type_text"])
																			);
														break;
													case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.MANUAL):
														Common.SetFindTextVal(	_reward_list,
																				"_dytext_reward_type",
																				(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.MANUAL	]["type_text"])
																			);
														break;
													case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.SEMI_AUTO):
														Common.SetFindTextVal(	_reward_list,
																				"_dytext_reward_type",
																				(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.SEMI_AUTO	]["type_text"])
																			);
														break;
													}
													Common.SetFindTextVal(_reward_list,	"_dytext_reward_name",	_need_reward_data[a_reward_idx]._object_name);
													TextUnit			tu_reward_explain		= Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").GetComponent<TextUnit>();

													HideRewardRarity();

													switch(_need_reward_data[a_reward_idx]._type)
													{
													case	(int)(StdLeagueExhibition.REWARD_TYPE.CHARACTER):
														StdChara.AppearanceData				chara_data				=	GameLib.GameMgr.GetInstance().GetAppearanceData(
																																		_need_reward_data[a_reward_idx]._id,
																																		_need_reward_data[a_reward_idx]._chara_pose,
																																		_need_reward_data[a_reward_idx]._chara_costume
																																	);
														// The explanation text stays hidden unless
														// appearance data is found for the character, which
														// prevents old text from showing.
														Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").SetActive(false);
														if(chara_data != null)
														{
															tu_reward_explain.SetText("【" + chara_data._name + "】");
															Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").SetActive(true);
														}
														if(_need_reward_data[a_reward_idx]._extra != -1)
														{
															SetRewardRarity(
																_need_reward_data[a_reward_idx]._extra
															);

															// Badge x follows the name length: a name of 10
															// characters gives -1.50 + 10 × 0.230 = 0.80.
															SetRewardRarityPosition(-1.50f + (((float)(_need_reward_data[	a_reward_idx	]._object_name.Length) * 0.230f)));
														}
														break;
													case	(int)(StdLeagueExhibition.REWARD_TYPE.ITEM):
													case	(int)(StdLeagueExhibition.REWARD_TYPE.G):
														// Item and G rewards share this branch and show the
														// item text from _item_data, passing 17 and false to
														// SetText.
														tu_reward_explain.SetText(	_need_reward_data[	a_reward_idx	]._item_data._item_text, 17, false);
														Common.GetFindGameObj(_reward_list, "_dytext_reward_explain").SetActive(true);
														break;
													}
												}
											}

		/// <summary>
		/// タッチ時にご褒美画像操作ウィンドウを表示するメソッド
		/// </summary>
		/// <param name="a_reward_idx">画像クリック時にどの画像かを取る為のインデクス</param>
		private		void						SetRewardWindow(int	a_reward_idx)
											{
#region - オブジェクト宣言 -
												// Update calls this only for an index in
												// _need_reward_data. SetRewardViewList adds the same
												// key to _need_reward_sub_data every time, which the
												// unchecked int.Parse below depends on.
												GameObject	gm_icon_obj		=	null;
												ObjectIcon	gm_icon			=	null;
												GameObject	gm_close_btn	=	null;
												ButtonAction		btn_cls			=	null;
#endregion
												// The large icon and the character view both start
												// hidden so that only the one matching the reward
												// type becomes visible. A reward type with no case
												// below never opens the window.
												Common.GetFindGameObj(_reward_detail_window,	"large_icon").SetActive(false);
												Common.GetFindGameObj(_reward_detail_window,	"NaviChara").SetActive(false);
												HideRewardRarity();
												
												//報酬種別選択
												int	reward_type				=	int.Parse(_need_reward_sub_data[	a_reward_idx	]["reward_type"]);
												switch(reward_type)
												{
												case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.WIN):
													Common.SetFindTextVal(	_reward_detail_window,
																			"_dytext_type",
																			(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.WIN	]["type_text"])
																		);
													break;
												case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.JOIN):
													Common.SetFindTextVal(	_reward_detail_window,
																			"_dytext_type",
																			(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.JOIN	]["type_text"])
																		);
													break;
												case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.MANUAL):
													Common.SetFindTextVal(	_reward_detail_window,
																			"_dytext_type",
																			(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.MANUAL	]["type_text"])
																		);
													break;
												case	(int)(LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.SEMI_AUTO):
													Common.SetFindTextVal(	_reward_detail_window,
																			"_dytext_type",
																			(string)(REWARD_EXHIBITION_TYPE_INFO[	(int)LeagueExhibitionSymbol.REWARD_EXHIBITION_TYPE.SEMI_AUTO	]["type_text"])
																		);
													break;
												}

#region - 選択でオブジェクト変更
												switch(_need_reward_data[	a_reward_idx	]._type)
												{
												case	(int)(StdLeagueExhibition.REWARD_TYPE.CHARACTER):
													// Character rewards show the character in the
													// NaviChara view with the basic face, instead of an
													// icon.
													NaviChara	naviChara	=	Common.GetFindGameObj(_reward_detail_window, "NaviChara").GetComponent<NaviChara>();
													naviChara.SetChara(
														_need_reward_data[a_reward_idx]._id,
														_need_reward_data[a_reward_idx]._chara_pose,
														_need_reward_data[a_reward_idx]._chara_costume,
														StdChara.FACE.BASIC,
														false
													);
													naviChara.gameObject.SetActive(true);
													Common.SetFindTextVal(	_reward_detail_window , "_dytext_name", _need_reward_data[	a_reward_idx	]._object_name);
													StdChara.AppearanceData	chara_data		=	GameLib.GameMgr.GetInstance().GetAppearanceData(_need_reward_data[	a_reward_idx	]._id, _need_reward_data[	a_reward_idx	]._chara_pose, _need_reward_data[	a_reward_idx	]._chara_costume);
													if(chara_data != null)
													{
														Common.SetFindTextVal(	_reward_detail_window, "_dytext_explain" , "【" + chara_data._name + "】");
													}
													if(_need_reward_data[a_reward_idx]._extra != -1)
													{
														SetRewardRarity(
															_need_reward_data[a_reward_idx]._extra
														);

														// This window uses a wider spacing than the text
														// panel: a name of 10 characters gives -2.11 + 10 ×
														// 0.493 = 2.82.
														SetRewardRarityPosition(-2.11f + (((float)(_need_reward_data[	a_reward_idx	]._object_name.Length) * 0.493f)));
													}

															// Closing resets both indices to -1, so a later tap
															// on the same slot differs from _before_reward_idx
															// and reopens the window.
															gm_close_btn				=	Common.GetFindGameObj(	_reward_detail_window,	"Close");
															btn_cls						=	gm_close_btn.GetComponent<ButtonAction>();
															btn_cls.SetActionFunction(
																() =>
																{
																	_reward_detail_window.SetActive(false);
																	_now_reward_idx			=	-1;
																	_before_reward_idx		=	-1;
																	btn_cls.OnMouseExit();
																}
															);

													_reward_detail_window.SetActive(true);
													break;
												// Item rewards show a 120 icon with the non-touch
												// frame, so the enlarged icon takes no taps.
												case	(int)(StdLeagueExhibition.REWARD_TYPE.ITEM):
													Common.GetFindGameObj(_reward_detail_window,	"large_icon").SetActive(true);
													gm_icon_obj					=	Common.GetFindGameObj(		_reward_detail_window	,		"Icon");
													gm_icon						=	gm_icon_obj.GetComponent<ObjectIcon>();
													gm_icon.SetIcon(
														ObjectIcon.TYPE.ITEM ,
														ObjectIcon.SIZE.SIZE_120, 
														_need_reward_data[	a_reward_idx	]._id,
														0, 
														0 ,
														ObjectIcon.FRAME.NOT_TOUCH
													);
													Common.SetFindTextVal(	_reward_detail_window , "_dytext_name",		_need_reward_data[	a_reward_idx	]._object_name);
													Common.SetFindTextVal(	_reward_detail_window , "_dytext_explain",	_need_reward_data[	a_reward_idx	]._item_data._item_text);

															gm_close_btn				=	Common.GetFindGameObj(	_reward_detail_window,	"Close");
															btn_cls						=	gm_close_btn.GetComponent<ButtonAction>();
															btn_cls.SetActionFunction(
																() =>
																{
																	_reward_detail_window.SetActive(false);
																	_now_reward_idx			=	-1;
																	_before_reward_idx		=	-1;
																	btn_cls.OnMouseExit();
																}
															);

													_reward_detail_window.SetActive(true);
													break;
												// G here passes the reward's _id to the icon,
												// whereas the slot icon in SetSymbolData passes -1.
												case	(int)(StdLeagueExhibition.REWARD_TYPE.G):
													Common.GetFindGameObj(_reward_detail_window,	"large_icon").SetActive(true);
													gm_icon_obj					=	Common.GetFindGameObj(		_reward_detail_window	,		"Icon");
													gm_icon						=	gm_icon_obj.GetComponent<ObjectIcon>();
													gm_icon.SetIcon(
														ObjectIcon.TYPE.G,
														ObjectIcon.SIZE.SIZE_120, 
														_need_reward_data[	a_reward_idx	]._id,
														0, 
														0 ,
														ObjectIcon.FRAME.NOT_TOUCH
													);
													Common.SetFindTextVal(	_reward_detail_window , "_dytext_name", _need_reward_data[	a_reward_idx	]._object_name);
													Common.SetFindTextVal(	_reward_detail_window , "_dytext_explain", _need_reward_data[	a_reward_idx	]._item_data._item_text);

															gm_close_btn				=	Common.GetFindGameObj(	_reward_detail_window,	"Close");
															btn_cls						=	gm_close_btn.GetComponent<ButtonAction>();
															btn_cls.SetActionFunction(
																() =>
																{
																	_reward_detail_window.SetActive(false);
																	_now_reward_idx			=	-1;
																	_before_reward_idx		=	-1;
																	btn_cls.OnMouseExit();
																}
															);
													
													_reward_detail_window.SetActive(true);
													break;
												}
#endregion
											}
											#endregion
											#region - 開催種別取得処理 -
		/// <summary>
		/// Returns the first group whose start_index to end_index range holds the index. For
		/// example, 4 gives MANUAL, 5 gives SEMI_AUTO, and a negative index or one past 5 gives
		/// NONE.
		/// </summary>
		private	REWARD_EXHIBITION_TYPE		GetLeagueRewardType(int a_idx)
											{
												REWARD_EXHIBITION_TYPE	rtn	=	REWARD_EXHIBITION_TYPE.NONE;
												foreach(int key in REWARD_EXHIBITION_TYPE_INFO.Keys)
												{
													if(		(int)(REWARD_EXHIBITION_TYPE_INFO[key]["start_index"]) <= a_idx
													   &&		a_idx <= (int)(REWARD_EXHIBITION_TYPE_INFO[key]["end_index"])	)
													{
														rtn						=	(REWARD_EXHIBITION_TYPE)key;
														break;
													}
												}

												return	rtn;
											}
											#endregion
		private void Start() {
		}
		
		/// <summary>
		/// Runs every frame. It keeps the time and end state of limited exhibitions current, then
		/// turns a changed tap index into an open detail window.
		/// </summary>
		private void Update() {
            if(_league_exhibition_data != null)
            {
                GameObject	gm_time	=	Common.GetFindGameObj(gameObject, "limit_time");
                // Only guerrilla or event exhibitions, or those with a non-empty interval week or
                // date, are checked; others just keep the time panel hidden. The time panel is
                // visible only for guerrilla data.
                if (_league_exhibition_data._guerrilla_flg > 0 || _league_exhibition_data._event_flg > 0 || _league_exhibition_data._interval_week != string.Empty || _league_exhibition_data._interval_date != string.Empty)
                {
                    if (_league_exhibition_data._guerrilla_flg > 0)
                    {
                        gm_time.SetActive(true);
                    }
                    else
                    {
                        gm_time.SetActive(false);
                    }

                    ButtonAction btn = Common.GetFindGameObj(gameObject, "league_symbol").GetComponent<ButtonAction>();
                    // While the end-time check fails, this branch marks the symbol button invalid
                    // and greys the title with RGB 0.4 on every frame. A SetSymbolButton call
                    // cannot keep it enabled while the check still fails.
                    if (StdLeagueExhibition.GetTimeCheck(0, 1, _league_exhibition_data._end_time, 0, ""))
                    {
                        //残り時間
                        if (_league_exhibition_data._guerrilla_flg > 0)
                        {
                            string time_left = Common.GetTimeLeft(0, 1, _league_exhibition_data._end_time, 0, "");
                            Common.SetFindTextVal(gm_time, "_dytext_limit_time", time_left, 0);
                        }
                    }
                    else
                    {
                        btn._invalid_flg = true;
                        TextUnit tu = Common.GetFindGameObj_formPath(gameObject, "league_symbol/exhivision_title/_dytext_title").GetComponent<TextUnit>();
                        tu.SetColor(new Color(0.4f, 0.4f, 0.4f, 1f));
                        if (_league_exhibition_data._guerrilla_flg > 0)
                        {
                            Common.SetFindTextVal(gm_time, "text_limit", "");
                            Common.SetFindTextVal(gm_time, "_dytext_limit_time", "終了", 0);
                        }
                        if (_league_exhibition_data._event_flg > 0)
                        {
                            Common.SetFindTextVal(_event_obj, "_dytext_date", "終了", 0);
                        }
                    }
                }
                else
                {
                    gm_time.SetActive(false);
                }
            }
			// A changed index is recorded first and then acted on once, so the window opens a
			// single time per tap. A tap on an index with no data is only recorded.
			if(_now_reward_idx != _before_reward_idx)
			{
				_before_reward_idx		=	_now_reward_idx;
				if(_need_reward_data.ContainsKey(_now_reward_idx))
					SetRewardWindow(_now_reward_idx);
			}
		}
	}
}
