/*
 * Shows one counter, hearts or gold as picked by _type, as grouped text in a TextUnit. Start puts
 * every child on this object's layer, matches the plus icon's sorting to the text, and hooks the
 * heart-back button, then draws the value once; updateDisp is public so the value can be redrawn
 * later.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberDisp : MonoBehaviour {

  public enum DispType {
    HEART = 1,
    GOLD,
    BALL,
  };

  [SerializeField]
  private TextUnit _textUnit;

  [SerializeField]
  private DispType _type;

  [SerializeField]
  private int _dialog_camera_depth = -1;

  // Use this for initialization
  void Start() {
    List<GameObject> children =
      Common.CreateAllChildGameObjList(this.gameObject);

    int order = _textUnit.GetSortingOrder();
    for(int i = 0; i < children.Count; i++) {
      children[i].layer = this.gameObject.layer;
    }

    // The plus icon takes the text's sorting layer and order so both draw at the same depth; a
    // missing icon or renderer is skipped.
    GameObject goPlus = Common.GetFindGameObj_formPath(this.gameObject, "btn_plus_circle");
    if(goPlus != null) {
      SpriteRenderer renderer = goPlus.GetComponent<SpriteRenderer>();
      if(renderer != null) {
        renderer.sortingOrder = _textUnit.GetSortingOrder();
        renderer.sortingLayerName = _textUnit.GetSortingLayerName();
      }
    }

    tmp_SetupInfoBtn();

    updateDisp();
  }


  private void tmp_SetupInfoBtn() {
    GameObject btn_mother = Common.GetFindGameObj_formPath(this.gameObject, "own_heart_back");

    if(btn_mother == null) {
      return;
    }

    ButtonAction btn = btn_mother.GetComponent<ButtonAction>();

    if(btn == null) {
      return;
    }

    // Each click instantiates a new VirtualCurrencyManager from Resources and initializes it with
    // -1.
    btn.SetActionFunction(delegate() {
      GameObject res_obj = Instantiate(Resources.Load("Prefabs/Other/VirtualCurrencyManager")) as GameObject;
      VirtualCurrencyManager obj_diary = res_obj.GetComponent<VirtualCurrencyManager>();
      obj_diary.Init(-1);
      return;
    });

    return;
  }


  public void updateDisp() {
    long now_value = 0;

    switch(_type) {
    case DispType.HEART:
      // Hearts are item 1 (VENUS_BALL), looked up by its id turned into a string key.
      now_value = Singleton<UserItemHolder>.GetInstance().GetItemNum(((int)ItemManager.ITEM_ID.VENUS_BALL).ToString());
      break;
    case DispType.GOLD:
      now_value = UserData.GetGold(false);
      break;
    default:
      break;
    }
	
    // Any type without a case, BALL included, shows 0; the format groups thousands, so 1234567
    // shows as 1,234,567.
    _textUnit.SetText(string.Format("{0:#,0}", now_value), 0);
  }
}
