/*
 * Builds and manages the scrollable list of cumulative (TOTAL) challenge rows, each one an
 * instantiated ChallengeRow prefab. Every row sits in one of three lists: not yet cleared, cleared
 * with the reward unclaimed, or fully cleared. InitItemList, or the dictionary-driven
 * InitItemList_old, destroys the old rows, picks each challenge's current stage from the user's
 * progress, builds one row per challenge and then calls ChangeScrollList to register the visible
 * rows with the ScrollControlList. SetChallengeSceneManager must run before initialising, because
 * row setup and the new-flag reset both use that reference. RecieveRecord and RecieveAllRecord
 * move unclaimed rows into the cleared list, rebuild the view and refresh the count text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Challenge {
	public class ChallengeTotal : MonoBehaviour {

		[SerializeField]
		private ScrollControlList							_scroll_list;
		[SerializeField]
		private GameObject									_parent;
		[SerializeField]
		private TextUnit									_clear_noclear_num;

		/// <summary>
		/// Given to every created row and used to clear new flags; it stays null until
		/// SetChallengeSceneManager is called.
		/// </summary>
		private ChallengeSceneManager						_challenge_scene_manager;
		private List<GameObject>							_obj_clear = new List<GameObject>();		//< クリア済み
		private List<GameObject>							_obj_not_clear = new List<GameObject>();	//< 未クリア
		/// <summary>
		/// A row's position in _obj_recieve is the record id that RecieveRecord receives, so
		/// ChangeScrollDrawObj renumbers the rows each time the view is rebuilt.
		/// </summary>
		private List<GameObject>							_obj_recieve = new List<GameObject>();		//< クリア済み未受け取り

		//-----------------------------------------------

		/// <summary>
		/// チャレンジシーンマネージャーの設定
		/// </summary>
		public void SetChallengeSceneManager( ChallengeSceneManager challenge_scene_manager ){
			_challenge_scene_manager = challenge_scene_manager;
		}

		/// <summary>
		/// リストの初期化
		/// </summary>
		private void ResetList(){
			// Destroys every row object in all three lists and empties them, so that
			// re-initialising never leaves stale rows behind; Unity defers the actual destruction
			// to the end of the frame.
			for( int i=0; i<_obj_clear.Count; i++ ){
				GameObject.Destroy( _obj_clear[i] );
			}
			_obj_clear.Clear();

			for( int i=0; i<_obj_not_clear.Count; i++ ){
				GameObject.Destroy( _obj_not_clear[i] );
			}
			_obj_not_clear.Clear();

			for( int i=0; i<_obj_recieve.Count; i++ ){
				GameObject.Destroy( _obj_recieve[i] );
			}
			_obj_recieve.Clear();
		}

		/// <summary>
		/// チャレンジ一覧の初期化(受け取り可能な項目があればtrueを返す)
		/// </summary>
		public bool InitItemList_old( Dictionary<string,object> challenge_data_ary, Dictionary<string,object> message_data_ary, Dictionary<string,object> user_data_ary ){

			// Start from empty lists so that each challenge gets exactly one fresh row.
			ResetList();

			bool ret = false;

			//新規で取得したときの現在開放分を取得
			foreach( string key in challenge_data_ary.Keys ){
				// Each challenge key must also exist in user_data_ary and message_data_ary; a
				// missing key throws KeyNotFoundException.
				Dictionary<string,object> challenge_data = (Dictionary<string,object>)challenge_data_ary[key];
				Dictionary<string,object> user_data = (Dictionary<string,object>)user_data_ary[key];
				Dictionary<string,object> message_data = (Dictionary<string,object>)message_data_ary[key];

				// Values are stored as objects and parsed through ToString, so a non-numeric value
				// throws FormatException.
				int now_stage = int.Parse( user_data["now_stage"].ToString() );
				int now_stage_value = int.Parse( user_data["value"].ToString() );
				bool is_clear_flg = false;
				int record_id = 0;

				List<GameObject> draw_obj_list = null;
				Dictionary<string,object> now_stage_challenge_data = null;
				int max_stage = -1;
				string now_stage_key = string.Empty;

				// Each stage key is a numeric string mapping to that stage's condition data; the
				// loop looks for the stage equal to now_stage.
				foreach( string stage_key in challenge_data.Keys ){
					Dictionary<string,object> stage_challenge_data = (Dictionary<string,object>)challenge_data[stage_key];
					int stage_challenge_value = int.Parse( stage_challenge_data["condition_value"].ToString() );

					//クリアまでの最大値を取得
					int stage_key_i = int.Parse( stage_key );
					// The highest stage key is kept for the all-cleared case; it is complete only
					// when the loop runs without breaking, which is exactly the case that uses it.
					if( max_stage < stage_key_i ){
						max_stage = stage_key_i;
						now_stage_key = stage_key;
					}

					//現在のステージなら処理
					if( now_stage == stage_key_i ){
						// Example: with now_stage 3, value 40 and stage 3 condition_value 50, the
						// row goes to the not-cleared list; with value 50 or more it goes to the
						// claimable list and the method returns true.
						if( now_stage_value < stage_challenge_value ){
							//未クリア分
							draw_obj_list = _obj_not_clear;
						}else{
							//クリア済み未受け取り
							ret = true;
							draw_obj_list = _obj_recieve;
						}
						now_stage_challenge_data = stage_challenge_data;
						// Only the first stage matching now_stage is used.
						break;
					}
				}

				//全部クリアしていた場合
				if( draw_obj_list == null ){
					// If no stage key equals now_stage, for example when now_stage is past the
					// last stage, the challenge counts as fully cleared and the row shows the
					// highest stage's data.
					is_clear_flg = true;
					draw_obj_list = _obj_clear;
					now_stage_challenge_data = (Dictionary<string,object>)challenge_data[now_stage_key];

					//全部クリアしていた場合はNewフラグを消す
					_challenge_scene_manager.SetNewFlg( int.Parse(key), false );
				}
				// The record id is the row's index in its target list before it is added; for
				// example, with two rows already claimable the new one gets 2.
				record_id = draw_obj_list.Count;
				GameObject obj = InitRecord_old( now_stage_challenge_data, message_data, user_data, is_clear_flg, record_id );
				draw_obj_list.Add( obj );
			}

			//クリア済みのリストを未クリア済みのリストに追加及び初期化
			_obj_not_clear.AddRange( _obj_clear );
			// Fully cleared rows are appended after the not-cleared ones, and _obj_clear is left
			// empty until rewards are received.
			_obj_clear.Clear();

			//scroll_listの初期化
			ChangeScrollList( true, true );

			// True when at least one challenge has a cleared stage whose reward is still
			// unclaimed.
			return ret;

		}

		/// <summary>
		/// 各レコードの作成
		/// </summary>
		private GameObject InitRecord_old( Dictionary<string,object> challenge_data, Dictionary<string,object> message_data, Dictionary<string,object> user_data, bool is_clear_flg, int record_id ){

			//報酬設定
			//------------------------------

			Dictionary<string,object> reward_expand = (Dictionary<string,object>)challenge_data["reward_expand"];
			// Only the first reward entry, under key "0", is shown on the row.
			Dictionary<string,object> reward_expand_0 = (Dictionary<string,object>)reward_expand["0"];
			Dictionary<string,object> reward_expand_extra = (Dictionary<string,object>)reward_expand_0["extra"];

			// The unit may be null in the message data, in which case an empty string is used.
			string value_unit = ( message_data["unit"] != null ) ? message_data["unit"].ToString() : string.Empty;

			//本文設定
			//------------------------------

			Regex regex = new Regex( "○+" );
			string replace_comment = message_data["message"].ToString();
			// Each run of ○ characters in the message becomes the condition value; for example,
			// "Clear ○○ times" with 10 becomes "Clear 10 times".
			string after_regex_comment = regex.Replace( replace_comment, challenge_data["condition_value"].ToString() );
			//キャラ伝授の場合キャラ名入れたいので通常はありえない値obj_idを条件配置-1の場合だけ代入
			if( challenge_data["obj_id"].ToString() != "-1" ){
				// When obj_id is anything other than "-1", each run of × characters is replaced by
				// the obj_id value.
				regex = new Regex( "×+" );
				after_regex_comment = regex.Replace( after_regex_comment, challenge_data["obj_id"].ToString() );
			}



			// Collects everything ChallengeRow.SetData needs to draw one row.
			ChallengeRow.ChallengeRowData row = new ChallengeRow.ChallengeRowData();
			row._challenge_type = (int)ChallengeSceneManager.ChallengeType.TOTAL;
			row._challenge_id = challenge_data["challenge_id"].ToString();
			row._challenge_name = after_regex_comment;
			row._item_name = reward_expand_extra["object_name"].ToString();
			row._value = user_data["value"].ToString();
			row._clear_value = challenge_data["condition_value"].ToString();
			row._obj_id = challenge_data["obj_id"].ToString();
			row._value_unit = value_unit;

			//NewFlag設定
			//------------------------------
			bool new_flg = ((ChallengeSceneManager)CommonManager.Instance).GetNewFlg( int.Parse(row._challenge_id) );
			// The new flag is read from CommonManager.Instance cast to ChallengeSceneManager, not
			// from _challenge_scene_manager.
			row._new_flg = new_flg;

			//クリアフラグ設定
			//------------------------------
			if( is_clear_flg == false ){
				// Only the fully cleared case is marked IS_CLEAR; rows that are claimable but not
				// yet claimed are still NO_CLEAR here.
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.NO_CLEAR;
			}else{
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.IS_CLEAR;
			}

			//報酬の情報を登録
			//------------------------------
			row._icon_num = reward_expand_0["num"].ToString();
			// The icon id and type come from the reward; for character rewards the id is replaced
			// further down.
			row._icon_id = int.Parse( reward_expand_0["id"].ToString() );
			row._icon_type = int.Parse( reward_expand_0["type"].ToString() );

			//アイコンクリック時のポップアップウィンドウ表示用
			//--------------------------------------------
			row._haveEndTime = false;
			// The popup text falls back to a fixed placeholder message when detail_message is
			// null.
			if( message_data["detail_message"] != null){
				row._detail_message = message_data["detail_message"].ToString();
			}
			else{
				row._detail_message = "メッセージが未登録";
			}

			//キャラであれば必要なデータの登録
			//------------------------------
			int type = int.Parse( reward_expand_0["type"].ToString() );
			// Reward type 1 is handled as a character, which needs a job, appearance and rarity
			// for its icon.
			if( type == 1 ){
				Dictionary<string,object> reward_expand_extra_data = (Dictionary<string,object>)reward_expand_extra["data"];
				row._chara_position = reward_expand_extra_data["job_id"].ToString();

				Dictionary<string,object> reward_appearance_data = (Dictionary<string,object>)reward_expand_extra_data["appearance_data"];
				// Each appearance entry overwrites the icon fields, so the last entry enumerated
				// sets the final values; rarity is the same on every pass.
				foreach( KeyValuePair<string, object> pair in reward_appearance_data ){
					Dictionary<string,object> reward_expand_extra_data_appearance_data = (Dictionary<string,object>)pair.Value;
					row._icon_id = int.Parse( reward_expand_extra_data_appearance_data["chara_id"].ToString() );
					row._icon_costume = int.Parse( reward_expand_extra_data_appearance_data["costume"].ToString() );
					row._icon_pose = int.Parse( reward_expand_extra_data_appearance_data["pose"].ToString() );

					//キャラクターのランクも登録
					row._icon_extra_data = int.Parse( reward_expand_extra_data["rarity"].ToString() );
				}
			}


			//インスタンスの生成
			//------------------------------
			GameObject object_row = (GameObject)Instantiate( Resources.Load("Prefabs/Challenge/ChallengeRow") );
			// The row is given the scene manager, its record id and its data, in that order, right
			// after it is instantiated from Resources.
			object_row.GetComponent<ChallengeRow>().SetChallengeSceneManager( _challenge_scene_manager );
			object_row.GetComponent<ChallengeRow>().SetRecordId( record_id );
			object_row.GetComponent<ChallengeRow>().SetData( row );

			// The caller adds the returned object to the list that matches record_id.
			return object_row;
		}

		/// <summary>
		/// チャレンジ一覧の初期化(受け取り可能な項目があればtrueを返す)
		/// </summary>
		public bool InitItemList( ChallengeCondiitonDataMFactoryByType condition_data_m_factory, Dictionary<int, ChallengeTypeDataM> type_data_m_dic, Dictionary<string,object> user_data_ary ){

			// Removes rows from any earlier call before rebuilding from the master data.
			ResetList();

			bool ret = false;

			//新規で取得したときの現在開放分を取得
			foreach( KeyValuePair<int, ChallengeCondiitonDataMDictoinaryByOrderNo> pair in condition_data_m_factory._data_dic_by_order_no_dic ){
				// Keys are integer challenge ids; the user data is looked up by the key's string
				// form and the type data by the integer, and either lookup throws if the key is
				// missing.
				int key = pair.Key;
				Dictionary<string,object> user_data = (Dictionary<string,object>)user_data_ary[key.ToString()];
				ChallengeTypeDataM type_data_m = type_data_m_dic[key];

				// Stored user values are parsed from strings; a non-numeric value throws
				// FormatException.
				int now_stage = int.Parse( user_data["now_stage"].ToString() );
				int now_stage_value = int.Parse( user_data["value"].ToString() );
				bool is_clear_flg = false;
				int record_id = 0;

				List<GameObject> draw_obj_list = null;
				ChallengeCondiitonDataM now_stage_data_m = null;
				int max_stage = -1;

				// Stages are keyed by integer stage number inside each challenge's order-number
				// dictionary.
				foreach( KeyValuePair<int, ChallengeCondiitonDataM> child_pair in pair.Value._challenge_condiiton_data_m_dic ){

					int stage_key_i = child_pair.Key;
					int stage_challenge_value = child_pair.Value._condition_value;

					//クリアまでの最大値を取得
					if( max_stage < stage_key_i ){
						// The maximum is only needed when the loop runs without a match, and in
						// that case every stage has been visited.
						max_stage = stage_key_i;
					}

					//現在のステージなら処理
					if( now_stage == stage_key_i ){
						// Reaching the stage's condition value means the stage is cleared and its
						// reward is waiting; for example, value 50 against condition 50 is
						// claimable.
						if( now_stage_value < stage_challenge_value ){
							//未クリア分
							draw_obj_list = _obj_not_clear;
						}else{
							//クリア済み未受け取り
							ret = true;
							draw_obj_list = _obj_recieve;
						}
						now_stage_data_m = child_pair.Value;
						// The search stops at the current stage, so later stages never change the
						// selection.
						break;
					}
				}

				//全部クリアしていた場合
				if( draw_obj_list == null ){
					is_clear_flg = true;
					draw_obj_list = _obj_clear;
					// With no matching stage the challenge is complete, so the row shows the
					// highest stage and the challenge's new flag is turned off.
					now_stage_data_m = pair.Value._challenge_condiiton_data_m_dic[max_stage];

					//全部クリアしていた場合はNewフラグを消す
					_challenge_scene_manager.SetNewFlg( key, false );
				}
				// The record id equals the row's index in its target list, starting from 0.
				record_id = draw_obj_list.Count;
				GameObject obj = InitRecord( now_stage_data_m, type_data_m, user_data, is_clear_flg, record_id );
				draw_obj_list.Add( obj );
			}

			//クリア済みのリストを未クリア済みのリストに追加及び初期化
			_obj_not_clear.AddRange( _obj_clear );
			// Completed rows now sit at the end of _obj_not_clear, and _obj_clear stays empty
			// until something is received.
			_obj_clear.Clear();

			//scroll_listの初期化
			ChangeScrollList( true, true );

			// True if any row was put into the claimable list.
			return ret;

		}
		/// <summary>
		/// 各レコードの作成
		/// </summary>
		private GameObject InitRecord( ChallengeCondiitonDataM condition_data_m, ChallengeTypeDataM type_data_m, Dictionary<string,object> user_data, bool is_clear_flg, int record_id ){

			//報酬設定
			//------------------------------
			string value_unit = ( type_data_m._unit != null ) ? type_data_m._unit : string.Empty;

			//本文設定
			//------------------------------
			Regex regex = new Regex( "○+" );
			string replace_comment = type_data_m._message;
			// Every run of ○ in the type's message becomes the condition value, for example "Reach
			// ○○○ points" with 300 becomes "Reach 300 points".
			string after_regex_comment = regex.Replace( replace_comment, condition_data_m._condition_value.ToString() );
			//キャラ伝授の場合キャラ名入れたいので通常はありえない値obj_idを条件配置-1の場合だけ代入
			if( condition_data_m._obj_id.ToString() != "-1" ){
				// Only when obj_id is not -1 is each run of × replaced with the obj_id.
				regex = new Regex( "×+" );
				after_regex_comment = regex.Replace( after_regex_comment, condition_data_m._obj_id.ToString() );
			}



			// Row data is filled from the condition master, the type master and the user's stored
			// value.
			ChallengeRow.ChallengeRowData row = new ChallengeRow.ChallengeRowData();
			row._challenge_type = (int)ChallengeSceneManager.ChallengeType.TOTAL;
			row._challenge_id = condition_data_m._challenge_id.ToString();
			row._challenge_name = after_regex_comment;
			row._item_name = condition_data_m._reward_obj_data._object_name;
			row._value = user_data["value"].ToString();
			row._clear_value = condition_data_m._condition_value.ToString();
			row._obj_id = condition_data_m._obj_id.ToString();
			row._value_unit = value_unit;

			//NewFlag設定
			//------------------------------
			bool new_flg = ((ChallengeSceneManager)CommonManager.Instance).GetNewFlg( int.Parse(row._challenge_id) );
			// A fully cleared row never shows the new flag, whatever GetNewFlg returned.
			row._new_flg = new_flg;

			//クリアフラグ設定
			//------------------------------
			if( is_clear_flg == false ){
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.NO_CLEAR;
			}else{
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.IS_CLEAR;
				row._new_flg = false;
			}

			//報酬の情報を登録
			//------------------------------
			row._icon_num = condition_data_m._reward_obj_data._num.ToString();
			// The icon defaults to the reward's own id and type; character rewards override the id
			// below.
			row._icon_id = condition_data_m._reward_obj_data._id;
			row._icon_type = condition_data_m._reward_obj_data._type;

			//アイコンクリック時のポップアップウィンドウ表示用
			//--------------------------------------------
			row._haveEndTime = false;
			// A null detail message is replaced by a fixed placeholder for the popup.
			if( type_data_m._detail_message != null){
				row._detail_message = type_data_m._detail_message;
			}
			else{
				row._detail_message = "メッセージが未登録";
			}

			//キャラであれば必要なデータの登録
			//------------------------------
			int type = condition_data_m._reward_obj_data._type;
			// Type 1 rewards are characters, so the icon uses the character id, costume, pose and
			// rarity.
			if( type == 1 ){
				row._chara_position = condition_data_m._reward_obj_data._chara_data._job_id.ToString();

				row._icon_id = condition_data_m._reward_obj_data._chara_data._chara_id;
				row._icon_costume = condition_data_m._reward_obj_data._chara_costume;
				row._icon_pose = condition_data_m._reward_obj_data._chara_pose;

					//キャラクターのランクも登録
				row._icon_extra_data = condition_data_m._reward_obj_data._chara_data._rarity;
			}


			//インスタンスの生成
			//------------------------------
			GameObject object_row = (GameObject)Instantiate( Resources.Load("Prefabs/Challenge/ChallengeRow") );
			// The prefab is loaded from Resources on every call and configured before it is
			// returned.
			object_row.GetComponent<ChallengeRow>().SetChallengeSceneManager( _challenge_scene_manager );
			object_row.GetComponent<ChallengeRow>().SetRecordId( record_id );
			object_row.GetComponent<ChallengeRow>().SetData( row );

			return object_row;
		}

		//-----------------------------------------------

		/// <summary>
		/// scroll_listの変更
		/// </summary>
		public void ChangeScrollList( bool no_clear_flg, bool scroll_reset_flg = true){
			// Both empty-list placeholders are found by name under the scroll list object.
			GameObject if_empty_list_notCleared = Common.GetFindGameObj( _scroll_list.gameObject, "IfEmptyList_notCleared" );
			GameObject if_empty_list_cleared = Common.GetFindGameObj( _scroll_list.gameObject, "IfEmptyList_cleared" );
			
			//表示するものを切り替え
			if( no_clear_flg ){
				// The placeholder for the tab that is not shown is hidden, and the other one
				// becomes obj_list_none.
				if_empty_list_cleared.SetActive( false );
			}else{
				if_empty_list_notCleared.SetActive( false );
			}
			_scroll_list.obj_list_none = ( no_clear_flg )? if_empty_list_notCleared : if_empty_list_cleared;

			//scroll_listの初期化
			_scroll_list.ClearObjectList();
			// The scroll list is emptied and its count set to 0, so that the row lists below can
			// be registered again from scratch.
			_scroll_list.ClearRendererList();
			_scroll_list.SetNum( 0 );
			if( scroll_reset_flg ){
				// The position is reset only when scroll_reset_flg is true; the receive methods
				// pass false to keep the current position.
				_scroll_list.SetPosY_fromRate( 0, false, true );
			}

			//未クリアの状態に合わせて行の追加及び行を消す
			if( no_clear_flg ){
				// The not-cleared view lists the claimable rows first and then the not-cleared
				// rows, and hides the cleared rows.
				ChangeScrollDrawObj( _obj_recieve );
				ChangeScrollDrawObj( _obj_not_clear );
				ChangeScrollNoDrawObj( _obj_clear );
			}else{
				// The cleared view shows only _obj_clear and hides every other row.
				ChangeScrollDrawObj( _obj_clear );
				ChangeScrollNoDrawObj( _obj_not_clear );
				ChangeScrollNoDrawObj( _obj_recieve );
			}
		}

		/// <summary>
		/// スクロールの表示の変更から行を外す
		/// </summary>
		private void ChangeScrollNoDrawObj( List<GameObject> no_draw_obj_list ){
			// Hides every row in the list without touching the scroll list registration.
			for( int count = 0; count < no_draw_obj_list.Count; count++ ){
				GameObject obj = no_draw_obj_list[count];
				obj.SetActive( false );
			}
		}
		/// <summary>
		/// スクロールの表示の変更に行を追加
		/// </summary>
		private void ChangeScrollDrawObj( List<GameObject> draw_obj_list ){
			// Activates each row, registers it, moves it under _parent and gives it its index in
			// this list as its record id.
			for( int count = 0; count < draw_obj_list.Count; count++ ){
				GameObject obj = draw_obj_list[count];
				obj.SetActive( true );										//active
				// Registering the row first means GetNum below already includes it.
				_scroll_list.AddNum( obj, -1, -1 );
				// Assigning transform.parent keeps the row's world position.
				obj.transform.parent = _parent.transform;					//親を設定
				_scroll_list.SetObjectParam( ref obj, _scroll_list.GetNum());

				//受け取った時に必要になるのでリストidを更新
				obj.GetComponent<ChallengeRow>().SetRecordId( count );
			}
		}

		//-----------------------------------------------

		/// <summary>
		/// 受け取りを出来る項目の受け渡し
		/// </summary>
		public void RecieveRecord( int record_id ){
			//クリア済み未受け取りからクリア済みの方へ移し替え
			_obj_clear.Add( _obj_recieve[record_id] );
			// The row is moved, not copied; any row after it in _obj_recieve moves down one index,
			// and the rebuild below renumbers the rows to match.
			_obj_recieve.RemoveAt( record_id );
			// Rebuilds the not-cleared view without resetting the scroll position.
			ChangeScrollList( true, false );

			//分数変更
			string clear_noclear_num = GetClearNum().ToString() + "/" + GetNoClearNum().ToString();
			// Shows "claimable/remaining", for example 2 claimable and 5 not cleared gives "2/7".
			_clear_noclear_num.SetText( clear_noclear_num );
		}
		/// <summary>
		/// 受け取り可能な項目全ての受け渡し
		/// </summary>
		public void RecieveAllRecord( bool draw_num_flg ){
			//クリア済み未受け取りからクリア済みの方へ移し替え
			for( int count=0; count < _obj_recieve.Count; count++ ){
				// Each claimable row is switched to its completed state before it is moved to
				// _obj_clear.
				_obj_recieve[count].GetComponent<ChallengeRow>().ChangeComplete();
				_obj_clear.Add( _obj_recieve[count] );
			}
			// The list is emptied only after the loop, so that indexing stays valid while it runs.
			_obj_recieve.Clear();
			// Keeps the current scroll position while the now-empty claimable section is removed
			// from view.
			ChangeScrollList( true, false );

			// The count text is updated only when draw_num_flg is true.
			if( draw_num_flg ){
				//分数変更
				string clear_noclear_num = GetClearNum().ToString() + "/" + GetNoClearNum().ToString();
				_clear_noclear_num.SetText( clear_noclear_num );
			}
		}

		//-----------------------------------------------

		/// <summary>
		/// 未クリアの数を渡す
		/// </summary>
		public int GetNoClearNum(){
			// Counts rows still shown under the not-cleared view, including the claimable ones and
			// the completed rows merged in at initialisation.
			return (_obj_not_clear.Count + _obj_recieve.Count);
		}
		/// <summary>
		/// クリアした数を渡す
		/// </summary>
		public int GetClearNum(){
			// Returns the number of rows currently in the claimable list.
			return (_obj_recieve.Count);
		}

	}
}
