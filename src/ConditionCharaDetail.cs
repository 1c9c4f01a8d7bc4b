/*
 * Shows and edits the details of one character in a confirm-style panel. Init wires every button
 * once and starts a one-second timer that calls UpdateCondition. Open then stores the character
 * id, refreshes the display through UpdateData and starts LoadCoroutine to load the character art
 * and show the panel. Button lambdas read _man_id when pressed, so they always act on the
 * character that is open at that moment. Loaded art is cached by a formatted id, up to
 * LOADED_CHARA_NUM entries, and Release frees every cached entry. Init must run before Open,
 * because Init creates the cache list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using System.Runtime.InteropServices;

public class ConditionCharaDetail : ConfirmBase {

	[SerializeField] private NaviChara _navi_chara = null;
	[SerializeField] private RarityEmblem _rarity = null;
	[SerializeField] private PresetName _name = null;
	[SerializeField] private PresetParam _param = null;
	[SerializeField] private SkillRarityEmblem _skill_rarity_emblem = null;
	[SerializeField] private ButtonAction _button_chara = null;
	[SerializeField] private ButtonAction _button_chara_costume = null;
	[SerializeField] private ButtonAction _button_chara_skill = null;
	[SerializeField] private ButtonAction _button_chara_present = null;
	[SerializeField] private ButtonAction _button_chara_scenario = null;
	[SerializeField] private ButtonAction _button_chara_training = null;
	[SerializeField] private ButtonAction _button_chara_sphere = null;
	[SerializeField] private ButtonAction _button_players_book = null;
	[SerializeField] private ButtonAction _button_condition = null;
	[SerializeField] private ButtonAction _button_injury = null;
	[SerializeField] private NumberDisp _token = null;
	[SerializeField] private Chara.CharaFavoriteButton _favorite = null;
	[SerializeField] private PresetCondition _preset_condition = null;
	[SerializeField] private TextUnit _text_need_cost_ok = null;
	[SerializeField] private TextUnit _text_need_cost_ng = null;
	[SerializeField] private TextUnit _text_condition_time = null;
	[SerializeField] private TextUnit _text_injury_time = null;
	[SerializeField] private TextUnit _text_appearance_name = null;
	[SerializeField] private TextUnit _text_appearance_skill_name = null;
	[SerializeField] private GameObject _obj_default = null;
	[SerializeField] private GameObject _obj_injury = null;
	[SerializeField] private GameObject _obj_token_ok = null;
	[SerializeField] private GameObject _obj_token_ng = null;
	[SerializeField] private ConditionHouse _house = null;

	/// <summary>
	/// Prefix of every asset key: loading, eviction and Release all build the key as ASSET_KEY +
	/// "_" + formatted id, so the three must stay in step.
	/// </summary>
	private readonly string ASSET_KEY = "ConditionCharaDetail";
	/// <summary>
	/// Cache size cap: the load that would make a 31st entry first evicts the oldest one.
	/// </summary>
	private readonly int LOADED_CHARA_NUM = 30;
	private ConditionManager _parent = null;
	/// <summary>
	/// Formatted ids in load order, oldest at index 0; reopening a cached character does not move
	/// its entry.
	/// </summary>
	private List<string> _loaded_chara = null;
	/// <summary>
	/// -1 until Open sets it.
	/// </summary>
	private int _man_id = -1;
	/// <summary>
	/// House id seen at Open, compared later by IsUpdateHouse.
	/// </summary>
	private int _init_house_id = -1;

	/// <summary>
	/// Call once before any Open; a_parent gets list refreshes when the favorite toggle changes.
	/// </summary>
	public void Init(ConditionManager a_parent) {
		_parent = a_parent;

		// キャラ詳細ボタン
		_button_chara.SetDecisionState(ButtonAction.State.NONE);
		// Each menu button opens the character scene for the current _man_id, on a different menu
		// tab.
		_button_chara.SetActionFunction(()=>{
			StdChara.LoadLevel(_man_id, Chara.CharaMenu.MENU.STATUS);
		});

		// キャラ (外見) ボタン
		_button_chara_costume.SetDecisionState(ButtonAction.State.NONE);
		_button_chara_costume.SetActionFunction(()=>{
			StdChara.LoadLevel(_man_id, Chara.CharaMenu.MENU.APPEARANCE);
		});

		// キャラ (スキル) ボタン
		_button_chara_skill.SetDecisionState(ButtonAction.State.NONE);
		_button_chara_skill.SetActionFunction(()=>{
			StdChara.LoadLevel(_man_id, Chara.CharaMenu.MENU.SKILL);
		});

		// キャラ (親愛度) ボタン 送り物
		_button_chara_present.SetDecisionState(ButtonAction.State.NONE);
		_button_chara_present.SetActionFunction(()=>{
			StdChara.LoadLevel(_man_id, Chara.CharaMenu.MENU.PRESENT);
		});

		// キャラ (親愛度) ボタン シナリオ
		_button_chara_scenario.SetDecisionState(ButtonAction.State.NONE);
		_button_chara_scenario.SetActionFunction(()=>{
			StdChara.LoadLevel(_man_id, Chara.CharaMenu.MENU.SCENARIO);
		});

		// キャラ (育成) ボタン
		_button_chara_training.SetDecisionState(ButtonAction.State.NONE);
		_button_chara_training.SetActionFunction(()=>{
			StdChara.LoadLevel(_man_id, Chara.CharaMenu.MENU.TRAINING);
		});

		// キャラ (球体) ボタン
		_button_chara_sphere.SetDecisionState(ButtonAction.State.NONE);
		// This button has an empty action and is hidden just below, so it never does anything.
		_button_chara_sphere.SetActionFunction(()=>{
		});
		_button_chara_sphere.gameObject.SetActive(false);

		// キャラ (プレイヤーズブック) ボタン
		_button_players_book.SetDecisionState(ButtonAction.State.NONE);
		_button_players_book.SetActionFunction(()=>{
			// The players book scene reads the character id from a static field, so it is set
			// before the scene loads.
			StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
			StdChara._playersbook_chara_id = chara_data._chara_id;
			FadeManager.GetInstance().LoadLevel("players_book", 0.2f, -0.2f);
		});

		// キャラの体調をみてあげるボタン
		_button_condition.SetDecisionState(ButtonAction.State.NONE);
		_button_condition.SetActionFunction(()=>{
			// Only raises the cure flag in StdCondition; this panel does nothing else on this
			// press.
			StdCondition.setConditionCureFlg(true);
		});

		// ケガをみてあげるボタン
		_button_injury.SetDecisionState(ButtonAction.State.NONE);
		_button_injury.SetActionFunction(()=>{
			FadeManager.Instance.LoadLevel("treatment", 0.2f, -0.2f);
		});

		// キャラ お気に入りのトグルボタン
		_favorite.SetActionFunction2((ButtonAction a_self)=>{
			// The id comes from the button's user param, which UpdateData sets, not from _man_id;
			// the list entry for that id is refreshed after the save.
			int man_id = (int)a_self._user_param_obj;
			StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(man_id);
			chara_data._favorite = _favorite.GetFavorite();
			GameMgr.GetInstance().UpdateCharaData(chara_data);
			// リスト表示の更新
			_parent.UpdateContent(man_id);
		});

		// 番地
		_house.Init();

		// タイマー
		TimeCounter.StartTimer("ConditionDetail", 1, UpdateCondition, false);

		// 初期化
		_loaded_chara = new List<string>();
		// The panel starts hidden; Off does nothing if it is already inactive.
		Off();
	}

	/// <summary>
	/// a_mono_behaviour runs the coroutine because this panel may still be inactive after Off, and
	/// Unity cannot start a coroutine on an inactive GameObject. UpdateData(true) runs first so the
	/// starting house id is recorded before anything can change it.
	/// </summary>
	public void Open(MonoBehaviour a_mono_behaviour, int a_man_id) {
		// IDを設定
		_man_id = a_man_id;
		// 基本データの更新
		UpdateData(true);
		// ロード
		a_mono_behaviour.StartCoroutine(LoadCoroutine(a_mono_behaviour));
	}

	private IEnumerator LoadCoroutine(MonoBehaviour a_mono_behaviour) {
		// キャラのアセットを取得
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		// The key combines character, pose and costume, so a costume change counts as a separate
		// cache entry.
		string id = StdChara.CharaFormat(chara_data._chara_id, chara_data._pose, chara_data._costume);
		// Cache miss: hide the old art, show the loading indicator, start the load, then poll each
		// frame until GameMgr reports the load is done.
		if(!_loaded_chara.Contains(id)) {
			_navi_chara.gameObject.SetActive(false);
			GameMgr.GetInstance().StartIndicatorPanel(0.0f);
			GameAssetMgr.GetInstance().StartLoadAsset_Chara(a_mono_behaviour, chara_data._chara_id, chara_data._pose, chara_data._costume, ASSET_KEY + "_" + id);
			while(GameMgr.GetInstance().IsLoading_Chara()) {
				yield return 0;
			}
			_loaded_chara.Add(id);
			// 規定数を超える場合は古いキャラから消す
			if(_loaded_chara.Count > LOADED_CHARA_NUM) {
				GameAssetMgr.GetInstance().ReleaseAsset(ASSET_KEY + "_" + _loaded_chara[0]);
				GameMgr.GetInstance().ReleaseChara(int.Parse(_loaded_chara[0]));
				_loaded_chara.RemoveAt(0);
			}
			// The sprite cache is cleared before SetChara on both paths, so sprites from the last
			// character or costume are not reused.
			_navi_chara._chara.ClearSpriteCache();
			_navi_chara.SetChara(chara_data);
			_navi_chara.gameObject.SetActive(true);
			GameMgr.GetInstance().EndIndicatorPanel();
		} else {
			// ロード済みなら再度キャッシュをクリアして衣装をセットし直し
			_navi_chara._chara.ClearSpriteCache();
			// Cache hit: no load and no indicator, only the art is set again.
			_navi_chara.SetChara(chara_data);
		}
		// デフォルトで表示
		On();
	}

	/// <summary>
	/// With a_init true it also records the starting house id; the timer does not call this method,
	/// it calls only SetCondition.
	/// </summary>
	private void UpdateData(bool a_init=false) {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);

		// 番地が初期と同じかチェック用
		if(a_init) {
			_init_house_id = chara_data._house_id;
		}

		// レアリティの更新
		_rarity.SetRarity(chara_data);
		// 名前
		_name.SetParam(chara_data);
		// ステータスの更新
		_param.SetParam(chara_data, false, true);
		// 外見
		_text_appearance_name.SetText(chara_data._now_appearance_data._name);
		// スキル
		SkillData skill_data = GameMgr.GetInstance().GetSkillData(chara_data._now_appearance_data._skill_id);
		// A missing skill shows the placeholder text and hides the emblem, so no stale emblem
		// stays visible.
		if(skill_data == null) {
			_text_appearance_skill_name.SetText("なし");
			_skill_rarity_emblem.gameObject.gameObject.SetActive(false);
		} else {
			_text_appearance_skill_name.SetText(skill_data._skill_name);
			_skill_rarity_emblem.gameObject.gameObject.SetActive(true);
			_skill_rarity_emblem.SetType(skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL);
		}

		// ケガのアイコンの更新
		_obj_default.SetActive(chara_data.GetInjury() == 0);
		_obj_injury.SetActive(chara_data.GetInjury() != 0);

		// トグルボタンの更新
		_favorite.SetUserParamObj(chara_data._man_id);
		_favorite.UpdateFavorite(chara_data._favorite);

		// ～プレイヤーの体調を整えてあげた後の内容～
		_preset_condition.SetCondition(chara_data.GetCondition());

		// 家具
		_house.SetChara(_man_id);

		// プレイヤーの整え中のコストの計算
		SetCondition();
	}

	/// <summary>
	/// Recomputes the cure cost, the condition and injury countdowns, and which cost marker to
	/// show; it does nothing when there is no data for _man_id.
	/// </summary>
	public void SetCondition() {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		if(chara_data != null) {
			// コストとお土産の計算
			int cost_num = StdCondition.getUseAccountItemNum(chara_data.GetCondition(), chara_data.GetConditionTime());
			//コストが足りているか判定
			int virtual_curr_sum = GameMgr.GetInstance().GetVirtualCurrancySum();

			////まんたん状態の場合
			int nowCondition = chara_data.GetCondition();
			// These constants are parsed from strings on every call, and int.Parse throws if one
			// is not numeric.
			int maxCondition = int.Parse(GameLib.Def.GetConstData(GameLib.Def.MAX_CHARA_CONDITION_TIME));
			int border = int.Parse(GameLib.Def.GetConstData(GameLib.Def.CHARA_CONDITION_BORDER_ZERO));
			int recovery_interval = int.Parse(GameLib.Def.GetConstData(GameLib.Def.REC_CHARA_CONDITION_INTERVAL));

			// Condition countdown built from the current condition, its maximum, the condition
			// time and the recovery interval.
			_text_condition_time.SetText(Common.GetTimeLeft(nowCondition, maxCondition, chara_data.GetConditionTime(), recovery_interval, "0:00"));
			_preset_condition.SetCondition(nowCondition);
			// Injury countdown: it passes fixed current 0 and max 1 together with the injury time.
			_text_injury_time.SetText(Common.GetTimeLeft(0, 1, chara_data.GetInjuryTime()));
			_text_need_cost_ok.SetText("" + cost_num);
			_text_need_cost_ng.SetText("" + cost_num);
			// Neither marker shows at full condition or when the cost is 0 or less. Otherwise,
			// with cost 50, a balance of 60 shows the ok marker and a balance of 40 shows the ng
			// marker.
			if(nowCondition >= maxCondition || cost_num <= 0) {
				_obj_token_ok.SetActive(false);
				_obj_token_ng.SetActive(false);
			} else {
				_obj_token_ok.SetActive(cost_num <= virtual_curr_sum);
				// Always the opposite of the ok marker, so exactly one of the two is active.
				_obj_token_ng.SetActive(cost_num <= virtual_curr_sum ? false : true);
			}
			_token.updateDisp();
			// The display is refreshed but then kept hidden.
			_token.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Timer callback; it skips the work while the panel is hidden.
	/// </summary>
	public void UpdateCondition() {
		if(IsActive()) {
			SetCondition();
		}
	}

	/// <summary>
	/// True when the house changed since the last Open.
	/// </summary>
	public bool IsUpdateHouse() {
		StdChara.CharaDataEx chara_data = GameMgr.GetInstance().GetCharaData(_man_id);
		return _init_house_id != chara_data._house_id;
	}

	/// <summary>
	/// Frees every cached asset key.
	/// </summary>
	public void Release() {
		for(int i=0; i<_loaded_chara.Count; i++) {
			GameAssetMgr.GetInstance().ReleaseAsset(ASSET_KEY + "_" + _loaded_chara[i]);
		}
	}

	/// <summary>
	/// The guard stops the _on callback from firing twice; the callback runs before the object is
	/// activated.
	/// </summary>
	override public void On() {
		if(IsActive() == true) {
			return;
		}
		if(_on != null) {
			_on();
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Mirrors On: _off fires only on a real change from active to inactive, before deactivation.
	/// </summary>
	override public void Off() {
		if(IsActive() == false) {
			return;
		}
		if(_off != null) {
			_off();
		}
		gameObject.SetActive(false);
	}

	// =========================================================================
	// MonoBehaviour
	// =========================================================================
	void Awake() {
		// These Unity messages only forward to ConfirmBase.
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		base.Start();
	}

	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
