/*
 * Drives the second league-result window. It builds one icon per result node that is neither empty
 * nor rental, then plays a fixed sequence of steps from tmp_anim_coroutine: intro, MVP, scores,
 * character experience, owner experience and the next button. Each WorkIcon keeps its own
 * experience, level and bar state, read from a level-to-GrowData table and animated by a coroutine
 * that runs on the root. The window polls those icons until all finish or a tap skips them.
 * Tutorial speech overlays are inserted when the root reports a tutorial, and the next button
 * leads either to an injury notice or straight to SubWnd3.
 */
#define NO_DEFINE
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using League;

namespace League2Result
{
/// <summary>
/// StartWnd is the entry point. tmp_startup must fill _work_icon_list before tmp_anim_coroutine
/// starts, because every later step looks icons up in that list.
/// </summary>
public class SubWnd2 : SubWnd
{
  //=========================================================
  //=========================================================
  //=========================================================
  //
  public class WorkIcon : ButtonAction
  {
    /// <summary>
    /// Root scene object. It also hosts this icon's exp coroutine, so starting and stopping that
    /// coroutine both go through it rather than through the icon.
    /// </summary>
    Main_League2Result			_root;
    League2ResultCharaInfoData.Node	_chara_info_node;
    /// <summary>
    /// Level number mapped to GrowData, whose _exp is the total experience at which that level
    /// begins; level boundaries and bar spans are all read from here.
    /// </summary>
    Dictionary<int, StdChara.GrowData>  _grow_data;

    /// <summary>
    /// Holds the exp-bar coroutine started by StartExpAnim. It is null before that call and after
    /// the animation finishes or is skipped, and IsEndMvpAnim reports exactly that.
    /// </summary>
    Coroutine				_mvp_anim_coroutine = null;
    GameLib.CharaMasterData		_chara_m_data;
    SpriteUtil.BarSpriteRenderer	_bar_sprite;

    int _start_exp = 0;		//!< 開始経験値
    int _end_exp = 0;		//!< 終了経験値
    int _now_exp = 0;		//!< 現在の経験値
    int _now_lv = 0;		//!< 現在のレベル
    /// <summary>
    /// This and _next_lv_exp bound the current level's bar span; they stay -1 until Startup fills
    /// them.
    /// </summary>
    int _lv_start_exp = -1;	//!< 現在のレベルの開始経験値
    int _next_lv_exp = -1;	//!< 現在のレベルの終了経験値(次のレベルの開始経験値)

    public string GetCharaGlobalManId() { return _chara_info_node.GetGlobalManId(); }
    public int GetCharaId() { return _chara_info_node.GetCharaId(); }

    //------------------------
    //!< 初期化
    public void Startup(Main_League2Result root, League2ResultCharaInfoData.Node chara_info_node,
			int start_exp, int end_exp, Team.CharaDetailWindow detail_window)
    {
      // Startup must run before any other WorkIcon method, since every exp and bar routine reads
      // the state set here.
      _root = root;
      _chara_info_node = chara_info_node;

      GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

      //-------------
      GameObject gage = Common.GetFindGameObj_formPath(gameObject, "phase4_exp/animation_root/gage/bar");
      _bar_sprite = Common.Add_OR_GetComponent<SpriteUtil.BarSpriteRenderer>(gage);

      _grow_data = game_mgr.GetCharaGrowData();
      _start_exp = start_exp;
      _end_exp = end_exp;
      _now_exp = _start_exp;
      // The starting level is derived from the starting experience, not taken from the node, so
      // the bar begins where start_exp actually falls in the grow table.
      _now_lv = GetCalcCharaLv(_now_exp);
      _lv_start_exp = _grow_data[_now_lv]._exp;
      _chara_m_data = game_mgr.GetCharaMasterData(_chara_info_node.GetCharaId());

      // end_exp is clamped to the exp at which the node's max level starts. For example, with a
      // max-level threshold of 5000 and end_exp 5300, the animation stops at 5000.
      int max_exp = _grow_data[_chara_info_node.GetMaxLv()]._exp;
      if(_end_exp > max_exp) _end_exp = max_exp;
      // When the table has no next level, the bar's upper bound becomes _end_exp, so the span
      // still has a positive end once the last level is reached.
      if(_grow_data.ContainsKey(_now_lv+1)) {
        _next_lv_exp = _grow_data[_now_lv+1]._exp;
      } else {
        _next_lv_exp = _end_exp;
      }

      // Draws the starting state right away, so the icon shows the before-values until
      // StartExpAnim runs.
      UpdateBar();

      //-------------
      //-------------
      CircleCollider2D collider = Common.Add_OR_GetComponent<CircleCollider2D>(gameObject);
      // The collider makes the icon tappable. The button is created with _invalid_flg set, so taps
      // do nothing until tmp_anim_coroutine clears the flag at the end of the sequence.
      collider.radius = 0.6f;

      _scale_flg = true;
      _scale_rate_lv = 1;
      _invalid = Color.white;
      _invalid_flg = true;
      SetPlaySe("se_0008");
      SetDecisionState(State.NONE);
      // A tap resolves the local man id from the global one and opens the shared detail window on
      // that character's status page.
      SetActionFunction(delegate () {
        int manId = LeagueGame2.LeagueUtil.GetManId_fromGlobalManId(_chara_info_node.GetGlobalManId());
        StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData(manId);
	detail_window.OpenDetailWindow(this, chara_data, Team.CharaDetailWindow.DETAIL_TYPE.STATUS);
      });
    }

