/*
 * Drives a paged character status panel: one root object per page in _obj_info, plus page-number
 * indicators and a button that steps through the pages. Init builds the indicator map, wires the
 * page button and calls SetSdChara, which builds the running/jumping SD model only after
 * LoadResource has run. SetParam fills every page that exists from a CharaDataEx and keeps it in
 * _chara_data, then ChangeInfo shows the requested page. ChangeInfo is the single place where the
 * visible page changes, and it starts the lazy work for that page: ranking data from the web
 * server, the SD model one frame later, or the character profile. Pages 2, 4 and 5 read
 * _chara_data, so SetParam must run before the panel switches to them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Chara
{
    public class CharaStatusInfo : MonoBehaviour
    {
        [SerializeField]
        private ButtonAction _button;

        /// <summary>
        /// One root per page; its length decides which pages SetParam fills (the Length &gt; n
        /// checks) and where ChangeInfo wraps back to page 0.
        /// </summary>
        [SerializeField]
        private GameObject[] _obj_info;
        [SerializeField]
        private GameObject[] _obj_info_num;
        /// <summary>
        /// Page index to indicator object, built once on the first Init; two pages may share one
        /// indicator.
        /// </summary>
        private Dictionary<int, GameObject> _status_num_obj = new Dictionary<int, GameObject>();
        /// <summary>
        /// Stays -1 until the first ChangeInfo, so a button press before any SetParam asks for page
        /// 0.
        /// </summary>
        private int _index = -1;

        // ステータス１
        [Header("■ステータス１")]
        [SerializeField]
        private RarityEmblem _rarity_emblem = null;
        [SerializeField]
        private PresetName _name = null;
        [SerializeField]
        private PresetParam _param = null;
        [SerializeField]
        private GameObject _obj_rarity_max = null;
        [SerializeField]
        private GameObject _obj_rarity_yet = null;
        [SerializeField]
        private TextUnit _text_rarity_next = null;
        [SerializeField]
        private PresetCondition	_condition = null;
		[SerializeField]
		private ButtonAction	_button_condition = null;
		[SerializeField]
        private ButtonAction _button_injury = null;

        // ステータス２
        [Header("■ステータス２")]
        [SerializeField]
        private CharaStatusInfoSkillUnit _skill_apperance;
        [SerializeField]
        private CharaStatusInfoSkillUnit[] _skill_slot;
        [SerializeField]
        private CharaStatusInfoSkillUnit _skill_venus;
		public CharaStatusInfoSkillUnit[] skill_slot { get { return _skill_slot; } }

		// ステータス３
		[Header("■ステータス３")]
		[SerializeField]
		private TextUnit _text_get_fan_this_month = null;
		[SerializeField]
		private TextUnit _text_get_fan_last_month = null;
		[SerializeField]
		private TextUnit _text_get_fan_total = null;
		[SerializeField]
		private TextUnit _text_chara_rank = null;
		[SerializeField]
		private TextUnit _text_contribute_rank = null;
        /// <summary>
        /// Reused for every ranking request; GetDataRankingCoroutine calls Startup on it before
        /// each request.
        /// </summary>
        private HttpLoader _http_loader = new HttpLoader();

        // ステータス４
        [Header("■ステータス４")]
		[SerializeField]
		private TextUnit _text_record_game = null;
		[SerializeField]
		private TextUnit _text_record_get_point = null;
		[SerializeField]
		private TextUnit _text_record_get_point_ave = null;
		[SerializeField]
		private TextUnit _text_record_shoot = null;
		[SerializeField]
		private TextUnit _text_record_goal_ave = null;
		[SerializeField]
		private League.LeagueCharaSd   _league_chara = null;
		/// <summary>
		/// One unit per row of the animation table in SetSdChara, in the order RUN, JUMP1, JUMP2.
		/// </summary>
		private SSPUnit[] _ssp_league_chara = null;
        /// <summary>
        /// Set only by the LoadResource methods; it gates building, animating and showing the SD
        /// model.
        /// </summary>
        private bool _resource_load = false;

        // ステータス５
        [Header("■ステータス５")]
        [SerializeField]
        private TextUnit _text_profile_name = null;
        [SerializeField]
        private TextUnit _text_profile_nickname = null;
        [SerializeField]
        private TextUnit _text_profile_age = null;
        [SerializeField]
        private TextUnit _text_profile_height = null;
        [SerializeField]
        private TextUnit _text_profile_weight = null;
        [SerializeField]
        private TextUnit _text_profile_size = null;
        [SerializeField]
        private TextUnit _text_profile_birthday = null;
        [SerializeField]
        private TextUnit _text_profile_blood = null;
        [SerializeField]
        private TextUnit _text_profile_birthplace = null;
        [SerializeField]
        private TextUnit _text_profile_hobby = null;
        [SerializeField]
        private TextUnit _text_profile_init_rarity = null;
        [SerializeField]
        private TextUnit _text_profile_voice_actor = null;

		// ステータス６
		[Header("■ステータス６")]
		[SerializeField]
		private TextUnit _text_chara_text = null;

		/// <summary>
		/// Set by SetParam; ChangeInfo and UpdateProfileData read its _chara_id.
		/// </summary>
		private StdChara.CharaDataEx _chara_data = null;

        /// <summary>
        /// ロード
        /// </summary>
        public void LoadResource_old(int a_chara_id, int uniformId, MonoBehaviour a_mono_behaviour, string a_strl_key)
        {
            // SDモデルデータのロード
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Ssp(a_mono_behaviour, "ssp_player_run1", a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Ssp(a_mono_behaviour, "ssp_player_jump1", a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Ssp(a_mono_behaviour, "ssp_player_jump2", a_strl_key);
            // The three animation asset names requested here are the names SetSdChara later reads
            // through Load2_ssp, so these loads must be complete before SetSdChara builds the
            // model.
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaLeague(a_mono_behaviour, a_chara_id, a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaUniform2(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), uniformId, a_strl_key);	// league_2のユニフォームを使用

            // Only records that the loads were started; nothing here waits for them to finish.
            _resource_load = true;
        }

        /// <summary>
        /// Starts the same SD asset loads, but requests the uniform by string id through the
        /// uniform3 loader, the family SetSdChara reads from. SetSdChara does not reuse
        /// uniform3_Id: it derives its own id from the character master data and the selected
        /// colour type.
        /// </summary>
        public void LoadResource(int a_chara_id, string uniform3_Id, MonoBehaviour a_mono_behaviour, string a_strl_key)
        {
            // SDモデルデータのロード
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Ssp(a_mono_behaviour, "ssp_player_run1", a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Ssp(a_mono_behaviour, "ssp_player_jump1", a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_Ssp(a_mono_behaviour, "ssp_player_jump2", a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaLeague(a_mono_behaviour, a_chara_id, a_strl_key);
            GameLib.GameAssetMgr.GetInstance().StartLoadAsset_CharaUniform3(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), uniform3_Id, a_strl_key);
            _resource_load = true;
        }

        /// <summary>
        /// Deletes each unit but keeps the array and its entries; SetSdChara overwrites the entries
        /// with new units.
        /// </summary>
        public void ReleaseSSP()
        {
            if (_ssp_league_chara != null)
			{
				for (int i = 0; i < _ssp_league_chara.Length; i++)
				{
					// SetSdChara fills all three slots right after creating the array, so the
					// entries are not checked for null.
					_ssp_league_chara[i].Delete();
				}
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init(int a_chara_id , string a_appearanceId , bool a_change_flg = true )
        {
            // Hide every indicator first; ChangeInfo then turns on only the indicator of the
            // current page.
            for (int i = 0; i < _obj_info_num.Length; i++)
            {
                _obj_info_num[i].SetActive(false);
            }

            // The map is built once per component, so a later change of VoteStartFlg does not
            // alter it.
            if(_status_num_obj.Count == 0)
            {
                // While voting has started, ChangeInfo never shows page 2, so pages 2 and 3 share
                // indicator 2. With five indicators, pages 0 to 5 map to indicators 0, 1, 2, 2, 3,
                // 4. This branch needs at least five entries in _obj_info_num.
                if (UserInfo.GetInstance().VoteStartFlg != 0)
                {
                    _status_num_obj.Add(0, _obj_info_num[0]);
                    _status_num_obj.Add(1, _obj_info_num[1]);
                    _status_num_obj.Add(2, _obj_info_num[2]);
                    _status_num_obj.Add(3, _obj_info_num[2]);
                    _status_num_obj.Add(4, _obj_info_num[3]);
                    _status_num_obj.Add(5, _obj_info_num[4]);
                }
                else
                {
                    // Otherwise each page uses the indicator with the same index.
                    for (int i = 0; i < _obj_info_num.Length; i++)
                    {
                        _status_num_obj.Add(i, _obj_info_num[i]);
                    }
                }
            }

            _button.SetDecisionState(ButtonAction.State.NONE);
            _button.SetActionFunction(
                delegate ()
                {
                    // Steps to the next page; ChangeInfo wraps past the last page. With six pages,
                    // _index 5 becomes 6, then 0.
                    ChangeInfo(_index + 1);
                }
            );

            // With a_change_flg false the button is hidden, so the panel stays on whatever page
            // SetParam or ChangeInfo selects.
            _button.gameObject.SetActive(a_change_flg);

            // The profile request starts early so it may already be cached when page 4 or 5 opens;
            // GetDataProfileCoroutine requests it again only if it is still missing.
            GameLib.GameMgr.GetInstance().ReadCharaProfDataRequest(a_chara_id);	// キャラプロフィールを取得

            SetSdChara(a_chara_id, a_appearanceId);
        }
		/// <summary>
		/// Rebuilds the three SD animation units for a character. It does nothing unless a
		/// LeagueCharaSd is assigned and LoadResource has run.
		/// </summary>
		public void SetSdChara(int a_chara_id, string a_appearanceId)
		{
			GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

			// モデル設定
			if (_league_chara != null && _resource_load)
			{
				// 入れ替えるのでもうここで解放しちゃう
				ReleaseSSP();

				// Allocated once and reused on later calls; ReleaseSSP above has already deleted
				// the previous units.
				if (_ssp_league_chara == null)
				{
					_ssp_league_chara = new SSPUnit[3];
				}

				StdChara.CharaDataEx chara_data = game_mgr.GetCharaData_fromCharaId(a_chara_id);
				CharaAppearanceDataM chara_appearance_data = game_mgr.GetCharaAppearanceDataM(chara_data);
				CharaDataM chara_data_m = game_mgr.GetCharaDataM(a_chara_id);

				// The uniform id comes from the character master data and the user's selected
				// league uniform colour. Both textures are read from the uniform3 asset loaded
				// under that id.
				string uniform_id = chara_data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);

				GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
				Texture2D texture_uniform_0 = asset_mgr.Load2_chara_uniform3<Texture2D>(uniform_id, "uniform_00");
				Texture2D texture_uniform_1 = asset_mgr.Load2_chara_uniform3<Texture2D>(uniform_id, "uniform_01");
				// The head icon texture is taken from the sprite loaded for this character's head
				// resource.
				Texture2D texture_icon = SpriteManager.SetSprite(
					Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Head, a_chara_id), 0
				).texture;

				// In each row, column 0 is the animation type, column 2 is the SSP asset name and
				// column 3 is the object loaded from it. Row i fills _ssp_league_chara[i].
				object[,] anim = new object[,]
				{
					{ League.LeagueCharaSd.ANIMATION_TYPE.RUN, null, "ssp_player_run1", "player_run1" },
					{ League.LeagueCharaSd.ANIMATION_TYPE.JUMP1, null, "ssp_player_jump1", "player_jump1" },
					{ League.LeagueCharaSd.ANIMATION_TYPE.JUMP2, null, "ssp_player_jump2", "player_jump2" },
				};

				if (_resource_load)
				{
					for (int i = 0; i < _ssp_league_chara.Length; i++)
					{
						// Each animation gets its own view object under the parent that
						// LeagueCharaSd returns for that type.
						GameObject chara_view_parent = SSPUnit.CreateSSPViewObj(_league_chara.GetCharaParent((League.LeagueCharaSd.ANIMATION_TYPE)anim[i, 0]));
						_ssp_league_chara[i] = new SSPUnit();
						_ssp_league_chara[i].LoadFile_fromResourceObj(
							GameLib.GameAssetMgr.GetInstance().Load2_ssp<GameObject>(anim[i, 2].ToString(), anim[i, 3].ToString()),
							false, chara_view_parent
						);

						_league_chara.SetSdChara(
							_ssp_league_chara[i], texture_icon, texture_uniform_0,
							texture_uniform_1, Vector3.zero, Vector3.one,
							chara_view_parent, (League.LeagueCharaSd.ANIMATION_TYPE)anim[i, 0]
						);
					}

					_league_chara.SetDecisionState(ButtonAction.State.NONE);
					_league_chara.SetActionFunction(
						delegate ()
						{
							// A tap cycles the animation RUN, then JUMP1, then JUMP2, then back to
							// RUN; any type at or past JUMP2 wraps to RUN.
							League.LeagueCharaSd.ANIMATION_TYPE anim_state = _league_chara.GetAnimationType() >= League.LeagueCharaSd.ANIMATION_TYPE.JUMP2 ? League.LeagueCharaSd.ANIMATION_TYPE.RUN : _league_chara.GetAnimationType() + 1;
							_league_chara.ChangeAnimationType(anim_state);
							// A paused animation is resumed, and one that is not playing is
							// started; one already playing is left running.
							if (_league_chara.CheckPauseSdChara(anim_state))
							{
								_league_chara.PauseSdChara(false, anim_state);
							}
							else if (!_league_chara.CheckPlaySdChara(anim_state))
							{
								_league_chara.PlaySdChara(anim_state, 0, 0, -1, 0.0f);
							}
						}
					);

					// The model stays hidden until page 3 is shown; LeagueCharaSdCoroutine turns
					// it on.
					_league_chara.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 基本ステータスのセット
		/// </summary>
		/// <param name="a_chara_data"></param>
		public void SetParam(StdChara.CharaDataEx a_chara_data , int a_index = 0)
        {
            // Kept so that later page switches and profile updates know which character is shown.
            _chara_data = a_chara_data;

            // ステータスページ1
            if (_obj_info.Length > 0)
            {
                _rarity_emblem.SetRarity(a_chara_data);
                _name.SetParam(a_chara_data);

                // 共通パラメーター設定，好感度メーターとUPのテキストまで
                _param.SetParam(a_chara_data, true, false, -1, new int[] { 0, 1, 2, 3, 4 });
                // At or above the max favor of the "0000" appearance entry, the gauge gets favor
                // as both value and maximum, so it shows full. For example, favor 120 with a max
                // of 100 draws 120 of 120. The two calls also differ in their fifth argument.
                if (a_chara_data.favor >= a_chara_data._appearance_data["0000"]._max_favor)
                {
                    _param.SetFavorGauge(a_chara_data.favor,
                        a_chara_data.favor, false, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL, false, true);
                }
                else
                {
                    _param.SetFavorGauge(a_chara_data.favor,
                        a_chara_data._appearance_data["0000"]._max_favor,
                         false, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL, true, true);
                }
                // レアリティーアップ
                if (a_chara_data._rank >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)) &&
                    a_chara_data._rarity >= int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
                {
                    _obj_rarity_max.SetActive(true);
                    _obj_rarity_yet.SetActive(false);
                }
                else
                {
                    _obj_rarity_max.SetActive(false);
                    _obj_rarity_yet.SetActive(true);
                    GameLib.RarityData grow_rarity_data = GameLib.GameMgr.GetInstance().GetGrowRarityData(a_chara_data._rarity,a_chara_data._rank);
                    // Shows the exp still needed, _exp_max minus _rank_exp. For example, 500 minus
                    // 320 shows 180. It shows "-" when there is no grow data or the next rarity is
                    // already at the cap.
                    if(grow_rarity_data != null && grow_rarity_data._rarity < int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_RARITY)))
                    {
                        _text_rarity_next.SetText((grow_rarity_data._exp_max - a_chara_data._rank_exp).ToString(), 0, true);
                    }
                    else
                    {
                        _text_rarity_next.SetText("-", 0, false);
                    }
                }

                // 治療ボタン
                if (_button_injury != null)
                {
                    _button_injury.SetDecisionState(ButtonAction.State.NONE);
                    _button_injury.SetActionFunction(
                        delegate ()
                        {
                            FadeManager.Instance.LoadLevel("treatment", 0.2f, -0.2f);
                        }
                    );
                    // The injury button and the condition display/button are mutually exclusive:
                    // An injury of 0 counts as not injured.
                    _button_injury.gameObject.SetActive(!(_chara_data.GetInjury() == 0));
                }

                // コンディション
                if (_condition != null)
                {
                    _condition.SetCondition(_chara_data);
                    _condition.gameObject.SetActive(_chara_data.GetInjury() == 0);
                }

				// コンディションボタン
				if (_button_condition != null)
				{
					_button_condition.SetDecisionState(ButtonAction.State.NONE);
					_button_condition.SetActionFunction(
						delegate ()
						{
							// The flag is set before the scene change starts, so it is in place
							// when the condition scene loads.
							StdChara._footer_return = true;
							FadeManager.Instance.LoadLevel("condition", 0.2f, -0.2f);
						}
					);
					_button_condition.gameObject.SetActive(_chara_data.GetInjury() == 0);
				}
			}

            // ページ2
            if (_obj_info.Length > 1)
            {
                // スキル
                int[] lernRarity = new int[]{3,4,5,6,7};
                _skill_apperance.SetParam(a_chara_data._now_appearance_data._skill_data, a_chara_data);
                // Slot i shows the first learned skill whose _lern_rarity equals lernRarity[i].
                // Slot 0 takes rarity 3, and so on up to 7, so _skill_slot may hold at most five
                // entries. If no skill matches, the slot gets null and shows as locked.
                for (int i = 0; i < _skill_slot.Length; i++)
                {
                    SkillData skillData = null;
                    foreach(SkillData s in a_chara_data._lern_skill)
                    {
                        if(s._lern_rarity == lernRarity[i])
                        {
                            skillData = s;
                            break;
                        }
                    }
                    _skill_slot[i].SetParam(skillData);
                }
                // ビーナススキル
                if(_skill_venus != null)
                {
                    // No character data is passed, so the venus unit's seal object keeps its
                    // current state.
                    _skill_venus.SetParam(a_chara_data._venus_skill);
                }
            }

            // ページ3
            if (_obj_info.Length > 2)
            {
                // 情報取得
                _text_get_fan_this_month.SetText("?", 0, true);
                _text_get_fan_last_month.SetText("?", 0, true);
				_text_get_fan_total.SetText("?", 0, true);
				_text_chara_rank.SetText("?", 0, false);
				_text_contribute_rank.SetText("?", 0, false);
			}

			// ページ4
			if (_obj_info.Length > 3)
			{
				// 取得情報取得に必要なもの
				// ゲーム数
				int game_count = a_chara_data._league_game + a_chara_data._exhibition_game;
				// The league and exhibition counts are summed. "#,0" adds digit grouping, so 12345
				// becomes "12,345".
				_text_record_game.SetText(game_count.ToString("#,0"), 0, false);

				// 得点
				int get_point = a_chara_data._league_get_point + a_chara_data._exhibition_get_point;
				_text_record_get_point.SetText(get_point.ToString("#,0"), 0, false);

				// 得点率
				float get_point_ave = Common.Average(get_point, game_count, 4);
				_text_record_get_point_ave.SetText(get_point_ave.ToString(), 0, false);

				// シュート数
				int shoot = a_chara_data._league_shoot + a_chara_data._exhibition_shoot;
				// The shot and goal-rate texts are optional in the prefab, so each is checked for
				// null.
				if (_text_record_shoot != null) _text_record_shoot.SetText(shoot.ToString("#,0"), 0, false);

				// ゴール率
				float goal_ave = Common.Average(get_point, shoot, 4) * 100;
				// The goal rate is the Common.Average of points over shots, scaled by 100 for
				// display.
				if (_text_record_goal_ave != null) _text_record_goal_ave.SetText(goal_ave.ToString(), 0, false);

				// SDモデル設定
				if (_league_chara != null && _resource_load)
				{
					// Each SetParam resets the model to the RUN animation and restarts it.
					League.LeagueCharaSd.ANIMATION_TYPE anim_state = League.LeagueCharaSd.ANIMATION_TYPE.RUN;
					_league_chara.ChangeAnimationType(anim_state);
					_league_chara.PlaySdChara(anim_state, 0, 0, -1, 0.0f);
				}
			}

			// ページ5
			if (_obj_info.Length > 4)
            {
                // プロフィール取得に必要なもの
                // 名前
                _text_profile_name.SetText(a_chara_data._name, 0, false);

                // ニックネーム
                _text_profile_nickname.SetText(string.Empty, 0, false);

                // 年齢
                _text_profile_age.SetText(string.Empty, 0, false);

                // 身長
                _text_profile_height.SetText(string.Empty, 0, false);

                // 体重
                _text_profile_weight.SetText(string.Empty, 0, false);

                // サイズ
                _text_profile_size.SetText(string.Empty, 0, false);

                // 誕生日
                _text_profile_birthday.SetText(string.Empty, 0, false);

                // 血液型
                _text_profile_blood.SetText(string.Empty, 0, false);

                // 出身
                _text_profile_birthplace.SetText(string.Empty, 0, false);

                // 趣味
                _text_profile_hobby.SetText(string.Empty, 0, false);

                // 声優名
                _text_profile_voice_actor.SetText(string.Empty, 0, false);
            }

			// ページ6
			if (_obj_info.Length > 5)
			{
				// キャラテキスト
				_text_chara_text.SetText(string.Empty, 0, false);
			}

            // Shows the requested page; an index at or past the page count falls back to page 0.
            ChangeInfo(a_index);
        }

        /// <summary>
        /// ランキングデータの反映
        /// </summary>
        /// <param name="a_chara_id"></param>
        public void UpdateRankingData(int a_chara_id)
        {
            // These locals shadow the fields, so the panel's stored _chara_data is not changed
            // here. Total fans come from the character data and monthly fans from the ranking
            // cache, so the cache must already hold this character.
            StdChara.CharaDataEx _chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id);
            GameLib.CharaRankingData _ranking_data = GameLib.GameMgr.GetInstance().GetCharaRankingData(a_chara_id);

            _text_get_fan_this_month.SetText(_ranking_data._this_month_fan.ToString(), 0, true);
            _text_get_fan_last_month.SetText(_ranking_data._last_month_fan.ToString(), 0, true);
            _text_get_fan_total.SetText(_chara_data._fan.ToString(), 0, true);
            // The rank values are already strings and are shown as given.
            _text_chara_rank.SetText(_ranking_data._this_chara_rank, 0, true);
            _text_contribute_rank.SetText(_ranking_data._contribute_rank, 0, true);
		}

		/// <summary>
		/// ページ切り替え
		/// </summary>
		/// <param name="a_index"></param>
		public void ChangeInfo(int a_index)
        {
            // Wraps to page 0 past the last page.
            a_index = a_index >= _obj_info.Length ? 0 : a_index;
            // While voting has started, the ranking page is skipped: a step from page 1 lands on 2
            // and is moved on to 3.
            if (a_index == 2 && UserInfo.GetInstance().VoteStartFlg != 0)
            {
                a_index = 3;
            }
            _index = a_index;
            for (int i = 0; i < _obj_info.Length; i++)
            {
                // Pages 2 and 3 can share one indicator. Page 3 is processed after page 2, so the
                // shared indicator ends active when page 3 is current.
                _obj_info[i].SetActive(i == _index);
                if (_status_num_obj.ContainsKey(i))
                    _status_num_obj[i].SetActive(i == _index);
            }

            // ランキングタブ
            if (_index == 2)
            {
                // 各情報取得
                GetDataRanking(_chara_data._chara_id);

            }
			// ゲーム記録
			else if (_index == 3)
			{
				// Run on the system MonoBehaviour, so the coroutine does not depend on this object
				// being active.
				GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LeagueCharaSdCoroutine());
			}
			// プロフィールタブ or テキストタブ
			else if (_index == 4 || _index == 5)
			{
				// プロフィール取得
				GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataProfileCoroutine(_chara_data._chara_id));
			}
		}

		/// <summary>
		/// ランキング情報取得開始
		/// </summary>
		/// <param name="a_chara_id"></param>
		public void GetDataRanking(int a_chara_id)
        {
            // Only a missing cache entry triggers a request; a cached entry is shown as is and is
            // not refreshed here.
            bool get_flg = false;

            GameLib.CharaRankingData _ranking_data = GameLib.GameMgr.GetInstance().GetCharaRankingData(a_chara_id);
            if (_ranking_data == null)
            {
                get_flg = true;
            }

            if (get_flg)
            {
                GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(GetDataRankingCoroutine(a_chara_id));
            }
            else
            {
                // 反映処理
                UpdateRankingData(a_chara_id);
            }
        }

        /// <summary>
        /// ランキング情報取得
        /// </summary>
        /// <param name="a_chara_id"></param>
        /// <returns></returns>
        private IEnumerator GetDataRankingCoroutine(int a_chara_id)
        {
            // Startup is called on each run, so the shared loader can be reused.
            _http_loader.Startup();
            _http_loader.AddRequest("get_chara_ranking", Common.GetWebServerURL("web/chara/get_chara_ranking.php"), new Dictionary<string, object>() { { "chara_id", a_chara_id } }, HttpRequest2.SIMPLE_MODE.NONE, true);
            _http_loader.StartRequest();

            while (!_http_loader.IsCmpAll()) yield return 0;
            Dictionary<string, object> ret_data = _http_loader.GetResponceData("get_chara_ranking");
            // Stores the ranking payload in the GameMgr cache; UpdateRankingData then reads it
            // back through GetCharaRankingData.
            GameLib.GameMgr.GetInstance().SetCharaRankingData(ret_data["chara_ranking_data"]);

            // 反映処理
            UpdateRankingData(a_chara_id);
        }

        private IEnumerator GetDataProfileCoroutine(int a_chara_id)
        {
            // The loading indicator appears only when the profile is not cached yet; the coroutine
            // then waits frame by frame until it arrives.
            if(GameLib.GameMgr.GetInstance().GetCharaProfData(a_chara_id) == null)
            {
                GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
                GameLib.GameMgr.GetInstance().ReadCharaProfDataRequest(a_chara_id);
                while(GameLib.GameMgr.GetInstance().GetCharaProfData(a_chara_id) == null) yield return 0;
                GameLib.GameMgr.GetInstance().EndIndicatorPanel();
            }

            // 反映処理
            UpdateProfileData(a_chara_id);
        }
        
        /// <summary>
        /// プロフィールデータの反映
        /// </summary>
        /// <param name="a_chara_id"></param>
        public void UpdateProfileData(int a_chara_id)
        {
            // Reads the profile of the character stored by SetParam. If it has not loaded yet,
            // nothing changes.
            GameLib.CharaProfData data = GameLib.GameMgr.GetInstance().GetCharaProfData(_chara_data._chara_id);
            if (data == null) return;
            // Only the visible tab is filled; switching to the other tab runs the coroutine again
            // and fills that one.
            if (_index == 4)
            {
                _text_profile_name.SetText(_chara_data._name, 0, false);
                _text_profile_nickname.SetText(data._nickname, 0, false);
                _text_profile_age.SetText(data._age, 0, false);
                _text_profile_height.SetText(data._hight, 0, false);
                _text_profile_weight.SetText(data._weight, 0, false);
                _text_profile_size.SetText(data._size, 0, false);
                _text_profile_birthday.SetText(data._birthday, 0, false);
                _text_profile_blood.SetText(data._blood, 0, false);
                _text_profile_birthplace.SetText(data._birthplace, 0, false);
                _text_profile_hobby.SetText(data._hobby, 0, false);
                _text_profile_voice_actor.SetText(data._voice_actor, 0, false);
            }
            else if(_index == 5)
            {
                // テキストタブの表示
                _text_chara_text.SetText(data._comment, 16, false);
            }
        }
		/// <summary>
		/// Waits one frame before showing the model, and shows it only if resources were loaded.
		/// </summary>
		private IEnumerator LeagueCharaSdCoroutine()
		{
			yield return 0;
			if (_resource_load) _league_chara.gameObject.SetActive(true);
		}
		/// <summary>
		/// パネル取得
		/// 管理ID
		/// </summary>
		/// <returns></returns>
		public CharaStatusInfoSkillUnit GetSkillUnit_fromManId(int a_man_id)
        {
            // Searches only the learned-skill slots, not the appearance or venus units. Empty
            // slots are skipped, the first matching _man_id wins, and the result is null when no
            // slot matches.
            foreach (CharaStatusInfoSkillUnit skill in _skill_slot)
            {
                if (skill.skill_data == null) continue;

                if (skill.skill_data._man_id == a_man_id)
                {
                    return skill;
                }
            }

            return null;
        }

    }
}
