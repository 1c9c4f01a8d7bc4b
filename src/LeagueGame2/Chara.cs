/*
 * Models one player in a league match. It holds stats, stamina, skills, match tallies and a field
 * position, and it answers the AI's and the match loop's questions about passing, shooting and
 * offside. SetData fills the chara from CharaDataEx. SetData_fromMetaObj and SetData_fromChara
 * restore saved in-match state, and Init and Startup bind the LeagueGame2 instance, build the map
 * dot and create the CharaAI. Each frame, PreUpdate zeroes every stat add-value and Update
 * re-applies sub-passive skill bonuses to this chara and to whichever teammates or opponents they
 * target. Update_PreMove runs the AI and Update_Move steps _pos toward _target_pos. An effective
 * stat combines its base, a position-fit multiplier, a formation rate and a flat add-value, and
 * stamina costs go through per-chara and per-side rates before AddStamina clamps and tallies them.
 */
namespace LeagueGame2
{
    using GameLib;
    using static StdChara;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// IsEnemy, IsBall, Startup, Reset, PreUpdate, Update and the move and event hooks are virtual.
    /// The base IsEnemy returns false, so a plain Chara takes the 1P branch for team id, stamina
    /// rate, uniform conversion, SP points and map dot template.
    /// </summary>
    public class Chara
    {
        /// <summary>
        /// Bit flags that GetPassListEx tests against each teammate. A candidate passes only when
        /// the set of flags it satisfies equals the requested set exactly, so every requested bit
        /// must hold. Asking for UP together with DOWN, or FRONT together with BACK, needs two
        /// opposite IsDir results at once and returns nobody.
        /// </summary>
        public enum PASS_FLG
        {
            NONE = 0,

            // 守備側から見た危険度
            NOTSAFE = 0x01,		// 危険
            SAFE = 0x02,		// 安全

            // 目標地点の座標上下関係
            UP = 0x04,			// 上
            DOWN = 0x08,		// 下

            // 進行方向から見た目標地点の位置関係
            FRONT = 0x10,		// 前方
            BACK = 0x20,		// 後方

            // 仰角付きパス
            SIDE_AREA_UP = 0x40,
            SIDE_AREA_DOWN = 0x80,
            /// <summary>
            /// Requesting both side-area bits needs the teammate to lie inside both
            /// Def.SIDE_PASS_AREA_UP and Def.SIDE_PASS_AREA_DOWN at once, because GetPassListEx
            /// demands every requested bit.
            /// </summary>
            SIDE_AREA_ALL = SIDE_AREA_UP | SIDE_AREA_DOWN,

            /// <summary>
            /// Set when the teammate passes IsShootRange with the stamina check on and the shoot
            /// range scaled by 0.6.
            /// </summary>
            SHOOT_RANGE = 0x100,
        };

        public enum PASS_DIR_TYPE
        {
            FRONT = 0,
            BACK,
            UP,
            DOWN,
        }

        /// <summary>
        /// Bits that SetPlayGame ORs into _is_play_game, so a chara that played both halves holds
        /// FIRST | SECOND = 3. The alias names reuse the same two values and compare equal to them.
        /// </summary>
        public enum PLAY_GAME_FLAG
        {
            NONE = 0,
           FIRST = 0x0001,
           SECOND = 0x0002,
           PLAY_GAME_1 = FIRST, PLAY_GAME_2 = SECOND,			// 旧名.
           OnlyFirstHalf = FIRST, OnlySecondHalf = SECOND,	// 旧名.
        }

        /// <summary>
        /// League-side id taken from CharaDataEx.GetLeagueManId. It forms the asset tag in
        /// GetWorkAssetCtrlKey and prefixes ToString and the stamina log line.
        /// </summary>
        private int _lg_man_id;
        /// <summary>
        /// Field position in the 1050 by 680 space that ClampPos, Update_Move and GetCalcInvadeRate
        /// all use. The field is public, so code that writes it directly leaves _target_pos
        /// unchanged, unlike SetPos.
        /// </summary>
        public Vector2 _pos;
        /// <summary>
        /// Position before the last move step; GetDir takes the facing from _pos minus this value.
        /// </summary>
        protected Vector2 _pos_old;
        /// <summary>
        /// Point that Update_Move walks toward after the AI clamps it. SetPos overwrites it with
        /// the new position, so a teleport does not make the chara walk back.
        /// </summary>
        public Vector2 _target_pos;
        /// <summary>
        /// Formation slot and its modifiers. GetShootRange, GetSpeed, GetSpeedPlain,
        /// GetFormationPos and GetCalcPositionProperLv dereference it with no null check, so
        /// Startup must set it first; Startup substitutes a new FormationData when given null.
        /// </summary>
        public FormationData _formation_data;
        public Vector2 _formation_offset_pos;

        protected int _man_id;
        protected string _name;
        /// <summary>
        /// Running total of stamina removed through AddStamina with a negative value. It counts the
        /// requested amount before clamping and is saved under use_stamina.
        /// </summary>
        protected int _use_stamina;
        protected int _stamina;
        protected int _stamina_max;
        /// <summary>
        /// Recovery per UpdateStaminaRec call before add-values; GetStaminaRec adds
        /// _stamina_rec_base_add_val and floors the sum at 0.
        /// </summary>
        protected int _stamina_rec_base;
        /// <summary>
        /// Fractional extra on top of a normal action cost: 0.1 means ten percent more and a
        /// negative value lowers the cost. PreUpdate zeroes it and sub-passive STAMINA_USE nodes
        /// rebuild it every frame.
        /// </summary>
        protected float _stamina_use_rate_add_val;
        /// <summary>
        /// Fractional extra applied only to skill costs in GetCalcUseSkillStamina, on top of
        /// _stamina_use_rate_add_val. It is zeroed and rebuilt each frame like the other
        /// add-values.
        /// </summary>
        protected float _skill_stamina_use_rate_add_val;
        protected int _shoot_base;
        protected int _pass_base;
        protected int _tec_base;
        protected int _dribble_base;
        /// <summary>
        /// Flat bonuses added after the multiplied base in GetShoot, GetPass, GetTec and
        /// GetDribble. PreUpdate resets them to zero and Update accumulates them again, possibly
        /// through another chara's sub-passive skill targeting this one.
        /// </summary>
        protected int _shoot_base_add_val;
        protected int _pass_base_add_val;
        protected int _tec_base_add_val;
        protected int _dribble_base_add_val;
        protected int _stamina_rec_base_add_val;
        protected int _lv;
        protected int _rare;
        protected int _condition;
        protected int _chara_id;
        /// <summary>
        /// Steals since the last ResetKickOff. AddBallGetCnt also adds to _total_ball_get_cnt,
        /// which nothing in this class clears.
        /// </summary>
        protected int _ball_get_cnt;
        protected int _total_ball_get_cnt;
        /// <summary>
        /// Read back by both GetAISkillUsePer and GetSkillUsePer; the two return the same value.
        /// </summary>
        protected int _ai_skill_use_per;
        protected int _shoot_cnt;
        protected int _shoot_success_cnt;
        protected int _fan;
        /// <summary>
        /// Per-chara AI factor. Init draws it as a league random value times 0.1, so a draw of 9
        /// gives 0.9. Save data carries it and SetData_fromChara restores it, so a reloaded match
        /// keeps the same value, and CharaAI receives it on creation or through SetIndividualVal.
        /// </summary>
        protected float _ai_individual_val;
        /// <summary>
        /// Position-fit multiplier that UpdateInvolved_WithPositonChanage sets to 1 plus 0.05 per
        /// proper level. It stays 0 until that runs, so before Startup each effective stat getter
        /// returns its add-value, or 1 when that is not positive.
        /// </summary>
        protected float _bounus_proper_rate;
        protected Sprite _icon_img;
        protected Sprite _cutin_sprite;
        protected Sprite _head_sprite;
        protected CharaDataEx _chara_data_ex;
        protected CharaDataM _chara_data_m;
        protected float _speed;
        protected float _pass_range_base;
        protected float _shoot_range_base;
        protected bool _is_pressure;

        /// <summary>
        /// Created by ResetCharaAI. Update, Update_PreMove, Update_Move, Update_Event, IsShoot and
        /// GetText call it with no null check, so they require Startup or ResetCharaAI first.
        /// </summary>
        protected CharaAI _ai;
        protected CharaGauge _chara_gauge;
        protected CmdNode _cmd_node;

        protected int _cmd_success_per;
        protected bool _is_cmd_success;
        protected TextUnit _debug_text_obj;

        /// <summary>
        /// Every usable skill: the learned ones, the appearance skill when its IsUse is true, and
        /// the venus skill. _active_type_skill_list is the subset whose runtime type is exactly
        /// SkillDataActive.
        /// </summary>
        protected List<SkillData> _skill_list = new List<SkillData>();
        protected List<SkillDataActive> _active_type_skill_list = new List<SkillDataActive>();
        /// <summary>
        /// Maps skill id to use count. SetData_fromMetaObj fills it from save data and
        /// GetUseSkillCount fills it from the live skills, and another chara's SetData_fromChara
        /// reads it to restore counts.
        /// </summary>
        protected Dictionary<int, int> _temp_use_skill_ary = new Dictionary<int, int>();
        protected ActionPointBonusCharaData _action_point_bonus_chara_data;

        /// <summary>
        /// -1 is the starting value of member_index and of each numeric exchange field. SetExchange
        /// keeps _exchange_order when passed -1.
        /// </summary>
        protected int _member_index = -1;
        protected int _exchange_order = -1;
        protected int _exchange_field = -1;
        protected int _exchange_bench = -1;
        protected string _exchange_chara_man_id = string.Empty;
        protected int _exchange_stamina = -1;
        protected string _exchange_time = string.Empty;

        protected int _is_play_game;

        /// <summary>
        /// Non-null while this chara holds the ball. IsBall tests only this reference, and GetSpeed
        /// slows the chara while it is set.
        /// </summary>
        public Ball _ball;
        protected LeagueGame2 _league;

        /// <summary>
        /// This chara's own clone of the 1P or 2P dot template, made in Startup; Update moves it to
        /// GetMapX and GetMapY each frame.
        /// </summary>
        protected GameObject _map_dot;
        protected GameObject _map_dot_debug;
        protected GameObject _map_dot_text_obj;
        protected TextUnit _map_dot_text_unit;
        protected GameObject _map_ball_active;

        /// <summary>
        /// Freeze timer. While it is above 0, IsAction and IsFreeze report the chara as frozen, and
        /// Update_Move subtracts GetGameSpeedRate instead of moving. It is a float so that
        /// fractional speed rates can drain it, though SetStopCnt takes an int.
        /// </summary>
        protected float _stop_cnt;

        /// <summary>
        /// Raised by LoadStartDemoResource and lowered by UnloadDemoResource; nothing in this class
        /// reads it.
        /// </summary>
        protected int _demo_data_ref_cnt;

        /// <summary>
        /// Each stat and stamina setter passes its new value to SetValue here, and UpdateValueCheck
        /// passes the current fields to UpdateCheck every Update. GetValueError reports what the
        /// checker flags. A field written directly, without its setter, skips the SetValue side.
        /// </summary>
        protected ValueChecker _value_checker = new ValueChecker();

        private int _uniform_id;


        public Chara()
        {
        }

        /// <summary>
        /// Binds the league and draws _ai_individual_val. Startup sets _league again, but the
        /// random draw happens only here.
        /// </summary>
        public void Init(LeagueGame2 league)
        {
            _league = league;
            _ai_individual_val = _league.GetRandVal(7, 12) * 0.1f;
        }

        public override string ToString()
        {
            // For league id 3 and name "A" this yields "3:A:" followed by the default object text.
            return _lg_man_id + ":" + _name + ":" + base.ToString();
        }

		public int member_index
		{
			get { return _member_index; }
			set { _member_index = value; }
		}
		
        /// <summary>
        /// ORs rather than assigns, so marking the second half after the first gives 3, and no call
        /// here clears a bit. Only SetData_fromMetaObj and SetData_fromChara overwrite the whole
        /// value.
        /// </summary>
        public void SetPlayGame(Chara.PLAY_GAME_FLAG a_play_game)
        {
            _is_play_game |= (int)a_play_game;
        }
        public int GetPlayGame()
        {
            return _is_play_game;
        }

        public int exchange_order
		{
			get { return _exchange_order; }
		}
		
        public int exchange_field
		{
			get { return _exchange_field; }
		}

        public int exchange_bench
		{
			get { return _exchange_bench; }
		}

        public string exchange_chara_man_id
		{
			get { return _exchange_chara_man_id; }
		}

        public int exchange_stamina
		{
			get { return _exchange_stamina; }
		}
		
        public string exchange_time
		{
			get { return _exchange_time; }
		}

