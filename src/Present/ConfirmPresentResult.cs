/*
 * Shows the received presents in a confirm dialog, optionally with a cut-in effect. Init must run
 * first: it makes the SetReceived prefab the row template of the inherited _scroll_list and hides
 * the dialog. Open then wraps each received object with its flag in a dictionary, hands that list
 * to the scroll list and shows the dialog. Both template callbacks unpack the same two keys into
 * PresentReceived.Init.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

// プレゼント受け取りの結果を見せるためのスクリプト
namespace Present
{
  public class ConfirmPresentResult : ConfirmBase
  {
    //贈られたものスクロールビュー
    [SerializeField] private ScrollControlListCamera _scroll_list_camera;
    [SerializeField] private UnityEngine.GameObject _obj_effect;
    [SerializeField] private AnimationCallback _anim_callback;

    //描画に使用するリスト
    private List<GameObject> _create_list = new List<GameObject>();

    //---------------------------------
    public void Init()
    {
      _obj_effect.SetActive(false);

      GameObject set_received_base = Instantiate(UnityEngine.Resources.Load("Prefabs/Present/SetReceived")) as GameObject;
      set_received_base.SetActive(false);
      _scroll_list.SetNum(0);
      _scroll_list.SetUseBaseObject(true);
      _scroll_list.SetReverseOffset(1);
      _scroll_list.CreateBaseObject(set_received_base, 8, (self, temp) =>
      {
        PresentReceived setReceived = self.GetComponent<PresentReceived>();

        // Each row's data is a dictionary built in CreateResultList; these casts throw if its keys
        // or value types differ.
        var result = (Dictionary<string, object>)temp;
        var data = (GameLib.ObjectData)result["receive_data"];
        bool member = (bool)result["flg"];
        setReceived.Init(data, member, true);
      }, (self, temp) =>
      {
        PresentReceived setReceived = self.GetComponent<PresentReceived>();

        var result = (Dictionary<string, object>)temp;
        var data = (GameLib.ObjectData)result["receive_data"];
        bool member = (bool)result["flg"];
        setReceived.Init(data, member, true);
      }
      );
      base.Off();
    }

    //---------------------------------
    //オープンアニメーション
    public void Open(List<GameLib.ObjectData> a_receive_data, List<bool> a_flg_data, bool a_cutin_flg = false)
    {

      CreateResultList(a_receive_data, a_flg_data);

      if (a_cutin_flg)
      {
        // The effect hides itself when its animation finishes, so it plays only over the opening.
        _anim_callback.SetCallbackAnimationFinish(() =>
        {
          _obj_effect.SetActive(false);
        });
        _obj_effect.SetActive(true);

        AudioManager.PlaySe("se_0107");
      }

      base.On();
    }

    /// <summary>
    /// Returns the row count of the inherited scroll list.
    /// </summary>
    public int GetContentNum()
    {
      return _scroll_list.GetNum();
    }
    //---------------------------------
    //リスト作成
    private void CreateResultList(List<GameLib.ObjectData> a_receive_data, List<bool> a_flg_data)
    {
      Common.Log2("リスト作成", 1);

      _scroll_list.SetNum(0);

      //受取リストデータを作成する
      List<object> receiveList = new List<object>();
      // a_flg_data is read at the same index, so it needs at least as many entries as
      // a_receive_data, otherwise the list indexer throws.
      for (int i = 0; i < a_receive_data.Count; ++i)
      {
        bool member = a_flg_data[i];
        var data = new Dictionary<string, object>();
        data["receive_data"] = a_receive_data[i];
        data["flg"] = member;
        receiveList.Add(data);
      }

      _scroll_list.SetBaseObjectList(receiveList);

      _scroll_list.UpdatePos();
      _scroll_list.UpdateBaseObject(true, true);
    }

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
  }
}
