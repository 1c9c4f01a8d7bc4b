/*
 * One row of the present list. Init copies a PresentManager.PresentData entry into fields, sets up
 * the icon by object type and binds the receive button. The icon object is created from the common
 * Icon prefab and reused on later Init calls. The SetName overloads fill the name text, either
 * from StdPresent or from a given name formatted by _object_type.
 */
using UnityEngine;

namespace Present
{
  public class PresentIcon : MonoBehaviour
  {
    //アイコン
    [SerializeField]
    private GameObject _obj_icon;
    private ObjectIcon _img_icon;

    //テキスト情報
    [SerializeField]
    private TextUnit _text_name;
    [SerializeField]
    private TextUnit _text_present_time;
    [SerializeField]
    private TextUnit _text_msg;
    //プレゼント受取ボタン
    [SerializeField]
    private ButtonAction _btn_receive;

    private PresentManager.PresentData _present_data = null;

    //選手かスタッフか
    public int _member;

    public long _man_id;// プレゼント内容の識別子
    public string _name;// プレゼント名前
    public long _num;//プレゼント数
    public System.DateTime _present_time;//プレゼント日時
    public string _msg;//プレゼント内容

    /// <summary>
    /// Supplies the present type that is sent with a receive request.
    /// </summary>
    private PresentList _parent = null;//プレゼント一覧
    //プレゼントの種類
    // プレゼントの種類(1=選手、2=アイテム、3=ゴールド、4=ガチャのチケット、5=ジェム、6=サイドエフェクト、7=カプセル)
    public int _object_type;
    //icon_type ObjectManager参照
    public ObjectIcon.TYPE _icon_type;
    //プレゼントの型ごとのid値アイテム参照
    public int _object_id;
    //プレゼントの型ごとの拡張値
    public int _object_extra;

    //---------------------------

    /**
     * プレゼント情報初期化
     */
    internal void Init(PresentManager.PresentData a_present_data,PresentList a_parent)
    {
      _present_data = a_present_data;
      _man_id = a_present_data._manId;
      _num = a_present_data._num;
      _present_time = a_present_data._presentTime;
      _msg = a_present_data._msg;

      _parent = a_parent;
      _object_type = a_present_data._objectType;
      _object_id = a_present_data._objectId;
      _object_extra = a_present_data._extra;
      ObjectIcon.TYPE icon_type = ObjectIcon.ConvertObjectType(_object_type);
      _icon_type = icon_type;
      int chara_id = -1;
      int pose = 0;
      int costume = 0;
      // The icon is created on first use and kept for later Init calls.
      if (_img_icon == null)
      {
        GameObject icon_obj = GameObject.Instantiate(UnityEngine.Resources.Load("Prefabs/Common/Icon")) as GameObject;
        icon_obj.transform.parent = _obj_icon.transform;
        icon_obj.transform.localPosition = Vector3.zero;

        _img_icon = icon_obj.GetComponent<ObjectIcon>();
        _img_icon.SetLayer("List", "middle", 30);
      }

      //オブジェクト属性ごとにアイコンと名前を設定
      switch (_object_type)
      {
      case 1://選手
        // CharaFormat splits the object id into character id, pose and costume.
        var chara_info = StdChara.CharaFormat(_present_data._objectId);
        chara_id = chara_info["chara_id"];
        pose = chara_info["pose"];
        costume = chara_info["costume"];
        var data = GameLib.GameMgr.GetInstance().GetCharaMasterData(chara_id);

        _img_icon.SetIcon(icon_type, ObjectIcon.SIZE.SIZE_76, chara_id, pose, costume, ObjectIcon.FRAME.NOT_TOUCH);
        int rare = data._rarity;
        // An extra value other than -1 replaces the master rarity; with extra 4, the icon shows
        // rarity 4 whatever the master data holds.
        if (_present_data._extra != -1)
        {
          rare = _present_data._extra;
        }
        int rank = data._rank;
        _img_icon.SetRarity(rare, rank);
        _img_icon.SetBackActive(false);
        break;
      // Items and capsules look up item data by the object id, while gold and gems use fixed item
      // ids instead.
      case 2://アイテム
      case 7://カプセル
        chara_id = _present_data._objectId;
        var item_data = ItemManager.GetItemData(chara_id);
        _img_icon.SetIcon(item_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);
        break;
      case 3://ゴールド
        var gold_item_data = ItemManager.GetItemData(4);
        _img_icon.SetIcon(gold_item_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);
        break;
      case 5://ジェム
        var gem_data = ItemManager.GetItemData(1);
        _img_icon.SetIcon(gem_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NOT_TOUCH);
        break;
      case 9: //選手画像の追加(アビリティカード用)
        //選手画像を生成する
        var chara_info2 = StdChara.CharaFormat(_present_data._objectId);
        chara_id = chara_info2["chara_id"];
        pose = chara_info2["pose"];
        costume = chara_info2["costume"];
        _img_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_76, chara_id, pose, costume, ObjectIcon.FRAME.NOT_TOUCH);
        break;
      // Types with no case here, such as 4 and 6, end up in this branch.
      default:
        // Unknown types remove the icon, so the next Init creates a new icon object.
        GameObject.Destroy(_img_icon.gameObject);
        _img_icon = null;
        break;
      }

      // Shown as a two-digit month and day followed by 24-hour time.
      _text_present_time.SetText(_present_time.ToString("MM/dd HH:mm"));
      _text_msg.SetText(_msg);
      
      //ボタンの設定
      _btn_receive.SetDecisionState(ButtonAction.State.NONE);
      // The tap goes to the active manager cast to PresentManager, and the cast throws if that
      // manager is of another type. The request names the present by _man_id together with the
      // list's present type.
      _btn_receive.SetActionFunction(() =>
      {
        ((PresentManager)CommonManager.Instance).ExeGetPresent(_man_id, _parent.GetPresentType());
      });
    }

    /**
    * @brief 名前の設定
    */
    public void SetName(int a_type, int a_id, int a_num,int a_extra)
    {
      //表示する情報の設定
      _name = StdPresent.GetPresentObjectName(a_type, a_id, a_num, a_extra);
      _text_name.SetText(_name);
    }

    /**
    * @brief 名前の設定
    */
    public void SetName(string a_name, string a_head_name = "", string a_tail_name = "")
    {
      // Formats by type: 1 appends "(Lv.1)" and the tail, 3 shows the name alone, 5 and 7 prefix
      // the head and append ×count, 9 prefixes the head with no count, and any other type appends
      // ×count. For example, a type 2 "Bat" with count 3 reads "Bat×3".
      _name = a_name;
      //오브젝트 속성별로 아이콘과 이름을 설정
      if (_object_type == 1)
      {
        _text_name.SetText(string.Format("{0}(Lv.1){1}", _name, a_tail_name));
      }
      else if (_object_type == 3)
      {
        _text_name.SetText(string.Format("{0}", _name));
      }
      else if (_object_type == 5)//ジェム
      {
        _text_name.SetText(string.Format("{2}{0}×{1}", _name, _num, a_head_name));
      }else if(_object_type == 7)//カプセル
      {
        _text_name.SetText(string.Format("{2}{0}×{1}", _name, _num, a_head_name));
      }
      else if(_object_type == 9)//アビリティカード
      {
        _text_name.SetText(string.Format("{1}{0}", _name,a_head_name));
      }
      else
      {
        _text_name.SetText(string.Format("{0}×{1}", _name, _num));
      }
    }
    //--
  }
}//Present