    /// <summary>
    /// Adds exp, never past _end_exp, and only recalculates the level once the running total
    /// reaches the next threshold. This lets one call cross several levels.
    /// </summary>
    void AddExp(int exp)
    {
      _now_exp += exp;
      if(_now_exp > _end_exp) _now_exp = _end_exp;
      if(_now_exp >= _next_lv_exp) {
        int calc_lv = GetCalcCharaLv(_now_exp);
        // Passes a level difference rather than an absolute level, so a single call can jump
        // several levels and still play the level-up effect once.
        AddNowLv(calc_lv - _now_lv);
      }
    }
    void AddNowLv(int add_lv)
    {
      // Turning Lvup off and back on restarts its activation each time another level is gained.
      // The level-up SE is started only if it is not already playing, so frame-by-frame level-ups
      // do not stack sounds.
      if(add_lv > 0) {	//レベルアップがあれば
        //レベルアップanim!!
        GameObject lv_obj = Common.GetFindGameObj_formPath(gameObject, "Lvup");
        lv_obj.SetActive(false);
        lv_obj.SetActive(true);
        if(AudioManager.IsPlaySe("se_0067") == false) {
          AudioManager.PlaySe("se_0067");
        }
      }
      //------------
      _now_lv += add_lv;
      // Clamped to the node's max level before any table lookup, so _grow_data is indexed only at
      // a level no higher than that max.
      if(_now_lv > _chara_info_node.GetMaxLv()) _now_lv = _chara_info_node.GetMaxLv();
      _lv_start_exp = _grow_data[_now_lv]._exp;
      if(_grow_data.ContainsKey(_now_lv+1)) {
        _next_lv_exp = _grow_data[_now_lv+1]._exp;
      } else {
        _next_lv_exp = _end_exp;
      }
    }

    /// <summary>
    /// Returns the key of the last entry reached before an entry whose _exp exceeds exp, so the
    /// result depends on the table enumerating in ascending exp order. Example: entries 1:0, 2:100,
    /// 3:250 and exp 120 give 2. If even the first entry exceeds exp, the result is 1.
    /// </summary>
    int GetCalcCharaLv(int exp)
    {
      int lv = 1;
      foreach(KeyValuePair<int, StdChara.GrowData> it in _grow_data) {
        if(it.Value._exp > exp) break;
        lv = it.Key;
      }
      return lv;
    }

