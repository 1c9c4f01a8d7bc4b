/*
 * Scene manager for one information item's detail page. Init reads the selected id and title from
 * StdInformation, and InitScene loads the background asset and sends the detail request.
 * GetInfoDetailSuccess turns each returned row into a text row, an image or banner row, or both,
 * placed under the list parent and added to the scroll list. The scene starts only after that
 * reply has been handled and the asset has loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Information;
using InformationList;

namespace InformationDetail
{
	public class InformationDetailManeger : CommonManager
	{
		[SerializeField] private ScrollControl			_scroll;
		[SerializeField] private ScrollControlList		_scroll_list;
		[SerializeField] private TextUnit				_info_title;
		private int										_select_id;
		private string									_select_title;
		[SerializeField] private GameObject				_obj_list_parent;
		[SerializeField] public ScrollListCamera		_camera;
		[SerializeField] private ButtonAction			_button_return;

		private List<StdInformation.InfoDetailData>		detaillist;

		private bool									_isLoadEnd;

		public override void Init()
		{
			_select_id      = StdInformation._select_id;
			_select_title   = StdInformation._select_title;

			_info_title.SetText(_select_title, 0, false);

			_button_return.SetActionFunction(() => {
				FadeManager.Instance.GoBack(0.2f);
			});
		}

		public override void InitScene()
		{
			LoadBGAsset("InformationDetail");

			HttpRequest2 request = new HttpRequest2();

			request.Startup();
			request.Url				= Common.RequestDomain + "web/information/get_info_detail.php";
			// The selected id is sent under the "title" field, and the request is token-checked.
			// The reply goes to GetInfoDetailSuccess or GetInfoDetailFail.
			request.Field["title"]	= _select_id;
			request.ChkTokenFlg		= true;

			request.SetCallBack(GetInfoDetailFail, GetInfoDetailSuccess);
			request.ConnectionWithRequest();
		}

		public override bool IsStartSceneOK()
		{
			// Waits for the success callback to set this flag before checking the background
			// asset.
			if (_isLoadEnd == false)
			{
				return false;
			}

			GameLib.GameAssetMgr gmgr = GameLib.GameAssetMgr.GetInstance();				// ゲームアセット情報管理クラスを取得

			if (!gmgr.IsEndLoadAsset("InformationDetail"))
				return false;

			return true;																// ロード完了
		}

		public override void StartScene()
		{
			SetupBG();
		}

		public override void DestoryScene()
		{
			GameLib.GameAssetMgr gmgr = GameLib.GameAssetMgr.GetInstance();				// ゲームアセット情報管理クラスを取得
			gmgr.ReleaseAsset("InformationDetail", false);
		}

		public override void AwakeAfter()
		{

		}

		public override void StartBefore()
		{

		}

		public override void UpdateAfter()
		{

		}

		public void GetInfoDetailSuccess(HttpRequest2 a_http)
		{
			Dictionary<string, object> result_data = a_http.GetReturnData();

			foreach (string key in result_data.Keys)
			{
			// Every reply key is logged. Without info_detail_data nothing is built, but the flag
			// is still set.
			Common.Log2("result_data[" + key + "] = " + result_data[key], Common.LogType.NET);
			}

			//リスト
			if (result_data.ContainsKey("info_detail_data") == true &&
			result_data["info_detail_data"] != null)
			{
				_info_title.SetText(_select_title, 0, false);

				Dictionary<string, object> infodetail = (Dictionary<string, object>)result_data["info_detail_data"];

				List<StdInformation.InfoDetailData> detail_list = new List<StdInformation.InfoDetailData>();

				// Each value of info_detail_data is one row: id and outside_flg are converted to
				// int, and the other fields are cast as strings.
				foreach (Dictionary<string, object> itemdata in infodetail.Values)
				{
					StdInformation.InfoDetailData data = new StdInformation.InfoDetailData();
					data._id							= Convert.ToInt32(itemdata["id"]);
					data._detail						= (string)itemdata["detail"];
					data._img							= (string)itemdata["img"];
					data._color							= (string)itemdata["color"];
					data._transition					= (string)itemdata["transition"];
					data._outside_flg					= Convert.ToInt32(itemdata["outside_flg"]);
					detail_list.Add(data);
				}
				this.detaillist = detail_list;

				// i sets each row's vertical position and grows as rows are added; _camera._num
				// grows alongside it.
				int i = 0;
				for(int a = 0; a < this.detaillist.Count; a++)
				{
					GameObject obj;

					// A text row is made only when detail is not null, not empty and not a single
					// space.
					if (this.detaillist[a]._detail != null)
					{
						if (this.detaillist[a]._detail != string.Empty)
						{
							if (this.detaillist[a]._detail != " ")
							{
								obj								= GameObject.Instantiate(Resources.Load("Prefabs/InformationDetail/detailtext")) as GameObject;
								InformationDetailList text		= obj.GetComponent<InformationDetailList>();
								text._detail					= this.detaillist[a]._detail;
								text._color						= this.detaillist[a]._color;
								text._transition				= this.detaillist[a]._transition;
								text._outside_flg				= this.detaillist[a]._outside_flg;

								obj.transform.parent			= this._obj_list_parent.transform;
								// The height is (i - 1) * -0.23. With i = 0 the first row sits at
								// 0.23, and with i = 2 the next sits at -0.23.
								obj.transform.localPosition		= new Vector3(0, ((i - 1) * -0.23f), -0.5f);	//2行

								if (this.detaillist[a]._transition != null && this.detaillist[a]._transition != string.Empty)
								{
								}
								else
								{
									// Text with no transition has its banner marked invalid.
									text._detail_banner_s._invalid_flg	= true;
								}

								Common.SetLayer(obj, "List", null);
								this._scroll_list.AddNum(obj, -1, -1);
								this._scroll.Add(obj, false, false);
							}
						}
					}

					if (this.detaillist[a]._img != null)
					{
						if (this.detaillist[a]._img != string.Empty)
						{
							if (this.detaillist[a]._img != " ")
							{
								// An image with a transition that is not blank uses the
								// detailbanner prefab and keeps that transition. Otherwise it uses
								// detailimg and its banner is marked invalid.
								if (this.detaillist[a]._transition != null && this.detaillist[a]._transition != string.Empty && this.detaillist[a]._transition != " ")
								{
									obj									= GameObject.Instantiate(Resources.Load("Prefabs/InformationDetail/detailbanner")) as GameObject;
								}
								else
								{
									obj									= GameObject.Instantiate(Resources.Load("Prefabs/InformationDetail/detailimg")) as GameObject;
								}

								InformationDetailList banner			= obj.GetComponent<InformationDetailList>();
								if (this.detaillist[a]._transition != null && this.detaillist[a]._transition != string.Empty && this.detaillist[a]._transition != " ")
								{
									banner._transition					= this.detaillist[a]._transition;
								}
								else
								{
									banner._detail_banner_s._invalid_flg	= true;
								}

								banner._img								= this.detaillist[a]._img;
								banner._outside_flg						= this.detaillist[a]._outside_flg;

								obj.transform.parent					= this._obj_list_parent.transform;
								// This uses the same i as the entry's text row, since i only grows
								// after the image.
								obj.transform.localPosition				= new Vector3(0, ((i-1) * -0.23f), -0.5f);	//2行

								Common.SetLayer(obj, "List", null);
								this._scroll_list.AddNum(obj, -1, -1);
								this._scroll.Add(obj, false, false);

								// An image adds 3 to _num and 2 to i on top of the step below. An
								// entry with an image moves both by 4; text alone moves i by 2 and
								// _num by 1.
								this._camera._num += 3;
								i += 2;
							}
						}
					}
					// This runs for every entry, even one with neither text nor image.
					i += 2;
					this._camera._num++;
				}
			}

			_isLoadEnd = true;
		}

		/// <summary>
		/// Does nothing, so after a failure _isLoadEnd stays false and IsStartSceneOK keeps
		/// returning false.
		/// </summary>
		public void GetInfoDetailFail(HttpRequest2 a_http)
		{
		}
	}
}
