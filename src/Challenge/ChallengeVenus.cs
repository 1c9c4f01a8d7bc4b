/*
 * Builds and manages the scrollable list of event (EVENT) challenge rows, each with an end time
 * for its popup. Every row sits in one of three lists: not yet cleared, cleared with the reward
 * unclaimed, or fully cleared. InitItemList, or the dictionary-driven InitItemList_old, destroys
 * the old rows, chooses each challenge's current stage from the user's progress, instantiates one
 * ChallengeRow per challenge and then calls ChangeScrollList to rebuild the ScrollControlList.
 * SetChallengeSceneManager must be called first, because rows and the new-flag reset use it.
 * Receiving a reward moves rows from the unclaimed list to the cleared list and refreshes the
 * count text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Challenge {
	public class ChallengeVenus : MonoBehaviour {

		[SerializeField]
		private ScrollControlList							_scroll_list;
		[SerializeField]
		private GameObject									_parent;
		[SerializeField]
		private TextUnit									_clear_noclear_num;

		/// <summary>
		/// Stays null until SetChallengeSceneManager runs; it is passed to each row and used to
		/// clear new flags.
		/// </summary>
		private ChallengeSceneManager						_challenge_scene_manager;
		private List<GameObject>							_obj_clear = new List<GameObject>();		//< クリア済み
		private List<GameObject>							_obj_not_clear = new List<GameObject>();	//< 未クリア
		/// <summary>
		/// Indices in _obj_recieve are the record ids that RecieveRecord expects, and
		/// ChangeScrollDrawObj keeps them in step.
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
			// Destroys all row objects in the three lists and clears them, so that a rebuild
			// starts empty; Unity carries out the destruction at the end of the frame.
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

			// Old rows are removed so that every challenge produces exactly one new row.
			ResetList();

			bool ret = false;

			//新規で取得したときの現在開放分を取得
			foreach( string key in challenge_data_ary.Keys ){
				// The same key must exist in the user and message dictionaries; otherwise the
				// lookup throws.
				Dictionary<string,object> challenge_data = (Dictionary<string,object>)challenge_data_ary[key];
				Dictionary<string,object> user_data = (Dictionary<string,object>)user_data_ary[key];
				Dictionary<string,object> message_data = (Dictionary<string,object>)message_data_ary[key];

				// Parsing through ToString throws FormatException on non-numeric values.
				int now_stage = int.Parse( user_data["now_stage"].ToString() );
				int now_stage_value = int.Parse( user_data["value"].ToString() );
				bool is_clear_flg = false;
				int record_id = 0;

				List<GameObject> draw_obj_list = null;
				Dictionary<string,object> now_stage_challenge_data = null;
				int max_stage = -1;
				string now_stage_key = string.Empty;

				// Stage keys are numeric strings; the loop finds the stage equal to now_stage.
				foreach( string stage_key in challenge_data.Keys ){
					Dictionary<string,object> stage_challenge_data = (Dictionary<string,object>)challenge_data[stage_key];
					int stage_challenge_value = int.Parse( stage_challenge_data["condition_value"].ToString() );

					//クリアまでの最大値を取得
					int stage_key_i = int.Parse( stage_key );
					// The highest key is remembered for when no stage matches; in that case the
					// loop has seen every key.
					if( max_stage < stage_key_i ){
						max_stage = stage_key_i;
						now_stage_key = stage_key;
					}

					//現在のステージなら処理
					if( now_stage == stage_key_i ){
						// Example: now_stage 2 with value 9 against condition_value 10 is not
						// cleared; value 10 or more is claimable and makes the method return true.
						if( now_stage_value < stage_challenge_value ){
							//未クリア分
							draw_obj_list = _obj_not_clear;
						}else{
							//クリア済み未受け取り
							ret = true;
							draw_obj_list = _obj_recieve;
						}
						now_stage_challenge_data = stage_challenge_data;
						// The first matching stage decides the row.
						break;
					}
				}

				//全部クリアしていた場合
				if( draw_obj_list == null ){
					// No matching stage means every stage is done, so the row uses the highest
					// stage and the new flag is cleared.
					is_clear_flg = true;
					draw_obj_list = _obj_clear;
					now_stage_challenge_data = (Dictionary<string,object>)challenge_data[now_stage_key];

					//全部クリアしていた場合はNewフラグを消す
					_challenge_scene_manager.SetNewFlg( int.Parse(key), false );
				}
				// The record id is the current size of the target list, so the first row in each
				// list gets 0.
				record_id = draw_obj_list.Count;
				GameObject obj = InitRecord_old( now_stage_challenge_data, message_data, user_data, is_clear_flg, record_id );
				draw_obj_list.Add( obj );
			}

			//クリア済みのリストを未クリア済みのリストに追加及び初期化
			_obj_not_clear.AddRange( _obj_clear );
			// Completed rows are appended to the not-cleared list, and the cleared list is
			// emptied.
			_obj_clear.Clear();

			//scroll_listの初期化
			ChangeScrollList( true, true );

			// Tells the caller whether any reward is ready to claim.
			return ret;

		}

		/// <summary>
		/// 各レコードの作成
		/// </summary>
		private GameObject InitRecord_old( Dictionary<string,object> challenge_data, Dictionary<string,object> message_data, Dictionary<string,object> user_data, bool is_clear_flg, int record_id ){

			//報酬設定
			//------------------------------

			Dictionary<string,object> reward_expand = (Dictionary<string,object>)challenge_data["reward_expand"];
			// Only reward entry "0" is read for the row's icon and name.
			Dictionary<string,object> reward_expand_0 = (Dictionary<string,object>)reward_expand["0"];
			Dictionary<string,object> reward_expand_extra = (Dictionary<string,object>)reward_expand_0["extra"];

			// A null unit becomes an empty string.
			string value_unit = ( message_data["unit"] != null ) ? message_data["unit"].ToString() : string.Empty;

			//本文設定
			//------------------------------

			Regex regex = new Regex( "○+" );
			string replace_comment = message_data["message"].ToString();
			// A run of ○ characters becomes the condition value, for example "Win ○ battles" with
			// 5 becomes "Win 5 battles".
			string after_regex_comment = regex.Replace( replace_comment, challenge_data["condition_value"].ToString() );
			//キャラ伝授の場合キャラ名入れたいので通常はありえない値obj_idを条件配置-1の場合だけ代入
			if( challenge_data["obj_id"].ToString() != "-1" ){
				// A run of × characters is replaced by obj_id only when obj_id is not "-1".
				regex = new Regex( "×+" );
				after_regex_comment = regex.Replace( after_regex_comment, challenge_data["obj_id"].ToString() );
			}



			ChallengeRow.ChallengeRowData row = new ChallengeRow.ChallengeRowData();
			// The row is tagged as an event challenge.
			row._challenge_type = (int)ChallengeSceneManager.ChallengeType.EVENT;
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
			// The new flag comes from CommonManager.Instance cast to ChallengeSceneManager.
			row._new_flg = new_flg;

			//クリアフラグ設定
			//------------------------------
			if( is_clear_flg == false ){
				// Only fully cleared challenges are marked IS_CLEAR; claimable ones stay NO_CLEAR.
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.NO_CLEAR;
			}else{
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.IS_CLEAR;
			}

			//報酬の情報を登録
			//------------------------------
			row._icon_num = reward_expand_0["num"].ToString();
			// The reward id and type are parsed from strings; the id is replaced for character
			// rewards.
			row._icon_id = int.Parse( reward_expand_0["id"].ToString() );
			row._icon_type = int.Parse( reward_expand_0["type"].ToString() );

			//アイコンクリック時のポップアップウィンドウ表示用
			//--------------------------------------------
			row._haveEndTime = true;
			// The end date must already be a boxed DateTime, or the cast throws
			// InvalidCastException.
			row._end_time = (DateTime)challenge_data["end_date"];
			if( message_data["detail_message"] != null){
				// Falls back to a fixed placeholder when no detail message is set.
				row._detail_message = message_data["detail_message"].ToString();
			}
			else{
				row._detail_message = "メッセージが未登録";
			}

			//キャラであれば必要なデータの登録
			//------------------------------
			int type = int.Parse( reward_expand_0["type"].ToString() );
			// Type 1 rewards are characters and need job, appearance and rarity for the icon.
			if( type == 1 ){
				Dictionary<string,object> reward_expand_extra_data = (Dictionary<string,object>)reward_expand_extra["data"];
				row._chara_position = reward_expand_extra_data["job_id"].ToString();

				Dictionary<string,object> reward_appearance_data = (Dictionary<string,object>)reward_expand_extra_data["appearance_data"];
				// Each appearance entry overwrites the icon id, costume and pose, so the last one
				// enumerated wins.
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
			// The row receives the scene manager, its record id and then its data.
			object_row.GetComponent<ChallengeRow>().SetChallengeSceneManager( _challenge_scene_manager );
			object_row.GetComponent<ChallengeRow>().SetRecordId( record_id );
			object_row.GetComponent<ChallengeRow>().SetData( row );


			// The caller stores the row in the list chosen for it.
			return object_row;
		}

		/// <summary>
		/// チャレンジ一覧の初期化(受け取り可能な項目があればtrueを返す)
		/// </summary>
		public bool InitItemList( ChallengeCondiitonDataMFactoryByType condition_data_m_factory, Dictionary<int, ChallengeTypeDataM> type_data_m_dic, Dictionary<string,object> user_data_ary ){

			// Clears the earlier rows before building from the master data.
			ResetList();

			bool ret = false;

			//新規で取得したときの現在開放分を取得
			foreach( KeyValuePair<int, ChallengeCondiitonDataMDictoinaryByOrderNo> pair in condition_data_m_factory._data_dic_by_order_no_dic ){
				int key = pair.Key;
				// The user data is keyed by the id's string form and the type data by the integer
				// id; both lookups throw on a missing key.
				Dictionary<string,object> user_data = (Dictionary<string,object>)user_data_ary[key.ToString()];
				ChallengeTypeDataM type_data_m = type_data_m_dic[key];

				// Stored progress values are parsed from strings.
				int now_stage = int.Parse( user_data["now_stage"].ToString() );
				int now_stage_value = int.Parse( user_data["value"].ToString() );
				bool is_clear_flg = false;
				int record_id = 0;

				List<GameObject> draw_obj_list = null;
				ChallengeCondiitonDataM now_stage_data_m = null;
				int max_stage = -1;

				// Iterates the challenge's stages keyed by integer stage number.
				foreach( KeyValuePair<int, ChallengeCondiitonDataM> child_pair in pair.Value._challenge_condiiton_data_m_dic ){

					int stage_key_i = child_pair.Key;
					int stage_challenge_value = child_pair.Value._condition_value;


					//クリアまでの最大値を取得
					if( max_stage < stage_key_i ){
						// The maximum matters only when no stage matched, and then the whole
						// dictionary has been scanned.
						max_stage = stage_key_i;
					}

					//現在のステージなら処理
					if( now_stage == stage_key_i ){
						// A value at or above the stage's condition value means the reward is
						// ready; for example, 10 against 10 is claimable.
						if( now_stage_value < stage_challenge_value ){
							//未クリア分
							draw_obj_list = _obj_not_clear;
						}else{
							//クリア済み未受け取り
							ret = true;
							draw_obj_list = _obj_recieve;
						}
						now_stage_data_m = child_pair.Value;
						// Later stages are ignored once the current stage is found.
						break;
					}
				}

				//全部クリアしていた場合
				if( draw_obj_list == null ){
					is_clear_flg = true;
					draw_obj_list = _obj_clear;
					// When now_stage matches no stage, the highest stage is shown as completed and
					// the challenge's new flag is turned off.
					now_stage_data_m = pair.Value._challenge_condiiton_data_m_dic[max_stage];

					//全部クリアしていた場合はNewフラグを消す
					_challenge_scene_manager.SetNewFlg( key, false );
				}
				// The record id equals the index the row will have in its list.
				record_id = draw_obj_list.Count;
				GameObject obj = InitRecord( now_stage_data_m, type_data_m, user_data, is_clear_flg, record_id );
				draw_obj_list.Add( obj );
			}

			//クリア済みのリストを未クリア済みのリストに追加及び初期化
			_obj_not_clear.AddRange( _obj_clear );
			// After the merge, _obj_clear is empty and completed rows follow the not-cleared rows.
			_obj_clear.Clear();

			//scroll_listの初期化
			ChangeScrollList( true, true );

			// True when at least one row is claimable.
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
			// Runs of ○ in the type message become the condition value; for example, "Collect ○○
			// items" with 20 becomes "Collect 20 items".
			string after_regex_comment = regex.Replace( replace_comment, condition_data_m._condition_value.ToString() );
			//キャラ伝授の場合キャラ名入れたいので通常はありえない値obj_idを条件配置-1の場合だけ代入
			if( condition_data_m._obj_id.ToString() != "-1" ){
				regex = new Regex( "×+" );
				after_regex_comment = regex.Replace( after_regex_comment, condition_data_m._obj_id.ToString() );
			}



			ChallengeRow.ChallengeRowData row = new ChallengeRow.ChallengeRowData();
			// Marks the row as an event challenge.
			row._challenge_type = (int)ChallengeSceneManager.ChallengeType.EVENT;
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
			// The new flag is read from the CommonManager singleton, cast to
			// ChallengeSceneManager.
			row._new_flg = new_flg;

			//クリアフラグ設定
			//------------------------------
			if( is_clear_flg == false ){
				// Claimable rows are still NO_CLEAR; only fully completed challenges get IS_CLEAR.
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.NO_CLEAR;
			}else{
				row._clear_chk = (int)ConstChallenge.IS_CLEAR.IS_CLEAR;
			}

			//報酬の情報を登録
			//------------------------------
			row._icon_num = condition_data_m._reward_obj_data._num.ToString();
			// Character rewards replace this icon id further down.
			row._icon_id = condition_data_m._reward_obj_data._id;
			row._icon_type = condition_data_m._reward_obj_data._type;

			//アイコンクリック時のポップアップウィンドウ表示用
			//--------------------------------------------
			row._haveEndTime = true;
			// The end date string from the condition master is converted by
			// TimeManager.String2DateTime2 for the popup.
			row._end_time = TimeManager.String2DateTime2( condition_data_m._end_date);
			if( type_data_m._detail_message != null){
				row._detail_message = type_data_m._detail_message;
			}
			else{
				row._detail_message = "メッセージが未登録";
			}

			//キャラであれば必要なデータの登録
			//------------------------------
			int type = condition_data_m._reward_obj_data._type;
			// Type 1 rewards are characters, drawn from their character id, costume, pose and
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
			// The row is configured with the manager, record id and data right after
			// instantiation.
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
			// Both empty-state placeholders are found by child name under the scroll list.
			GameObject if_empty_list_notCleared = Common.GetFindGameObj( _scroll_list.gameObject, "IfEmptyList_notCleared" );
			GameObject if_empty_list_cleared = Common.GetFindGameObj( _scroll_list.gameObject, "IfEmptyList_cleared" );
			
			//表示するものを切り替え
			if( no_clear_flg ){
				// The placeholder for the hidden view is deactivated, and the other one becomes
				// obj_list_none.
				if_empty_list_cleared.SetActive( false );
			}else{
				if_empty_list_notCleared.SetActive( false );
			}
			_scroll_list.obj_list_none = ( no_clear_flg )? if_empty_list_notCleared : if_empty_list_cleared;

			//scroll_listの初期化
			_scroll_list.ClearObjectList();
			// The scroll list is emptied and reset to 0 entries before the rows are registered
			// again.
			_scroll_list.ClearRendererList();
			_scroll_list.SetNum( 0 );
			if( scroll_reset_flg ){
				// The scroll position is kept when scroll_reset_flg is false, as in both receive
				// methods.
				_scroll_list.SetPosY_fromRate( 0, false, true );
			}

			//未クリアの状態に合わせて行の追加及び行を消す
			if( no_clear_flg ){
				// The not-cleared view puts claimable rows first, then not-cleared rows, and hides
				// cleared rows.
				ChangeScrollDrawObj( _obj_recieve );
				ChangeScrollDrawObj( _obj_not_clear );
				ChangeScrollNoDrawObj( _obj_clear );
			}else{
				// The cleared view shows only _obj_clear.
				ChangeScrollDrawObj( _obj_clear );
				ChangeScrollNoDrawObj( _obj_not_clear );
				ChangeScrollNoDrawObj( _obj_recieve );
			}
		}

		/// <summary>
		/// スクロールの表示の変更から行を外す
		/// </summary>
		private void ChangeScrollNoDrawObj( List<GameObject> no_draw_obj_list ){
			// Deactivates each row in the list; it is not registered with the scroll list.
			for( int count = 0; count < no_draw_obj_list.Count; count++ ){
				GameObject obj = no_draw_obj_list[count];
				obj.SetActive( false );
			}
		}
		/// <summary>
		/// スクロールの表示の変更に行を追加
		/// </summary>
		private void ChangeScrollDrawObj( List<GameObject> draw_obj_list ){
			// Each row is activated, registered, reparented and renumbered to its index in this
			// list.
			for( int count = 0; count < draw_obj_list.Count; count++ ){
				GameObject obj = draw_obj_list[count];
				obj.SetActive( true );										//active
				// AddNum runs first, so the GetNum passed below counts this row.
				_scroll_list.AddNum( obj, -1, -1 );
				// Setting transform.parent keeps the row's world position.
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
			// Removing the row shifts later claimable rows down by one index; the rebuild below
			// assigns their new ids.
			_obj_recieve.RemoveAt( record_id );
			// Rebuilds the not-cleared view while keeping the scroll position.
			ChangeScrollList( true, false );

			//分数変更
			string clear_noclear_num = GetClearNum().ToString() + "/" + GetNoClearNum().ToString();
			// Text such as "1/4" means 1 claimable row and 4 rows in the not-cleared view.
			_clear_noclear_num.SetText( clear_noclear_num );
		}
		/// <summary>
		/// 受け取り可能な項目全ての受け渡し
		/// </summary>
		public void RecieveAllRecord( bool draw_num_flg ){
			//クリア済み未受け取りからクリア済みの方へ移し替え
			for( int count=0; count < _obj_recieve.Count; count++ ){
				// Each claimable row is switched to completed before it moves to _obj_clear.
				_obj_recieve[count].GetComponent<ChallengeRow>().ChangeComplete();
				_obj_clear.Add( _obj_recieve[count] );
			}
			// Emptied after the loop so that the indices stay valid during it.
			_obj_recieve.Clear();
			// The view is rebuilt with the claimable section now empty.
			ChangeScrollList( true, false );

			// Callers can skip the count text update by passing false.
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
			// Sums the not-cleared and claimable rows, which includes completed rows merged in at
			// initialisation.
			return (_obj_not_clear.Count + _obj_recieve.Count);
		}
		/// <summary>
		/// クリアした数を渡す
		/// </summary>
		public int GetClearNum(){
			// Returns the number of rows currently waiting to be claimed.
			return (_obj_recieve.Count);
		}

	}
	

}