    /// <summary>
    /// Rewrites the level label and the bar from current state; callers run it after every exp
    /// change.
    /// </summary>
    void UpdateBar()
    {
      GameObject obj = Common.GetFindGameObj_formPath(gameObject, "phase4_exp/animation_root");
      Common.SetFindTextVal2(obj, "_dytext_lv", "Lv." + _now_lv.ToString(), 0);
      // At or above the max level, the MAX label is shown and the bar gets fixed values of 0 and
      // 100 instead of the level span.
      if(_now_lv >= _chara_info_node.GetMaxLv()) {
        Common.GetFindGameObj_formPath(obj, "_dytext_lvMAX").SetActive(true);
        _bar_sprite.SetParam(0, 100, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
      } else {
        _bar_sprite.SetParam(GetBarNowVal(), GetBarEndVal(), SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL);
      }
    }
    int GetBarNowVal()
    {
      // Bar fill is measured inside the current level. Example: a level starting at 300, next
      // level at 700 and 450 exp give 150 of 400.
      return _now_exp - _lv_start_exp;
    }
    int GetBarEndVal()
    {
      return _next_lv_exp - _lv_start_exp;
    }
    /// <summary>
    /// Shows the exp panel and starts the bar animation on the root. From this point IsEndMvpAnim
    /// returns false until the animation ends or is skipped.
    /// </summary>
    public void StartExpAnim()
    {
      GameObject exp_obj = Common.GetFindGameObj_formPath(gameObject, "phase4_exp");
      exp_obj.SetActive(true);

      _mvp_anim_coroutine = _root.StartCoroutine(tmp_mvp_anim_coroutine());
    }
    /// <summary>
    /// The point_2by object is shown only for a special MVP and hidden otherwise; the lookup
    /// tolerates its absence.
    /// </summary>
    public void StartMvpAnim(bool is_special = false)
    {
      GameObject obj = Common.GetFindGameObj_formPath(gameObject, "phase2_mvp");
      obj.SetActive(true);

      GameObject point = Common.GetFindGameObj_formPath(gameObject, "phase2_mvp/animation_root/point_2by");
      if(point != null) {
        point.SetActive(is_special);
      }
    }
    public void SkipMvpAnim()
    {
      // Once the animation has ended, nothing happens, so a repeated skip tap leaves the final
      // state as it is.
      if(_mvp_anim_coroutine == null) return;
      if(_mvp_anim_coroutine != null) {
        _root.StopCoroutine(_mvp_anim_coroutine);
        _mvp_anim_coroutine = null;
      }

      AudioManager.StopSe("se_0080");
      // Adding the full _end_exp relies on AddExp's clamp to land exactly on _end_exp and on its
      // level recalculation to apply every remaining level-up at once.
      AddExp(_end_exp);
      UpdateBar();
    }
    public bool IsEndMvpAnim()
    {
      return (_mvp_anim_coroutine == null);
    }
    /// <summary>
    /// Each frame adds one twentieth of the current level's span. For example, a 400-exp span
    /// advances 20 per frame, about 20 frames per level. The looping SE is stopped and the handle
    /// cleared when _end_exp is reached.
    /// </summary>
    IEnumerator tmp_mvp_anim_coroutine()
    {
      UpdateBar();

      yield return new WaitForSeconds(0.5f);
      AudioManager.PlaySe("se_0080", null, true, null);

      while(_now_exp < _end_exp) {
        int add_val = GetBarEndVal() / 20;
        AddExp(add_val);
        UpdateBar();
        yield return null;
      }
      AudioManager.StopSe("se_0080");
      _mvp_anim_coroutine = null;
    }

    public void StartScoreAnim(string score)
    {
      GameObject score_obj = Common.GetFindGameObj_formPath(gameObject, "phase1_stars_reasons");
      score_obj.SetActive(true);
      // The score text goes under phase1_stars_reasons, which EndScoreAnim hides again.
      Common.SetFindTextVal2(score_obj, "animation_root/_dytext_score", score, 0);
    }
    public void EndScoreAnim()
    {
      GameObject mvp_obj = Common.GetFindGameObj_formPath(gameObject, "phase1_stars_reasons");
      mvp_obj.SetActive(false);
    }
  }

  //=========================================================
  //=========================================================
  //=========================================================
  //
  Coroutine		_anim_coroutine = null;
  /// <summary>
  /// Holds one icon per placed character, in node-list order. It is filled once by tmp_startup and
  /// then searched by global man id.
  /// </summary>
  List<WorkIcon>	_work_icon_list = new List<WorkIcon>();
  /// <summary>
  /// The shared detail window, handed to every icon so that tapping any icon opens it.
  /// </summary>
  Team.CharaDetailWindow _detail_window;

  //------------------------
  //!< 初期化開始
  public override void StartWnd()
  {
    tmp_startup();
    _anim_coroutine = StartCoroutine(tmp_anim_coroutine());
  }

  void tmp_startup()
  {
    // The detail window is looked up before the icons are built, because each icon's Startup
    // captures it.
    GameObject window = Common.GetFindGameObj_formPath(_root.gameObject, "PlayerDetailWindow");
    _detail_window = window.GetComponent<Team.CharaDetailWindow>();

    GameObject org_obj = Common.GetFindGameObj_formPath(_root.gameObject, "Items/chara_confirm_icon");
    List<League2ResultCharaInfoData.Node> node_list = _root.GetLeagueResultCharaInfoNodeList();
    int set_idx = 0;
    // Slots are numbered by set_idx, which counts only placed icons, so skipped empty and rental
    // nodes leave no gaps.
    for(int i = 0 ; i < node_list.Count ; i++) {
      League2ResultCharaInfoData.Node it = node_list[i];
      if(it.IsEmpty()) continue;
      if(it.IsRental()) continue;
      GameObject parent = Common.GetFindGameObj_formPath(gameObject, "animation_root/animation_item" + (set_idx+1));
      // A missing slot does not advance set_idx. Every later node then asks for the same absent
      // slot, so once the slots run out, all remaining nodes are left without an icon.
      if(parent == null) continue;	//とりあえず
      GameObject obj = Instantiate<GameObject>(org_obj);
      obj.transform.SetParent(parent.transform, false);
      obj.SetActive(true);
      WorkIcon chara_icon = Common.Add_OR_GetComponent<WorkIcon>(obj);
      League2ResultCharaInfoData.Node node = _root.GetLeagueResultCharaInfoNode(it.GetGlobalManId());
      // Display data comes from the listed node, while before and after exp come from the root's
      // node looked up by the same global man id.
      chara_icon.Startup(_root, it, node.GetBeforExp(), node.GetAfterExp(), _detail_window);
      //
      ObjectIcon chara_obj = Common.GetFindGameObj_formPath(obj, "Icon").GetComponent<ObjectIcon>();
      chara_obj.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_120, it.GetCharaId(), it.GetPose(), it.GetCostume(), ObjectIcon.FRAME.NOT_TOUCH);
      _work_icon_list.Add(chara_icon);
      set_idx++;
    }
    gameObject.SetActive(true);
  }