        /// <summary>
        /// Loads stats and skills from a CharaDataEx and keeps a reference to it, which later
        /// getters dereference. It appends to both skill lists without clearing them, so a second
        /// call on the same instance lists every skill twice.
        /// </summary>
        public void SetData(CharaDataEx src)
        {
            GameMgr gmr = GameMgr.GetInstance();

            //--------------------------
            // データをセットする
            //--------------------------
            _man_id = src._man_id;
            _name = src._name;
            // Current and maximum stamina both come from src._stamina, so the chara starts full.
            SetStamina(src._stamina);
            SetStaminaMax(src._stamina);
            SetShootBase(src._shoot);
            SetDribbleBase(src._dribble);
            SetPassBase(src._pass);
            SetTecBase(src._technic);
            _stamina_rec_base = src._recovery;
            _condition = src.GetCondition();
            _chara_id = src._chara_id;
            _ai_skill_use_per = src._ai_skill_use_per;
            _rare = src._rarity;
            _chara_data_ex = src;
            // Master data looked up by chara id; GetUniformId3 dereferences it.
            _chara_data_m = gmr.GetCharaDataM(_chara_id);

            // Map speed is derived from the dribble base, and the shoot range below from the shoot
            // base, so both bases must be set before these lines.
            SetSpeed(LeagueUtil.GetCalcCharaMapMoveSpeed(_dribble_base));
            _lg_man_id = src.GetLeagueManId();
            // Every chara starts with the same pass range of 400 map units; SetPassRange can
            // change it later.
            _pass_range_base = 400f;
            _shoot_range_base = LeagueUtil.GetCalcCharaShootRangeBase(_shoot_base);
            _stamina_rec_base = 5;
            //--------------------------
            // スキルデータを取得する
            //--------------------------
            foreach (var v in src._lern_skill)
            {
                // Null entries stand for skills not yet learned and are skipped.
                if (v == null)
                {
                    // 未習得
                    continue;
                }

                _skill_list.Add(v);
            }

            // 見た目スキル
            if (src._now_appearance_data._skill_data != null)
            {
                // SetCharaData runs before IsUse is read, so whether the appearance skill counts
                // can depend on this chara's data.
                src._now_appearance_data._skill_data.SetCharaData(src);

                if (src._now_appearance_data._skill_data.IsUse == true)
                {
                    _skill_list.Add(src._now_appearance_data._skill_data);
                }
            }

            if (src._venus_skill != null)
            {
                _skill_list.Add(src._venus_skill);
            }

            // The exact type comparison leaves subclasses of SkillDataActive out of the active
            // list, and it also means the as-cast below never yields null.
            foreach (var v in _skill_list)
            {
                if (v.GetType() != typeof(SkillDataActive))
                {
                    continue;
                }

                _active_type_skill_list.Add(v as SkillDataActive);
            }
        }

        /// <summary>
        /// Builds the asset tag shared by loading, polling and release. For league id 12 it is
        /// LeagueGame2.ASSET_KEY followed by "_chara_12", and the static form works without a Chara
        /// instance.
        /// </summary>
        public static string GetWorkAssetCtrlKey(int lgman_id)
        {
            return LeagueGame2.ASSET_KEY + "_chara_" + lgman_id;
        }

        public string GetWorkAssetCtrlKey()
        {
            return GetWorkAssetCtrlKey(GetLgManId());
        }

        /// <summary>
        /// Starts the cut-in load under this chara's asset tag and raises the reference count.
        /// Callers poll IsCmpLoadDemoResource, call SetupDemoResource to fetch the sprite, and
        /// finish with UnloadDemoResource.
        /// </summary>
        public void LoadStartDemoResource()
        {
            _demo_data_ref_cnt++;

            GameAssetMgr gam = GameAssetMgr.GetInstance();
            string tag_name = GetWorkAssetCtrlKey();
            // The costume comes from GetCostumeCutin, so an enemy whose costume is 0 loads costume
            // 99 instead.
            gam.StartLoadAsset_CharaCutin_ToMemory(_league, GetCharaId(), GetPose(), GetCostumeCutin(), tag_name);
        }

        public int GetAISkillUsePer()
        {
            return _ai_skill_use_per;
        }

        /// <summary>
        /// Fetches the cut-in sprite once loading has finished. The sprite is stored even when
        /// null, and GetCutInTex then returns null as well.
        /// </summary>
        public void SetupDemoResource()
        {
            GameAssetMgr gam = GameAssetMgr.GetInstance();
            string tag_name = GetWorkAssetCtrlKey();
            Sprite sprite = gam.Load2_chara_cutin<Sprite>(GetCharaId(), GetPose(), GetCostumeCutin(), 0);

            if (sprite == null)
            {
                Common.Log2("cutin_sprite:NULL");
            }
            else
            {
                Common.Log2("cutin_sprite:OK");
            }

            SetCutInSprite(sprite);
        }

        /// <summary>
        /// True once the asset manager reports that the load under this chara's tag has ended.
        /// </summary>
        public bool IsCmpLoadDemoResource()
        {
            GameAssetMgr gam = GameAssetMgr.GetInstance();
            string tag_name = GetWorkAssetCtrlKey();

            if (gam.IsEndLoadAsset(tag_name) == false)
            {
                return false;
            }

            Common.Log2("load_ok:" + tag_name);

            return true;
        }

        /// <summary>
        /// The release is issued on every call whatever the value of _demo_data_ref_cnt, and the
        /// cut-in sprite reference is cleared afterward.
        /// </summary>
        public void UnloadDemoResource()
        {
            _demo_data_ref_cnt--;

            GameAssetMgr gam = GameAssetMgr.GetInstance();
            string tag_name = GetWorkAssetCtrlKey();
            gam.ReleaseAsset(tag_name);

            SetCutInSprite(null);
        }

        public int GetSkillUsePer()
        {
            return _ai_skill_use_per;
        }

        /// <summary>
        /// Restores in-match state from a saved dictionary that uses the keys CreateDictionary
        /// writes. Every key is optional, and an absent key leaves the current value. Values are
        /// parsed from ToString, so numbers and numeric strings both work, while a non-numeric
        /// string throws FormatException.
        /// </summary>
        public void SetData_fromMetaObj(IDictionary<string, object> dic)
        {
            if (dic.ContainsKey("man_id"))
            {
                _man_id = int.Parse(dic["man_id"].ToString());
            }

            if (dic.ContainsKey("stamina"))
            {
                // SetStamina does not clamp, so a saved stamina above a saved stamina_max is kept
                // as given.
                SetStamina(int.Parse(dic["stamina"].ToString()));
            }

            if(dic.ContainsKey("stamina_max"))
            {
                SetStaminaMax(int.Parse(dic["stamina_max"].ToString()));
            }

            if (dic.ContainsKey("fan"))
            {
                _fan = int.Parse(dic["fan"].ToString());
            }

            if (dic.ContainsKey("ball_get_cnt"))
            {
                _ball_get_cnt = int.Parse(dic["ball_get_cnt"].ToString());
            }

            if (dic.ContainsKey("total_ball_get_cnt"))
            {
                _total_ball_get_cnt = int.Parse(dic["total_ball_get_cnt"].ToString());
            }

            if (dic.ContainsKey("shoot_cnt"))
            {
                _shoot_cnt = int.Parse(dic["shoot_cnt"].ToString());
            }

            if (dic.ContainsKey("shoot_success_cnt"))
            {
                _shoot_success_cnt = int.Parse(dic["shoot_success_cnt"].ToString());
            }

            if (dic.ContainsKey("is_play_game"))
            {
                // Replaces all play-half bits at once, unlike SetPlayGame, which only adds bits.
                _is_play_game = int.Parse(dic["is_play_game"].ToString());
            }

            if (dic.ContainsKey("condition"))
            {
                _condition = int.Parse(dic["condition"].ToString());
            }

            if (dic.ContainsKey("member_index"))
            {
                _member_index = int.Parse(dic["member_index"].ToString());
            }

            // A present use_skill_cnt replaces the whole map instead of merging with it. Its keys
            // are skill ids written as strings.
            if (dic.ContainsKey("use_skill_cnt"))
            {
                _temp_use_skill_ary = new Dictionary<int,int>();
                IDictionary<string, object> use_skill = dic["use_skill_cnt"] as IDictionary<string, object>;

                foreach (var v in use_skill)
                {
                    int skill_id = int.Parse(v.Key);
                    int cnt = int.Parse(v.Value.ToString());
                    _temp_use_skill_ary.Add(skill_id, cnt);
                }
            }

            // Starts from the current position, so a save holding only x or only y keeps the other
            // coordinate. SetPos then resets the target to the same point.
            Vector2 v_pos = _pos;
            if (dic.ContainsKey("x"))
            {
                v_pos.x = float.Parse(dic["x"].ToString());
            }

            if (dic.ContainsKey("y"))
            {
                v_pos.y = float.Parse(dic["y"].ToString());
            }

            SetPos(v_pos);

            if (dic.ContainsKey("exchange_order"))
            {
                _exchange_order = int.Parse(dic["exchange_order"].ToString());
            }

            if (dic.ContainsKey("exchange_field"))
            {
                _exchange_field = int.Parse(dic["exchange_field"].ToString());
            }

            if (dic.ContainsKey("exchange_bench"))
            {
                _exchange_bench = int.Parse(dic["exchange_bench"].ToString());
            }

            if (dic.ContainsKey("exchange_chara_man_id"))
            {
                _exchange_chara_man_id = dic["exchange_chara_man_id"].ToString();
            }

            if (dic.ContainsKey("exchange_stamina"))
            {
                _exchange_stamina = int.Parse(dic["exchange_stamina"].ToString());
            }

            if (dic.ContainsKey("exchange_time"))
            {
                _exchange_time = dic["exchange_time"].ToString();
            }

            if (dic.ContainsKey("ai_individual_val"))
            {
                _ai_individual_val = float.Parse(dic["ai_individual_val"].ToString());
            }
        }

        /// <summary>
        /// Debug-tool override of identity and base stats. Unlike SetData it does not recompute
        /// speed or shoot range from the new dribble and shoot values.
        /// </summary>
        public void SetData_fromDebugToolMetaObj(IDictionary<string, object> dic)
        {
            if (dic.ContainsKey("chara_id"))
            {
                _chara_id = int.Parse(dic["chara_id"].ToString());
            }

            if (dic.ContainsKey("name"))
            {
                _name = dic["name"].ToString();
            }

            if (dic.ContainsKey("rarity"))
            {
                _rare = int.Parse(dic["rarity"].ToString());
            }

            if(dic.ContainsKey("shoot"))
            {
                SetShootBase(_shoot_base = int.Parse(dic["shoot"].ToString()));
            }

            if(dic.ContainsKey("dribble"))
            {
                SetDribbleBase(_dribble_base = int.Parse(dic["dribble"].ToString()));
            }
        
            if(dic.ContainsKey("pass"))
            {
                SetPassBase(_pass_base = int.Parse(dic["pass"].ToString()));
            }

            if(dic.ContainsKey("technic"))
            {
                SetTecBase(_tec_base = int.Parse(dic["technic"].ToString()));
            }

            if(dic.ContainsKey("stamina"))
            {
                SetStamina(int.Parse(dic["stamina"].ToString()));
            }
        }

        // このキャラクターに形式にチームリンクキャラクターの形式を変換する。
        public void SetData_fromChara(Chara src)
        {
            // Copies per-match state from another Chara while keeping this instance's skills, base
            // stats and CharaDataEx. Stamina and maximum stamina go through their setters, so the
            // value checker sees them.
            SetStamina(src._stamina);
            SetStaminaMax(src._stamina_max);
            _fan = src._fan;
            _shoot_cnt = src._shoot_cnt;
            _ball_get_cnt = src._ball_get_cnt;
            _total_ball_get_cnt = src._total_ball_get_cnt;
            _shoot_success_cnt = src._shoot_success_cnt;
            _is_play_game = src._is_play_game;

            // Use counts are matched by skill id against the source's stored map. Skills with no
            // entry keep their current count, and entries for skills this chara lacks are ignored.
            for (int i = 0; i < _active_type_skill_list.Count; ++i)
            {
                if (src._temp_use_skill_ary.ContainsKey(_active_type_skill_list[i]._skill_id))
                {
                    _active_type_skill_list[i].ActiveData.SetUseCount(src._temp_use_skill_ary[_active_type_skill_list[i]._skill_id]);
                }
            }

            _exchange_order = src.exchange_order;
            _exchange_field = src.exchange_field;
            _exchange_bench = src.exchange_bench;
            _exchange_chara_man_id = src.exchange_chara_man_id;
            _exchange_stamina = src.exchange_stamina;
            _exchange_time = src.exchange_time;
            // SetPos also moves the target, so the chara stays at the restored spot.
            SetPos(src._pos);

            _ai_individual_val = src._ai_individual_val;
            // The AI already exists if Startup has run, so the restored factor is pushed into it
            // here; otherwise ResetCharaAI passes it on creation.
            if (_ai != null)
            {
                _ai.SetIndividualVal(_ai_individual_val);
            }
        }

        public List<SkillDataActive> GetActiveTypeSkillList()
        {
            return _active_type_skill_list;
        }

