/*
 * Asks the player whether to redo a scenario choice by spending virtual currency, or sends them to
 * the shop if the balance is too low. Init compares the current balance with the cost, shows the
 * matching group and fills in the before, after and cost texts. It also wires both buttons. Open
 * records which choice and scenario id to retry and hides a caller-supplied object while the
 * dialog is up.
 */
using UnityEngine;

namespace Adv {
public class ConfirmAdvReSelect : ConfirmBase {

  //-----------------------------------------
  // パラメータ設定
  //-----------------------------------------
  [SerializeField]
  private GameObject _obj_ok;

  [SerializeField]
  private GameObject _obj_ng;

  [SerializeField]
  private TextUnit _text_venus_heart_before;

  [SerializeField]
  private TextUnit _text_venus_heart_after;

  [SerializeField]
  private TextUnit _text_cost;

  [SerializeField]
  private TextUnit _text_button_cost;

  [SerializeField]
  private ButtonAction _button_ok;

  [SerializeField]
  private ButtonAction _button_ng;

  //-----------------------------------------
  // 変数 
  //-----------------------------------------
  private int _select_index;

  private string _adv_id;

  //-----------------------------------------
  // 関数
  //-----------------------------------------
  public void Init( int a_cost )
  {
    int before_cost = GameLib.GameMgr.GetInstance().GetVirtualCurrancySum();

    // Exactly one of the two groups is active: OK when the balance covers the cost, e.g. 50 ≥ 30,
    // otherwise NG.
    _obj_ok.SetActive( before_cost >= a_cost );
    _obj_ng.SetActive( (before_cost >= a_cost) == false );

    // ベネフィットハート消費前
    _text_venus_heart_before.SetText( before_cost.ToString(), 0, true );

    // ベネフィットハート消費後
    _text_venus_heart_after.SetText( (before_cost - a_cost).ToString(), 0, true );

    // ベネフィットハート消費数
    _text_cost.SetText( a_cost.ToString(), 0, true );

    // ボタン
    _text_button_cost.SetText( "-" + a_cost.ToString(), 0, true );


    //再抽選
    _button_ok.SetDecisionState(ButtonAction.State.NONE);
    // The lambda reads _select_index and _adv_id when pressed, not when Init runs, so it uses the
    // values from the latest Open.
    _button_ok.SetActionFunction(()=>{
      StdAdv._adv_id = _adv_id;
      ((AdvManager)CommonManager.Instance).LoadLevel(Application.loadedLevelName, _select_index, string.Empty);
    });
    
    //商品購入
    _button_ng.SetDecisionState(ButtonAction.State.NONE);
    _button_ng.SetActionFunction( ()=>{
      // The shop button leaves the scene with a fade and no retry.
      FadeManager.Instance.LoadLevel("shop", 0.2f, -0.2f);
    });

  }

  public void Open(int a_select_index, string a_adv_id, GameObject a_object)
  {
    _select_index = a_select_index;

    _adv_id = a_adv_id;

    // The object passed in is hidden while the dialog is shown and shown again when its close
    // button is pressed.
    SetFunctionEnable( ()=>{
      a_object.SetActive(false);
    });

    SetFunctionCloseButton( ()=>{
      a_object.SetActive(true);
    });

    this.On();    
  }




  //---------------------------------
  // Prefixed method.
  //---------------------------------

  /// <summary>
  /// 生成時に1度呼ばれます
  /// </summary>
  private void Awake()
  {
    base.Awake();
  }

  /// <summary>
  /// Initialize this instance.
  /// </summary>
  private void Start()
  {
    base.Start();
  }

  /// <summary>
  /// 更新
  /// </summary>
  private void Update()
  {
    base.Update();
  }

} // class ConfirmAdvReSelect
} // namespace Adv  
