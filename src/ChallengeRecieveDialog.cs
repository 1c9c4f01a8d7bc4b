/*
 * A scrollable confirm dialog that lists received rewards. Init binds the close button to
 * HideWindow and turns the dialog off through ConfirmBase. ShowWindow clears the old rows and
 * builds one PresentReceived row per reward from a nested dictionary. It then moves the list to
 * the "ConfirmList" layer and opens the dialog, revealing the list only in the On callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeRecieveDialog : ConfirmBase
{
	[SerializeField] private ButtonAction		_btn_close;
	[SerializeField] private GameObject			_obj_list_parent;
	[SerializeField] private ScrollListCamera	_scroll_camera;
	[SerializeField] private ScrollControlList	_scroll_control_list;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	void Update()
	{
		base.Update();
	}

	public void Init()
	{
		base.Awake();
		_btn_close.SetDecisionState( ButtonAction.State.NONE );
		_btn_close.AddActionFunction(()=>{
			HideWindow();
		});
		base.Off();
	}

	public void HideWindow()
	{
		base.Off();
		this.gameObject.SetActive(false);
	}

	public void ShowWindow(Dictionary<string, object> reward_data)
	{
		_scroll_control_list.SetNum(0);
		foreach(Transform child in _obj_list_parent.transform)
		{
			Destroy(child.gameObject);
		}
		// Rewards must be keyed "0" up to Count−1, and each one's "0" entry must hold type, id,
		// num and extra; a missing key throws KeyNotFoundException.
		for(int ii=0; ii<reward_data.Count; ii++)
		{
			Dictionary<string, object> reward = (Dictionary<string, object>)reward_data[ii.ToString()];
			Dictionary<string, object> item_data = (Dictionary<string, object>)reward["0"];
			Dictionary<string, object> extra_data = (Dictionary<string, object>)item_data["extra"];
			int type = int.Parse(item_data["type"].ToString());
			int id = int.Parse(item_data["id"].ToString());
			int num = int.Parse(item_data["num"].ToString());

			GameObject go = Instantiate(Resources.Load("Prefabs/Present/SetReceived")) as GameObject;
			GameLib.ObjectData data = null;
			// Character rewards are built here from character master data via CharaFormat. Other
			// types come from GetObjectData2, and type 3 is looked up with id 0.
			if(type == 1)
			{
				Dictionary<string, int> form_data = StdChara.CharaFormat(id);
				data = new GameLib.ObjectData();
				data._type = type;
				data._id = id;
				data._num = num;
				data._chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(form_data["chara_id"]);
				data._object_name = data._chara_data._name;
			}
			else
			{
				if(type == 3)
				{
					id = 0;
				}
				data = GameLib.GameMgr.GetInstance().GetObjectData2(type,id,-1,-1);
				data._num = num;
			}
			go.GetComponent<Present.PresentReceived>().Init(data, false);

			// Character rows also read their rarity from extra["data"]["rarity"].
			if(type == 1)
			{
				Dictionary<string, object> item = (Dictionary<string, object>)extra_data["data"];
				go.GetComponent<Present.PresentReceived>().SetRarity(int.Parse(item["rarity"].ToString()));
			}

			go.transform.parent = _obj_list_parent.transform;
			// Rows stack downward 0.8 units apart from y 1.35, so row 2 sits at y −0.25.
			go.transform.localPosition = new Vector3(-4.5f, 1.35f- 0.8f * ii, 0.0f);

			_scroll_control_list.AddNum(go);
			_scroll_control_list.GetBar().SetScale();
		}
		// カメラ設定
		Common.SetLayer(_obj_list_parent, "ConfirmList", null);
		// The list stays hidden until ConfirmBase.On runs its callback.
		_obj_list_parent.SetActive(false);
		base.On(()=>{
			_obj_list_parent.SetActive(true);
		});
	}
}
