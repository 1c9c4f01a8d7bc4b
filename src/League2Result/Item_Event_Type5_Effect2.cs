/*
 * Runs a five-panel pick screen for an event result. The flow shows the starting points, can
 * reveal a character icon on the max-value panel, takes a tap (or a stored choice), sends the
 * choice to the server, then plays the hit animation, counts the points up, opens the other panels
 * and waits for a tap before hiding. Startup must run first because every coroutine reads data
 * through _root. StartWnd_Coroutine drives the whole sequence; setup_obj builds the two panel
 * lists and tap callbacks, and those callbacks write _select_index, which the coroutine polls.
 * _is_end becomes true only when the sequence finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace League2Result
{
	public class Item_Event_Type5_Effect2 : MonoBehaviour {

		/// <summary>
		/// Panel count, matching the 0..4 clamps and the five-entry ball position and open-order
		/// arrays in StartWnd_Coroutine.
		/// </summary>
		private const int SELECT_NUM = 5;
		private Main_League2Result _root = null;
		/// <summary>
		/// Tappable panel objects under "btn_push"; index i here and in _select_anim_obj_list
		/// refers to the same panel.
		/// </summary>
		private List<GameObject>	_select_obj_list	= new List<GameObject>();
		private List<GameObject>	_select_anim_obj_list	= new List<GameObject>();

		private bool _is_end = false;
		/// <summary>
		/// -1 means nothing chosen yet. Tap callbacks only write it while it is negative, so the
		/// first tap wins and later taps are ignored.
		/// </summary>
		private int	 _select_index	= -1;



		/// <summary>
		/// Must be called before StartWnd_Coroutine, since every data lookup goes through _root.
		/// </summary>
		public void Startup( Main_League2Result root ) {
			this._root = root;
		}



		/// <summary>
		/// Finds both objects for each panel, labels the open panel with "x" plus its value, and
		/// binds a tap callback that records the panel index.
		/// </summary>
		private void setup_obj()
		{
			League2DivisionDataM						div_data_m			= this._root.GetDivisionDataM();
			ScoreAttackUserDataI						sau_data_i			= this._root.GetScoreAttackUserDataICls().GetScoreAttackUserDataI(div_data_m._division_id);
			League2ResultDataI							league_result_data_i			= this._root.GetLeagueResultData();
			League2ResultEtcData						league_result_etc_data			= league_result_data_i.GetResultEtcData();
			League2ResultEtcDataEventType5Data			event_type5_data				= league_result_etc_data.GetEventType5Data();
			EventDataMgr								event_data_Mgr					= EventDataMgr.GetInstance();
			EventDataMgr.OneEventData					atv_one_event_data				= event_data_Mgr.GetActiveEventDataOne_formEventTypeScoreAttack();

			List<int>		ls = event_type5_data.GetValueList();
			// Panel count is fixed at SELECT_NUM; missing panel objects are still added as null
			// so list indexes stay aligned with value indexes.
			for (int i = 0; i < SELECT_NUM; ++i) {
				GameObject		select_pushin_obj	= Common.GetFindGameObj_formPath(this.gameObject, "Canvas/btn_push/select_" + (i+1) );
				GameObject		select_open_obj	= Common.GetFindGameObj_formPath(this.gameObject, "Canvas/btn/select_" + (i+1) );

				this._select_obj_list.Add(select_pushin_obj);
				this._select_anim_obj_list.Add(select_open_obj);
				if (select_pushin_obj == null)
					continue;

				if (select_open_obj == null)
					continue;

				// Panels past the end of the value list keep whatever label text they already had.
				if (i < ls.Count)
					Common.SetFindUITextVal(select_open_obj, "magnification", "x" + ls[i].ToString() );
				ButtonAction2		btn_act	= select_pushin_obj.GetComponent<ButtonAction2>();
				btn_act.enabled  = false;
				// The panel index travels as the button's user param, so one lambda shape serves
				// all five panels.
				btn_act.SetUserParamObj(i);
				btn_act.SetActionFunction( () =>
				                          {
					// Guard so a second tap cannot change a choice that StartWnd_Coroutine may
					// already be acting on.
					if( this._select_index >= 0)
						return ;

					this._select_index = (int)btn_act.GetUserParamObj();
				} );
			}
		}


		/// <summary>
		/// Writes the prefixed, comma-formatted point total into the shared "nowpoint" text.
		/// </summary>
		private void SetGetterPoint( string begin_str, int point )
		{
			string	pt_str	= Common.GetValueCommaStr(point);
			Common.SetFindUITextVal(this.gameObject, "Canvas/over/nowpoint/_dytext_point", begin_str + pt_str);
		}

		/// <summary>
		/// Counts linearly from the lower to the higher point over anim_frame frames; the swap
		/// means it always counts upward. Example: 0→100 over 6 frames adds 16 per frame, showing
		/// 16…96, and the final call then shows exactly 100. anim_frame must be positive.
		/// </summary>
		private IEnumerator StartGetterPointAnim_Coroutine( int start_point, int end_point, int anim_frame )
		{
			AudioManager.PlaySe("se_0114");

			if (start_point > end_point) {
				int	 tmp = start_point;
				start_point	= end_point;
				end_point	= tmp;
			}

			int	 add_point	= (end_point - start_point) / anim_frame;

			int	 work_point	= start_point;
			for (int i = 0; i < anim_frame; ++i) {
				work_point += add_point;
				SetGetterPoint("獲得 ", work_point);
				yield return null;
			}

			SetGetterPoint("獲得 ", end_point);
		}

		/// <summary>
		/// Splits the gain into add_step_num equal chunks, each counted over 6 frames with its own
		/// sound and a 0.05 s pause. Example: 1000→1400 in 4 steps gives chunks of 100 and +16 per
		/// frame. Each chunk ends at 1096, 1196… and the final call fixes the display at 1400.
		/// add_step_num must be at least 1.
		/// </summary>
		private IEnumerator StartGetterPointAnim_Coroutine2( int start_point, int end_point, int add_step_num )
		{
			if (start_point > end_point) {
				int	 tmp = start_point;
				start_point	= end_point;
				end_point	= tmp;
			}

			int	 total_add_pt	= end_point - start_point;
			int	 step_add_pt	= total_add_pt / add_step_num;

			int	 tmp_start_pt	= start_point;
			for (int i = 0; i < add_step_num; ++i) {
				int	 tmp_end_pt	= tmp_start_pt + step_add_pt;

				AudioManager.PlaySe("se_0114");

				int	 anim_frame	= 6;
				int	 add_point	= (tmp_end_pt - tmp_start_pt) / anim_frame;
				int	 work_point	= tmp_start_pt;
				for (int j = 0; j < anim_frame; ++j) {
					work_point += add_point;
					SetGetterPoint("獲得 ", work_point);
					yield return null;
				}


				// The next chunk starts from the exact chunk boundary, not from the rounded frame
				// value, so rounding loss never builds up across chunks.
				tmp_start_pt += step_add_pt;
				yield return new WaitForSeconds(0.05f);
				
			}
			SetGetterPoint("獲得 ", end_point);
		}





		/// <summary>
		/// Holds the icon at start_alpha for 3 s, then fades it in: +0.0001 per frame up to 0.3,
		/// then +0.0003 per frame up to 1. From 0.15 this is about 1500 frames plus about 2334
		/// frames. Alpha is pinned to exactly 1 at the end. Deactivating this GameObject stops the
		/// fade if it is still running.
		/// </summary>
		private IEnumerator StartHttp_ExeRssultEventType5Select_Icon_Anim( UnityEngine.UI.Image icon_img, float start_alpha )
		{
			Color	col = icon_img.color;
			col.a		= start_alpha;
			icon_img.color	= col;

			yield return new WaitForSeconds(3.0f);

			do {
				icon_img.color	= col;
				col.a += 0.0001f;
				yield return null;
			} while (col.a < 0.3f);

			do {
				icon_img.color	= col;
				col.a += 0.0003f;
				yield return null;
			} while (col.a < 1.0f);

			col.a		= 1.0f;
			icon_img.color	= col;
		}

		/// <summary>
		/// Posts league_man_id and the chosen index, waits for the reply, and stores the returned
		/// result data and reward lists. It then queues asset loads for every reward and waits
		/// until they finish.
		/// </summary>
		private IEnumerator StartHttp_ExeRssultEventType5Select_php( int select_index )
		{
			League2DivisionDataM						div_data_m			= this._root.GetDivisionDataM();
			ScoreAttackUserDataI						sau_data_i			= this._root.GetScoreAttackUserDataICls().GetScoreAttackUserDataI(div_data_m._division_id);
			League2ResultDataI							league_result_data_i			= this._root.GetLeagueResultData();
			League2ResultEtcData						league_result_etc_data			= league_result_data_i.GetResultEtcData();
			League2ResultEtcDataEventType5Data			event_type5_data				= league_result_etc_data.GetEventType5Data();
			
			GameAssetMgr								asset_mgr			= GameAssetMgr.GetInstance();
			GameLib.GameMgr								game_mgr			= GameLib.GameMgr.GetInstance();
			
			HttpLoader	http_loader	= new HttpLoader();
			http_loader.Startup();
			
			var		param	= new Dictionary<string, object>();
			param.Add("league_man_id", league_result_data_i.GetLeagueManId());
			param.Add("select_index", select_index);
			http_loader.AddRequest("exe_result_event_type5_select",	Common.GetWebServerURL("web/league2/exe_result_event_type5_select.php"),		param, HttpRequest2.SIMPLE_MODE.NONE,	true);
			
			http_loader.StartRequest();
			
			// Polls once per frame until every queued request has completed.
			while( !http_loader.IsCmpAll() ) {
				yield return null;
			}
			
			//通信成功時はまだ実情報がないので検索画面に戻ったら再度リクエストを投げてほしい
			GameLib.GameMgr.GetInstance().SetLeagueState( (int)LeagueState.LEAGUE_RESULT_BACK_LEAGUE_TOP );
			
			var	res_data = http_loader.GetResponceData("exe_result_event_type5_select");

			// Replaces the shared result data; StartWnd_Coroutine re-reads it afterwards to get
			// the server's select index and points.
			if (res_data.ContainsKey("result_data_i"))
				league_result_data_i.SetData_fromMetaObj( res_data["result_data_i"] as Dictionary<string, object> );

			if (res_data.ContainsKey("event_point_reward_data_ary")) {
				//受け取り処理に必要な情報を進化リーグ結果データにセットしておく
				List<RewardNode>	reward_node_list			= new List<RewardNode>();	//進化リーグ結果データ用
				List<EventPointRewardData>	event_point_reward_data			= new List<EventPointRewardData>();		//進化リーグリザルトデータ用
				IDictionary<string, object>	work_ary			= res_data["event_point_reward_data_ary"] as IDictionary<string, object>;
				// Entry keys are ignored. Each value is parsed into reward data, and its item rows
				// are flattened into one list.
				foreach( KeyValuePair< string, object> node in work_ary ) {
					EventPointRewardData	reward_data		= new EventPointRewardData();
					reward_data.SetData_fromMetaObj(  node.Value as IDictionary<string, object> );
					event_point_reward_data.Add( reward_data );
					
					if( reward_data._item_data_list.Count > 0 ) {	//報酬データがあれば追加
						reward_node_list.AddRange( reward_data._item_data_list );
					}
				}
				league_result_data_i.SetEventPointRewardList( reward_node_list );
				this._root.SetEventPointRewardData( event_point_reward_data );
			}
			
			// Read back from the result data, so a reply without a reward array leaves the
			// previously stored list in use.
			List<RewardNode>	reward_item_list			= league_result_data_i.GetEventPointRewardList();

			asset_mgr.StartLoadAsset_Item(this, 6, "Main_League2Result");
			
			for( int i = 0; i < reward_item_list.Count; ++i ) {
				RewardNode		data			= reward_item_list[i];
				int[]			id_ary			= data.CreateIconIdAry();
				// Character rewards load both an icon and the full character; ITEM, G and VC load
				// one item asset by the first id. Any other type loads nothing.
				switch( data._type ) {
				case ObjectManager.OBJ_TYPE.CHARA:
					Dictionary<string,int>	chara_data		= StdChara.CharaFormat(data._id);
					asset_mgr.StartLoadAsset_CharaIcon(this, id_ary[0], id_ary[1], id_ary[2], "Main_League2Result");
					asset_mgr.StartLoadAsset_Chara(this, id_ary[0], id_ary[1], id_ary[2], "Main_League2Result");
					break;
				case ObjectManager.OBJ_TYPE.ITEM:
					asset_mgr.StartLoadAsset_Item(this, id_ary[0], "Main_League2Result");
					break;
				case ObjectManager.OBJ_TYPE.G:
					asset_mgr.StartLoadAsset_Item(this, id_ary[0], "Main_League2Result");
					break;
				case ObjectManager.OBJ_TYPE.VC:
					asset_mgr.StartLoadAsset_Item(this, id_ary[0], "Main_League2Result");
					break;
				}
			}
			// Waits on the whole "Main_League2Result" group, including any loads queued elsewhere
			// under the same tag.
			while (!asset_mgr.IsEndLoadAsset("Main_League2Result"))
				yield return null;
		}





		/// <summary>
		/// Drives the screen from start to finish and ends by setting _is_end. When the event data
		/// says a choice was already made, it skips the intro, the tap wait and the server call.
		/// </summary>
		public IEnumerator StartWnd_Coroutine()
		{
			GameAssetMgr	asset_mgr	= GameAssetMgr.GetInstance();

			// Reset so a fresh tap can be recorded on this run.
			this._select_index	= -1;

			this._is_end	= false;
			League2DivisionDataM						div_data_m			= this._root.GetDivisionDataM();
			ScoreAttackUserDataI						sau_data_i			= this._root.GetScoreAttackUserDataICls().GetScoreAttackUserDataI(div_data_m._division_id);
			League2ResultDataI							league_result_data_i			= this._root.GetLeagueResultData();
			League2ResultEtcData						league_result_etc_data			= league_result_data_i.GetResultEtcData();
			League2ResultEtcDataEventType5Data			event_type5_data				= league_result_etc_data.GetEventType5Data();


			string	bouns_effect_chara_full_id	= event_type5_data.GetBonusEffectCharaFullId();
			int		max_value_index				= event_type5_data.GetMaxValueIndex();
			bool	is_selected_short_type		= event_type5_data.IsSelected();
			bool	is_bonus_effect				= event_type5_data.IsBonusEffect();

			int			bonus_effect_chara_id;
			int			bonus_effect_chara_pose;
			int			bonus_effect_cos;
			CharaUtil.ParseCharaPoseCosId( bouns_effect_chara_full_id, out bonus_effect_chara_id, out bonus_effect_chara_pose, out bonus_effect_cos );
			Sprite		icon_sprite	= null;

			// The icon must finish loading before the panels show, so the sprite is ready when the
			// intro ends.
			if (is_bonus_effect) {
				asset_mgr.StartLoadAsset_CharaIcon(this._root, bonus_effect_chara_id, bonus_effect_chara_pose, bonus_effect_cos, "Main_League2Result");
				while( !asset_mgr.IsEndLoadAsset("Main_League2Result") )
					yield return null;

				icon_sprite	= asset_mgr.Load2_chara_icon<Sprite>(bonus_effect_chara_id, bonus_effect_chara_pose, bonus_effect_cos);
			}

			this.gameObject.SetActive(true);

			// setup_obj ------
			this.setup_obj();

			// Every panel starts closed: open panels idle and hidden, tappable panels shown with
			// the ball and without the icon.
			for (int i = 0; i < this._select_anim_obj_list.Count; ++i) {
				Common.PlayAnim(this._select_anim_obj_list[i], "idle", false, 1.0f );
				this._select_anim_obj_list[i].SetActive(false);
				this._select_obj_list[i].SetActive(true);
				Common.SetActive_fromObjPath(this._select_obj_list[i], "Icon", false );
				Common.SetActive_fromObjPath(this._select_obj_list[i], "ball", true );
			}


			this.SetGetterPoint("獲得 ", event_type5_data.GetBeforePoint());

			// Colliders stay off through the intro so no tap can register early.
			for (int i = 0; i < this._select_obj_list.Count; ++i) {
				BoxCollider2D	col	= this._select_obj_list[i].GetComponent<BoxCollider2D>();
				col.enabled	= false;
			}


			if (is_selected_short_type) {
				this._select_index	= event_type5_data.GetSelectIndex();
			} else {
				Common.PlayAnim_fromObjPath(this.gameObject, "Canvas/entry", "bousEntry", true, 1.0f );

				AudioManager.PlaySe("se_0108");


				yield return new WaitForSeconds(2.0f);

				if (is_bonus_effect) {
					for (int i = 0; i < this._select_obj_list.Count; ++i) {
						// Only the max-value panel shows the character icon; its fade runs
						// alongside the rest of the flow and is not awaited.
						if (i == max_value_index) {
							Common.SetActive_fromObjPath(this._select_obj_list[i], "Icon", true );

							GameObject	tmp_obj	= Common.GetFindGameObj_formPath(this._select_obj_list[i], "Icon/Image");
							if (tmp_obj != null) {
								UnityEngine.UI.Image icon_img	= tmp_obj.GetComponent<UnityEngine.UI.Image>();
								icon_img.sprite					= icon_sprite;

								base.StartCoroutine(this.StartHttp_ExeRssultEventType5Select_Icon_Anim(icon_img, 0.15f));
							}
						} else {
							Common.SetActive_fromObjPath(this._select_obj_list[i], "Icon", false );
						}
					}
				}



				Common.SetActive_fromObjPath(this.gameObject, "Canvas/over/introduction", true);

				// Taps are enabled only after the intro, then the loop below waits for a callback
				// to set _select_index.
				for (int i = 0; i < this._select_obj_list.Count; ++i) {
					BoxCollider2D	col	= this._select_obj_list[i].GetComponent<BoxCollider2D>();
					col.enabled	= true;
				}

				while (this._select_index < 0) {
					yield return null;
				}

				AudioManager.PlaySe("se_5002");
			}

			// Keeps the index inside 0..4, because it indexes the five-entry panel and position
			// arrays below.
			Common.Clamp(ref this._select_index, 0, 4);

				
			Common.SetActive_fromObjPath(this.gameObject, "Canvas/over/introduction", false);


			// Swaps every tappable panel for its open-panel counterpart.
			for (int i = 0; i < this._select_anim_obj_list.Count; ++i) {
				this._select_anim_obj_list[i].SetActive(true);
				this._select_obj_list[i].SetActive(false);
			}



			Common.SetActive_fromObjPath(this._select_anim_obj_list[this._select_index], "selected", true );

			if (!is_selected_short_type) {
				// Only a new choice is sent; a stored choice already exists on the server.
				yield return base.StartCoroutine(this.StartHttp_ExeRssultEventType5Select_php(this._select_index));
			}


			// Re-read after the request because the response may have replaced the result data;
			// the data's index then overrides the tapped one.
			league_result_data_i		= this._root.GetLeagueResultData();
			league_result_etc_data		= league_result_data_i.GetResultEtcData();
			event_type5_data			= league_result_etc_data.GetEventType5Data();

			this._select_index		= event_type5_data.GetSelectIndex();	

			Common.Clamp(ref this._select_index, 0, 4);


			AudioManager.PlaySe("se_0045");

			// Ball position per panel index: indexes 0–2 are the upper row (x −3, 0, 3) and 3–4
			// are the lower row (x −3, 3).
			Vector2[]	ball_pos_ary	={new Vector2(-3f, 0.55f), 
										 new Vector2(0f,  0.55f), 
										 new Vector2(3f,  0.55f),
										 new Vector2(-3f, -1.7f),
										 new Vector2(3f,  -1.7f), 
			};

			GameObject	ball	= Common.GetFindGameObj_formPath(this.gameObject, "Canvas/ball_parent");
			Vector2		pos		= ball_pos_ary[this._select_index];
			ball.transform.localPosition	= pos;
			ball.SetActive(true);
			yield return new WaitForSeconds(0.4f);
			ball.SetActive(false);
			Common.EnableAnim(this.gameObject, true);
			Common.PlayAnim(this.gameObject, "flash_and_shake", true, 1.0f );
			Common.PlayAnim(this._select_anim_obj_list[this._select_index], "panel_open_hit", false, 1.0f );



			yield return new WaitForSeconds(2.0f);

			int		start_pt			= event_type5_data.GetBeforePoint();
			int		end_pt				= event_type5_data.GetAfterPoint();

			// With no gain, the count-up is skipped. Otherwise the step count is GetSelectValue()
			// minus one, e.g. 4 gives 3 chunks.
			if (end_pt != start_pt) {
				yield return base.StartCoroutine(this.StartGetterPointAnim_Coroutine2(event_type5_data.GetBeforePoint(), event_type5_data.GetAfterPoint(),
				                                                                       event_type5_data.GetSelectValue() - 1));
				yield return new WaitForSeconds(1.0f);
			}

			AudioManager.PlaySe("se_0115");
			// Reveals the other panels 0.1 s apart in this order, skipping the chosen one.
			// Example: with panel 1 chosen, the order is 0, 3, 2, 4.
			int[]		open_id_ary	= { 0, 3, 1, 2, 4 };

			for (int i_i = 0; i_i < open_id_ary.Length; ++i_i) {
				int		open_id	= open_id_ary[i_i];

				if (open_id == this._select_index)
					continue;

				Common.PlayAnim(this._select_anim_obj_list[open_id], "panel_open", false, 1.0f );
				yield return new WaitForSeconds(0.1f);
			}

			yield return new WaitForSeconds(1.5f);


			bool						is_wait				= true;
			GameObject					tap_collider		= Common.GetFindGameObj_formPath(this.gameObject, "tap_collider");

			tap_collider.SetActive(true);

			// The handler is set again every frame; the closure clears is_wait on the next tap.
			while (is_wait) {
				Common.Add_OR_GetComponent<ButtonAction>(tap_collider).SetActionFunction( () => {
					is_wait = false;
				} );
				yield return null;
			}
			tap_collider.SetActive(false);

			// Hiding the object also stops coroutines still running on this component, such as the
			// icon fade.
			this.gameObject.SetActive(false);

			this._is_end	= true;
		}


		/// <summary>
		/// Waits one frame and ends.
		/// </summary>
		private IEnumerator select_anim_Coroutine()
		{
			yield return null;
		}

	} // the end of script
}