        /// <summary>
        /// True if any active skill of one of the given types can be used now. A shoot skill also
        /// needs the chara within unscaled shoot range, and stamina must cover the scaled cost from
        /// GetCalcUseSkillStamina. Unlike the GetSkill_SP_* lookups, it checks neither whether SP
        /// actions are enabled nor the league SP points.
        /// </summary>
        public bool IsUseSkill_Ok(params SkillDataActive.SKILL_TYPE[] type_ary)
        {
            foreach (var v in _active_type_skill_list)
            {
                if (!v.IsSkillTypeOR(type_ary))
                {
                    continue;
                }

                if (v.IsSkill_Shoot())
                {
                    if (!IsShootRange(false, 1))
                    {
                        continue;
                    }
                }

                if (GetStamina() >= GetCalcUseSkillStamina(v))
                {
                    return true;
                }
            }

            return false;
        }

        // ユニフォームIDを取得。ポジションによって違う色にしたい場合はisキーパーを指定してください。
        public int GetUniformId(CHARA_UNIFORM_INDEX chara_uniform_index = CHARA_UNIFORM_INDEX.AUTO)
        {
            // AUTO resolves to the GK or NORMAL entry according to IsKeeper. Without a CharaDataEx
            // the id stays 0, and the enemy conversion below still applies to that 0.
            int uniform_id = 0;

            if (_chara_data_ex != null)
            {
                if (chara_uniform_index == CHARA_UNIFORM_INDEX.AUTO)
                {
                    if (IsKeeper())
                    {
                        uniform_id = _chara_data_ex.GetUniformId(CHARA_UNIFORM_INDEX.GK);
                    }
                    else
                    {
                        uniform_id = _chara_data_ex.GetUniformId(CHARA_UNIFORM_INDEX.NORMAL);
                    }
                }
                else
                {
                    uniform_id = _chara_data_ex.GetUniformId(chara_uniform_index);
                }
            }

            // 相手のチームだった場合、違う色に変換してあげる。
            if (IsEnemy() && _league != null)
            {
                uniform_id = _league.GetCnvEnemyUniformId(uniform_id);
            }

            return uniform_id;
        }

        public void SetCharaGauge(CharaGauge gauge)
        {
            _chara_gauge = gauge;
        }

        public CharaGauge GetCharaGauge()
        {
            return _chara_gauge;
        }

        /// <summary>
        /// Snapshot for saving. It holds every key SetData_fromMetaObj reads plus global_man_id,
        /// owner_user_id, is_rental, use_stamina, btl_point and btl_point_base, which that method
        /// ignores. GetGlobalManId, GetOwnerUserId and IsRental dereference _chara_data_ex, so this
        /// needs a chara set up through SetData. The GetUseSkillCount call also updates the stored
        /// count map.
        /// </summary>
        public IDictionary CreateDictionary()
        {
            var ret = new Dictionary<string, object>
                        {
                        {"man_id", this.GetManId()},
                        {"global_man_id", this.GetGlobalManId()},
                        {"owner_user_id", this.GetOwnerUserId()},
                        {"is_rental", this.IsRental() ? 1 : 0},
                        {"stamina", this._stamina.ToString()},
                        {"stamina_max", this._stamina_max.ToString()},
                        {"fan", this.GetFan()},
                        {"shoot_cnt", this.GetShootCnt()},
                        {"shoot_success_cnt", this.GetShootSuccessCnt()},
                        {"use_stamina", this.GetUseStamina()},
                        {"ball_get_cnt", this._ball_get_cnt},
                        {"total_ball_get_cnt", this._total_ball_get_cnt},
                        {"condition", this._condition},
                        {"is_play_game", this._is_play_game},
                        {"member_index", this.member_index},
                        {"use_skill_cnt", this.GetUseSkillCount(true)},
                        {"exchange_order", this.exchange_order},
                        {"exchange_field", this.exchange_field},
                        {"exchange_bench", this.exchange_bench},
                        {"exchange_chara_man_id", this.exchange_chara_man_id},
                        {"exchange_stamina", this.exchange_stamina},
                        {"exchange_time", this.exchange_time},
                        {"x", this._pos.x},
                        {"y", this._pos.y},
                        {"ai_individual_val", this._ai_individual_val},
                        {"btl_point", this.GetBtlPoint()},
                        {"btl_point_base", this.GetBtlPointBase()}
            };
            return ret;
        }

        #region("キャラ情報取得系")
        /// <summary>
        /// Sum of the four effective stats. Each is at least 1, so the result is at least 4.
        /// </summary>
        public int GetBtlPoint()
        {
            return GetShoot() +
                GetDribble() +
                GetPass() +
                GetTec() +
                0;
        }

        /// <summary>
        /// Sum of the raw bases, with no position-fit, formation or add-value adjustments.
        /// </summary>
        public int GetBtlPointBase()
        {
            return GetShootBase() +
                GetDribbleBase() +
                GetPassBase() +
                GetTecBase() +
                0;
        }
        #endregion

        public void SetPressure(bool enable)
        {
            _is_pressure = enable;
        }

        public bool IsPressure()
        {
            return _is_pressure;
        }

        public int GetCharaId()
        {
            return _chara_id;
        }

        public int GetCostume()
        {
            if (_chara_data_ex != null)
            {
                return _chara_data_ex._costume;
            }

            return 0;
        }

        /// <summary>
        /// An enemy whose costume is 0 gets costume 99 for its cut-in, so the two sides can use
        /// different images; own-side charas keep 0.
        /// </summary>
        public int GetCostumeCutin()
        {
            int costume_id = GetCostume();
            if (costume_id == 0)
            {
                if (IsEnemy() == true)
                {
                    costume_id = 99;
                }
            }

            return costume_id;
        }

        public int GetPose()
        {
            if (_chara_data_ex != null)
            {
                return _chara_data_ex._pose;
            }

            return 0;
        }

        public int GetLgManId()
        {
            return _lg_man_id;
        }

        public CharaDataEx GetCharaData()
        {
            return _chara_data_ex;
        }

        public int GetManId()
        {
            return _man_id;
        }

        /// <summary>
        /// Dereferences _chara_data_ex with no null check, as do GetOwnerUserId and IsRental, so it
        /// needs SetData first.
        /// </summary>
        public string GetGlobalManId()
        {
            return _chara_data_ex.GetGlobalManId();
        }

        public int GetLv()
        {
            return _lv;
        }

        public int GetRare()
        {
            return _rare;
        }

        public int GetOwnerUserId()
        {
            return _chara_data_ex._user_id;
        }

        public bool IsRental()
        {
            return _chara_data_ex.IsRental;
        }
        public void SetHeadSprite(Sprite sprite)
        {
            _head_sprite = sprite;
        }

        public Sprite GetHeadSprite()
        {
            return _head_sprite;
        }

        /// <summary>
        /// Null when no head sprite has been set; otherwise the texture behind the sprite.
        /// </summary>
        public Texture2D GetHeadTex()
        {
            if (_head_sprite != null)
            {
                return _head_sprite.texture;
            }

            return null;
        }

        public void SetCutInSprite(Sprite sprite)
        {
            _cutin_sprite = sprite;
        }

        // カットインのテクスチャを取得
        public Texture2D GetCutInTex()
        {
            if (_cutin_sprite != null)
            {
                return _cutin_sprite.texture;
            }

            return null;
        }

        public Sprite GetCutInSprite()
        {
            return _cutin_sprite;
        }

        // ユニフォームのテクスチャリストを取得
        public List<Texture2D> GetUniformTextureList()
        {
            // With Def.ENABLE_UNIFORM3, the uniform is looked up by the string id from
            // GetUniformId3 in the league's CharaUniform3 manager; otherwise by the integer id
            // from GetUniformId. A uniform that is not found yields an empty list rather than
            // null.
            if (Def.ENABLE_UNIFORM3)
            {
                UNIFORM_COLOR_TYPE uniform_color_type = UNIFORM_COLOR_TYPE.TYPE_0;

                if (_league != null)
                {
                    uniform_color_type = _league.GetUniformColorType(this);
                }
                
                string uniform_id = GetUniformId3(uniform_color_type);
                
                CharaUniform3 charauniform3 = _league.GetCharaUniform3Mgr().GetCharaUniform(uniform_id);
                if(charauniform3 == null)
                {
                    return new List<Texture2D>();
                }
                return charauniform3.GetTexList();
            }

            int uniform_id0 = GetUniformId(CHARA_UNIFORM_INDEX.AUTO);
            CharaUniform uni = _league.GetCharaUniformMgr().GetCharaUniform(uniform_id0);
            if (uni == null)
            {
                return new List<Texture2D>();
            }
            return uni.GetTexList();
        }

        /// <summary>
        /// Side is decided only by IsEnemy: enemies are TEAM_2P and everyone else is TEAM_1P.
        /// </summary>
        public int GetTeamId()
        {
            if (IsEnemy())
            {
                return (int)LeagueGame2.TEAM_ID.TEAM_2P;
            }

            // 自分チーム
            return (int)LeagueGame2.TEAM_ID.TEAM_1P;
        }

        public Sprite GetIconSprite()
        {
            return _icon_img;
        }

        public void SetIconSprite(Sprite sprite)
        {
            _icon_img = sprite;
        }

        /// <summary>
        /// Fraction of the 1050-wide field covered toward the side GetGoalDir_X points to. With a
        /// non-negative goal direction, x = 945 gives 0.9; with a negative one, x = 105 gives 0.9.
        /// IsShootRange treats 0.9 or more as within range.
        /// </summary>
        public float GetCalcInvadeRate()
        {
            float invade_rate = 0.0f;

            // 自分チームゴール
            if (GetGoalDir_X(1) >= 0)
            {
                invade_rate = _pos.x / 1050f;
            }
            // 相手ゴール
            else
            {
                invade_rate = 1.0f - (_pos.x / 1050f);
            }

            return invade_rate;
        }

        /// <summary>
        /// Looks up the team AI by the side from GetTeamId.
        /// </summary>
        public TeamAI GetTeamAI()
        {
            return _league.GetTeamAI(GetTeamId());
        }

        public CharaAI GetCharaAI()
        {
            return _ai;
        }

        #region("パス距離関連")
        public void SetPassRange(float val)
        {
            _pass_range_base = val;
        }

        /// <summary>
        /// Returns the same field as GetPassRangeBase; no modifier is applied.
        /// </summary>
        public float GetPassRange()
        {
            return _pass_range_base;
        }

        public float GetPassRangeBase()
        {
            return _pass_range_base;
        }

        /// <summary>
        /// Ten percent longer than the normal pass range: 400 becomes 440. GetCornerKickPassList
        /// uses it.
        /// </summary>
        public float GetCornerKickPassRange()
        {
            return GetPassRange() * 1.1f;
        }
        #endregion

        #region("シュート距離関連")
        /// <summary>
        /// シュートの射程距離をセットする。
        /// </summary>
        /// <param name="val"></param>
        public void SetShootRangeBase(float val)
        {
            _shoot_range_base = val;
        }

        /// <summary>
        /// シュートの射程距離を取得する。
        /// </summary>
        /// <returns></returns>
        public float GetShootRange()
        {	
            // Adds the formation's shoot range bonus to the base and dereferences _formation_data,
            // so it needs Startup first.
            return _shoot_range_base + _formation_data.GetShootRange();
        }

        /// <summary>
        /// シュートの射程距離の裸の距離を取得する。
        /// </summary>
        /// <returns></returns>
        public float GetShootRangeBase()
        {
            return _shoot_range_base;
        }

        /// <summary>
        /// Base radius 40, doubled to 80 for DF_CB and raised to 60 for DF_SB and MF_DMF; all other
        /// positions keep 40. GetBtlHitRadius and GetShootDecayRadius follow the same pattern with
        /// their own bases and factors.
        /// </summary>
        public float GetPassCutRadius()
        {
            float range = 40f;

            POSITION_TYPE pos_tp = GetPositionType();
            switch (pos_tp)
            {
                case POSITION_TYPE.DF_CB: range *= 2f; break;
                case POSITION_TYPE.DF_SB: range *= 1.5f; break;
                case POSITION_TYPE.MF_DMF: range *= 1.5f; break;
            }

            return range;
        }

        public float GetBtlHitRadius()
        {
            // Base 20: DF_CB gets 40, DF_SB and MF_DMF get 30, and all other positions keep 20.
            float range = 20f;

            POSITION_TYPE pos_tp = GetPositionType();
            switch (pos_tp)
            {
                case POSITION_TYPE.DF_CB: range *= 2f; break;
                case POSITION_TYPE.DF_SB: range *= 1.5f; break;
                case POSITION_TYPE.MF_DMF: range *= 1.5f; break;
            }

            return range;
        }

        public float GetShootDecayRadius()
        {
            // Base 25: DF_CB gets 32.5, DF_SB 30 and MF_DMF 27.5, with smaller factors than the
            // other two radii.
            float range = 25f;

            POSITION_TYPE pos_tp = GetPositionType();
            switch (pos_tp)
            {
                case POSITION_TYPE.DF_CB: range *= 1.3f; break;
                case POSITION_TYPE.DF_SB: range *= 1.2f; break;
                case POSITION_TYPE.MF_DMF: range *= 1.1f; break;
            }

            return range;
        }

        #endregion

        /// <summary>
        /// The int is stored in a float field that Update_Move drains by the game speed rate.
        /// </summary>
        public void SetStopCnt(int val)
        {
            _stop_cnt = val;
        }

