/*
 * Warns that the present box is close to its limit. Create shows the dialog only when num is at
 * least START_DRAW_NUM; otherwise notShowFunc runs at once. When the dialog is shown, notShowFunc
 * runs as the close button is pressed, before the dialog is hidden and destroyed. The other button
 * moves to the present scene.
 */
using UnityEngine;
using GameLib;

public class PresentBoxOverConfirm : ConfirmBase
{
  //---------------------------------------

  // 閉じるボタン
  [SerializeField]
  private ButtonAction _btn_close;

  // プレゼントBOXへ行くボタン
  [SerializeField]
  private ButtonAction _btn_present_box;

  // プレゼント数
  [SerializeField]
  private TextUnit _present_num;

  // プレゼント数最大値
  [SerializeField]
  private TextUnit _present_max_num;

  // 上限を超えている旨の文言
  [SerializeField]
  private TextUnit _message;

  //---------------------------------------

  private const int PRESENT_MAX_NUM = 200;
  /// <summary>
  /// The warning threshold: a count of 190 shows the dialog, while 184 calls notShowFunc directly.
  /// </summary>
  private const int START_DRAW_NUM = 185;
  //---------------------------------------

  // Use this for initialization
  void Start()
  {
    base.Start();
  }

  // Update is called once per frame
  void Update()
  {
    base.Update();
  }

  protected void Init(int num, ButtonAction.DelegateFunc notShowFunc)
  {
    base.Awake();
    _btn_close.SetDecisionState(ButtonAction.State.NONE);
    _btn_close.AddActionFunction(() =>
    {
      if (notShowFunc != null)
        notShowFunc();

      HideWindow();
    });
    base.Off();

    _btn_present_box.SetActionFunction(() =>
    {
      // プレゼント画面へ遷移
      FadeManager.Instance.LoadLevel("present", 0.2f, -0.2f);
    });


    _present_num.SetText(num.ToString());
    // The count and limit read as, for example, 190 and /200.
    _present_max_num.SetText("/" + PRESENT_MAX_NUM.ToString());
    _message.SetText2("受取BOX内のアイテムが" + PRESENT_MAX_NUM.ToString() + "個を超えると＠報酬を獲得することが出来ません。");
  }
  //---------------------------

  protected void ShowWindow()
  {
    base.On();
  }

  protected void HideWindow()
  {
    base.Off();
    // The dialog object is destroyed after hiding, so each Create makes a new instance.
    Destroy(this.gameObject);
  }

  //---------------------------

  public static void Create(int num, ButtonAction.DelegateFunc notShowFunc)
  {
    if (num >= START_DRAW_NUM)
    {
      var obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/League/DialogPresentBoxOver"));
      obj.GetComponent<PresentBoxOverConfirm>().Init(num, notShowFunc);
      obj.GetComponent<PresentBoxOverConfirm>().ShowWindow();
    }
    else
    {
      if(notShowFunc != null)
         notShowFunc();
    }
  }
}
