/*
 * Builds the help category menu. A coroutine sends one request for the category list and polls
 * until it completes. Then onGetPHPResponse creates a button prefab per category in two columns,
 * registers each with the scroll controls and the list camera, and marks loading done.
 * IsStartSceneOK lets the scene begin only when the shared data loader, this manager's assets and
 * the category load have all finished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace help
{
	public class HelpManager : CommonManager {
		//--------------------------------
		// 定数.
		//--------------------------------
		const string ASSET_LOAD_KEY = "HelpManager";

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
		public ScrollListCamera _camera;
		//--------------------------------
		// フィールド.
		//--------------------------------
		public int _scroll_index = 0;
		public bool _scroll_flg = false;
		public bool _speed_scroll_flg = false;

		[SerializeField]
		public GameObject _obj_camera;

		public int _state = 0;

		private Vector2 _click_pos;
		private Vector2 _slide_pos;
		private Vector2 _camare_base_pos;
		private Vector2 _speed;

		List<StdHelp.HelpCategoryList> categorylist;

		HttpLoader _http_loader = new HttpLoader();

		// カテゴリリストを取得が終了しているか.
		private bool		_isLoadEnd 	= true;

		public HelpManager()
		{
		}
		
		//--------------------------------
		// 初期化関連
		//--------------------------------

		public override void InitScene()
		{
		}

		public override void StartScene()
		{
		}

		public override bool IsStartSceneOK()
		{	
			// 読み込み終了待ち.
			DataLoaderMgr data_loader_mgr = Singleton<DataLoaderMgr>.GetInstance();
			
			bool load_end_assets = Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY);

			if (data_loader_mgr.isLoadingEnd() == true && _isLoadEnd == true
			    && Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_LOAD_KEY) == true && load_end_assets == true) {
				return true;
			}
			
			return false;
		}

		IEnumerator GetHelpCategory()
		{
			Dictionary<string,object> query1 = new Dictionary<string, object> ();
			
			//---------------------------
			
			_http_loader.Startup ();
			// The response is read back under the same key "php1", so both must match.
			_http_loader.AddRequest ("php1", Common.GetWebServerURL ("web/help/get_help_category.php"), query1, HttpRequest2.SIMPLE_MODE.NONE, true);
			_http_loader.StartRequest ();
			
			//---------------------------
			
			while (_http_loader.IsCmpAll () == false) {
				yield return 0;
			}
			
			// データ取得終了
			Dictionary<string,object> ret_data = _http_loader.GetResponceData ("php1");
			
			onGetPHPResponse (ret_data);
		}

		private void onGetPHPResponse(Dictionary<string,object> result_data){
			// A null response skips the list building but still refreshes the scroll list and ends
			// loading.
			if (result_data != null) {
				foreach (string key in result_data.Keys){
					Common.Log2("result_data[" + key + "] = " + result_data[key]);
				}
				
				if(result_data != null){
					Dictionary<string,object>[] category_list = Common.ConvertJsonDataToList((LitJson.JsonData)result_data["category_data"]);
					//カテゴリーリストの作成.
					List<StdHelp.HelpCategoryList> m_list = new List<StdHelp.HelpCategoryList>();
					
					foreach (Dictionary<string,object> post_data in category_list) {
						StdHelp.HelpCategoryList easy_data = new StdHelp.HelpCategoryList();
						// Direct casts: an absent id or name key, or a value of another type,
						// throws here.
						easy_data._id = (int)post_data["id"];
						easy_data._name = (string)post_data["name"];
						
						m_list.Add(easy_data);
					}
					// リストでデータ格納.
					List<StdHelp.HelpCategoryList> categorylist 	= m_list;
					
					//---------------------------
					
					
					//スクロールバーの設置
					int flg = 0;
					int kazu = 0;
					for( int i=0; i< categorylist.Count; ++i ) {
						GameObject button_obj = UnityEngine.Object.Instantiate(Resources.Load(("Prefabs/Help/help_category"))) as GameObject;
						button_obj.transform.parent = _obj_list_parent.transform;
						Common.SetLayer( button_obj, "List" );

						if(flg == 0){
							button_obj.transform.localPosition = new Vector3( -3.35f, (kazu-1)*-0.95f, -0.5f);
						}else{
							button_obj.transform.localPosition = new Vector3( 0.84f, (kazu-1)*-0.95f, -0.5f);
						}
						HelpButtonAction help_button_action  = button_obj.GetComponent<HelpButtonAction>();
						
						help_button_action._name = categorylist[i]._name;
						help_button_action._id = categorylist[i]._id;
						
						_scroll.Add( button_obj, false, false );
						
						// Only a right-column item completes a row and is passed to AddNum, so a
						// final odd item is added to _scroll but not to _scroll_list.
						if(flg == 0){
							flg = 1;
						}else{
							flg = 0;
							kazu ++;
							_scroll_list.AddNum( button_obj, -1.0f, -1.95f );
						}
						
						// Counts every button, not every row.
						_camera._num ++;
					}
					
				}
			}
			
			_scroll_list.UpdateObject();
			
			//---------------------------
			
			_isLoadEnd = true;
		}
		
		public void GetCategoryFail( HttpRequest2 a_http )
		{
		}
	}
}