        public void ResetStopCnt()
        {
            _stop_cnt = 0;
        }

        public void SetStaminaRec(int val)
        {
            _stamina_rec_base = val;
        }

        public void SetName(string val)
        {
            _name = val;
        }

        public string GetName()
        {
            return _name;
        }

        public void SetCondition(int val)
        {
            _condition = val;
        }

        public int GetCondition()
        {
            return _condition;
        }

        /// <summary>
        /// Sets the raw speed that GetSpeed and GetSpeedPlain multiply by 2.2, and records it with
        /// the value checker.
        /// </summary>
        public void SetSpeed(float val)
        {
            _speed = val;
            _value_checker.SetValue("_speed", _speed);
        }

        public void SetStaminaMax(int val)
        {
            _stamina_max = val;
            _value_checker.SetValue("_stamina_max", _stamina_max);
        }

        #region("ステータス判定")
        /// <summary>
        /// 何かアクションしていいかどうか？
        /// </summary>
        public bool IsAction()
        {
            // Either a freeze or empty stamina blocks actions, whereas IsFreeze checks only the
            // freeze.
            if (_stop_cnt > 0)
            {
                return false;
            }

            if (_stamina <= 0)
            {
                return false;
            }

            return true;
        }

        public bool IsFreeze()
        {
            if (_stop_cnt > 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        public CmdNode GetCmdNode()
        {
            return _cmd_node;
        }

        /// <summary>
        /// Stores the command and, by default, charges its use value through SubStaminaConsumption.
        /// That path applies the side's league rate but not this chara's _stamina_use_rate_add_val.
        /// </summary>
        public void SetCmdNode_UseStamina(CmdNode cmd_node, bool is_use_stamina = true)
        {
            SetCmdNode(cmd_node);

            if(is_use_stamina == true)
            {
                SetUseStamina_fromCmdNode(cmd_node);
            }
        }

        public void SetUseStamina_fromCmdNode(CmdNode cmd_node)
        {
            // The command's raw use value is passed on unscaled; SubStaminaConsumption applies the
            // only scaling.
            int base_val = cmd_node.GetUseVal();
            SubStaminaConsumption(base_val);
        }

        public void SetCmdNode(CmdNode cmd_node)
        {
            _cmd_node = cmd_node;
        }

        public float GetStopCnt()
        {
            return _stop_cnt;
        }

        #region("スタミナ")
        public float GetStaminaRate()
        {
            // Current over maximum: 30 of 120 gives 0.25.
            return GetStamina() / (float)GetStaminaMax();
        }

        public bool IsStaminaPinch()
        {
            // The comparison with Def.CHARA_STAMINA_PINCH_RATE is inclusive, so a ratio exactly at
            // the threshold counts as a pinch.
            if (GetStaminaRate() <= Def.CHARA_STAMINA_PINCH_RATE)
            {
                return true;
            }

            return false;
        }

        public int GetStaminaRec()
        {
            // The floor at 0 keeps a large negative add-value from turning recovery into a drain
            // through UpdateStaminaRec.
            int ret_stamina_rec = _stamina_rec_base + _stamina_rec_base_add_val;
            if (ret_stamina_rec < 0) ret_stamina_rec = 0;

            return ret_stamina_rec;
        }

        public int GetStaminaRecBase()
        {
            return _stamina_rec_base;
        }

        public void SetStaminaRecAddVal(int val)
        {
            _stamina_rec_base_add_val = val;
            _value_checker.SetValue("_stamina_rec_base_add_val", _stamina_rec_base_add_val);
        }

        public void AddStaminaRecAddVal(int val)
        {
            _stamina_rec_base_add_val += val;
            _value_checker.SetValue("_stamina_rec_base_add_val", _stamina_rec_base_add_val);
        }

        public int GetCalcUseStamina(int base_val)
        {
            // Scales a base cost by this chara's add-rate, truncating the extra part. Base 60 with
            // rate 0.15 gives 60 + (int)9.0 = 69, and a negative rate lowers the cost.
            // IsShootRange uses this for its check against a cost of 60.
            int use_stamina = base_val;
            use_stamina += (int)((base_val * GetStaminaUseRateAddVal()));

            return use_stamina;
        }

        public int GetCalcUseSkillStamina(SkillDataActive skill)
        {
            // ベース消費量
            int base_val = skill.GetSkillStaminaCost();

            int use_stamina = base_val;
            use_stamina += (int)((base_val * GetStaminaUseRateAddVal()));
            use_stamina += (int)((base_val * GetSkillStaminaUseRateAddVal()));

            return use_stamina;
        }

        public float GetSkillStaminaUseRateBase()
        {
            // Base of 1 that sub-passive SKILL_STAMINA_USE nodes scale before adding the result to
            // the skill add-rate.
            return 1f;
        }

        /// <summary>
        /// スキルのスタミナ消費量割合を取得する。
        /// </summary>
        public float GetSkillStaminaUseRateAddVal()
        {
            return _skill_stamina_use_rate_add_val;
        }

        /// <summary>
        /// 通常アクションのスタミナを取得する。
        /// </summary>
        /// <returns></returns>
        public float GetStaminaUseRateAddVal()
        {
            return _stamina_use_rate_add_val;
        }

        public float GetStaminaUseRateBase()
        {
            // Base of 1 that sub-passive STAMINA_USE nodes scale before adding the result to the
            // general add-rate.
            return 1f;
        }

        public void SetSkillStaminaUseRateAddVal(float val)
        {
            _skill_stamina_use_rate_add_val = val;
            _value_checker.SetValue("_skill_stamina_use_rate_add_val", _skill_stamina_use_rate_add_val);
        }

        public void AddSkillStaminaUseRateAddVal(float val)
        {
            _skill_stamina_use_rate_add_val += val;
            _value_checker.SetValue("_skill_stamina_use_rate_add_val", _skill_stamina_use_rate_add_val);
        }

        public void SetStaminaUseRateAddVal(float val)
        {
            _stamina_use_rate_add_val = val;
            _value_checker.SetValue("_stamina_use_rate_add_val", _stamina_use_rate_add_val);
        }

        public void AddStaminaUseRateAddVal(float val)
        {
            _stamina_use_rate_add_val += val;
            _value_checker.SetValue("_stamina_use_rate_add_val", _stamina_use_rate_add_val);
        }

        public int GetStamina()
        {
            return _stamina;
        }

        public void SetStamina(int val)
        {
            // Assigns without clamping and without touching _use_stamina, unlike AddStamina.
            _stamina = val;
            _value_checker.SetValue("_stamina", _stamina);
        }

        public void AddStamina(int val)
        {
            // The result is clamped into 0 to _stamina_max. A loss still counts fully toward
            // _use_stamina when the clamp cuts it short: 10 stamina minus 30 leaves 0 but adds 30
            // to the used total.
            _stamina += val;
            if (_stamina < 0) _stamina = 0;
            if (_stamina > _stamina_max) _stamina = _stamina_max;
            _value_checker.SetValue("_stamina", _stamina);

            // 減った分だけ消費に加算しておく。
            if (val < 0)
            {
                _use_stamina += -val;
            }
        }

        public void SubStaminaConsumption(int val)
        {
            // Charges a cost scaled by the league's rate for this chara's side, truncated toward
            // zero: 50 at rate 1.2 removes 60. IsEnemy picks the 2P or 1P rate.
            float stamina_rate = 0.0f;
            float base_val = val;

            if( IsEnemy()  == true )
            {
                stamina_rate = _league.GetStaminaRate2P();
            }
            else
            {
                stamina_rate = _league.GetStaminaRate1P();
            }

            int use_stamina = (int)(base_val * stamina_rate);

            Common.Log(string.Format("dev_check: lgid:{0} sub_stamina:{1} base_sub_stamina:{2}", _lg_man_id, use_stamina, val));

            // マイナスになるように計算
            AddStamina(-use_stamina);
        }

        public int GetUseStamina()
        {
            return _use_stamina;
        }

        public int GetStaminaMax()
        {
            return _stamina_max;
        }
        #endregion

        #region("集計処理")
        /// <summary>
        /// ファン数を加算する。
        /// </summary>
        public void AddFan(int value)
        {
            _fan += value;
        }

        /// <summary>
        /// ファン数を取得する。
        /// </summary>
        public int GetFan()
        {
            return _fan;
        }

        /// <summary>
        /// シュート数を加算する。
        /// </summary>
        public void AddShootCnt(int value)
        {
            _shoot_cnt += value;
        }

        /// <summary>
        /// シュート数を取得する。
        /// </summary>
        public int GetShootCnt()
        {
            return _shoot_cnt;
        }

        /// <summary>
        /// シュート成功数を加算する。
        /// </summary>
        /// <param name="value"></param>
        public void AddShootSuccessCnt(int value)
        {
            _shoot_success_cnt += value;
        }

        /// <summary>
        /// シュート成功数を取得する。
        /// </summary>
        public int GetShootSuccessCnt()
        {
            return _shoot_success_cnt;
        }

        /// <summary>
        /// ボールを奪った数を加算する。
        /// </summary>
        public void AddBallGetCnt(int value)
        {
            // Raises both the per-kickoff and the overall count; ResetKickOff clears only the
            // first.
            _ball_get_cnt += value;
            _total_ball_get_cnt += value;
        }

        /// <summary>
        /// ボールを奪った数を取得する。
        /// </summary>
        public int GetBallGetCnt()
        {
            return _ball_get_cnt;
        }

        #endregion

        #region("各ステータスの値")
        /// <summary>
        /// シュートの値を取得する。
        /// </summary>
        public int GetShootBase()
        {
            return _shoot_base;
        }

        /// <summary>
        /// シュートの値を取得する。
        /// </summary>
        public int GetShoot()
        {
            int ret;

            // Effective shoot is the base times the position-fit rate, plus that amount times the
            // formation shoot rate, truncated, plus the flat add-value, with a minimum of 1. Base
            // 80, fit rate 1.1 and formation rate 0.1 give 88 + 8.8 = 96.8, which truncates to 96;
            // an add-value of 5 then makes 101.
            float f_val = _shoot_base * _bounus_proper_rate;

            if (_formation_data != null)
            {
                f_val += f_val * _formation_data.GetShootRate();
            }

            ret = (int)f_val + _shoot_base_add_val;
            if (ret <= 0)
            {
                ret = 1;
            }

            return ret;
        }

        public void SetShootBase(int val)
        {
            _shoot_base = val;
            _value_checker.SetValue("_shoot_base", _shoot_base);
        }


        public void SetShootBaseAddVal(int val)
        {
            _shoot_base_add_val = val;
            _value_checker.SetValue("_shoot_base_add_val", _shoot_base_add_val);
        }


        public void AddShootBaseAddVal(int val)
        {
            _shoot_base_add_val += val;
            _value_checker.SetValue("_shoot_base_add_val", _shoot_base_add_val);
        }

        /// <summary>
        /// テックの値を取得する。
        /// </summary>
        public int GetTecBase()
        {
            return _tec_base;
        }

        /// <summary>
        /// 守備力取得する。
        /// </summary>
        public int GetTec()
        {
            int ret;

            // Same formula as GetShoot, with the formation's GetDefenceRate as the formation
            // factor.
            float f_val = _tec_base * _bounus_proper_rate;
            if (_formation_data != null)
            {
                f_val += f_val * _formation_data.GetDefenceRate();
            }

            ret = (int)f_val + _tec_base_add_val;
            if (ret <= 0)
            {
                ret = 1;
            }

            return ret;
        }

        public void SetTecBase(int val)
        {
            _tec_base = val;
            _value_checker.SetValue("_tec_base", _tec_base);
        }

        public void SetTecBaseAddVal(int val)
        {
            _tec_base_add_val = val;
            _value_checker.SetValue("_tec_base_add_val", _tec_base_add_val);
        }

        public void AddTecBaseAddVal(int val)
        {
            _tec_base_add_val += val;
            _value_checker.SetValue("_tec_base_add_val", _tec_base_add_val);
        }

        /// <summary>
        /// パスの値を取得する。
        /// </summary>
        public int GetPassBase()
        {
            return _pass_base;
        }

        public int GetPass()
        {
            int ret;

            // Same formula as GetShoot, with the formation's GetPassRate as the formation factor.
            float f_val = _pass_base * _bounus_proper_rate;
            if (_formation_data != null)
            {
                f_val += f_val * _formation_data.GetPassRate();
            }

            ret = (int)f_val + _pass_base_add_val;
            if (ret <= 0)
            {
                ret = 1;
            }

            return ret;
        }

        public void SetPassBase(int val)
        {
            _pass_base = val;
            _value_checker.SetValue("_pass_base", _pass_base);
        }

        public void SetPassBaseAddVal(int val)
        {
            _pass_base_add_val = val;
            _value_checker.SetValue("_pass_base_add_val", _pass_base_add_val);
        }

        public void AddPassBaseAddVal(int val)
        {
            _pass_base_add_val += val;
            _value_checker.SetValue("_pass_base_add_val", _pass_base_add_val);
        }

        public int GetDribbleBase()
        {
            return _dribble_base;
        }

        public int GetDribble()
        {
            int ret;

            // Same formula as GetShoot, with the formation's GetDribbleRate as the formation
            // factor.
            float f_val = _dribble_base * _bounus_proper_rate;
            if (_formation_data != null)
            {
                f_val += f_val * _formation_data.GetDribbleRate();
            }

            ret = (int)f_val + _dribble_base_add_val;
            if (ret <= 0)
            {
                ret = 1;
            }
            return ret;
        }

        public void SetDribbleBase(int val)
        {
            _dribble_base = val;
            _value_checker.SetValue("_dribble_base", _dribble_base);
        }

        public void SetDribbleBaseAddVal(int val)
        {
            _dribble_base_add_val = val;
            _value_checker.SetValue("_dribble_base_add_val", _pass_base_add_val);
        }

        public void AddDribbleBaseAddVal(int val)
        {
            _dribble_base_add_val += val;
            _value_checker.SetValue("_dribble_base_add_val", _pass_base_add_val);
        }
        #endregion

        public void SetCmdSuccessPer(int per_val)
        {
            _cmd_success_per = per_val;
        }

        public void SetCmdSuccess(bool is_success)
        {
            _is_cmd_success = is_success;
        }

        public int GetCmdSuccessPer()
        {
            return _cmd_success_per;
        }

        public bool IsCmdSuccess()
        {
            return _is_cmd_success;
        }

        public SkillDataActive GetFindSkill(int skill_id)
        {
            // Returns the first active skill with the id, or null. Only the active list is
            // searched, so skills that are not exactly SkillDataActive are never found.
            foreach (var v in _active_type_skill_list)
            {
                if (v._skill_id == skill_id)
                {
                    return v;
                }
            }

            return null;
        }

        public List<SkillDataActive> GetSkillList_fromType(SkillDataActive.SKILL_TYPE skill_type)
        {
            List<SkillDataActive> ret_ary = new List<SkillDataActive>();

            // Builds a new list on every call, so callers can change it without affecting the
            // chara.
            foreach (var v in _active_type_skill_list)
            {
                if (!v.IsSkillType(skill_type))
                {
                    continue;
                }

                ret_ary.Add(v);
            }

            return ret_ary;
        }

        public List<SkillDataActive> GetSkillList_fromTypeAry(params SkillDataActive.SKILL_TYPE[] skill_type_ary)
        {
            List<SkillDataActive> ret_ary = new List<SkillDataActive>();

            // A skill that matches several of the given types is added once, because of the break.
            foreach (var v in _active_type_skill_list)
            {
                foreach (var skill_type in skill_type_ary)
                {
                    if (v.IsSkillType(skill_type) == false)
                    {
                        continue;
                    }

                    ret_ary.Add(v);
                    break;
                }
            }

            return ret_ary;
        }

        /// <summary>
        /// スペシャルアクションシュートを取得する。
        /// </summary>
        /// <returns></returns>
        public SkillDataActive GetSkill_SP_Shoot(bool is_direct, bool is_force = false)
        {
            // is_force skips only the league's SP-enabled check; the stamina and SP point checks
            // still apply. The first skill in list order that passes every test is returned, so
            // list order decides among several candidates. is_direct switches between direct-shoot
            // and normal-shoot skills.
            if (is_force == false)
            {
                // スペシャルアクションが使えないとnull
                if (_league.IsEnableSPAction(IsEnemy()) == false)
                {
                    return null;
                }
            }

            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if (is_direct)
                {
                    if ((v.IsSkill_DirectShoot() == false) ||
                        (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                    {
                        continue;
                    }
                }
                else
                {
                    if ((v.IsSkill_Shoot() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                    {
                        continue;
                    }
                }

                return v;
            }

            return null;
        }

        /// <summary>
        /// スペシャルアクションドリブルを取得する。
        /// </summary>
        /// <returns></returns>
        public SkillDataActive GetSkill_SP_Dribble()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Same search as GetSkill_SP_Shoot for dribble skills, with no way to skip the
            // SP-enabled check; the first skill that passes in list order wins.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_Dribble() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                {
                    continue;
                }

                return v;
            }

            return null;
        }

        /// <summary>
        /// スペシャルアクションパスハイを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_Pass_Hi()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // High-pass version of the same search. Stamina uses the raw skill cost, and the
            // side's SP points must cover the skill's league SP cost.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_Pass_Hi() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost() ) )
                {
                    continue;
                }

                return v;
            }

            return null;
        }

