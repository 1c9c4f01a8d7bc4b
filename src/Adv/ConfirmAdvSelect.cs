/*
 * Lists a scenario's choices as units, either as plain text or as items with a name and sprite,
 * depending on the serialized _type. Init builds one text and one sprite per entry in a_param. It
 * then initialises the matching unit, so _unit needs at least as many elements as there are
 * entries, and marks the units already chosen using the bits of a_select_state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Adv {
public class ConfirmAdvSelect : ConfirmBase {
  

  //-----------------------------------------
  // 列挙定数 
  //-----------------------------------------
  /// <summary>
  /// 表示の種類
  /// </summary>
  public enum TYPE{
    NORMAL = 0,
    ITEM,
  }

  
  [SerializeField]
  private TYPE _type;

  /// <summary>
  /// 配列
  /// </summary>
  [SerializeField]
  private ConfirmAdvSelectUnit[] _unit ;


  //-----------------------------------------
  // 関数
  //-----------------------------------------
  
  public void Init( List<Dictionary<string, object>> a_param, int a_select_state = 0)
  {
    List<Sprite> sprite_list = new List<Sprite>();
    List<string> text_list = new List<string>();

    if(_type == TYPE.NORMAL)
    {
      for(int i = 0; i < a_param.Count; i++)
      {
        // NORMAL entries must carry a string "text"; no sprite is used, so null keeps the lists in
        // step by index.
        text_list.Add((string)a_param[ i ][ "text" ]);
        sprite_list.Add(null);
      }
    }
    else if(_type == TYPE.ITEM)
    {
      for(int i = 0; i < a_param.Count; i++)
      {
        // ITEM entries must carry "item_id" boxed as an int; an unknown id yields an empty name
        // but the sprite is still looked up.
        ItemManager.ItemData item_data = ItemManager.GetItemData((int)a_param[ i ][ "item_id" ]);
        string item_name = ( item_data == null ? string.Empty : item_data._item_name );
        text_list.Add(item_name);

        sprite_list.Add( SpriteManager.SetSprite( Resource.GetScenarioItem( (int)a_param[ i ][ "item_id" ] ) ) );
      }
    }

    // 個数分初期化処理を行う
    for(int i = 0; i < a_param.Count;i++){
      // Bit i of a_select_state marks choice i as taken, e.g. 5 (binary 101) marks units 0 and 2.
      bool is_already_flg = ( (a_select_state & (1 << i)) == 0 ) ? false : true;
      _unit[ i ].Init((string)a_param[ i ][ "adv_id" ], i, text_list[i], sprite_list[i], this.gameObject);
      _unit[ i ].SetAlready(is_already_flg);
    }
  }

  /// <summary>
  /// オブジェクトを表示
  /// </summary>
  public override void On()
  {
    // 開く前に該当関数呼ぶ
    if(_on != null){
      _on();
    }

    // ポーズ実行
    Pauser.Pause("ScrollInterface", false, false);
    // Unlike the base open, both the "ScrollInterface" and "Interface" groups are paused and there
    // is no check for an already active object.
    Pauser.Pause("Interface", false, false);

    base.gameObject.SetActive(true);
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
	
}
}