  //------------------------
  IEnumerator tmp_anim_coroutine()
  {
    // One full-screen TouchScreen button is reused for every tap step below, with its action
    // swapped at each stage.
    ButtonAction touch_act = Common.GetFindGameObj_formPath(gameObject, "TouchScreen").GetComponent<ButtonAction>();
    League2ResultDataI result_data = _root.GetLeagueResultData();
    Animator chara_icon_anim = Common.GetFindGameObj_formPath(gameObject, "animation_root").GetComponent<Animator>();	//vs and chara icon anim

    //最初のスキップ
    touch_act.gameObject.SetActive(true);
    // The first tap jumps the characters_all state to its end. It then clears its own handler and
    // hides the touch screen, so it fires only once.
    touch_act.SetActionFunction(delegate () {
      chara_icon_anim.Play("characters_all", 0, 1.0f);
      touch_act.SetActionFunction(delegate () {});
      touch_act.gameObject.SetActive(false);
    });
    // Proceeds once the intro is at least halfway through, whether it got there by playing or by
    // the skip.
    while(chara_icon_anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5) {
      yield return null;
    }

    League2ResultCharaInfoData chara_info_data = _root.GetLeagueResultCahraInfoData();

    //MVP anim
    string mvp_g_man_id = chara_info_data.GetMvpCharaGlobalManId();
    // The MVP may have no icon, for example when it was a rental or had no free slot. In that case
    // the MVP steps are skipped entirely.
    WorkIcon mvp_work_icon = GetWorkIcon(mvp_g_man_id);
    if(mvp_work_icon != null) {
      bool is_special = false;
      League2ResultCharaInfoData.Node node = chara_info_data.GetCharaInfoNode(mvp_g_man_id);
      if(node.IsSpecialMvp()) is_special = true;
      mvp_work_icon.StartMvpAnim(is_special);
      yield return new WaitForSeconds(0.5f);
      if(_root.IsTutorial()) {
        yield return StartCoroutine(tmp_tutorial_1());
      }
      //
      bool is_end_mvp_comment = false;
      // Waits for the MVP comment effect to report that it has been disabled before moving on to
      // scores.
      LeagueCharaEffect mvp_comment_obj = Common.GetFindGameObj_formPath(gameObject, "mvp").GetComponent<LeagueCharaEffect>();
      mvp_comment_obj.Init();
      mvp_comment_obj.Open(LeagueCharaEffect.TYPE.MVP, mvp_work_icon.GetCharaId());
      mvp_comment_obj.SetFunctionDisable(delegate () { is_end_mvp_comment = true; });
      while(is_end_mvp_comment == false) {
        yield return null;
      }
    }

    //スコア表示
    bool is_get_score_anim = false;
    // Scores are shown only for characters with a positive score. If none has one, the
    // tap-to-continue step is skipped too.
    for(int i = 0 ; i < _work_icon_list.Count ; i++) {
      League2ResultCharaInfoData.Node node = chara_info_data.GetCharaInfoNode(_work_icon_list[i].GetCharaGlobalManId());
      if(node.GetScoreNum() > 0) {
        WorkIcon tmp_work_icon = GetWorkIcon(_work_icon_list[i].GetCharaGlobalManId());
        tmp_work_icon.StartScoreAnim(node.GetScoreNum().ToString());
        is_get_score_anim = true;
      }
    }
    if(is_get_score_anim) {
      touch_act.gameObject.SetActive(true);		//落ちたらここ
      touch_act.ResetActionFunction();
      yield return StartCoroutine(tmp_wait_click(touch_act.gameObject));
      for(int i = 0 ; i < _work_icon_list.Count ; i++) {
        League2ResultCharaInfoData.Node node = chara_info_data.GetCharaInfoNode(_work_icon_list[i].GetCharaGlobalManId());
        if(node.GetScoreNum() > 0) {
          WorkIcon tmp_work_icon = GetWorkIcon(_work_icon_list[i].GetCharaGlobalManId());
          tmp_work_icon.EndScoreAnim();
        }
      }
    }

    // The reward array is summed into the base exp shown in the banner.
    int[] chara_exp_ary = result_data.GetRewardCharaExpAry();
    int chara_exp = Common.GetCalcSum(chara_exp_ary);

    GameObject exp_obj = Common.GetFindGameObj_formPath(gameObject, "exp");
    exp_obj.SetActive(true);
    // Fan amount is 15 times the base exp, and the MVP line shows twice it. For example, a sum of
    // 100 shows fans +1500, MVP +200 and others +100, before comma formatting.
    Common.SetFindTextVal2(exp_obj, "animation_root/_dytext_fan_amount", "+" + Common.GetValueCommaStr(chara_exp*15), 0);
    string str = string.Format("MVP +{0}exp/他 +{1}exp",
                               Common.GetValueCommaStr(2*chara_exp), Common.GetValueCommaStr(chara_exp));
    Common.SetFindTextVal2(exp_obj, "animation_root/_dytext_exp_devide", str, 0);

    for(int i = 0 ; i < _work_icon_list.Count ; i++) {
      _work_icon_list[i].StartExpAnim();
    }

    //経験値anim
    //スキップ
    touch_act.gameObject.SetActive(true);
    // A tap during the exp animation ends every icon's bar at once; icons that have already
    // finished ignore it.
    touch_act.SetActionFunction(delegate () {
      for(int i = 0 ; i < _work_icon_list.Count ; i++) {
        _work_icon_list[i].SkipMvpAnim();
      }
    });
    // Polls every frame until all icons report their exp coroutine as finished.
    while(true) {
      bool is_end = true;
      for(int i = 0 ; i < _work_icon_list.Count ; i++) {
        if(_work_icon_list[i].IsEndMvpAnim() == false) {
          is_end = false;
          break;
        }
      }
      if(is_end) break;
      yield return null;
    }
    //スキップ終了
    touch_act.ResetActionFunction();
    // After the bars settle, one more tap is required before the owner exp banner is shown.
    yield return StartCoroutine(tmp_wait_click(touch_act.gameObject));

    exp_obj.SetActive(false);
    touch_act.gameObject.SetActive(false);

    // Owner experience runs next and returns immediately when the install check fails. In a
    // tutorial, the second speech follows.
    yield return StartCoroutine(tmp_user_exp_coroutine());
    if(_root.IsTutorial()) {
      yield return StartCoroutine(tmp_tutorial_2());
    }

    //work falg
    foreach(WorkIcon icon in _work_icon_list) icon._invalid_flg = false;

    ButtonAction btn_act1 = Common.GetFindGameObj_formPath(gameObject, "btn_next").GetComponent<ButtonAction>();
    ButtonAction btn_act2 = Common.GetFindGameObj_formPath(gameObject, "btn_go_ownerroom").GetComponent<ButtonAction>();
    btn_act1.gameObject.SetActive(true);
    btn_act2.gameObject.SetActive(false);
    // In a tutorial, the next button always goes through the injury sequence after removing the
    // scene tutorial. Otherwise it does so only when the injury count is positive, and goes
    // straight to SubWnd3 when it is not.
    if(_root.IsTutorial()) {
      btn_act1.SetActionFunction(delegate () {
        _root.DestroySceneTutorial();
        _root.StartCoroutine(tmp_injury_coroutine());
      });
    } else {
    btn_act1.SetActionFunction(delegate () {
      int injury_num = _root.GetLeagueResultCahraInfoData().GetInjuryCharaNum();
      if(injury_num > 0) {
        _root.StartCoroutine(tmp_injury_coroutine());
      } else {
        _root.SetActiveSubWnd(_root.GetSubWnd<SubWnd3>());
      }
    });
    }
    yield return null;
  }
  /// <summary>
  /// Replaces the button's action on the given object with one that clears a local flag, then
  /// yields each frame until a tap arrives. The handler stays installed afterwards.
  /// </summary>
  IEnumerator tmp_wait_click(GameObject mask)
  {
    ButtonAction btn_act = mask.GetComponent<ButtonAction>();
    bool is_wait = true;
    btn_act.SetActionFunction(delegate () {
      is_wait = false;
    });
    while(is_wait) {
      yield return null;
    }    
  }

