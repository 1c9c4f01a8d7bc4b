/*
 * Scene manager for the information list. It loads the InformationList background asset, waits for
 * it before starting, and releases it when the scene ends. GetInfoListSuccess turns the reply's
 * info_list_data into InformationButtonAction buttons, stacked one unit apart under the list
 * parent. Each button gets the scroll camera, its title and its id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Information;

namespace InformationList
{
	public class InformationListManager : CommonManager
	{

		[SerializeField] private GameObject				_obj_list_parent;
		[SerializeField] private ScrollControlList		_scroll_list;
		[SerializeField] public ScrollListCamera		_camera;
		[SerializeField] private ButtonAction			_button_return;

		private List<StdInformation.InfoListData>		infolist;				//リスト

		//========================
		//public
		//========================
		public override void Init()
		{
			// The return button goes back to the previous scene with a 0.2 fade.
			_button_return.SetActionFunction(() => {
				FadeManager.Instance.GoBack(0.2f);
			});
		}

		public override void InitScene()
		{
			LoadBGAsset("InformationList");
		}

		public override	bool IsStartSceneOK()								// StartScene開始のチェック(falseの間待機)
		{
			// The scene waits only for its background asset.
			GameLib.GameAssetMgr gmgr = GameLib.GameAssetMgr.GetInstance();				// ゲームアセット情報管理クラスを取得

			if (!gmgr.IsEndLoadAsset("InformationList"))
				return false;

			return true;																// ロード完了
		}

		public override	void StartScene()										// シーンスタート
		{
			SetupBG();
		}

		public override	void DestoryScene()										// シーン終了
		{
			GameLib.GameAssetMgr gmgr = GameLib.GameAssetMgr.GetInstance();				// ゲームアセット情報管理クラスを取得
			gmgr.ReleaseAsset("InformationList", false);
		}

		public override	void AwakeAfter()										// Awake後フック関数
		{

		}

		public override	void StartBefore()										// Start前フック関数
		{

		}

		public override	void UpdateAfter()										// Update後フック関数
		{

		}

		public void GetInfoListSuccess(HttpRequest2 a_http)
		{
			Dictionary<string, object> result_data = a_http.GetReturnData();

			foreach (string key in result_data.Keys)
			{
			// Every reply key is logged. Without info_list_data no buttons are built.
			Common.Log2("result_data[" + key + "] = " + result_data[key], Common.LogType.NET);
			}
			//リスト
			if (result_data.ContainsKey("info_list_data") == true &&
			result_data["info_list_data"] != null)
			{
				Dictionary<string, object> infolist = (Dictionary<string, object>)result_data["info_list_data"];

				List<StdInformation.InfoListData> list = new List<StdInformation.InfoListData>();

				// Each value is a row with an id that converts to int and a string title; keys are
				// ignored, so the order follows the dictionary's enumeration.
				foreach (Dictionary<string, object> itemdata in infolist.Values)
				{
					StdInformation.InfoListData data = new StdInformation.InfoListData();
					data._id						= Convert.ToInt32(itemdata["id"]);
					data._title						= (string)itemdata["title"];
					list.Add(data);
				}
				this.infolist = list;

				int i = 0;
				int posnum = 0;

				for (int a = 0; a < this.infolist.Count; a++)
				{
					GameObject obj						= GameObject.Instantiate(Resources.Load("Prefabs/InformationList/listinfobutton")) as GameObject;
					obj.transform.parent				= this._obj_list_parent.transform;
					Common.SetLayer(obj, "List", null);
					// posnum places the buttons downward one unit apart, at 0, -1 and -2 for three
					// items.
					obj.transform.localPosition			= new Vector3(0, (posnum * -1), -0.6f);

					InformationButtonAction button		= obj.GetComponent<InformationButtonAction>();
					button._scroll_list_camera			= this._camera;
					button._title						= this.infolist[a]._title;
					button._id							= this.infolist[a]._id;

					posnum++;
					i++;
					_scroll_list.AddNum(obj, -1, -1.95f);
					// _camera._num grows by one per button, so after the loop it has grown by the
					// number of entries.
					_camera._num ++;
				}
			}
		}

		public void GetInfoListFail(HttpRequest2 a_http)
		{
		}
	}
}
