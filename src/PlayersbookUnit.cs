/*
 * One character slot in the players book grid, either empty or showing a character icon and name;
 * a tap opens the detail view for the stored id. SetNone stores -1 and sets _invalid_flg, while
 * SetChara stores the id, fills the icon from master data and clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayersbookUnit : ButtonAction
{
  [SerializeField] private GameObject _obj_none;
  [SerializeField] private ObjectIcon _icon;
  private GameObject _obj_icon;
  private int _chara_id;

  public void Init(PlayersbookDetail a_detail)
  {
    _icon.SetLayer("List", "middle", 30);
    AddSpriteRenderer(_icon.GetIconRenderer());

    SetDecisionState(State.NONE);
    SetActionFunction(() =>
    {
      a_detail.Open(_chara_id, false);
    });
  }

  public void SetNone()
  {
    _chara_id = -1;
    _obj_none.SetActive(true);
    _icon.gameObject.SetActive(false);

    _invalid_flg = true;
  }

  public void SetChara(int a_chara_id)
  {
    var data = GameLib.GameMgr.GetInstance().GetCharaMasterData(a_chara_id);
    _chara_id = a_chara_id;
    _obj_none.SetActive(false);
    _icon.gameObject.SetActive(true);
    _icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_96, _chara_id, 0, 0, ObjectIcon.FRAME.TOUCH);
    _icon.SetParam(ObjectIcon.PARAM.NAME, data._name);

    _invalid_flg = false;
  }
}
