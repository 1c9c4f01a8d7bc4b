/*
 * Shows a name-entry dialog whose text field is drawn with immediate-mode GUI while the _active
 * flag is set, then sends the entered name to the web server and applies it locally only if the
 * reply confirms the update. Init must run first: it builds the scaler and style that OnGUI uses
 * and leaves the dialog closed. Open stores the completion callback and shows the dialog. The
 * button starts the request coroutine, which hides the field until the reply comes. A failed reply
 * opens the failure dialog, whose close button turns the field back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Adv {
public class ConfirmAdvInputName : ConfirmBase {

  //--------------------
  // パラメータ設定
  //--------------------
  /// プレイヤー名入力時、事前文言
  private const string INPUTE_BEFORE_TEXT = "名前を\n入力してください";
  /// プレイヤー名入力時、事後文言
  private const string INPUTE_AFTER_TEXT = "この名前で\n間違いありませんか？";

  /// ボタン
  [SerializeField]
  private ButtonAction _button;

  /// 名前変更に失敗した
  [SerializeField]
  private ConfirmBase _confirm_fail;

  /// ナビメッセージ
  [SerializeField]
  private TextUnit _text_navi_message;

  //--------------------
  // 変数
  //--------------------
  /// アクティブフラグ
  private bool _active;

  //--------------------
  // GUI
  //--------------------
  /// GUIスケーラ
  private GuiScaler _gui_scaler;

  /// フォント
  private Font _font;

  //--------------------
  // コールバック
  //--------------------
  /// 完了コールバック
  private System.Action _comp_callback;

  //-------------------
  // フィールド
  //-------------------
  /// 入力ボックス：X座標
  private int INPUT_BOX_X = 150;
  /// 入力ボックス：Y座標
  private int INPUT_BOX_Y = 310;
  /// 入力ボックス：横幅
  private int INPUT_BOX_WIDTH = 550;
  /// 入力ボックス：縦幅
  private int INPUT_BOX_HEIGHT = 50;

  /// 文字列入力：入力フォントサイズ
  private int INPUT_FONT_SIZE = 36;
  /// 入力最大文字数
  private int INPUT_STRING_LIMIT = 8;

  /// 入力ボックスのスタイル
  private GUIStyle _style = new GUIStyle();
  /// 入力値
  private string _input_name = "名前";

  //---------------------
  // データ送受信
  //---------------------
  /// http通信管理
  private HttpLoader _http_loader = new HttpLoader();

  //---------------------------------
  // Prefixed method.
  //---------------------------------
  //--------------
  // 実行関連
  //--------------
  /// <summary>
  /// 生成時に1度呼ばれます
  /// </summary>
  private void Awake()
  {
    // Unity calls this private Awake instead of the base one, so the base setup runs only through
    // this call; Start and Update below follow the same pattern.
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

  /// <summary>
  /// GUI表示
  /// </summary>
  private void OnGUI()
  {
    // 非アクティブならGUI表示しない
    if(_active == false)
    	return;
    
    // 入力ボックス
    Rect rect = _gui_scaler.GetRect(INPUT_BOX_X, INPUT_BOX_Y, INPUT_BOX_WIDTH, INPUT_BOX_HEIGHT);
    // At most INPUT_STRING_LIMIT (8) characters are accepted, and the result is passed through
    // SetNoLineBreakString before it is stored, so the value sent to the server is what was shown
    // in the field.
    string string_num = ObretiaGUIText.TextField(rect, _input_name, INPUT_STRING_LIMIT, _style);
    _input_name = _gui_scaler.SetNoLineBreakString(string_num);

		// ナビメッセージの変更
		if( 0 < _input_name.Length )
		{
			// The prompt follows the length of the current input each frame, so clearing the field
			// switches back to the "please enter" text.
			_text_navi_message.SetText(INPUTE_AFTER_TEXT);
		}
		else
		{	
			_text_navi_message.SetText(INPUTE_BEFORE_TEXT);
		}		

    // 名前の文字数を検査
    _button._invalid_flg = _input_name.Length <= 0;
  }


  /// <summary>
  /// 初期化処理
  /// </summary>
  public void Init()
  {
    // リソース読み込み
    _font = Resources.Load("FOT-NEWRODINPRON-DB") as Font;

    // スケーラ
    _gui_scaler = new GuiScaler(1138, 640, false);

    // GUIスタイル
    _style.fontSize = (int)(INPUT_FONT_SIZE * _gui_scaler.GetScaleRate());
    // The font size is scaled from the 1138x640 layout, e.g. a scale rate of 0.5 gives 36 × 0.5 =
    // 18.
    _style.normal.textColor = Color.white;
    _style.alignment = TextAnchor.MiddleCenter;
    if(_font != null)
    {
      _style.font = _font;
    }

    // 初期値
    _input_name = UserData.GetOwnerName();

    // ボタンセットアップ
    _button.SetDecisionState(ButtonAction.State.NONE);
    // The button is wired once here; every later press of it goes through ExeNameChange.
    _button.SetActionFunction( ()=>
    {
      ExeNameChange();
    });

    // 非アクティブにしておく
    Close();

    // Close sets _active to false, so OnGUI draws nothing until Open is called.
    _confirm_fail.Off();
  }

  /// <summary>
  /// アクティブにする
  /// </summary>
  public override void On()
  {
    // 既にアクティブ時はスルー
    if(IsActive() == true){
      // The guard keeps Pauser.Pause from running twice for one open, so each pause is matched by
      // exactly one Resume in Off.
      return;
    }

    // 開く前に該当関数呼ぶ
    if(_on != null){
      // _on runs before the object is activated, so it sees the dialog still hidden.
      _on();
    }

    // ポーズ実行
    Pauser.Pause("ScrollInterface", false, true);

    base.gameObject.SetActive(true);

    // 拡大演出
    if(_scale_flg == true){
      Scale( 0.3f, 0.25f );
    }
  }

  /// <summary>
  /// 非アクティブにする
  /// </summary>
  public override void Off()
  {
    // 既に非アクティブ時はスルー
    if(IsActive() == false){
      return;
    }

    // 閉じる前に該当関数呼ぶ
    if(_off != null){
      // _off runs before the pause is lifted and the object is hidden.
      _off();
    }

    // ポーズ解除
    Pauser.Resume("ScrollInterface");

    base.gameObject.SetActive(false);
  }

  /// <summary>
  /// 開く
  /// </summary>
  public void Open( System.Action a_callback = null )
  {
    // A null callback is allowed; the success path checks it before calling.
    _comp_callback = a_callback;
    _active = true;
    this.On();
  }

  /// <summary>
  /// 閉じる
  /// </summary>
  public void Close()
  {
    _active = false;
    this.Off();
  }

  //--------------------------------
  // プレイヤー名変更
  //--------------------------------
  /// <summary>
  /// プレイヤー名を変更実行
  /// </summary>
  protected void ExeNameChange()
  {
    // Clearing _active first hides the text field while the request is in flight, so the name
    // cannot change between sending it and storing it.
    _active = false;
    StartCoroutine(ExeNameChangeCoroutine());
  }

  /// <summary>
  /// プレイヤー名を変更処理コルーチン
  /// </summary>
  private IEnumerator ExeNameChangeCoroutine()
  {
    // Stays 0 unless the server replies with 1, so any other reply counts as a failure.
    int is_update = 0;

    // 通信管理の初期化
    _http_loader.Startup();

    // UTF8にエンコード
    string encode_str = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(_input_name));

    // リクエスト追加
    _http_loader.AddRequest("exe_name_change", Common.GetWebServerURL("web/namechange/exe_name_change.php"),
    new Dictionary<string, object>() {
      { "type", 2 },
      { "team_name", encode_str },
    },
    HttpRequest2.SIMPLE_MODE.NONE, true );

    // 通信開始
    _http_loader.StartRequest();

    
    // 通信完了まで待つ
    while(_http_loader.IsCmpAll() == false)
    {
      // Polls once per frame until every queued request has finished.
      yield return 0;
    }

    // データ取得
    Dictionary<string,object> ret_data  = _http_loader.GetResponceData("exe_name_change");

    // A missing "is_update" key or a non-numeric value leaves is_update at 0, so the failure
    // dialog opens.
    object is_update_obj;
    if(ret_data != null && ret_data.TryGetValue("is_update", out is_update_obj) && is_update_obj != null)
    {
      int.TryParse(is_update_obj.ToString(), out is_update);
    }

    // 更新完了
    if(is_update == 1)
    {
      // ユーザーデータにチームネーム設定
      UserData.SetTeamName(_input_name);
      // Both the team name and the owner name get the same input, and only after the server has
      // confirmed the change.
      UserData.SetOwnerName(_input_name);

      // コールバック実行
      if(_comp_callback != null){
        _comp_callback();
      }

      // The tracking event is sent only on success, after the callback.
      AdvertiseTapjoy.GetInstance().TrackEvent(
        AdvertiseTapjoy.CATEGORY_VEV,
        "tutorial_name",
        1
      );
      

      Close();
    }
    // 更新失敗
    else
    {
      _confirm_fail.On();
      // Closing the failure dialog sets _active again, so the field reappears with the rejected
      // name still in it for editing.
      _confirm_fail.SetFunctionCloseButton( ()=>
      {
        _active = true;
      });
    }
  }
}
}