  //=========================================================
  //=========================================================
  //=========================================================
  //
  IEnumerator tmp_user_exp_coroutine()
  {
    GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
    // The whole owner-exp banner is skipped unless InstallMgr.IsWeb_Ver500 returns true.
    if(GameLib.InstallMgr.IsWeb_Ver500() == false) {
      yield break;
    }

    GameObject obj = Common.GetFindGameObj_formPath(_root.gameObject, "Canvas_exp_gage");
    ButtonAction touch_act = Common.GetFindGameObj_formPath(obj, "TouchScreen").GetComponent<ButtonAction>();
    GameObject lv_up_obj = Common.GetFindGameObj_formPath(_root.gameObject, "Canvas_exp_gage/banner_bg/levelup");
    lv_up_obj.SetActive(false);
    //
    Image bar_exp_img = Common.GetFindGameObj_formPath(obj, "banner_bg/exp_gage_bg/exp_gage").GetComponent<Image>();
    Text bar_exp_text = Common.GetFindGameObj_formPath(obj, "banner_bg/exp_gage_bg/exp_gage/_dytext_exp").GetComponent<Text>();
    //
    League2ResultDataI league_result_data_i = _root.GetLeagueResultData();
    League2ResultEtcData league_result_etc_data = league_result_data_i.GetResultEtcData();
    //
    Text got_exp_obj = Common.GetFindGameObj_formPath(obj, "banner_bg/_dytext_got_exp").GetComponent<Text>();
    long after_exp = league_result_etc_data.GetAfterOwnerExp();
    long before_exp = league_result_etc_data.GetBeforeOwnerExp();
    // The #NUM# placeholder in the label is replaced with the gained exp, after minus before.
    got_exp_obj.text = got_exp_obj.text.Replace("#NUM#", (after_exp - before_exp).ToString());

    //setting------------------------------
    UserGrowDataM user_graw_data = game_mgr.GetUserGrowDataM_fromExp(before_exp);
    UserGrowDataM next_user_graw_data = game_mgr.GetUserGrowDataM(user_graw_data._lv + 1);
    // A null next-level entry means the owner is at the top level, so the bar is drawn full with
    // MAX.
    if(next_user_graw_data == null) {	//MAX
      bar_exp_text.text = string.Format("MAX");
      bar_exp_img.fillAmount = 1.0f;
    } else {
      long tmp_exp1 = before_exp - user_graw_data._exp;
      long tmp_exp2 = next_user_graw_data._exp - user_graw_data._exp;

      bar_exp_text.text = string.Format("{0}/{1}", tmp_exp1, tmp_exp2);
      // Example: a level starting at 1000 with the next at 1500 and before_exp 1200 shows 200/500
      // and a fill of 0.4.
      bar_exp_img.fillAmount = tmp_exp1 / (float)tmp_exp2;
    }

    //lv表示
    Common.SetFindUITextVal(_root.gameObject, "Canvas_exp_gage/banner_bg/text_exp/_dytext_lv", "<i>" + user_graw_data._lv.ToString() + "</i>");

    //anim Board
    obj.SetActive(true);
    // Plays the banner's in animation, waits a fixed second, then switches to idle before the bar
    // starts.
    Common.PlayAnim_fromObjPath(obj, "banner_bg", "in");
    yield return new WaitForSeconds(1);
    Common.PlayAnim_fromObjPath(obj, "banner_bg", "idle");

    //
    yield return StartCoroutine(tmp_user_exp_coroutine_BarAnim(bar_exp_img, bar_exp_text, before_exp, after_exp));

    //スキップ機能
    bool is_wait = true;
    touch_act.gameObject.SetActive(true);
    // Like the intro skip, this handler clears itself and hides the touch screen, so the banner
    // closes on the first tap.
    touch_act.SetActionFunction(delegate () {
      touch_act.SetActionFunction(delegate () {});
      touch_act.gameObject.SetActive(false);
      is_wait = false;
    });
    while(is_wait) {
      yield return null;
    }

    Common.PlayAnim_fromObjPath(obj, "banner_bg", "out");
    yield return new WaitForSeconds(1);
    obj.SetActive(false);
  }

