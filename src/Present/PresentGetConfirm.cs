/*
 * A dialog that lists received presents built from PresentIcon data. Init binds the close button
 * to HideWindow and starts the dialog hidden. ShowWindow then clears and rebuilds the rows,
 * applies the list layer, and opens the dialog with the list hidden until the opening callback
 * runs.
 */
using UnityEngine;
using GameLib;

namespace Present
{
  //プレゼント受け取り結果表示クラス

  /**
  * @class PresentGetConfirm
  * @brief プレゼント受け取り後の受け取ったプレゼント表示ダイアログ
  * @par 概要:受け取ったプレゼント表示
  * @attention
  * @note
  */
  public class PresentGetConfirm : ConfirmBase
  {
    [SerializeField] private ButtonAction _btn_close;
    [SerializeField] private GameObject _obj_list_parent;//リストの生成領域

    [SerializeField] private ScrollListCamera _scroll_camera;

    [SerializeField] private GameObject _scroll_sign;//スクロール誘導

    [SerializeField] private ScrollControlList _scroll_control_list = null;

    // Use this for initialization
    private void Awake()
    {
      base.Awake();
    }
    // Use this for initialization
    private void Start()
    {
      base.Start();
    }

    // Update is called once per frame
    private void Update()
    {
      base.Update();
    }

    /** @brief画像以外の初期化*/
    public void Init()
    {
      base.Awake();

      _btn_close.SetDecisionState(ButtonAction.State.NONE);
      _btn_close.AddActionFunction(() =>
      {
        HideWindow();
      });

      base.Off();
    }

    /**
    * @brief	表示する情報を設定してダイアログを開く
    * @param [in] a_present_list			受け取ったプレゼント一覧
    * @return 	void									none
    * @note none
    */
    public void ShowWindow(PresentIcon[] a_present_list)
    {
      // Old rows are destroyed before rebuilding. Destroy takes effect at the end of the frame, so
      // the old children still exist while the new rows are added.
      _scroll_control_list.SetNum(0);
      //全削除
      foreach (Transform child in _obj_list_parent.transform)
      {
        Destroy(child.gameObject);
      }

      for (int i = 0; i < a_present_list.Length; i++)
      {
        var obj = (GameObject)Instantiate(Resources.Load("Prefabs/Present/set_received"));
        var icon = obj.transform.FindChild("Icon").GetComponent<ObjectIcon>();
        icon.SetIcon(a_present_list[i]._icon_type, ObjectIcon.SIZE.NONE, a_present_list[i]._object_id, 0, 0, ObjectIcon.FRAME.NONE);
        var text = obj.transform.FindChild("_dytext_recieve_item").GetComponent<TextUnit>();
        obj.transform.parent = _obj_list_parent.transform;
        // Rows are stacked 0.55 units apart downward, so row 2 sits at y = -1.1.
        obj.transform.localPosition = new Vector3(0f, -0.55f * i, 0f);
        _scroll_control_list.AddNum(obj, -1, -1);

        // The row text is the name built from the present's object type, id, count and extra
        // value.
        string name = StdPresent.GetPresentObjectName(a_present_list[i]._object_type,
                                                        a_present_list[i]._object_id, (int)a_present_list[i]._num,
                                                        a_present_list[i]._object_extra);

        text.SetText(name);
      }

      // The layer is applied to the whole parent after all rows exist, so every new row gets it.
      Common.SetLayer(_obj_list_parent, "ConfirmList");

      // The list stays hidden while the dialog opens and is shown from the callback passed to On.
      _obj_list_parent.SetActive(false);
      // アニメーションして演出を見せる。
      base.On(
        () =>
        {
          _obj_list_parent.SetActive(true);
        }
      );
    }

    /**
    * @brief	ダイアログを閉じるする
    * @return 	void									none
    * @note none
    */
    public void HideWindow()
    {
      base.Off();
    }

  }//プレゼント受け取り結果表示クラス
}//Present
