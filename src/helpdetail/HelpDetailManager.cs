/*
 * Builds the help detail screen for the category chosen earlier. Init reads StdHelp's shared
 * selection and requests its subcategories, GetSubCategorySuccess sends one detail request per
 * subcategory title, and each GetDetailSuccess appends title, image and detail rows to the scroll
 * list. row_num and a_now_title are fields, so the layout continues across the separate detail
 * responses in the order they are handled. The scene steps load the background asset under
 * "HelpDetail" and wait for it before StartScene_Step2 sets it up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace helpdetail
{
	public class HelpDetailManager : CommonManager {


		//--------------------------------
		// インスペクタ.
		//--------------------------------
		[SerializeField]
		ScrollControl _scroll = null;
		[SerializeField]
		ScrollControlList _scroll_list = null;
		[SerializeField]
		GameObject _obj_list_parent = null;
		[SerializeField]
		private TextUnit _category_name;

		[SerializeField]
		public ScrollListCamera _camera;
		
		//--------------------------------
		// プライベート.
		//--------------------------------
		private int		_category_id;		// カテゴリー
		/// <summary>
		/// Running row counter for vertical placement; each row sits 0.23 units below the previous.
		/// </summary>
		private int 	row_num;
		/// <summary>
		/// Title of the last heading placed; a new heading is created only when an entry's title
		/// differs from it.
		/// </summary>
		string a_now_title = string.Empty;

		List<string> category_name_list;


		/// <summary>
		/// StdHelp._select_id and _select_name must be set before this scene starts, since Init
		/// reads them once.
		/// </summary>
		public override void Init () {
			// 外部参照するカテゴリーデータをセット
			_category_name.SetText( StdHelp._select_name );
			_category_id = StdHelp._select_id;



			// サブカテゴリのリストを取得.
			StdHelp.GetHelpSubCategory (_category_id);

		}

		public override void AwakeAfter () {
		}
		
		public override void StartBefore () {
			_scroll.Init(0, true);
			_scroll.ScrollIn(0.5f);	// 0.5f秒かけてスクロールイン
		}

		public override void InitScene_Step2()
		{
			// 背景読み込み
			LoadBGAsset("HelpDetail");
		}

		public override bool IsStartSceneOK_Step2()
		{	
			// シーン開始の動作可能か.
			if(!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset("HelpDetail")){
				return false;
			}	
			return true;
		}

		public override void StartScene_Step2()
		{
			// 背景(三段共通だと背景の入れ替えの時の事を考えて表示)
			SetupBG ();
		}



		public void GetSubCategorySuccess( HttpRequest2 a_http )
		{
			Dictionary<string,object> result_data = a_http.GetReturnData ();

			foreach (string key in result_data.Keys){
				Common.Log2("result_data[" + key + "] = " + result_data[key]);
			}

			// Absent or null subcategory data ends the handler without any detail request.
			if(result_data.ContainsKey("subcategory_data") && result_data["subcategory_data"] != null){
			Dictionary<string,object>[] m_now_stamp_list = Common.ConvertJsonDataToList((LitJson.JsonData)result_data["subcategory_data"]);
			//サブカテゴリリストの作成.
			List<string> m_list = new List<string>();
				
				foreach (Dictionary<string,object> post_data in m_now_stamp_list) {
					m_list.Add((string)post_data["title"]);
				}
				// リストでデータ格納.
				category_name_list = m_list;

			// One detail request per title; each reply calls GetDetailSuccess on its own.
			for (int c = 0; c < category_name_list.Count; c++){

				StdHelp.GetHelpDetail (category_name_list[c].ToString());

				}
			}

		}

		public void GetSubCategoryFail( HttpRequest2 a_http )
		{
		}
		
		public void GetDetailSuccess( HttpRequest2 a_http )
		{
			Dictionary<string,object> result_data = a_http.GetReturnData ();
			
			foreach (string key in result_data.Keys){
				Common.Log2("result_data[" + key + "] = " + result_data[key]);
			}

			if(result_data.ContainsKey("title_data") && result_data["title_data"] != null){
				Dictionary<string,object>[] title_list = Common.ConvertJsonDataToList((LitJson.JsonData)result_data["title_data"]);
				//詳細リストの作成.
				List<StdHelp.HelpDetailList> m_list = new List<StdHelp.HelpDetailList>();
				
				foreach (Dictionary<string,object> post_data in title_list) {
					StdHelp.HelpDetailList easy_data = new StdHelp.HelpDetailList();
						easy_data._title = (string)post_data["title"];
						easy_data._detail = (string)post_data["detail"];
						easy_data._img = (string)post_data["img"];
						easy_data._color = (string)post_data["color"];

						m_list.Add(easy_data);
				}
				
				for( int i=0; i<m_list.Count; ++i ) {

					//今見つめているタイトルと一個前の要素が比較しタイトルが違ったらテキストを生成

					GameObject label_obj;

					// A changed title adds a heading row, preceded by two extra blank rows unless
					// it is the first heading. Entries that keep the same title add an image row
					// and a detail row instead.
					if(a_now_title != m_list[i]._title){

						if(a_now_title != string.Empty){
							row_num +=2;
						}

						a_now_title = m_list[i]._title;

					label_obj = UnityEngine.Object.Instantiate(Resources.Load(("Prefabs/HelpDetail/helptitle"))) as GameObject;
					HelpDetail help_detail = label_obj.GetComponent<HelpDetail>();
						help_detail._title = m_list[i]._title;

					label_obj.transform.parent = _obj_list_parent.transform;
					label_obj.transform.localPosition = new Vector3( 0, ( row_num - 1)*-0.23f, -0.5f );
					Common.SetLayer( label_obj, "List" );
					_scroll_list.AddNum( label_obj, -1.0f, -1.0f );
					_scroll.Add ( label_obj, false, false );
						_camera._num ++;
					

						//案２　img start
             			
					}else{

							// Empty, null or single-space image names are skipped; an image
							// reserves ten rows and counts as five for the list camera.
							if(m_list[i]._img != null && m_list[i]._img != string.Empty && m_list[i]._img != " "){
								label_obj = UnityEngine.Object.Instantiate(Resources.Load(("Prefabs/HelpDetail/cateimg"))) as GameObject;
								HelpDetail help_detail = label_obj.GetComponent<HelpDetail>();
								help_detail._img = m_list[i]._img;
								
								label_obj.transform.parent = _obj_list_parent.transform;
								label_obj.transform.localPosition = new Vector3( 0, ( row_num - 1)*-0.23f, -0.5f );
								Common.SetLayer( label_obj, "List" );
							row_num += 10;
							_scroll_list.AddNum( label_obj, -1.0f, -1.0f );
							_scroll.Add ( label_obj, false, false );
								_camera._num += 5;
							}
						//案２　img end
						
						if(m_list[i]._detail != null && m_list[i]._detail != string.Empty && m_list[i]._detail != " "){

							label_obj = UnityEngine.Object.Instantiate(Resources.Load(("Prefabs/HelpDetail/catedetail"))) as GameObject;
							HelpDetail help_detail = label_obj.GetComponent<HelpDetail>();
							help_detail._detail = m_list[i]._detail;
							help_detail._color = m_list[i]._color;
						
							label_obj.transform.parent = _obj_list_parent.transform;
							label_obj.transform.localPosition = new Vector3( 0, ( row_num - 1)*-0.23f, -0.5f );
							Common.SetLayer( label_obj, "List" );
							_scroll_list.AddNum( label_obj, -1.0f, -1.0f );
							_scroll.Add ( label_obj, false, false );
							_camera._num ++;

						}
					}
					// Every entry advances one more row. Example from row 0: a first heading sits
					// at y 0.23 and leaves row 1. A same-title entry with image and detail puts
					// the image at y 0, moves to row 11, puts the detail at y -2.3 and ends at row
					// 12.
					row_num++;
				}
				// Refreshes the scroll list once per response, after all of its rows are added.
				_scroll_list.UpdateObject();

			}
		}
		
		public void GetDetailFail( HttpRequest2 a_http )
		{
		}

	}
}