        /// <summary>
        /// スペシャルアクションパスロウを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_Pass_Low()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Low-pass version of the same search, with the same stamina and SP point rules.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_Pass_Low() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost() ))
                {
                    continue;
                }

                return v;
            }

            return null;
        }

        /// <summary>
        /// スペシャルアクションタックルを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_Tackle()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Tackle version of the same search.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_Tackle() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                {
                    continue;
                }

                return v;
            }

            return null;            
        }

        /// <summary>
        /// スペシャルアクションスライディングを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_Sliding()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Sliding version of the same search.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_Sliding() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                {
                    continue;
                }

                return v;
            }

            return null;            
        }

        /// <summary>
        /// SP_スキルのパスカットを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_PassCut()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Pass-cut version of the same search.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_PassCut() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                {
                    continue;
                }

                return v;
            }

            return null;
        }

        /// <summary>
        /// SP_スキルのキーパーキャッチを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_Catch()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Keeper-catch version of the same search.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_KeeperCatch() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                {
                    continue;
                }

                return v;
            }

            return null;
        }

        /// <summary>
        /// SP_スキルのキーパーパンチングを取得する。
        /// </summary>
        public SkillDataActive GetSkill_SP_Punching()
        {
            // スペシャルアクションが使えないとnull
            if (_league.IsEnableSPAction(IsEnemy()) == false)
            {
                return null;
            }

            // Keeper-punching version of the same search.
            foreach (var v in _active_type_skill_list)
            {
                // スタミナが足りないのはダメ
                if (IsSkillStamina(v) == false)
                {
                    continue;
                }

                if( (v.IsSkill_KeeperPunching() == false) ||
                    (_league.GetSPPoint(IsEnemy()) < v.GetLeagueSPCost()) )
                {
                    continue;
                }

                return v;
            }

            return null;
        }

        protected bool IsSkillStamina(SkillDataActive skill)
        {
            // Compares current stamina with the raw GetSkillStaminaCost and leaves out the
            // add-rates that GetCalcUseSkillStamina applies. IsUseSkill_Ok uses the scaled cost
            // instead.
            if (GetStamina() >= skill.GetSkillStaminaCost())
            {
                return true;
            }

            return false;
        }

        public void ClampPos()
        {
            // Keeps _pos inside the 1050 by 680 field; _target_pos is left unchanged.
            if (_pos.y < 0) _pos.y = 0;
            if (_pos.y > 680f) _pos.y = 680f;
            if (_pos.x < 0) _pos.x = 0;
            if (_pos.x > 1050f) _pos.x = 1050f;
        }

        ///////////////////////////////////////////////////////////////////
        public virtual void Startup(LeagueGame2 league, FormationData postion_data)
        {
            // Must run before the per-frame methods. It creates the map dot, sets the formation
            // slot, moves the chara onto the slot's position and builds the AI.
            _league = league;

            GameObject debug_text_obj = _league.GetDebugTextObj();
            GameObject map_base_obj = _league.GetMapBaseObj();
            GameObject map_dot_base_obj;
            if (IsEnemy())
            {
                // The dot template depends on the side: the 2P template for enemies and the 1P
                // template otherwise.
                map_dot_base_obj = Common.GetFindGameObj_formPath(map_base_obj, "2P");
            }
            else
            {
                map_dot_base_obj = Common.GetFindGameObj_formPath(map_base_obj, "1P");
            }

            GameObject dot_text_obj = Common.GetFindGameObj_formPath(map_dot_base_obj, "dot_text");
            _map_ball_active = Common.GetFindGameObj_formPath(map_base_obj, "Ball");

            // マップドットの生成と設定
            _map_dot = Object.Instantiate(map_dot_base_obj, Vector3.zero, Quaternion.identity) as GameObject;
            // Reparented under the map base with worldPositionStays set to false, so the
            // localPosition that Update sets is in map space.
            _map_dot.transform.SetParent(map_base_obj.transform, false);
            _map_dot.SetActive(true);

            // デバッグ用テキストのセットアップ
            string set_text = string.Empty;

            // デバッグ用マップ座標テキストをセット
            if (_map_dot_debug != null)
            {
                // This runs only if _map_dot_debug has already been assigned, because this method
                // never creates it.
                Common.SetFindTextVal(_map_dot_debug, "dot_text", set_text);
            }

            // A null slot becomes a default FormationData, so later dereferences of
            // _formation_data do not fail. SetFormationPosData also places the chara on the slot's
            // position.
            if (postion_data != null)
            {
                SetFormationPosData(postion_data);
            }
            else
            {
                SetFormationPosData(new FormationData());
            }

            // Runs after the slot is set because both the proper level and the new AI read it.
            UpdateInvolved_WithPositonChanage();
        }

        public void UpdateInvolved_WithPositonChanage()
        {
            // Call this after any change of formation slot. It rebuilds the AI and recomputes the
            // position-fit rate: proper level 2 gives 1.10 and level -1 gives 0.95.
            ResetCharaAI();

            int proper_lv = GetCalcPositionProperLv();
            _bounus_proper_rate = 1.0f + (proper_lv * 0.05f);
        }

        public void ResetCharaAI()
        {
            _ai = CharaAI.CreateCharaAI(_league, this, _ai_individual_val);
        }

        private int GetCalcPositionProperLv()
        {
            // Looks up the formation in master data, maps the slot to a position id and asks
            // CharaDataEx how well this chara fits it. The node takes a 1-based index, hence
            // pos_idx + 1. Both _formation_data and _chara_data_ex must be set.
            FormationMasterData.NODE node = GameMgr.GetInstance().GetFormationMasterData().GetFormationDataNode(_formation_data.GetFormationId());
            int pos_idx = _formation_data.GetPositionIndex();
            string src_pos_id = node.GetPositionId_fromPositionIndex(pos_idx + 1);

            // キャラの適正ポジション値を調べて、数値補正する。
            int proper_lv = _chara_data_ex.GetPositionProperLv(src_pos_id);

            return proper_lv;
        }

        /// <summary>
        /// ターン制が始まった直後に必要な処理は記述する。
        /// </summary>
        public void BeginEventTern()
        {
            // ターン全体を１つの処理単位と定義し、１つの処理単位が終わったので、初期化する。
            ResetCmdNode();
        }

        public void ResetCmdNode()
        {
            // Clearing the node at the start of a turn leaves GetCmdNode null until a new command
            // is stored.
            _cmd_node = null;
        }

        /// <summary>
        /// スキルや、パッシブや、コストVUPのブーストの更新処理
        /// </summary>
        public void UpdateValueCheck()
        {
            // Runs at the start of Update, after PreUpdate has zeroed the add-values and before
            // tmp_UpdateParamAddVal rebuilds them.
            _value_checker.UpdateCheck("_stamina_max", _stamina_max);
            _value_checker.UpdateCheck("_stamina", _stamina);
            _value_checker.UpdateCheck("_tec_base", _tec_base);
            _value_checker.UpdateCheck("_dribble_base", _dribble_base);
            _value_checker.UpdateCheck("_shoot_base", _shoot_base);
            _value_checker.UpdateCheck("_pass_base", _pass_base);
            _value_checker.UpdateCheck("_speed", _speed);
            _value_checker.UpdateCheck("_pass_base_add_val", _pass_base_add_val);
            _value_checker.UpdateCheck("_tec_base_add_val", _tec_base_add_val);
            _value_checker.UpdateCheck("_dribble_add_val", _dribble_base_add_val);
            _value_checker.UpdateCheck("_shoot_base_add_val", _shoot_base_add_val);

            _value_checker.UpdateCheck("_stamina_rec_base_add_val", _stamina_rec_base_add_val);
            _value_checker.UpdateCheck("_stamina_use_rate_add_val", _stamina_use_rate_add_val);
            _value_checker.UpdateCheck("_skill_stamina_use_rate_add_val", _skill_stamina_use_rate_add_val);
        }

        /// <summary>
        /// パラメーターに異常が起きていないか？
        /// </summary>
        /// <returns></returns>
        public bool GetValueError(out string last_msg)
        {
            // Empty unless the checker reports an error, in which case it carries the checker's
            // last message.
            last_msg = string.Empty;
            bool is_error = _value_checker.IsValueError();

            if (is_error)
            {
                last_msg = _value_checker.GetErrorMsg();
            }

            return is_error;
        }

        private void tmp_UpdateParamAddVal()
        {
            // Applies every sub-passive skill of this chara. Its effects add to add-values of this
            // chara or of other charas, so PreUpdate must run for all charas before any of them
            // runs Update. Otherwise a later PreUpdate wipes a bonus that was already applied, and
            // a skipped reset lets the bonus grow every frame.
            for (int i = 0; i < _skill_list.Count; i++)
            {
                var v = _skill_list[i];
                if (v.IsSubPassive == false)
                {
                    continue;
                }

                tmp_UpdateParamAddVal_formSubPassiveSkill(v.SubPassiveData);
            }

        }

        private void tmp_UpdateParamAddVal_formSubPassiveSkill(SkillDataSubPassive skill)
        {
            List<SkillDataSubPassive.Node> nodes = skill.GetNodeList();

            int proper_lv = GetCalcPositionProperLv();

            //============================================================
            // 各ノードのパラメーターを取得する。
            //============================================================
            for (int i = 0; i < nodes.Count; i++)
            {
                SkillDataSubPassive.Node node = nodes[i];

                // イベントのコンディションをフィルター条件かけてはじく。
                bool enable = true;

                // First filter: LEAGUE always applies, the half-specific types apply only during
                // their half, and condition types not listed here pass.
                switch (node.GetConditionType())
                {
                    case SkillDataSubPassive.CONDITION_TYPE.LEAGUE:
                        break;

                    case SkillDataSubPassive.CONDITION_TYPE.LEAGUE_FIRST_HALF:
                        if (_league.IsSecondHalf() == true)
                        {
                            enable = false;
                        }
                        break;

                    case SkillDataSubPassive.CONDITION_TYPE.LEAGUE_SECOND_HALF:
                        if (_league.IsSecondHalf() == false)
                        {
                            enable = false;
                        }
                        break;
                }

                if (enable == false)
                {
                    continue;
                }

                bool is_enable = false;

                // Second filter: only POSITION_PROPER can enable a node, and only when this
                // chara's proper level is above 0. Any other sub-condition type leaves the node
                // disabled.
                switch (node.GetSubConditionType())
                {
                    case SkillDataSubPassive.SUB_CONDITION_TYPE.POSTION_PROPER:

                        // プロパーボーナスが付いていないとダメ
                        if (GetCalcPositionProperLv() > 0)
                        {
                            is_enable = true;
                        }
                        break;
                }

                if( is_enable == false )
                {
                    continue;
                }

                // 対象の人を得る
                List<Chara> target_list = new List<Chara>();
                Chara[] team_ary = null;

                // The target team is this chara's own side for MY_* target types and the opponents
                // otherwise, as TARGET_TYPE_IsMyTeam decides.
                if (SkillDataSubPassive.TARGET_TYPE_IsMyTeam(node.GetTargetType()))
                {
                    team_ary = _league.GetMyTeamAry(this);
                }
                else
                {
                    team_ary = _league.GetTargetTeamAry(this);
                }

                SkillDataSubPassive.TARGET_TYPE target_type = node.GetTargetType();
                // MY_ONLY targets just this chara. The ALL types take the whole team, the category
                // types filter by GetPositionCategory, and the role types filter by
                // GetPositionType. A target type not listed here adds nobody.
                switch (target_type)
                {
                    case SkillDataSubPassive.TARGET_TYPE.MY_ONLY:
                        target_list.Add(this);
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_ALL:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_ALL:
                        target_list.AddRange(team_ary);
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_FW:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_FW:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionCategory() == POSITION_CATEGORY.FW)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_MF:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_MF:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionCategory() == POSITION_CATEGORY.MF)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_DF:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_DF:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionCategory() == POSITION_CATEGORY.DF)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_GK:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_GK:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionCategory() == POSITION_CATEGORY.GK)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_FW_CF:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_FW_CF:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.FW_CF)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_FW_WG:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_FW_WG:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.FW_WG)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_MF_OMF:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_MF_OMF:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.MF_OMF)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_MF_DMF:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_MF_DMF:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.MF_DMF)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_MF_SMF:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_MF_SMF:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.MF_SMF)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_DF_CB:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_DF_CB:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.DF_CB)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;

                    case SkillDataSubPassive.TARGET_TYPE.MY_TEAM_CATEGORY_DF_SB:
                    case SkillDataSubPassive.TARGET_TYPE.TARGET_TEAM_CATEGORY_DF_SB:
                        for (int j = 0; j < team_ary.Length; j++)
                        {
                            if (team_ary[j].GetPositionType() == POSITION_TYPE.DF_SB)
                            {
                                target_list.Add(team_ary[j]);
                            }
                        }
                        break;
                }

                // Each matched chara, this one included when it falls in the set, receives the
                // node's effect once per frame.
                for (int j = 0; j < target_list.Count; j++)
                {
                    tmp_UpdateParamAddVal_formSubPassiveSkillNode(target_list[j], node);
                }
            }
        }

        /// <summary>
        /// Turns one node into an add-value on the target. The integer stats pass the target's own
        /// base to GetCalcAddValue and add the result, so the bonus scales with the target's base,
        /// not this chara's. The two stamina rate types apply only to percent nodes and start from
        /// a base of 1; a non-percent node of those types does nothing.
        /// </summary>
        private void tmp_UpdateParamAddVal_formSubPassiveSkillNode(Chara target_chara, SkillDataSubPassive.Node node)
        {
            int base_val = 0;
            float base_rate = 0.0f;

            switch (node.GetTargetParamType())
            {
                case SkillDataSubPassive.TARGET_PARAM_TYPE.DRIBBLE:
                    base_val = target_chara.GetDribbleBase();
                    base_val = node.GetCalcAddValue(base_val);
                    target_chara.AddDribbleBaseAddVal(base_val);
                    break;

                case SkillDataSubPassive.TARGET_PARAM_TYPE.PASS:
                    base_val = target_chara.GetPassBase();
                    base_val = node.GetCalcAddValue(base_val);
                    target_chara.AddPassBaseAddVal(base_val);
                    break;

                case SkillDataSubPassive.TARGET_PARAM_TYPE.RECOVERY:
                    base_val = target_chara.GetStaminaRecBase();
                    base_val = node.GetCalcAddValue(base_val);
                    target_chara.AddStaminaRecAddVal(base_val);
                    break;

                case SkillDataSubPassive.TARGET_PARAM_TYPE.SHOOT:
                    base_val = target_chara.GetShootBase();
                    base_val = node.GetCalcAddValue(base_val);
                    target_chara.AddShootBaseAddVal(base_val);
                    break;

                case SkillDataSubPassive.TARGET_PARAM_TYPE.STAMINA_USE:
                    if (node.IsValTypePercent() == false)
                    {
                        break;
                    }
                    base_rate = target_chara.GetStaminaUseRateBase();
                    base_rate = node.GetCalcAddValue(base_rate);
                    target_chara.AddStaminaUseRateAddVal(base_rate);
                    break;

                case SkillDataSubPassive.TARGET_PARAM_TYPE.SKILL_STAMINA_USE:
                    if (node.IsValTypePercent() == false)
                    {
                        break;
                    }
                    base_rate = target_chara.GetSkillStaminaUseRateBase();
                    base_rate = node.GetCalcAddValue(base_rate);
                    target_chara.AddSkillStaminaUseRateAddVal(base_rate);
                    break;

                case SkillDataSubPassive.TARGET_PARAM_TYPE.TECHNIC:
                    base_val = target_chara.GetTecBase();
                    base_val = node.GetCalcAddValue(base_val);
                    target_chara.AddTecBaseAddVal(base_val);
                    break;

            }
        }

        private void ResetParamBaseAddVal()
        {
            // Zeroes every add-value that sub-passives rebuild each frame, going through the
            // setters so the value checker records the zeros.
            SetShootBaseAddVal(0);
            SetDribbleBaseAddVal(0);
            SetTecBaseAddVal(0);
            SetPassBaseAddVal(0);

            SetStaminaRecAddVal(0);
            SetStaminaUseRateAddVal(0);
            SetSkillStaminaUseRateAddVal(0);
        }

        /// <summary>
        /// 毎フレーム処理更新どころ
        /// </summary>
        public virtual void PreUpdate()
        {
            // Only the reset happens here; the bonuses return in Update, so a stat read between
            // the two calls shows no sub-passive bonus.
            ResetParamBaseAddVal();
        }

        /// <summary>
        /// 毎フレーム処理更新どころ
        /// </summary>
        public virtual void Update()
        {
            SpriteRenderer sp_renderer = ( _map_dot.GetComponent<Renderer>() as SpriteRenderer );

            // バリューのエラーチェック！
            UpdateValueCheck();

            // Re-applies the sub-passive bonuses after the check, so UpdateValueCheck sees the
            // values PreUpdate left behind.
            tmp_UpdateParamAddVal();

            if( _ai.IsAttackMove() == true )
            {
            }

            // The debug dot, when present, shows the AI's base position rather than the chara's
            // actual position.
            Vector2 base_pos = _ai.GetBasePos();
            if (_map_dot_debug != null)
            {
                _map_dot_debug.transform.localPosition = new Vector3(LeagueGame2.GetMapX(base_pos.x), LeagueGame2.GetMapY(base_pos.y), 0);
            }

            // The ball marker copies the dot's position before the dot moves below, so it shows
            // the position from the previous Update.
            if (IsBall() == true)
            {
                _map_ball_active.transform.localPosition = _map_dot.transform.localPosition;
                _map_ball_active.SetActive(true);
            }

            _map_dot.transform.localPosition = new Vector3(GetMapX(), GetMapY(), 0);
        }

        /// <summary>
        /// 指定の方角か？
        /// </summary>
        public bool IsDir(Vector2 pos, Vector2 dir)
        {
            // True when pos lies strictly in front of this chara along dir. The dot product with
            // the offset must be positive, so a point at a right angle, or at the same spot, gives
            // false. With dir (0,1), a target 10 units above gives 10 and true.
            Vector2 b = pos - _pos;
			float dot = Vector2.Dot(dir.normalized, b);
            if (dot > 0) return true;

            return false;
        }

        public virtual void Reset()
        {
            // Clears only the freeze; stats, stamina and position are kept.
            _stop_cnt = 0;
        }

        public void ResetKickOff()
        {
            // Clears the per-kickoff steal count and keeps the total.
            _ball_get_cnt = 0;
        }

        /// <summary>
        /// スタミナ回復を更新する。
        /// </summary>
        public void UpdateStaminaRec()
        {
            // Adds the recovery through AddStamina, which caps the result at the maximum. A
            // positive amount does not change _use_stamina.
            AddStamina(GetStaminaRec());
        }

        /// <summary>
        /// すばやさから計算したキャラのスピードを取得する。
        /// </summary>
        public float GetSpeed()
        {
            // Raw speed times 2.2, times 0.8 while holding the ball, times 0.5 when stamina is
            // empty, plus the formation's map speed, all times the game speed rate. Raw speed 3
            // with the ball gives 6.6 * 0.8 = 5.28; a formation bonus of 0.5 and a rate of 1 then
            // give 5.78.
            float f_speed = _speed * 2.2f;

            // ボールを持っていると少し遅くなる
            if (IsBall())
            {
                f_speed *= 0.8f;
            }

            if( GetStamina() <= 0 )
            {
                f_speed *= 0.5f;
            }

            f_speed += _formation_data.GetMapSpeed();

            // 最終調整

            f_speed *= _league.GetGameSpeedRate();
			return f_speed;
        }

        public float GetSpeedPlain()
        {
            // Same as GetSpeed without the ball and empty-stamina penalties; Update_Move uses it
            // when is_chara_speed_plain is true.
            float f_speed = _speed * 2.2f;
            f_speed += _formation_data.GetMapSpeed();
            f_speed *= _league.GetGameSpeedRate();

            return f_speed;
        }

        /// <summary>
        /// AIをアップデートするこのタイミングでAI用の入力データを固める。
        /// </summary>
        public virtual void Update_PreMove()
        {
            // The AI update comes before Update_Move so that the target it sets is the one used
            // for this frame's step.
            _ai.Update();
        }

        public virtual void Update_Move(bool is_chara_speed_plain = false)
        {
            // While frozen, the timer drains by the game speed rate and no move happens, so
            // _pos_old also keeps its value. At rate 1, SetStopCnt(30) skips 30 calls.
            if (_stop_cnt > 0)
            {
                _stop_cnt -= _league.GetGameSpeedRate();
                return;
            }

            float speed;
            if (is_chara_speed_plain == false)
            {
                speed = GetSpeed();
            }
            else
            {
                speed = GetSpeedPlain();
            }
            // Saved before the step so that GetDir reflects this frame's movement.
            _pos_old = _pos;

            // 移動制限
            _target_pos = _ai.GetCalcClampTargetPos(_target_pos);

            Vector2 b = _target_pos - _pos;
            // Within 5 units of the target the chara stands still, which stops it jittering around
            // the point. Beyond that it moves a full speed step along the angle to the target,
            // even when the target is closer than one step.
            if (b.SqrMagnitude() > Common.GetSqr(5f) )
            {

                float ang = Mathf.Atan2(b.y, b.x);

                _pos.y += Mathf.Sin(ang) * speed;
                _pos.x += Mathf.Cos(ang) * speed;
            }

            // Final clamp to the 1050 by 680 field after the step.
            Common.Clamp(ref _pos.x, 0f, 1050f);
            Common.Clamp(ref _pos.y, 0f, 680f);
        }

        public virtual void Update_Event()
        {
            _ai.Update_Event();
        }

        public virtual void Update_InterruptEvent()
        {
            _ai.Update_InterruptEvent();
        }
        
        public float GetCalcBallLengthSqr()
        {
            // Squared distance to the ball, for comparisons against squared radii without a square
            // root.
            Vector2 ball_pos = _league.GetBallPos();
            Vector2 diff = ball_pos - _pos;
            return diff.SqrMagnitude();
        }

        /// <summary>
        /// シュート出来る立場かどうか？クロスマン以外はシュートを打つ。
        /// </summary>
        public bool IsShoot()
        {
            // A chara whose current AI node is CharaAINode_SideAttack never counts as a shooter,
            // so IsShootRange returns false for it.
            if (_ai.IsAiNodeType(typeof(CharaAINode_SideAttack)) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// シュートを打てる射程距離内にいるか？
        /// </summary>
        public bool IsShootRange(bool is_stamina_check = false, float range_scale = 1.0f)
        {
            if(IsShoot() == false)
            {
                return false;
            }

            // With the stamina check on, the chara qualifies if it can pay a normal shot cost of
            // 60 after its rate, or if an SP direct or normal shoot skill is available now.
            Vector2 goal_pos = _league.GetGoalPos(this);
            bool is_stamina_enable = false;

            if(is_stamina_check == true)
            {
                if (GetStamina() >= GetCalcUseStamina(60))
                {
                    is_stamina_enable = true;
                }

                SkillDataActive sp_action_skill = GetSkill_SP_Shoot(true);
                if (sp_action_skill != null)
                {
                    is_stamina_enable = true;
                }

                sp_action_skill = GetSkill_SP_Shoot(false);
                if (sp_action_skill != null)
                {
                    is_stamina_enable = true;
                }

            }
            else
            {
                is_stamina_enable = true;
            }

            if (is_stamina_enable == false)
            {
                return false;
            }

            // An invade rate of 0.9 or more, for example x of 945 or more with a positive goal
            // direction, counts as in range whatever the distance. Otherwise the circle of the
            // shoot range times range_scale must overlap a 1-unit circle at the goal point.
            float invade_rate = GetCalcInvadeRate();
            if (invade_rate >= 0.9f)
            {
                return true;
            }

            return Common.IsHitCircle2Circle(_pos, GetShootRange() * range_scale, goal_pos, 1.0f);
        }

        public List<Chara> GetPassList(int front_dir_x = 0, bool is_keeper = true, bool is_offside = true)
        {
            // Collects teammates within pass range, comparing squared distances. A positive or
            // negative front_dir_x is first converted through GetGoalDir_X(1.5f) and truncated to
            // int. A converted 1 keeps teammates with x at or above this chara's x, and a
            // converted -1 keeps those at or below. Any other value, including 0, applies no
            // direction filter.
            List<Chara> list = new List<Chara>();
            Chara[] team_ary = _league.GetMyTeamAry(this);

            if (front_dir_x > 0)
            {
                front_dir_x = (int)GetGoalDir_X(1.5f);
            }
            else if (front_dir_x < 0)
            {
                front_dir_x = (int)-GetGoalDir_X(1.5f);
            }

            for (int i = 0; i < team_ary.Length; i++)
            {
                Chara chara = team_ary[i];
                if (chara == this)
                {
                    continue;
                }

                // ぎゃくだったらかんべん！
                if (front_dir_x == 1 && _pos.x > chara._pos.x)
                {
                    continue;
                }

                if (front_dir_x == -1 && _pos.x < chara._pos.x)
                {
                    continue;
                }

                float dist_sqr = Common.GetCalcPointLengthSqr(_pos, chara._pos);

                if (is_keeper == false )
                {
                    if (chara.IsKeeper() == true )
                    {
                        continue;
                    }
                }

                // The offside test runs by default; passing is_offside as false includes offside
                // teammates.
                if (is_offside == true)
                {
                    if (chara.IsCalcOffside() == true)
                    {
                        continue;
                    }
                }

                if (dist_sqr <= Common.GetSqr(GetPassRange()))
                {
                    list.Add(chara);
                }
            }

            return list;
        }

        public List<Chara> GetCornerKickPassList(bool is_keeper = false)
        {
            // Corner-kick version of GetPassList, with a range of 1.1 times the pass range and no
            // direction or offside filter. Keepers are left out unless is_keeper is true.
            List<Chara> list = new List<Chara>();
            Chara[] team_ary = _league.GetMyTeamAry(this);

            for (int i = 0; i < team_ary.Length; i++)
            {
                Chara chara = team_ary[i];
                if (chara == this)
                {
                    continue;
                }

                float dist_sqr = Common.GetCalcPointLengthSqr(_pos, chara._pos);

                if (is_keeper == false )
                {
                    if (chara.IsKeeper() == true )
                    {
                        continue;
                    }
                }

                if (dist_sqr <= Common.GetSqr(GetCornerKickPassRange()))
                {
                    list.Add(chara);
                }
            }

            return list;
        }

        /// <summary>
        /// 自分の前方に誰がいるかを調べる。
        /// </summary>
        public List<Chara> GetPassListEx(List<Chara> chara_ary, PASS_FLG pass_flg, float safe_range = 150, bool is_keeper = false)
        {
            // A null list means this chara's whole team. Each candidate must be onside, must
            // satisfy exactly the requested PASS_FLG set, and must be within pass range; keepers
            // are dropped unless is_keeper. With PASS_FLG.NONE only those three checks apply.
            if (chara_ary == null)
            {
                chara_ary = new List<Chara>(_league.GetMyTeamAry(this));
            }
            
            List<Chara> list = new List<Chara>();
            // FRONT and BACK use the league's goal direction at scales 1 and -1; UP and DOWN are
            // the plain y axes.
            Vector2 dir_goal_range_front = new Vector2(GetGoalDir_X(1), 0);
            Vector2 dir_goal_range_back = new Vector2(GetGoalDir_X(-1), 0);
            Vector2 dir_goal_range_up = new Vector2(0, 1);
            Vector2 dir_goal_range_down = new Vector2(0, -1);

            for (int i = 0; i < chara_ary.Count; i++)
            {
                PASS_FLG get_flg = PASS_FLG.NONE;
                Chara other_chara = chara_ary[i];
                if (other_chara == this)
                {
                    continue;
                }

                if (is_keeper == false)
                {
                    if (other_chara.IsKeeper() == true)
                    {
                        continue;
                    }
                }

                if (other_chara.IsCalcOffside() == true)
                {
                    continue;
                }

                if ((pass_flg & PASS_FLG.NOTSAFE) != 0)
                {
                    if(other_chara.GetCharaAI().IsSafe(safe_range) == false )
                    {
                        get_flg |= PASS_FLG.NOTSAFE;
                    }
                }

                if ((pass_flg & PASS_FLG.SAFE) != 0)
                {
                    if (other_chara.GetCharaAI().IsSafe(safe_range) == true)
                    {
                        get_flg |= PASS_FLG.SAFE;
                    }
                }

                if ((pass_flg & PASS_FLG.UP) != 0)
                {
                    if (IsDir(other_chara._pos, dir_goal_range_up))
                    {
                        get_flg |= PASS_FLG.UP;
                    }
                }

                if ((pass_flg & PASS_FLG.DOWN) != 0)
                {
                    if (IsDir(other_chara._pos, dir_goal_range_down))
                    {
                        get_flg |= PASS_FLG.DOWN;
                    }
                }

                if ((pass_flg & PASS_FLG.SIDE_AREA_UP) != 0)
                {
                    if (Common.IsHitRect2Point(Def.SIDE_PASS_AREA_UP, other_chara._pos))
                    {
                        get_flg |= PASS_FLG.SIDE_AREA_UP;
                    }
                }

                if ((pass_flg & PASS_FLG.SIDE_AREA_DOWN) != 0)
                {
                    if (Common.IsHitRect2Point(Def.SIDE_PASS_AREA_DOWN, other_chara._pos))
                    {
                        get_flg |= PASS_FLG.SIDE_AREA_DOWN;
                    }
                }

                if ((pass_flg & PASS_FLG.FRONT) != 0)
                {
                    if (IsDir(other_chara._pos, dir_goal_range_front))
                    {
                        get_flg |= PASS_FLG.FRONT;
                    }
                }

                if ((pass_flg & PASS_FLG.BACK) != 0)
                {
                    if (IsDir(other_chara._pos, dir_goal_range_back))
                    {
                        get_flg |= PASS_FLG.BACK;
                    }
                }

                if ((pass_flg & PASS_FLG.SHOOT_RANGE) != 0)
                {
                    if (other_chara.IsShootRange(true, 0.6f))
                    {
                        get_flg |= PASS_FLG.SHOOT_RANGE;
                    }
                }

                // Exact equality means every requested test must have succeeded; an unrequested
                // flag can never be set here.
                if (pass_flg != get_flg)
                {
                    continue;
                }

				float dist_sqr = Common.GetCalcPointLengthSqr(_pos, other_chara._pos);

				if (dist_sqr <= Common.GetSqr(GetPassRange()))
				{
					// The list is only appended to, and this call keeps a chara from being added
					// twice.
					Common.AddList_NoDuplication(ref list, other_chara, true);
				}

            }

            return list;
        }

        public void GetCalcCharaListFilter_PositionType(ref List<Chara> chara_list, params POSITION_TYPE[] position_type_ary)
        {
            // Keeps only the charas whose position type is in the given array and removes the rest
            // in place. j advances only when an element is kept, because RemoveAt shifts the next
            // element into slot j. An empty type array empties the list.
            if (chara_list == null)
            {
                return;
            }

            for (int j = 0; j < chara_list.Count; )
            {
                Chara temp_chara = chara_list[j];
                bool add_flag = true;

                for (int i = 0; i < position_type_ary.Length; i++)
                {
                    if (temp_chara.GetPositionType() == position_type_ary[i])
                    {
                        add_flag = false;
                        break;
                    }
                }

                if (add_flag)
                {
                    chara_list.RemoveAt(j);
                }
                else
                {
                    j++;
                }
            }
        }

        public virtual bool IsEnemy()
        {
            return false;
        }

        public bool IsKeeper()
        {
            // Without a formation slot the chara is never a keeper, which matches
            // GetPositionCategory defaulting to FW.
            if (_formation_data == null)
            {
                return false;
            }

            if (_formation_data.GetPositionCategory() == POSITION_CATEGORY.GK)
            {
                return true;
            }

            return false;
        }

        public virtual bool IsBall()
        {
            if (_ball == null)
            {
                return false;
            }

            return true;
        }

        public Vector2 GetDir()
        {
            // Direction of the last move step, normalized. When there was no movement since the
            // last step, it falls back to the goal direction along x.
            Vector2 dir = _pos - _pos_old;

            // 0だったらどうしようもないね
            // ゴール方向に向かわせよう
            if (dir == Vector2.zero)
            {
                return new Vector2(GetGoalDir_X(1), 0);
            }

            return dir.normalized;
        }

        public void SetPos(float x, float y)
        {
            // Moving the target along with the position stops Update_Move from walking the chara
            // back to its old target.
            _pos.x = x;
            _pos.y = y;

            _target_pos.x = _pos.x;
            _target_pos.y = _pos.y;
        }

        public void SetPos(Vector2 pos)
        {
            SetPos(pos.x, pos.y);
        }

        public void SetPos(Vector3 pos)
        {
            SetPos(pos.x, pos.y);
        }

        public void SetTergetPos(float x, float y)
        {
            // Sets only the destination; Update_Move walks there, after the AI clamps it, at the
            // chara's speed.
            _target_pos.x = x;
            _target_pos.y = y;
        }

        public void SetTergetPos(Vector2 pos)
        {
            SetTergetPos(pos.x, pos.y);
        }

        public void SetTergetPos(Vector3 pos)
        {
            SetTergetPos(pos.x, pos.y);
        }

        public void SetFormationPosData(FormationData pos_data)
        {
            // Binds the slot and teleports the chara to its position, so any walking target is
            // dropped.
            _formation_data = pos_data;
            SetPos(pos_data._pos.x, pos_data._pos.y);
        }

        public Vector2 GetFormationPos()
        {
            return _formation_data._pos;
        }

        public FormationData GetFormationData()
        {
            return _formation_data;
        }

        public void SetFormationTargetPos()
        {
            // Sends the chara walking back to its slot position without teleporting.
            SetTergetPos(_formation_data._pos);
        }


        public Vector2 GetFormationPos_Offset(float offset_x, float scale_line_y = 1.0f)
        {
            // Scales the slot's y about the line y = 340, the middle of the 680-high field, then
            // shifts x by the goal-direction value. y = 500 with scale 0.5 gives (500 - 340) * 0.5
            // + 340 = 420.
            Vector2 pos = _formation_data._pos;

            // ポジション補正
            pos.y -= 340f;
            pos.y *= scale_line_y;
            pos.y += 340f;
            pos.x += GetGoalDir_X(offset_x);
            return pos;
        }

        public Vector2 GetFormationListPos()
        {
            return _formation_data.GetListPos();
        }

        public float GetRightSideDir_Y(float scale = 1)
        {
            return _league.GetRightSideDir_Y(this, scale);
        }

        public float GetLeftSideDir_Y(float scale = 1)
        {
            return _league.GetLeftSideDir_Y(this, scale);
        }

        public Vector2 GetLeftSideTargetPos()
        {
            // Picks one of two Def side points by the sign of the goal direction and the sign of
            // the left-side y direction; y exactly 0 takes index 1. GetRightSizeTargetPos makes
            // the same choice from the right-side direction.
            float dir_y = GetLeftSideDir_Y();
            float goal_dir = GetGoalDir_X();

            if (goal_dir > 0)
            {
                if (dir_y < 0)
                {
                    return Def.SIDE_POS1[0];
                }
                else
                {
                    return Def.SIDE_POS1[1];
                }
            }
            else
            {
                if (dir_y < 0)
                {
                    return Def.SIDE_POS2[0];
                }
                else
                {
                    return Def.SIDE_POS2[1];
                }
            }
        }

        public Vector2 GetRightSizeTargetPos()
        {
            float dir_y = GetRightSideDir_Y();
            float goal_dir = GetGoalDir_X();

            if (goal_dir > 0)
            {
                if (dir_y < 0)
                {
                    return Def.SIDE_POS1[0];
                }
                else
                {
                    return Def.SIDE_POS1[1];
                }
            }
            else
            {
                if (dir_y < 0)
                {
                    return Def.SIDE_POS2[0];
                }
                else
                {
                    return Def.SIDE_POS2[1];
                }
            }
        }

        public float GetGoalDir_X(float scale = 1)
        {
            // The league computes the direction from this chara's side; scale multiplies the
            // result.
            return _league.GetGoalDir_X(this, scale);
        }

        public Vector2 GetGoalPos()
        {
            return _league.GetGoalPos(this);
        }

        public Vector2 GetGoalCenterPos(int randam_pt_val = 0)
        {
            return _league.GetGoalCenterPos(this, randam_pt_val);
        }

        public bool IsTeamBall()
        {
            return _league.IsTeamBall(this);
        }

        public float GetCalcFieldNormalizeX(float x)
        {
            // Same mapping as GetCalcInvadeRate for any x. With a negative goal direction, x = 210
            // gives 1 - 0.2 = 0.8.
            float invade_rate = 0.0f;

            // 自分チームゴール
            if (GetGoalDir_X(1) >= 0)
            {
                invade_rate = x / 1050f;
            }
            // 相手ゴール
            else
            {
                invade_rate = 1.0f - (x / 1050f);
            }

            return invade_rate;
        }

        public POSITION_TYPE GetPositionType()
        {
            // Without a formation slot the chara counts as FW_CF, so position-based radii and
            // filters treat it as a forward.
            if (_formation_data == null)
            {
                return POSITION_TYPE.FW_CF;
            }

            return _formation_data.GetPositionType();
        }

        public POSITION_CATEGORY GetPositionCategory()
        {
            if (_formation_data == null)
            {
                return POSITION_CATEGORY.FW;
            }

            return _formation_data.GetPositionCategory();
        }

        public void SetBall(Ball ball)
        {
            _ball = ball;
        }

        public GameObject GetMapDotGameObj()
        {
            return _map_dot;
        }

        public float GetMapX()
        {
            return LeagueGame2.GetMapX(_pos.x);
        }

        public float GetMapY()
        {
            return LeagueGame2.GetMapY(_pos.y);
        }

        public bool IsCalcOffside()
        {
            // The offside line is the player picked by GetCalcGoalDirNearChara called on the
            // opposing keeper, or the ball if the ball is further along this chara's goal
            // direction. This chara is offside when strictly past that line. With a positive
            // direction, a line at 800, the ball at 850 and this chara at 870, the line moves to
            // 850 and the result is true. No suitable opponent means not offside.
            Chara keeper = _league.GetTargetTeamKeeper(this);
            Chara near_chara = keeper.GetCalcGoalDirNearChara(false);
            Vector2 ball_pos = _league.GetBallPos();

            if (near_chara == null)
            {
                return false;
            }

            Vector2 hosei_pos = near_chara._pos;

            if (GetGoalDir_X() > 0)
            {
                if (ball_pos.x > near_chara._pos.x)
                {
                    hosei_pos = ball_pos;
                }
                
                if (_pos.x > hosei_pos.x)
                {
                    return true;
                }
            }
            else
            {
                if (ball_pos.x < near_chara._pos.x)
                {
                    hosei_pos = ball_pos;
                }

                if (_pos.x < hosei_pos.x)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// 一番近いキャラを取得する。
        /// キーパーは除く！
        /// </summary>
        /// <returns></returns>
        public Chara GetCalcNearChara(bool is_not_contain_keeper)
        {
            // Nearest teammate by squared distance. Ties keep the earlier chara in team order, and
            // the result is null only when no teammate qualifies.
            Chara ret_chara = null;
            float near_dist = -1.0f;

            foreach (Chara target_chara in _league.GetMyTeamAry(this))
            {
                if (target_chara == this)
                {
                    continue;
                }

                if (is_not_contain_keeper)
                {
                    if (target_chara.IsKeeper())
                    {
                        continue;
                    }
                }

                float dist = Common.GetCalcPointLengthSqr(_pos, target_chara._pos);
                if (ret_chara == null)
                {
                    ret_chara = target_chara;
                    near_dist = dist;
                }
                else if(dist < near_dist)
                {
                    ret_chara = target_chara;
                    near_dist = dist;
                }
            }

            return ret_chara;
        }

        /// <summary>
        /// 一番近いキャラを取得する。
        /// 指定方向にキャラが何もいなければNULL
        /// </summary>
        /// <returns></returns>
        public Chara GetCalcNearChara_Dir(Vector2 dir, bool is_not_contain_keeper)
        {
            // A zero dir normalizes to zero in Unity, which makes every dot product 0 and lets all
            // teammates qualify. Teammates exactly sideways, with a dot of 0, are kept; only those
            // behind are skipped.
            dir.Normalize();

            float near_dist = -1.0f;
            Chara ret_chara = null;

            foreach (Chara target_chara in _league.GetMyTeamAry(this))
            {
                if (target_chara == this)
                {
                    continue;
                }

                if (is_not_contain_keeper)
                {
                    if (target_chara.IsKeeper())
                    {
                        continue;
                    }
                }

                float Dot = Vector2.Dot(dir, target_chara._pos - _pos);
                if(Dot < 0.0f)
                {
                    continue;
                }

                float dist = Common.GetCalcPointLengthSqr(_pos, target_chara._pos);

                if (ret_chara == null)
                {
                    ret_chara = target_chara;
                    near_dist = dist;
                }
                else if(dist < near_dist)
                {
                    ret_chara = target_chara;
                    near_dist = dist;
                }
            }

            return ret_chara;
        }

        /// <summary>
        /// ゴールの方向に一番距離が近い人を取得する。
        /// </summary>
        public Chara GetCalcGoalDirNearChara(bool is_not_contain_keeper)
        {
            // The first qualifying teammate is taken at once. With a positive goal direction, the
            // pick is then replaced only while it lies beyond this chara in +x, and only by a
            // teammate with a smaller x; once the pick is at or behind this chara's x it stays.
            // The negative branch mirrors this with the comparisons reversed.
            Chara ret_chara = null;

            foreach (Chara target_chara in _league.GetMyTeamAry(this))
            {
                if (target_chara == this)
                {
                    continue;
                }

                if (is_not_contain_keeper)
                {
                    if (target_chara.IsKeeper())
                    {
                        continue;
                    }
                }

                if (GetGoalDir_X() > 0)
                {
                    if (ret_chara == null ||
                        (ret_chara._pos.x > _pos.x && target_chara._pos.x < ret_chara._pos.x) )
                    {
                        ret_chara = target_chara;
                    }
                }
                else
                {
                    if (ret_chara == null ||
                        (ret_chara._pos.x < _pos.x && target_chara._pos.x > ret_chara._pos.x) )
                    {
                        ret_chara = target_chara;
                    }
                }
            }

            return ret_chara;
        }

        /// <summary>
        /// ゴールの方向に一番距離が遠い人を取得する。
        /// </summary>
        public Chara GetCalcGoalDirFarChara()
        {
            // Starts from this chara, so only teammates strictly further along the goal direction
            // can replace it; the result is null when none is further.
            Chara ret_chara = this;

            foreach (Chara target_chara in _league.GetMyTeamAry(this))
            {
                if (target_chara == this)
                {
                    continue;
                }

                if (GetGoalDir_X() > 0)
                {
                    if (target_chara._pos.x > ret_chara._pos.x)
                    {
                        ret_chara = target_chara;
                    }
                }
                else
                {
                    if (target_chara._pos.x < ret_chara._pos.x)
                    {
                        ret_chara = target_chara;
                    }
                }
            }

            if (this == ret_chara)
            {
                return null;
            }

            return ret_chara;
        }

        public string GetText()
        {
            // Debug text: a ball marker, the name and the freeze timer, then stamina and pressure,
            // then the AI's own text. It needs the AI to exist.
            string ret_text = string.Empty;

            string ball_num = string.Empty;
            if (IsBall())
            {
                ball_num = "●";
            }
            
            ret_text += string.Format("{0} [ {1} ] {2}\n", ball_num, _name, _stop_cnt);
            ret_text += string.Format("スタミナ :{0} / {1}  press:{2}\n", _stamina, _stamina_max, _is_pressure);

            ret_text += _ai.GetText() + "\n";
            
            return ret_text;
        }

        public void AddEarnedActionPoint(int add_val)
        {
        }

        /// <summary>
        /// バリアでキックを無効にされた時に引き戻される位置
        /// </summary>
        public void SetPos_BtlWarp()
        {
            // Shifts x by the league's goal-direction value at scale 50, then clamps to the field.
            // SetPos also moves the target, so the chara does not walk back.
            float offset = GetGoalDir_X(50f);
            SetPos(_pos.x + offset, _pos.y);

            ClampPos();
        }

        /// <summary>
        /// Writes each active skill's current use count into the stored dictionary, so calling it
        /// twice gives the same counts. The a_update argument is never read.
        /// </summary>
        public Dictionary<int, int> GetUseSkillCount(bool a_update = true)
        {
            // Skills whose use count is 0 are skipped, so an entry already in the map, such as one
            // restored from save data, keeps its stored value.
            foreach (var v in _active_type_skill_list)
            {
                SkillDataActive skill = v.ActiveData;

                if (skill.GetUseCount() <= 0)
                {
                    continue;
                }

                if (_temp_use_skill_ary.ContainsKey(skill._skill_id) == false)
                {
                    _temp_use_skill_ary.Add(skill._skill_id, 0);
                }

                _temp_use_skill_ary[skill._skill_id] = skill.GetUseCount();
            }

            return _temp_use_skill_ary;
        }

		public void SetExchange(int a_order, int a_field_index, int a_bench_index, CharaDataEx a_chara_data, string a_time)
		{
			// Records a substitution. An order of -1 keeps the previous order, the field and bench
			// indices are always overwritten, and stamina is recorded as it stands at the time of
			// the call. a_chara_data must be non-null.
			if (a_order != -1){
				_exchange_order = a_order;
			}
			_exchange_field = a_field_index;
			_exchange_bench = a_bench_index;
			_exchange_chara_man_id = a_chara_data.GetGlobalManId();
			_exchange_stamina = GetStamina();
			_exchange_time = a_time;
		}

        /// <summary>
        /// インターセプトなどを妨げるために、
        /// 指定時間だけ前進までのアドバンスを縮めます。
        /// </summary>
        /// <param name="lock_time"></param>
        public void SetAdvanceLock(int lock_time = 60)
        {
            // Forwards the lock to the AI when it exists; before Startup the call does nothing.
            if (_ai != null)
            {
                _ai.SetAdvanceLock(lock_time);
            }
        }
        public string GetUniformId3(UNIFORM_COLOR_TYPE uniform_color_type)
        {
            // Delegates to master data with the given colour type and keeper flag; it needs
            // SetData to have loaded _chara_data_m.
            return _chara_data_m.GetUniformId3(uniform_color_type, IsKeeper());
        }

        public string GetUniformId3()
        {
            // Inside a league, the colour type comes from the league according to side; without a
            // league it falls back to TYPE_0.
            if (_league != null)
            {
                if (IsEnemy())
                {
                    return _chara_data_m.GetUniformId3(_league.GetUniformColorType_Enemy(), IsKeeper());
                }

                return _chara_data_m.GetUniformId3(_league.GetUniformColorType_Player(), IsKeeper());
            }

            // UNIFORM_COLOR_TYPE.TYPE_0 暗い色が基本
            return _chara_data_m.GetUniformId3(UNIFORM_COLOR_TYPE.TYPE_0, IsKeeper());
        }

        public ActionPointBonusCharaData GetActionPointBonusCharaData()
        {
            return _action_point_bonus_chara_data;
        }

        public void SetActionPointBonusCharaData(ActionPointBonusCharaData action_point_bonus_chara_data)
        {
            _action_point_bonus_chara_data = action_point_bonus_chara_data;
        }

        public int GetTotalBallGetCnt()
        {
            // Steal count across the whole match, raised together with _ball_get_cnt but not
            // cleared by ResetKickOff.
            return _total_ball_get_cnt;
        }

	}
}