  /// <summary>
  /// Animates one bar segment per level, from the before level through the after level. Example
  /// with levels 1:0, 2:100, 3:300, before 50 and after 180: the first segment runs 50 to 100 of
  /// 100 and levels up, the second runs 0 to 80 of 200.
  /// </summary>
  IEnumerator tmp_user_exp_coroutine_BarAnim(Image bar_img, Text exp_text, long before_exp, long after_exp)
  {
    GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
    UserGrowDataM before_user_graw_data = game_mgr.GetUserGrowDataM_fromExp(before_exp);
    UserGrowDataM after_user_graw_data = game_mgr.GetUserGrowDataM_fromExp(after_exp);
    Common.SetFindUITextVal(_root.gameObject, "Canvas_exp_gage/banner_bg/text_exp/_dytext_lv", "<i>" + before_user_graw_data._lv.ToString() + "</i>");
    int lv_up_num = after_user_graw_data._lv - before_user_graw_data._lv;
    int lv = before_user_graw_data._lv;
    long tmp_now_exp = before_exp;
    for(int i = 0 ; i < lv_up_num+1 ; i++) {
      int i_lv = lv + i;
      bool lv_up = false;
      UserGrowDataM tmp_data = game_mgr.GetUserGrowDataM(i_lv);
      UserGrowDataM next_data = game_mgr.GetUserGrowDataM(i_lv+1);
      // Reaching a level with no successor ends the loop with the bar drawn full.
      if(next_data == null) {
        yield return StartCoroutine(tmp_user_exp_coroutine_BarAnim_Max(bar_img, exp_text));
        break;
      }
      //
      long start_val = tmp_now_exp - tmp_data._exp;
      long end_val = after_exp - tmp_data._exp;
      long max_val = next_data._exp - tmp_data._exp;
      // exp past this level's span is capped at the span and marks a level-up; the excess is
      // animated in the next iteration.
      if(end_val >= max_val) {
        end_val = max_val;
        lv_up = true;
      }
      //
      yield return StartCoroutine(tmp_user_exp_coroutine_BarAnim_Unit(bar_img, exp_text, start_val, end_val, max_val));
      // On a level-up, the label and bar are set according to whether GetUserGrowDataM returns an
      // entry for new_lv, the level-up marker and its animation are shown, and the displayed level
      // is raised. If another iteration follows, its segment redraws the bar from zero.
      if(lv_up) {
        bool is_full_lv = false;
        int new_lv = i_lv+1;
        if(game_mgr.GetUserGrowDataM(new_lv) != null) {
          is_full_lv = true;
        }
        if(is_full_lv == false) {
          exp_text.text = string.Format("{0}/{1}", 0, next_data._exp);
          bar_img.fillAmount = 0;
        } else {
          exp_text.text = string.Format("MAX");
          bar_img.fillAmount = 1.0f;
        }
        if(AudioManager.IsPlaySe("se_0067") == false) {
          AudioManager.PlaySe("se_0067");
        }

        GameObject lv_up_obj = Common.GetFindGameObj_formPath(_root.gameObject, "Canvas_exp_gage/banner_bg/levelup");
        lv_up_obj.SetActive(true);
        Common.PlayAnim_fromObjPath(_root.gameObject, "Canvas_exp_gage/banner_bg/levelup", "levelup_arrow_canvas");

        //lv表示
        Common.SetFindUITextVal(_root.gameObject, "Canvas_exp_gage/banner_bg/text_exp/_dytext_lv", "<i>" + new_lv.ToString() + "</i>");

        yield return null;
      }
      // The next segment starts at the new level's base exp, so its start_val is 0.
      tmp_now_exp = next_data._exp;	//現在のexp
    }
    yield return null;
  }

