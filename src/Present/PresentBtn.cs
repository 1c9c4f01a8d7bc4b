/*
 * A button with a serialized type, general or admin. Both types set the decision state to NONE in
 * Start, and Action only runs the base behaviour, because neither case adds any work of its own.
 */
using UnityEngine;

namespace Present
{
  public class PresentBtn : ButtonAction
  {
    //ボタンの種類
    public enum PRESENT_BTN_TYPE
    {
      SET_TYPE_GENERAL = 0,
      SET_TYPE_ADMIN,
    }

    [SerializeField]
    private PRESENT_BTN_TYPE _type;

    // Use this for initialization
    void Start()
    {
      // base.Start runs before the decision state is set.
      base.Start();

      switch (this._type)
      {
      case PRESENT_BTN_TYPE.SET_TYPE_GENERAL:
      case PRESENT_BTN_TYPE.SET_TYPE_ADMIN:
        this.SetDecisionState(ButtonAction.State.NONE);
        break;
      default:
        break;
      }
    }

    // Update is called once per frame
    void Update()
    {
      base.Update();
    }

    // ボタンの有効時の挙動
    public override void Action()
    {
      base.Action();
      switch (this._type)
      {
      case PRESENT_BTN_TYPE.SET_TYPE_GENERAL:
        //一般ボタン
        break;
      case PRESENT_BTN_TYPE.SET_TYPE_ADMIN:
        break;
      default:
        break;
      }
    }
  }
}//Present
