/*
 * Plays a layered demo built from up to five SSPUnit animations (background, effect1, main,
 * effect2, text) described by a DATA record. Startup must run first, since nearly every method
 * goes through the stored league object. Setup or Setup_debug looks up a record and rebuilds the
 * units. The character, gauge, damage and skill setters then stage data, and PlayDemo applies it
 * to the UI and starts every animation. Each frame, the main unit's update callback advances the
 * frame counters and drives the command data. Its play-end callback marks the demo ended, runs the
 * remaining commands, and invokes the end callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LeagueGame2;

namespace LeagueGame2
{
/// <summary>
/// Holds the state of one demo at a time; Setup replaces the previous demo's units rather than
/// stacking them.
/// </summary>
public class LeagueDemoPlayer
{
	// SSPUnit.AnimationPlayのラベルと再生回数（0:ループ 1:一回）.
	public enum ANIME_LABEL_TYPE { IDLE }
	public enum ANIME_LABEL_LOOP_TYPE { LOOP, ONECE }

	/// <summary>
	/// One demo record: the resource ids for each layer, its loop and reverse flags, and its type;
	/// ToString returns only demo_id.
	/// </summary>
	public class DATA
	{
		public enum DEMO_TYPE
		{
			NORMAL = 0,		// 通常演出
			BATTLE,			// 戦闘演出
			SKILL,			// スキル演出
			PK,				// プレジャーレース
		};

		public string	demo_id;
		public string	name;
		public string	main_id;
		public string	bg_id;
		public string	text_id;
		public string	effect1_id;
		public string	effect2_id;
		public bool		is_main_rev;
		public bool		is_effect1_rev;
		public bool		is_effect2_rev;
		public bool		is_bg_loop;
		public bool		is_loop;
		public DEMO_TYPE demo_type;

		public DATA()
		{
		}

		/// <summary>
		/// The single a_is_all_rev argument sets all three reverse flags to the same value, so
		/// per-layer reverse settings differ only if the fields are changed afterwards.
		/// </summary>
		public DATA(string a_demo_id, DEMO_TYPE a_demo_type, string a_name, string a_main_id, string a_back_id,
				string a_text_id, string a_effect1_id, string a_effect2_id, bool a_is_back_loop, bool a_is_loop, bool a_is_all_rev)
		{
			this.demo_id = a_demo_id;
			this.demo_type = a_demo_type;
			this.name = a_name;
			this.main_id = a_main_id;
			this.bg_id = a_back_id;
			this.text_id = a_text_id;
			this.effect1_id = a_effect1_id;
			this.effect2_id = a_effect2_id;
			this.is_bg_loop = a_is_back_loop;
			this.is_loop = a_is_loop;
			this.is_main_rev = a_is_all_rev;
			this.is_effect1_rev = a_is_all_rev;
			this.is_effect2_rev = a_is_all_rev;
		}

		public override string ToString()
		{
			return demo_id;
		}
	}

	/// <summary>
	/// Counts frames scaled by game speed since setup; it keeps counting during an SSP-only pause,
	/// so commands still run then.
	/// </summary>
	float			_frame_cnt = 0;
	/// <summary>
	/// Same scaling as _frame_cnt, but it stops while the SSP-only pause is set.
	/// </summary>
	float			_ssp_frame_cnt = 0;
	/// <summary>
	/// Completed loops of the main animation; it only ever increases and is reset to 0 by setup.
	/// </summary>
	int             _loop_cnt = 0;
	SSPUnit			_demo_ssp_text = null;
	SSPUnit			_demo_ssp_main = null;
	SSPUnit			_demo_ssp_back = null;
	SSPUnit			_demo_ssp_effect1 = null;
	SSPUnit			_demo_ssp_effect2 = null;
	/// <summary>
	/// Every unit created by setup, in creation order (back, effect1, main, effect2, text, each
	/// only if loaded); texture, active, pause and Clear all work through this list.
	/// </summary>
	List<SSPUnit>	_demo_ssp_list = new List<SSPUnit>();

	LeagueGame2			_league = null;
	DATA    			_play_data = null;
	DemoCmdData			_play_cmd_data = null;
	DemoCmdData			_play_cmd_data2 = null;
	/// <summary>
	/// True before any setup, after Clear, when no main unit loaded, and after the main animation
	/// ends; false only while a demo with a main unit is set up or playing.
	/// </summary>
	bool				_is_demo_end = true;
	string				_debug_str = null;
	TextUnit			_debug_text_unit = null;
	Chara[]				_chara_1p_ary = null;
	Chara[]				_chara_2p_ary = null;
	Chara[]				_fate_chara_ary = null;		// 必殺技演出時の対戦相手
	Chara				_gauge_chara_1p = null;
	Chara				_gauge_chara_2p = null;
	STATUS_INDEX		_gauge_chara_1p_mark_index = STATUS_INDEX.NONE;
	STATUS_INDEX		_gauge_chara_2p_mark_index = STATUS_INDEX.NONE;
	STATUS_INDEX		_gauge_chara_1p_sub_mark_index = STATUS_INDEX.NONE;
	STATUS_INDEX		_gauge_chara_2p_sub_mark_index = STATUS_INDEX.NONE;
	string				_tilte = null;
	SkillDataActive		_skill = null;
	Chara				_skill_chara = null;
	int					_skill_start_sp_point = 0;

	Panel               _success_per_panel = null;
	int                 _success_per = 0;

	int					_damage_1p = 0;
	int					_damage_2p = 0;

	bool				_is_pause = false;
	bool				_is_ssp_pause = false;


	System.Action<LeagueDemoPlayer>	_end_callback = null;		// 終了時のコールバック

	public void SetDebugPanel(GameObject debug_obj)
	{
		GameObject a_obj = null;

		a_obj = Common.GetFindGameObj(debug_obj, "text");
		_debug_text_unit = a_obj.GetComponent<TextUnit>();
	}

	public void SetDebugStr(string debug_str)
	{
		_debug_str = debug_str;
	}

	public void SetEndCallback( System.Action<LeagueDemoPlayer> end_callback )
	{
		_end_callback = end_callback;
	}

	// テクスチャ入替
	public void SetTexture(string key, Texture tex)
	{
		foreach (SSPUnit s in _demo_ssp_list)
		{
			s.SetTexture(key, tex);
		}
	}

	// 指定したKEYのテクスチャ数
	public int GetTextureNum(string key)
	{
		// Returns the largest count among the loaded units, not a sum; with no units loaded the
		// result is 0.
		int a_max = 0, a_num;
		if (_demo_ssp_main != null)
		{
			a_num = _demo_ssp_main.GetTextureNum(key);
			a_max = Math.Max(a_num, a_max);
		}
		if (_demo_ssp_text != null)
		{
			a_num = _demo_ssp_text.GetTextureNum(key);
			a_max = Math.Max(a_num, a_max);
		}
		if (_demo_ssp_back != null)
		{
			a_num = _demo_ssp_back.GetTextureNum(key);
			a_max = Math.Max(a_num, a_max);
		}
		if (_demo_ssp_effect1 != null)
		{
			a_num = _demo_ssp_effect1.GetTextureNum(key);
			a_max = Math.Max(a_num, a_max);
		}
		if (_demo_ssp_effect2 != null)
		{
			a_num = _demo_ssp_effect2.GetTextureNum(key);
			a_max = Math.Max(a_num, a_max);
		}

		return a_max;
	}

	// デモで出る可能性のあるキャラを取得
	public List<Chara> GetAppearCharaList()
	{
		// All three arrays must already be set by SetDemo_1P, SetDemo_2P and SetFateChara,
		// because, unlike the getters below, this reads them without substituting an empty array.
		List<Chara> a_chara_list = new List<Chara>();
		int i;
		for (i = 0; i < _chara_1p_ary.Length; i++)
		{
			Common.AddList_NoDuplication(ref a_chara_list, _chara_1p_ary[i], true);
		}
		for (i = 0; i < _chara_2p_ary.Length; i++)
		{
			Common.AddList_NoDuplication(ref a_chara_list, _chara_2p_ary[i], true);
		}
		for (i = 0; i < _fate_chara_ary.Length; i++)
		{
			Common.AddList_NoDuplication(ref a_chara_list, _fate_chara_ary[i], true);
		}
		return a_chara_list;
	}

	// 1P取得
	public Chara[] Get1P_Ary()
	{
		if (_chara_1p_ary == null)
		{
			// The empty array is returned fresh and not stored, so the field stays null.
			return new Chara[0];
		}
		return _chara_1p_ary;
	}
	// 2P取得
	public Chara[] Get2P_Ary()
	{
		if (_chara_2p_ary == null)
		{
			return new Chara[0];
		}
		return _chara_2p_ary;
	}

	public Chara[] GetFateCharaAry()
	{
		if (_fate_chara_ary == null)
		{
			return new Chara[0];
		}
		return _fate_chara_ary;
	}
	public void SetFateChara(params Chara[] fate_chara_ary)
	{
		// Calling with no arguments stores a zero-length array through params.
		_fate_chara_ary = fate_chara_ary;
	}

	// デモ演出をスタートさせる為に必要なﾃﾞｰﾀをｾｯﾄ 1P
	public void SetDemo_1P(params Chara[] chara)
	{

		// A null arrives only when a null array is passed explicitly; replacing it keeps the
		// Length check and the texture loop valid.
		if (chara == null)
		{
			chara = new Chara[0];
		}

		_chara_1p_ary = chara;
		// Textures go onto the units currently in the list, so this must run after Setup; Setup's
		// Clear deletes the units and any textures set on them.
		SetCharaTexture_1P(chara);
		if (chara.Length > 0)
		{
			// Only the first character is shown in the battle UI; an empty array clears it with
			// null.
			_league.GetBattleUIClass().Set1P(chara[0]);
		}
		else
		{
			_league.GetBattleUIClass().Set1P(null);
		}
	}

	// ゲージで使用するキャラをセット
	public void SetGaugeChara_1P(Chara chara, STATUS_INDEX mark_status_index, STATUS_INDEX sub_mark_status_index)
	{
		_gauge_chara_1p = chara;
		_gauge_chara_1p_mark_index = mark_status_index;
		_gauge_chara_1p_sub_mark_index = sub_mark_status_index;
	}
	// ゲージで使用するキャラをセット
	public void SetGaugeChara_2P(Chara chara, STATUS_INDEX mark_status_index, STATUS_INDEX sub_mark_status_index)
	{
		_gauge_chara_2p = chara;
		_gauge_chara_2p_mark_index = mark_status_index;
		_gauge_chara_2p_sub_mark_index = sub_mark_status_index;
	}

	// デモ演出をスタートさせる為に必要なﾃﾞｰﾀをｾｯﾄ 2P
	public void SetDemo_2P(params Chara[] chara)
	{
		if (chara == null)
		{
			chara = new Chara[0];
		}
		_chara_2p_ary = chara;
		SetCharaTexture_2P(chara);

		if (chara.Length > 0)
		{
			_league.GetBattleUIClass().Set2P(chara[0]);
		}
		else
		{
			_league.GetBattleUIClass().Set2P(null);
		}

	}

	// デモ演出をスタートさせる為に必要なﾃﾞｰﾀをｾｯﾄ
	public void SetSkill(Chara use_chara, SkillDataActive skill, int start_sp_point)
	{
		// A null skill returns early and leaves the previously staged skill, character and SP
		// point in place.
		if (skill == null)
		{
			return;
		}

		SkillUI a_skill_ui = _league.GetSkillUIClass();
		_skill_chara = use_chara;
		_skill = skill;
		_skill_start_sp_point = start_sp_point;
	}

	// 必殺技フレームの使用スキルを元に戻す
	public void ApplyUseSkillVal()
	{
		SkillUI a_skill_ui = _league.GetSkillUIClass();
		a_skill_ui.ApplyUseSkillVal();
	}

	// ダメージ表現の数値をセット
	public void SetDamage_1P(int val)
	{
		_damage_1p = val;
	}
	public void SetDamage_2P(int val)
	{
		_damage_2p = val;
	}

	// ﾒｲﾝﾛｰﾌﾟ変更
	public void SetMainLoop(bool is_loop)
	{
		// Writes into the current DATA record itself and needs a prior Setup. The per-frame loop
		// counting reads it live, but animations already started by PlayDemo keep the play count
		// they were given.
		_play_data.is_loop = is_loop;
	}

	#region キャラ画像のテクスチャ取得
	public int GetCharaTextureNum_1P()
	{
		return tmp_GetCharaTexture("player");
	}
	public int GetCharaTextureNum_2P()
	{
		return tmp_GetCharaTexture("enemy");
	}
	/// <summary>
	/// For each slot 0 to 9, this takes the largest texture count among the four keys for that slot
	/// and sums these per-slot maxima. For example, counts of 1, 0, 2 and 1 add 2 for that slot.
	/// Slots of 10 or more are not counted.
	/// </summary>
	private int tmp_GetCharaTexture(string player_key)
	{
		string a_tex_key;
		int a_tex_ux_max = 10;
		int i;
		int a_texnum_all = 0;

		int a_max;
		int a_num;

		for (i = 0; i < a_tex_ux_max; i++)
		{
			a_max = 0;
			a_num = 0;

			// ﾕﾆﾌｫｰﾑ
			a_tex_key = string.Format("{0}_uf_{1:D2}_00", player_key, i);
			a_num = GetTextureNum(a_tex_key);
			a_max = Math.Max(a_max, a_num);

			a_tex_key = string.Format("{0}_uf_{1:D2}_01", player_key, i);
			a_num = GetTextureNum(a_tex_key);
			a_max = Math.Max(a_max, a_num);

			// ｶｯﾄｲﾝ
			a_tex_key = string.Format("cutin_{0}_{1:D2}", player_key, i);
			a_num = GetTextureNum(a_tex_key);
			a_max = Math.Max(a_max, a_num);

			// 顔
			a_tex_key = string.Format("{0}_{1:D2}_00", player_key, i);
			a_num = GetTextureNum(a_tex_key);
			a_max = Math.Max(a_max, a_num);
			a_texnum_all += a_max;
		}

		return a_texnum_all;
	}
	#endregion

	/// <summary>
	/// Applies the static overload to every loaded unit, so each unit receives both core arrays and
	/// the scrolling backgrounds straight from the league.
	/// </summary>
	public void SetCoreTexture(Texture2D[] tex_ary)
	{
		foreach( SSPUnit su in _demo_ssp_list )
		{
			SetCoreTexture(su, _league);
		}
	}

	/// <summary>
	/// Everything comes from the league, so a unit can be set up this way without a player
	/// instance.
	/// </summary>
	public static void SetCoreTexture(SSPUnit ssp_unit, LeagueGame2 league)
	{
		ssp_unit.SetTextureAll(league.GetDemoCoreTextureAry());
		ssp_unit.SetTextureAll(league.GetDemoPKCoreTextureAry());
		ssp_unit.SetTexture("bg_league_10", league.GetLeagueBgTexture("bg_league_10"));	// 横スクロール
		ssp_unit.SetTexture("bg_league_23", league.GetLeagueBgTexture("bg_league_23"));	// 横スクロール
		ssp_unit.SetTexture("bg_league_24", league.GetLeagueBgTexture("bg_league_24"));	// 横スクロール
		ssp_unit.SetTexture("bg_league_25", league.GetLeagueBgTexture("bg_league_25"));	// 横スクロール
	}

	// 任意のキャラテクスチャに入替
	public void SetCharaTexture_1P(params Chara[] a_chara)
	{
		// There is no null check here, unlike the 2P version, so every element must be non-null.
		// The array index becomes the slot number; for example, the second character's third
		// uniform texture goes to "player_uf_01_02".
		for (int i = 0; i < a_chara.Length; ++i)
		{

			Chara a_target_chara = a_chara[i];
			string a_player_tex_num_key = string.Empty;
			List<Texture2D> a_def_uniform_tex_list = _league.GetDefUniformTexList(a_target_chara);
			for (int k = 0; k < a_def_uniform_tex_list.Count; ++k)
			{
				a_player_tex_num_key = string.Format("player_uf_def_{0:D2}_{1:D2}", i, k);
				SetTexture(a_player_tex_num_key, a_def_uniform_tex_list[k]);
			}
			List<Texture2D> a_uniform_tex_list = a_target_chara.GetUniformTextureList();
			for (int k = 0; k < a_uniform_tex_list.Count; ++k)
			{
				a_player_tex_num_key = string.Format("player_uf_{0:D2}_{1:D2}", i, k);
				SetTexture(a_player_tex_num_key, a_uniform_tex_list[k]);
			}
			a_player_tex_num_key = string.Format("cutin_player_{0:D2}", i);
			SetTexture(a_player_tex_num_key, a_target_chara.GetCutInTex());
			a_player_tex_num_key = string.Format("player_{0:D2}_00", i);
			SetTexture(a_player_tex_num_key, a_target_chara.GetHeadTex());
		}
	}

	public void SetCharaTexture_2P(params Chara[] a_chara)
	{
		for (int i = 0; i < a_chara.Length; ++i)
		{
			// A null entry is skipped without shifting the index, so later characters keep their
			// slot numbers.
			if (a_chara[i] == null)
			{
				continue;
			}

			Chara a_target_chara = a_chara[i];
			string a_player_tex_num_key = string.Empty;
			List<Texture2D> a_def_uniform_tex_list = _league.GetDefUniformTexList(a_target_chara);
			for (int k = 0; k < a_def_uniform_tex_list.Count; ++k)
			{
				a_player_tex_num_key = string.Format("enemy_uf_def_{0:D2}_{1:D2}", i, k);
				SetTexture(a_player_tex_num_key, a_def_uniform_tex_list[k]);
			}
			List<Texture2D> a_uniform_tex_list = a_target_chara.GetUniformTextureList();
			for (int k = 0; k < a_uniform_tex_list.Count; ++k)
			{
				a_player_tex_num_key = string.Format("enemy_uf_{0:D2}_{1:D2}", i, k);
				SetTexture(a_player_tex_num_key, a_uniform_tex_list[k]);
			}
			a_player_tex_num_key = string.Format("cutin_enemy_{0:D2}", i);
			SetTexture(a_player_tex_num_key, a_target_chara.GetCutInTex());
			a_player_tex_num_key = string.Format("enemy_{0:D2}_00", i);
			SetTexture(a_player_tex_num_key, a_target_chara.GetHeadTex());
		}
	}

	// 有効化/無効かする
	public void SetActive(bool enable)
	{
		// Only toggles the GameObjects; animation state and pause flags are not changed.
		foreach (SSPUnit s in _demo_ssp_list)
		{
			s._obj.SetActive(enable);
		}
	}

	private void ClearUI()
	{
		// The field is nulled after deletion, so a second call does nothing.
		if (_success_per_panel != null)
		{
			_success_per_panel.Delete();
			_success_per_panel = null;
		}
	}
	

	// 再生終了などでDemoﾃﾞｰﾀのｸﾘｱ
	public void Clear()
	{
		// Resets only units, gauge characters, command data and the end flag. Character arrays,
		// damage values, skill, title, debug string and _play_data carry over to the next PlayDemo
		// unless they are set again.
		ClearUI();

		_gauge_chara_1p = null;
		_gauge_chara_2p = null;

		foreach (SSPUnit s in _demo_ssp_list)
		{
			s.Delete();
		}
		_demo_ssp_list.Clear();

		_demo_ssp_main = null;
		_demo_ssp_back = null;
		_demo_ssp_text = null;
		_demo_ssp_effect1 = null;
		_demo_ssp_effect2 = null;
		_play_cmd_data = null;
		_play_cmd_data2 = null;
		_is_demo_end = true;
	}

	// 起動時時に必要な初期化を行う
	public void Startup(LeagueGame2 league, GameObject debug_obj)
	{
		// Must run before any method that reaches the league, which includes most setters and
		// every setup and play method.
		_league = league;
		SetDebugPanel(debug_obj);
	}

	//タイトルのセット
	public void SetDemoTitle(string text)
	{
		_tilte = text;
	}
	// 成功率のセット
	public void SetSuccessPer(int per)
	{
		// Forwarded straight to the battle UI; nothing is kept in this object.
		_league.GetBattleUIClass().SetSuccessPer(per);
	}

	/// <summary>
	/// Loads the resource, moves the object to the origin and sets its layer; the sort arguments
	/// are not applied here.
	/// </summary>
	protected static void SetupSSPUnit( SSPUnit ssp_unit, GameObject src_obj, string sort_layer_name, int sort_val, int my_layer )
	{
		ssp_unit.LoadFile_fromResourceObj(src_obj);

		ssp_unit._obj.transform.position = Vector3.zero;

		ssp_unit._obj.layer = my_layer;
	}
	// 引数のデモデータを元に再生を始める
	public void Setup(string demo_name, bool is_revers, string sort_layer_name, int sort_val, int my_layer)
	{
		// The name is only a lookup key for the league; the record it returns decides the ids
		// actually loaded.
		string demo_data_key = demo_name;
		// On missing data an error is logged and setup is skipped.
		DATA a_play_data = _league.GetDemoData_rand(demo_data_key);
		if (a_play_data == null)
		{
			Debug.LogError("demo data NULL :" + demo_data_key);
			return;
		}
		Common.Log2("demo data setup:" + a_play_data.name + ":" + a_play_data.demo_id, 1);
		Setup_from_DemoData(a_play_data, is_revers, sort_layer_name, sort_val, my_layer);
	}
	public void Setup_debug(string demo_id, bool is_revers, string sort_layer_name, int sort_val, int my_layer)
	{
		// Looks up by exact demo_id instead of by demo name.
		DATA a_play_data = _league.GetDemoData_fromDemoId(demo_id);
		if (a_play_data == null)
		{
			Debug.LogError("demo data demo_id NULL :" + demo_id);
			return;
		}
		Common.Log2("demo data setup:" + a_play_data.name + ":" + a_play_data.demo_id, 1);
		Setup_from_DemoData(a_play_data, is_revers, sort_layer_name, sort_val, my_layer);
	}
	private void Setup_from_DemoData(DATA data, bool is_revers, string sort_layer_name, int sort_val, int my_layer)
	{

		// The demo name and id are added to the crash report before any loading, so a failure
		// during setup can be traced to its demo.
		string report_str = string.Format("demo_name={0},demo_id={1}", data.name, data.demo_id);
        CrashReport.AddTyousaMsg(report_str);

		string demo_data_key = data.name;
		string ssp_key = data.bg_id;
		if (is_revers && !string.IsNullOrEmpty(ssp_key))
		{
			// 背景のみ反転にする際は差分用背景を使用する「側面：1 正面：0」
			ssp_key = ssp_key.Substring(0, ssp_key.Length - 1);
			ssp_key += "1";
		}

		// Clear runs before the new record is stored, so the old units are deleted and
		// _is_demo_end briefly becomes true until the next lines set it false.
		Clear();

		// Layers are stacked toward the camera in 0.1 steps: back at -1, then -1.1, -1.2 and so
		// on. A skipped layer does not use a step, while the sort offsets 0 to 4 stay fixed per
		// role.
		float Z = -1;
        // 各パーツのResource読み込み
        _play_data = data;//Demoﾃﾞｰﾀのｾｯﾄ
		_is_demo_end = false;
		_ssp_frame_cnt = 0;			// フレームカウンタの初期化
		_frame_cnt = 0;				// フレームカウンタの初期化
		_loop_cnt = 0;

		GameObject ssp_prefab_org;
		if (!string.IsNullOrEmpty(ssp_key))
		{
			ssp_prefab_org = _league.GetSSP_Obj(ssp_key);
			if (ssp_prefab_org != null)
			{
				_demo_ssp_back = new SSPUnit();
				_demo_ssp_back.SeGroup = LeagueGame2.SE_GROUP;
				SetupSSPUnit(_demo_ssp_back, ssp_prefab_org, sort_layer_name, sort_val, my_layer);
				_demo_ssp_back.SetPos_Z(Z);
				_demo_ssp_list.Add(_demo_ssp_back);
			}
			else
			{
				Common.Log("SSP NULL :" + demo_data_key + ":" + ssp_key);
			}
		}
		if (!string.IsNullOrEmpty(data.effect1_id))
		{
			ssp_prefab_org = _league.GetSSP_Obj(data.effect1_id);
			if (ssp_prefab_org != null)
			{
				_demo_ssp_effect1 = new SSPUnit();
				_demo_ssp_effect1.SeGroup = LeagueGame2.SE_GROUP;
				SetupSSPUnit(_demo_ssp_effect1, ssp_prefab_org, sort_layer_name, sort_val + 1, my_layer);
				_demo_ssp_effect1.SetPos_Z(Z -= 0.1f);
				// The effective reverse is is_revers XOR is_effect1_rev, and it flips the
				// background, not the effect. For example, is_revers true with is_effect1_rev true
				// gives false, so the background keeps its scale.
				bool a_is_revers = is_revers;
                if (data.is_effect1_rev)
                {
                    a_is_revers = !a_is_revers;
                }
				if (a_is_revers && _demo_ssp_back != null)
				{
					_demo_ssp_back._obj.transform.localScale = new Vector3(-1, 1, -1);
				}

				_demo_ssp_list.Add(_demo_ssp_effect1);
			}
		}
		if (!string.IsNullOrEmpty(data.main_id))
		{
			ssp_prefab_org = _league.GetSSP_Obj(data.main_id);
			if (ssp_prefab_org != null)
			{
				_demo_ssp_main = new SSPUnit();
				_demo_ssp_main.SeGroup = LeagueGame2.SE_GROUP;
				SetupSSPUnit(_demo_ssp_main, ssp_prefab_org, sort_layer_name, sort_val + 2, my_layer);
				_demo_ssp_main.SetPos_Z(Z -= 0.1f);

				_demo_ssp_main.GetCallbackMonoBehaviour().UpdataCallBack = delegate()
				{
					// Converts real time into target-rate frames scaled by game speed. At a target
					// of 60, deltaTime 1/30 and speed 1, this gives 2 frames.
					float a_add_frame = Time.deltaTime / (1f / Application.targetFrameRate) * _league.GetGameSpeedRate();

					// Returning before the increments freezes both counters and all command
					// processing while the whole demo is paused.
					if (_is_pause)
					{
						return;
					}
					if (_league.IsDemoPlayerMode())
					{
						_league.onDemoFrameCallback_debug((int)_ssp_frame_cnt, (int)_frame_cnt, this);
					}

					if (_play_data.is_loop)
					{
						int a_now_frame = _demo_ssp_main._ssspr.FrameNoNow;
						int a_end_frame = _demo_ssp_main._ssspr.FrameNoEnd;
						// Completed loops are the truncated ratio of the counter to the end frame;
						// for example, 250 / 120 gives 2. The count is only raised, never lowered.
						int a_loop_cnt_tmp = (int)(_frame_cnt / a_end_frame);
						if (a_loop_cnt_tmp > _loop_cnt)
						{
							_loop_cnt = a_loop_cnt_tmp;
						}
					}

					// Commands see the truncated frame from before this update's increment, so a
					// command set at frame 0 fires on the first update.
					if (_play_cmd_data != null)
					{
						_play_cmd_data.Update((int)_frame_cnt, _league, this);
					}
					if (_play_cmd_data2 != null)
					{
						_play_cmd_data2.Update((int)_frame_cnt, _league, this);
					}

					if (!_is_ssp_pause)
					{
						_ssp_frame_cnt += a_add_frame;
					}
					_frame_cnt += a_add_frame;

				};
				bool a_is_revers = is_revers;
				if (data.is_main_rev)
				{
					a_is_revers = !a_is_revers;
				}
				if (a_is_revers)
				{
					// The main layer flips on x only, while the background flip above also negates
					// z.
					_demo_ssp_main._obj.transform.localScale = new Vector3(-1, 1, 1);
				}

				_demo_ssp_list.Add(_demo_ssp_main);
			}
			else
			{
				Common.Log("SSP NULL :" + demo_data_key + ":" + data.main_id);
				if (_league.IsDemoPlayerMode())
				{
					Debug.LogWarning("SSP NULL :" + demo_data_key + ":" + data.main_id);
				}
			}
		}
		if (!string.IsNullOrEmpty(data.effect2_id))
		{
			ssp_prefab_org = _league.GetSSP_Obj(data.effect2_id);
			if (ssp_prefab_org != null)
			{
				_demo_ssp_effect2 = new SSPUnit();
				_demo_ssp_effect2.SeGroup = LeagueGame2.SE_GROUP;
				SetupSSPUnit(_demo_ssp_effect2, ssp_prefab_org, sort_layer_name, sort_val + 3, my_layer);
				_demo_ssp_effect2.SetPos_Z(Z -= 0.1f);
				bool a_is_revers = is_revers;
                if (data.is_effect2_rev)
                {
                    a_is_revers = !a_is_revers;
                }
				if (a_is_revers && _demo_ssp_back != null)
				{
					_demo_ssp_back._obj.transform.localScale = new Vector3(-1, 1, -1);
				}

				_demo_ssp_list.Add(_demo_ssp_effect2);
			}

		}
		if (!string.IsNullOrEmpty(data.text_id))
		{
			ssp_prefab_org = _league.GetSSP_Obj(data.text_id);
			if (ssp_prefab_org != null)
			{
				_demo_ssp_text = new SSPUnit();
				_demo_ssp_text.SeGroup = LeagueGame2.SE_GROUP;
				SetupSSPUnit(_demo_ssp_text, ssp_prefab_org, sort_layer_name, sort_val + 4, my_layer);
				_demo_ssp_text.SetPos_Z(Z -= 0.1f);
				_demo_ssp_list.Add(_demo_ssp_text);
			}
			else
			{
				Common.Log("SSP NULL :" + demo_data_key + ":" + data.text_id);
			}

		}

		// Without a main unit there is no per-frame or end callback, so the demo reports ended at
		// once and core textures are not applied.
		if (_demo_ssp_main == null)
		{
			_is_demo_end = true;
			return;
		}
		//デモが指定時間終わったら終了させる
		_demo_ssp_main._ssspr.FunctionPlayEnd = delegate(GameObject ObjectControl)
		{
			_is_demo_end = true;
			EndDemoCmd();
			
			if (_demo_ssp_back != null)
			{
				_demo_ssp_back.AnimationPause(true);
			}
			
			if (_end_callback != null)
			{
				_end_callback(this);
			}
			ClearUI();

			return true;
		};
		// コアテクスチャセット
		this.SetCoreTexture(_league.GetDemoCoreTextureAry());
		// PK demos receive the PK core array again on top of the call above.
		if (data.demo_type == DATA.DEMO_TYPE.PK)
		{
			this.SetCoreTexture(_league.GetDemoPKCoreTextureAry());
		}
	}

	// 終了時の強制演出コマンドを実行
	public void EndDemoCmd()
	{
		// Forces every command in both command sets to run, so ending early still leaves their
		// final state applied.
		if (_play_cmd_data != null)
		{
			_play_cmd_data.ExeAllCmd(_league, this);
		}
		if (_play_cmd_data2 != null)
		{
			_play_cmd_data2.ExeAllCmd(_league, this);
		}
	}

	public void SetCorePKTexture()
	{
	}

	// Demo全体の一時停止
	public bool IsPauseDemo()
	{
		return _is_pause;
	}
	public void PauseDemo(bool pause_enable)
	{
		_is_pause = pause_enable;
		// Units stay paused while either flag is set; for example, PauseDemo(false) while the
		// SSP-only pause is on keeps the animations stopped.
		tmp_PauseSSP(_is_pause || _is_ssp_pause);
	}
	public bool IsPauseSSP()
	{
		return _is_ssp_pause;
	}
	// SSP部分のみ一時停止
	private void tmp_PauseSSP(bool pause_enable)
	{
		foreach (SSPUnit s in _demo_ssp_list)
		{
			s.AnimationPause(pause_enable);
		}
	}
	public void PauseSSP(bool pause_enable)
	{
		_is_ssp_pause = pause_enable;
		tmp_PauseSSP(_is_pause || _is_ssp_pause);
	}

	public string GetDebugBaseStr()
	{
		string a_str = string.Empty;
		// Needs a set-up record, since _play_data is read without a null check.
		a_str += string.Format("ID   : {0} : {1} \n", _play_data.demo_id, _play_data.name);
		a_str += string.Format("Main : {0}\n", _play_data.main_id);
		a_str += string.Format("BG   : {0} : {1}\n", _play_data.bg_id, _play_data.is_bg_loop);
		a_str += string.Format("ETC  : {0} : {1} : {2}\n", _play_data.text_id, _play_data.effect1_id, _play_data.effect2_id);
		return a_str;
	}

	public void SetExDemoCmdDataActive(DemoCmdData cmd_data, int offset_frame)
	{
		if (cmd_data == null)
		{
			return;
		}
		// The secondary slot accepts command data only while empty; later calls are ignored until
		// Clear empties it.
		if (_play_cmd_data2 == null)
		{
			_play_cmd_data2 = cmd_data;
			_play_cmd_data2.StartupDemo();
			_play_cmd_data2.SetOffsetFrame(offset_frame);
		}

	}

	// 再生を始める
	public void PlayDemo()
	{
		// A demo whose setup was skipped for missing data has nothing to play.
		if (_play_data == null)
		{
			return;
		}
		// Commands are looked up by demo_id; a null result just leaves the per-frame command
		// update idle.
		DemoCmdData a_cmd_data = _league.GetDemoDataMgr().GetDemoCommandData(_play_data.demo_id);
		if (a_cmd_data != null)
		{
			a_cmd_data.StartupDemo();
		}
		_play_cmd_data = a_cmd_data;


		float a_game_speed = _league.GetGameSpeedRate();		// ゲーム進行の速度取得

		_league.SetUIMode_formDemoType(_play_data.demo_type);		// UI設定

		BattleUI a_ui = _league.GetBattleUIClass();

		// ゲージ設定
		a_ui.SetInfo(_tilte);

		// Damage is applied to the first character of each side, so the matching array must be
		// non-empty whenever the damage is positive; the UI side index is 0 for 1P and 1 for 2P.
		if (_damage_1p > 0)
		{
			a_ui.SetDamage(0, _damage_1p);
			_chara_1p_ary[0].AddStamina(-_damage_1p);
		}
		if (_damage_2p > 0)
		{
			a_ui.SetDamage(1, _damage_2p);
			_chara_2p_ary[0].AddStamina(-_damage_2p);
		}

		// Both gauges are reset first so a previous demo's gauge character does not remain when
		// this one sets none.
		_league.SetCharaGaugeDemo_1p(null, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
		_league.SetCharaGaugeDemo_2p(null, STATUS_INDEX.NONE, STATUS_INDEX.NONE);
		if (_gauge_chara_1p != null)
		{
			_league.SetCharaGaugeDemo_1p(_gauge_chara_1p, _gauge_chara_1p_mark_index, _gauge_chara_1p_sub_mark_index);
		}
		if (_gauge_chara_2p != null)
		{
			_league.SetCharaGaugeDemo_2p(_gauge_chara_2p, _gauge_chara_2p_mark_index, _gauge_chara_2p_sub_mark_index);
		}

		// 必殺技
		if (_play_data.demo_type == DATA.DEMO_TYPE.SKILL)
		{
			_league.GetSkillUIClass().SetSkill(_skill_chara, _skill, _skill_start_sp_point);
		}
		// デバッグ文字列
		if (_debug_text_unit != null)
		{
			// In demo player mode only the caller's debug string is shown; otherwise the record
			// summary is prepended.
			if (_league.IsDemoPlayerMode())
			{
				_debug_text_unit._text = _debug_str;
			}
			else
			{
				_debug_text_unit._text = GetDebugBaseStr() + "\n" + _debug_str;
			}
		}

		if (_demo_ssp_back != null)
		{
			// The second argument follows the count rule in the enum comment above (0 loops, 1
			// plays once); the background's looping is independent of is_loop.
			if (_play_data.is_bg_loop)
			{
				_demo_ssp_back.AnimationPlay(0, 0, -1, a_game_speed);
			}
			else
			{
				_demo_ssp_back.AnimationPlay(0, 1, -1, a_game_speed);
			}
		}

		// Every layer except the background shares the main layer's play count, so they loop or
		// stop together.
		int a_play_cnt = 1;
		if (_play_data.is_loop)
		{
			a_play_cnt = 0;
		}
		if (_demo_ssp_main != null)
		{
			_demo_ssp_main.AnimationPlay(0, a_play_cnt, -1, a_game_speed);
		}

		if (_demo_ssp_effect1 != null)
		{
			_demo_ssp_effect1.AnimationPlay(0, a_play_cnt, -1, a_game_speed);
		}
		if (_demo_ssp_effect2 != null)
		{
			_demo_ssp_effect2.AnimationPlay(0, a_play_cnt, -1, a_game_speed);
		}
		if (_demo_ssp_text != null)
		{
			_demo_ssp_text.AnimationPlay(0, a_play_cnt, -1, a_game_speed);
		}
	}

	// 処理が終了したかをﾃｽﾄ
	public bool IsEnd()
	{
		// Polled by the caller, since ending is driven by the main unit's play-end callback.
		return _is_demo_end;
	}

	public string GetDemoId()
	{
		// Needs a set-up record; _play_data is not null-checked here.
		return _play_data.demo_id;
	}
}
}