  IEnumerator tmp_user_exp_coroutine_BarAnim_Unit(Image bar_img, Text exp_text, long start_exp, long end_exp, long max_exp)
  {
    long len_exp = end_exp - start_exp;
    //-------------------------------------------------
    int speed = (int)(len_exp / 15);	//15はビミョー
    if(speed <= 0) speed = 1;		//0除外
    AudioManager.PlaySe("se_0080", null, true, null);
    for(long i = 0 ; i < len_exp ; i += speed) {
      long tmp_exp = i + start_exp;
      bar_img.fillAmount = tmp_exp / (float)max_exp;
      exp_text.text = string.Format("{0}/{1}", tmp_exp, max_exp);
      yield return null;
    }
    // The final value is written after the loop, so the bar ends exactly on end_exp even when the
    // step overshoots, or when the distance is zero and the loop never runs.
    exp_text.text = string.Format("{0}/{1}", end_exp, max_exp);
    bar_img.fillAmount = end_exp / (float)max_exp;
    AudioManager.StopSe("se_0080");
    yield return null;
  }

  /// <summary>
  /// Draws the top-level state, a full bar with MAX.
  /// </summary>
  IEnumerator tmp_user_exp_coroutine_BarAnim_Max(Image bar_img, Text exp_text)
  {
    bar_img.fillAmount = 1;
    exp_text.text = string.Format("MAX");
    yield return null;
  }

