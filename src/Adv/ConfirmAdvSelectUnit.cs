/*
 * Sets up one selectable scenario choice: Init shows its text and optional icon, resets it to the
 * not-yet-chosen look and makes its button reload the current level with this choice. SetAlready
 * switches between the not-yet and already-chosen markers.
 */
using UnityEngine;

namespace Adv {
public class ConfirmAdvSelectUnit : MonoBehaviour {


  //----------------------------------
  // パラメータ設定
  //----------------------------------
  /// テキスト
  [SerializeField]
  private TextUnit _text;

  /// アイコン
  [SerializeField]
  private GameObject _obj_icon;

  /// ボタン
  [SerializeField]
  private ButtonAction _button;

  /// まだ選択していない
  [SerializeField]
  private GameObject _obj_not_yet;

  /// 選択済み
  [SerializeField]
  private GameObject _obj_already;

  /// 選択インデックス
  private int _select_index;

  /// adv_id
  private string _adv_id = string.Empty;

  //----------------------------------
  // 処理
  //----------------------------------
  public void Init(string a_adv_id, int a_select_index, string a_text, Sprite a_sprite, GameObject a_parent)
  {
    _adv_id = a_adv_id;
    _select_index = a_select_index;
    _text.SetText(a_text);

    // The icon is optional; text-only choices have no icon object.
    if(_obj_icon != null)
    {
      ( _obj_icon.GetComponent<Renderer>() as SpriteRenderer ).sprite = a_sprite;
    }

    // Init always resets to not-yet-chosen, so SetAlready must be called after it.
    _obj_not_yet.SetActive(true);
    _obj_already.SetActive(false);

    // ボタンセットアップ
    _button.SetActionFunction( ()=>{
      ((AdvManager)CommonManager.Instance).LoadLevel(Application.loadedLevelName, _select_index, _adv_id);
    });

  }

  public void SetAlready(bool a_already)
  {
    // The two markers are kept mutually exclusive.
    _obj_not_yet.SetActive(!a_already);
    _obj_already.SetActive(a_already);    
  }
}
}
