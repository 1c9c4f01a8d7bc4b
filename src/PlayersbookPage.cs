/*
 * A page-number button for the players book: a tap asks the manager to show its page. The manager
 * calls SetPage for ordinary buttons and SetSelect for the current page, which shows the selection
 * marker and sets _invalid_flg.
 */
using UnityEngine;

public class PlayersbookPage : ButtonAction
{
  [SerializeField] private GameObject _obj_select;
  [SerializeField] private TextUnit _text_page;

  private int _page;

  //================================

  public void Init(PlayersbookManager a_parent)
  {
    SetDecisionState(State.NONE);

    // The lambda reads _page at tap time, so it uses the latest value stored by SetPage.
    base.SetActionFunction(() =>
    {
      a_parent.SetPage(_page);
    });
  }

  //================================

  /** @brief ページ番号を設定する */
  public void SetPage(int a_page)
  {
    _page = a_page;

    _invalid_flg = false;
    _obj_select.SetActive(false);
    _text_page.gameObject.SetActive(true);
    // Pages are zero-based internally but shown from 1, so page 0 reads "1".
    _text_page.SetText((a_page + 1).ToString(), 0, false);
  }

  /** @brief 選択中状態に設定する。ページ番号が指定された場合は番号を表示する */
  public void SetSelect(int a_page = -1)
  {
    _invalid_flg = true;
    _obj_select.SetActive(true);

    // With the default -1, both the text and _page keep their previous values.
    if (a_page != -1)
    {
      _text_page.gameObject.SetActive(true);
      _text_page.SetText((a_page + 1).ToString(), 0, false);
    }
  }

  //================================

  // Use this for initialization
  private void Awake()
  {
    // Unity calls these private methods by name; each one forwards to the ButtonAction version.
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
}