  /// <summary>
  /// Shows the injury label when it exists, waits for its animation, then always switches to
  /// SubWnd3, even if the label is missing.
  /// </summary>
  IEnumerator tmp_injury_coroutine()
  {
    GameObject obj_anim = Common.GetFindGameObj_formPath(gameObject, "injury_label");
    if(obj_anim != null) {
      obj_anim.SetActive(true);
      AudioManager.PlaySe("se_0005", "injury_se");
      GameObject obj_anim_kao = Common.GetFindGameObj_formPath(obj_anim, "animation_base");
      if(obj_anim_kao != null) {
        Animator anim = obj_anim_kao.GetComponent<Animator>();
	if(anim != null) {
          // In a tutorial, the animation is held at its midpoint while the injury speech plays.
          // The Animator is then disabled and re-enabled before waiting for it to finish.
          if(_root.IsTutorial()) {
            while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f) {
              yield return null;
            }
            anim.Stop();
            yield return StartCoroutine(tmp_tutorial_3());
            //解除
            anim.enabled = false;
            anim.enabled = true;
	  }
          while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
            yield return null;
          }
        }
      }
      obj_anim.SetActive(false);
    }
    _root.SetActiveSubWnd(_root.GetSubWnd<SubWnd3>());
  }

  /// <summary>
  /// Linear search by global man id; returns the first match, or null when no icon was built for
  /// that character.
  /// </summary>
  public WorkIcon GetWorkIcon(string chara_g_man_id)
  {
    for(int i = 0 ; i < _work_icon_list.Count ; i++) {
      if(_work_icon_list[i].GetCharaGlobalManId() == chara_g_man_id) return _work_icon_list[i];
    }
    return null;
  }

  //=========================================================
  //=========================================================
  //=========================================================
  //
  IEnumerator tmp_tutorial_1()
  {
    // Shows the speech character, the mask and the balloon, hides the footer, and waits for one
    // tap on the mask before hiding them again.
    GameObject sd_parent = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara");
    GameObject sd_mask = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/Mask");
    GameObject sd_tsugumi = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/SD");
    GameObject sd_fukidashi_tutorial = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/fukidashi_tutorial");
    sd_parent.SetActive(true);
    _root.SetActiveFooterMenu(false);
    sd_mask.SetActive(true);
    sd_tsugumi.SetActive(true);
    sd_fukidashi_tutorial.SetActive(true);

    TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();
    sd_tsugumi_text_unit.SetText("MVPに選ばれると、各選手に割り振られる\n経験値がより多く獲得できちゃいます", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    sd_tsugumi.SetActive(false);
    sd_fukidashi_tutorial.SetActive(false);
    sd_parent.SetActive(false);
    yield return null;
  }
  IEnumerator tmp_tutorial_2()
  {
    GameObject sd_parent = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara");
    GameObject sd_mask = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/Mask");
    GameObject sd_tsugumi = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/SD");
    GameObject sd_fukidashi_tutorial = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/fukidashi_tutorial");
    sd_parent.SetActive(true);
    _root.SetActiveFooterMenu(false);
    sd_mask.SetActive(true);
    sd_tsugumi.SetActive(true);
    sd_fukidashi_tutorial.SetActive(true);

    TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();

    sd_tsugumi_text_unit.SetText("もちろん他の選手たちも経験値を獲得しますよ！", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    sd_tsugumi_text_unit.SetText("試合をこなして、\nどんどん選手のレベルを上げましょう♪", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    sd_tsugumi.SetActive(false);
    sd_fukidashi_tutorial.SetActive(false);
    sd_parent.SetActive(false);
    // Starts a one-step scene tutorial from the inline JSON spec, which describes a dark overlay
    // with a circular focus and an arrow, waiting on the next button before play continues.
    _root.StartSceneTutorial("[\r\n{\"scene\":\"league2_result\",\"dispType\":1,\"waitFrame\":0,\"focusPos\":\"0,-2.13\",\"sizeWH\":\"3,1\",\"isCircle\":1,\"isScreenTap\":0,\"isShowArrow\":1,\"isNaviShow\":0,\"isDark\":1,\"naviId\":0,\"arrowType\":1}\r\n]");
    yield return null;
  }
  IEnumerator tmp_tutorial_3()
  {
    GameObject sd_parent = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara");
    GameObject sd_mask = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/Mask");
    GameObject sd_tsugumi = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/SD");
    GameObject sd_fukidashi_tutorial = Common.GetFindGameObj_formPath(_root.gameObject, "SDChara/fukidashi_tutorial");
    sd_parent.SetActive(true);
    _root.SetActiveFooterMenu(false);
    sd_mask.SetActive(true);
    sd_tsugumi.SetActive(true);
    sd_fukidashi_tutorial.SetActive(true);

    TextUnit sd_tsugumi_text_unit = Common.GetFindGameObj(sd_fukidashi_tutorial, "text_tsugumi1").GetComponent<TextUnit>();

    // The speech objects are moved to the Effect layer and the front sorting layer for these
    // messages. The end of this method restores Default and middle.
    Common.SetLayer(sd_fukidashi_tutorial, "Effect");
    Common.SetLayer(sd_tsugumi, "Effect");
    SpriteManager.SetSortingLayer(sd_tsugumi, "front");
    Common.SetLayer(sd_mask, "Effect");

    sd_tsugumi_text_unit.SetText("あらら、\nどうやらケガ人が出ちゃったみたいです", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    sd_tsugumi_text_unit.SetText("各選手にはコンディションがあり、低下している\nとケガをしやすくなるので十分に注意して下さい", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    sd_tsugumi_text_unit.SetText("ケガ人がチーム内にいると試合を行うことが\nできなくなりますので注意が必要ですよ", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    sd_tsugumi_text_unit.SetText("ケガは治療することもできるので、\n後でやり方を教えますね♪", 0, false);

    yield return _root.StartCoroutine(tmp_wait_click(sd_mask));

    Common.SetLayer(sd_fukidashi_tutorial, "Default");
    Common.SetLayer(sd_tsugumi, "Default");
    SpriteManager.SetSortingLayer(sd_tsugumi, "middle");
    Common.SetLayer(sd_mask, "Default");

    sd_tsugumi.SetActive(false);
    sd_fukidashi_tutorial.SetActive(false);
    sd_parent.SetActive(false);
    yield return null;
  }
}
}
