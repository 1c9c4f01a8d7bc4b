/*
 * Builds and shows the rows of the daily challenge list. InitItemList, or InitItemList_old for raw
 * dictionaries, places one row per challenge into one of three lists (receivable, not cleared or
 * cleared) by comparing the user's current stage and value with the condition records, then merges
 * cleared rows into the not-cleared list. ChangeScrollList decides which lists appear in the
 * scroll view and renumbers each shown row by its index in its own list. That index is what
 * RecieveRecord later uses to move a row from receivable to cleared, after which the list redraws
 * in place and the count text updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Challenge
{
public class ChallengeDaily : MonoBehaviour {
	[SerializeField]
	ScrollControlList	_scroll_list;
	[SerializeField]
	GameObject			_parent;

	[SerializeField]
	TextUnit			_clear_noclear_num;

	/// <summary>
	/// Must be set before InitItemList runs, since finished challenges have their new flag cleared
	/// through it and each row is handed it.
	/// </summary>
	ChallengeSceneManager _challenge_scene_manager;//チャレンジデータ取得の為
	/// <summary>
	/// Rows owned by this component; ResetList destroys all of them when the list is rebuilt.
	/// </summary>
	List<GameObject>	_obj_clear	= new List<GameObject>();
	List<GameObject>	_obj_not_clear	= new List<GameObject>();
	List<GameObject>	_obj_recieve	= new List<GameObject>();

	//チャレンジ管理の設定
	public void SetChallengeSceneManager( ChallengeSceneManager challenge_scene_manager )
	{
		_challenge_scene_manager = challenge_scene_manager;
	}

	//リストリセット
	void ResetList()
	{
		for ( int c=0; c<_obj_clear.Count; c++ ) {
			Destroy( _obj_clear[c] );
		}
		_obj_clear.Clear();
		
		for ( int u=0; u<_obj_not_clear.Count; u++ ) {
			Destroy( _obj_not_clear[u] );
		}
		_obj_not_clear.Clear();
		
		for ( int r=0; r<_obj_recieve.Count; r++ ) {
			Destroy( _obj_recieve[r] );
		}
		_obj_recieve.Clear();
	}

	//リストの初期化
	public bool InitItemList_old( Dictionary<String, System.Object> challenge_data_ary, Dictionary<String, System.Object> message_data_ary, Dictionary<String, System.Object> user_data_ary, DateTime dailyEndTime )
	{
		// Destroys the rows of the previous build, so calling again does not leave old rows
		// behind.
		ResetList();

		bool have_recieve = false;

		foreach( String code in challenge_data_ary.Keys ) {
			Dictionary<String, System.Object> challenge_data 		= (Dictionary<string, object>)challenge_data_ary[code];
			// Every code in challenge_data_ary must also be a key in user_data_ary and
			// message_data_ary, or the indexer throws.
			Dictionary<String, System.Object> user_data				= (Dictionary<string, object>)user_data_ary[code];
			Dictionary<String, System.Object> message_data			= (Dictionary<string, object>)message_data_ary[code];
			int now_stage				= int.Parse( user_data["now_stage"].ToString() );
			int now_value				= int.Parse( user_data["value"].ToString() );

			bool last_data_chk = false;

			//一番上の表示行かどうか
			int record_id = 0;

			List<GameObject> push_list = null;
			Dictionary<String, System.Object> push_data = null;
			int max_order_no = -1;
			string max_order_index = string.Empty;
			foreach ( String order_no in challenge_data.Keys ) {
				Dictionary<String, System.Object> order_data			= (Dictionary<string, object>)challenge_data[order_no];
				int condition_value				= int.Parse( order_data["condition_value"].ToString() );
				int order_no_num				= int.Parse( order_no );
				if ( max_order_no < order_no_num ) {
					max_order_no = order_no_num;
					max_order_index = order_no;
				}

				// Same placement rule as InitItemList, with order numbers parsed from the string
				// keys.
				if ( now_stage == order_no_num ) {
					if ( now_value < condition_value ) {
						//未達成
						push_list = _obj_not_clear;
					} else {
						//報酬獲得可能
						have_recieve = true;
						push_list = _obj_recieve;
					}
					push_data = order_data;
					break;
				}
			}
			if ( push_list == null ) {
				last_data_chk = true;
				push_list = _obj_clear;
				push_data = (Dictionary<string, object>)challenge_data[max_order_index];
				_challenge_scene_manager.SetNewFlg( int.Parse( code ), false );
			}

			record_id = push_list.Count;
			GameObject obj = InitRecord_old( push_data, message_data, user_data, last_data_chk, dailyEndTime, record_id );
			push_list.Add( obj );
		}

		//未受領、未達成と完了したリストをくっつける
		_obj_not_clear.AddRange( _obj_clear );
		_obj_clear.Clear();
	
		//スクロールリストの初期化
		ChangeScrollList( true );
		return have_recieve;
	}

	//inlistのデータを作る
	GameObject InitRecord_old( Dictionary<String, System.Object> challenge_data, Dictionary<String, System.Object> message_data, Dictionary<String, System.Object> user_data, bool is_clear_flg, DateTime dailyEndTime, int record_id )
	{
		// The reward is read from reward_expand, then entry "0", then extra; a missing key at any
		// level throws.
		Dictionary<String, System.Object> eaxtra_data			= (Dictionary<string, object>)challenge_data["reward_expand"];
		Dictionary<String, System.Object> extra_data_param		= (Dictionary<string, object>)eaxtra_data["0"];
		Dictionary<String, System.Object> extra_data			= (Dictionary<string, object>)extra_data_param["extra"];
		string unit;
		// A key present with a null value gives an empty unit, while a missing key throws.
		if ( message_data["unit"] != null ) {
			unit								= message_data["unit"].ToString();
		} else {
			unit = string.Empty;
		}

		System.Text.RegularExpressions.Regex regex		= new System.Text.RegularExpressions.Regex( "○+" );
		string message						= message_data["message"].ToString();
		// Runs of ○ take the condition value and runs of × take obj_id, unless obj_id is "-1".
		string mess						= regex.Replace( message, challenge_data["condition_value"].ToString() );
		if ( challenge_data["obj_id"].ToString() != "-1" ) {
			regex							= new System.Text.RegularExpressions.Regex( "×+" );
			mess							= regex.Replace( mess, challenge_data["obj_id"].ToString() );
		}

		ChallengeRow.ChallengeRowData data = new ChallengeRow.ChallengeRowData();
		data._challenge_type		= 0;
		data._challenge_id			= challenge_data["challenge_id"].ToString();
		data._challenge_name		= mess;
		data._item_name				= extra_data["object_name"].ToString();
		data._value					= user_data["value"].ToString();
		data._clear_value			= challenge_data["condition_value"].ToString();
		data._obj_id				= challenge_data["obj_id"].ToString();
		data._value_unit			= unit;
		bool new_flg 				= ((ChallengeSceneManager)CommonManager.Instance).GetNewFlg( int.Parse(data._challenge_id) );
		data._new_flg				= new_flg;
		if ( is_clear_flg ) {
			data._clear_chk	= 1;
			data._new_flg	= false;
		} else {
			data._clear_chk	= 0;
		}
		data._icon_num				= extra_data_param["num"].ToString();
		data._icon_id				= int.Parse( extra_data_param["id"].ToString() );
		data._icon_type				= int.Parse( extra_data_param["type"].ToString() );
		data._haveEndTime			= true;
		data._end_time				= dailyEndTime;
		if ( message_data["detail_message"] != null ) {
			data._detail_message	= message_data["detail_message"].ToString();
		} else {
			data._detail_message	= "メッセージが未登録";
		}

		// Type 1 marks a character reward, so the icon uses appearance data instead; with several
		// appearance entries the last one read wins.
		if( int.Parse( extra_data_param["type"].ToString() ) == 1 ) {
			Dictionary<String, System.Object> chara_array		= (Dictionary<string, object>)extra_data["data"];
			data._chara_position = chara_array["job_id"].ToString();
			Dictionary<String, System.Object> appeara_datea = (Dictionary<string, object>)chara_array["appearance_data"];
			foreach ( KeyValuePair<string, System.Object> sub in appeara_datea ) {
				Dictionary<String, System.Object> sub_data = (Dictionary<string, object>)sub.Value;
				data._icon_id				= int.Parse( sub_data["chara_id"].ToString() );
				data._icon_costume			= int.Parse( sub_data["costume"].ToString() );
				data._icon_pose				= int.Parse( sub_data["pose"].ToString() );
				data._icon_extra_data		= int.Parse( chara_array["rarity"].ToString() );
			}
		}

		GameObject obj = Instantiate(Resources.Load("Prefabs/Challenge/ChallengeRow")) as GameObject;
		obj.GetComponent<ChallengeRow>().SetChallengeSceneManager( _challenge_scene_manager );
		obj.GetComponent<ChallengeRow>().SetRecordId( record_id );
		obj.GetComponent<ChallengeRow>().SetData( data );
		return obj;
	}

	//リストの初期化
	public bool InitItemList( ChallengeCondiitonDataMFactoryByType condition_data_m_factory, Dictionary<int, ChallengeTypeDataM> type_data_m_dic, Dictionary<String, System.Object> user_data_ary, DateTime dailyEndTime )
	{
		// Destroys the rows of the previous build, so calling again does not leave old rows
		// behind.
		ResetList();

		bool have_recieve = false;

		foreach ( KeyValuePair<int, ChallengeCondiitonDataMDictoinaryByOrderNo> sub in condition_data_m_factory._data_dic_by_order_no_dic ) {
			int challenge_id = sub.Key;

			// Every challenge id in the factory needs an entry in user_data_ary and in
			// type_data_m_dic, or the lookup throws.
			Dictionary<String, System.Object> user_data				= (Dictionary<string, object>)user_data_ary[challenge_id.ToString()];
			ChallengeTypeDataM			  type_data				= type_data_m_dic[challenge_id];
			int now_stage				= int.Parse( user_data["now_stage"].ToString() );
			int now_value				= int.Parse( user_data["value"].ToString() );

			bool last_data_chk = false;

			//一番上の表示行かどうか
			int record_id = 0;

			List<GameObject> push_list = null;
			ChallengeCondiitonDataM push_data = null;
			int max_order_no = -1;

			// Finds the step whose order number equals now_stage. With steps 1 to 3 and now_stage
			// 2, a value of 4 against a condition of 10 puts the row in the not-cleared list, and
			// a value of 10 puts it in the receivable list.
			foreach ( KeyValuePair<int, ChallengeCondiitonDataM> sub2 in sub.Value._challenge_condiiton_data_m_dic ) {
				int order_no = sub2.Key;
				int condition_value	= sub2.Value._condition_value;
				if ( max_order_no < order_no ) {
					max_order_no = order_no;
				}
			
				if ( now_stage == order_no ) {
					if ( now_value < condition_value ) {
						//未達成
						push_list = _obj_not_clear;
					} else {
						//報酬獲得可能
						have_recieve = true;
						push_list = _obj_recieve;
					}
					push_data = sub2.Value;
					break;
				}
			}
			// No step matched, so the challenge is past its last step (now_stage 4 in the example
			// above): the row shows the highest step as finished and its new flag is turned off.
			// The early break only happens on a match, so max_order_no has seen every step by
			// here.
			if ( push_list == null ) {
				last_data_chk = true;
				push_list = _obj_clear;
				push_data = sub.Value._challenge_condiiton_data_m_dic[max_order_no];
				_challenge_scene_manager.SetNewFlg( challenge_id, false );
			}

			// The row id is its index within the list it joins, and ChangeScrollDrawObj renumbers
			// it the same way later.
			record_id = push_list.Count;
			GameObject obj = InitRecord( push_data, type_data, user_data, last_data_chk, dailyEndTime, record_id );
			push_list.Add( obj );
		}

		//未受領、未達成と完了したリストをくっつける
		_obj_not_clear.AddRange( _obj_clear );
		// After the merge, finished rows sit after the not-cleared rows in _obj_not_clear and
		// count in GetNoClearNum. _obj_clear starts empty, ready for rows moved in by receiving.
		_obj_clear.Clear();
	
		//スクロールリストの初期化
		ChangeScrollList( true );
		// True when at least one challenge has a reward waiting.
		return have_recieve;
	}

	//inlistのデータを作る
	GameObject InitRecord( ChallengeCondiitonDataM condition_data_m, ChallengeTypeDataM type_data_m, Dictionary<String, System.Object> user_data, bool is_clear_flg, DateTime dailyEndTime, int record_id )
	{
		string unit;
		// A null unit becomes empty text.
		if ( type_data_m._unit != null ) {
			unit								= type_data_m._unit;
		} else {
			unit = string.Empty;
		}

		System.Text.RegularExpressions.Regex regex		= new System.Text.RegularExpressions.Regex( "○+" );
		string message						= type_data_m._message;
		// Each run of ○ becomes one copy of the condition value, so "Clear ○○ times" with
		// condition value 5 gives "Clear 5 times"; runs of × take obj_id the same way unless it is
		// -1.
		string mess						= regex.Replace( message, condition_data_m._condition_value.ToString() );
		if ( condition_data_m._obj_id.ToString() != "-1" ) {
			regex							= new System.Text.RegularExpressions.Regex( "×+" );
			mess							= regex.Replace( mess, condition_data_m._obj_id.ToString() );
		}

		ChallengeRow.ChallengeRowData data = new ChallengeRow.ChallengeRowData();
		data._challenge_type		= 0;
		data._challenge_id			= condition_data_m._challenge_id.ToString();
		data._challenge_name		= mess;
		data._item_name				= condition_data_m._reward_obj_data._object_name;
		data._value					= user_data["value"].ToString();
		data._clear_value			= condition_data_m._condition_value.ToString();
		data._obj_id				= condition_data_m._obj_id.ToString();
		data._value_unit			= unit;
		bool new_flg 				= ((ChallengeSceneManager)CommonManager.Instance).GetNewFlg( int.Parse(data._challenge_id) );
		data._new_flg				= new_flg;
		// A finished row is marked cleared and never shows as new, whatever the stored flag says.
		if ( is_clear_flg ) {
			data._clear_chk	= 1;
			data._new_flg	= false;
		} else {
			data._clear_chk	= 0;
		}
		data._icon_num				= condition_data_m._reward_obj_data._num.ToString();
		data._icon_id				= condition_data_m._reward_obj_data._id;
		data._icon_type				= condition_data_m._reward_obj_data._type;
		data._haveEndTime			= true;
		data._end_time				= dailyEndTime;
		if ( type_data_m._detail_message != null ) {
			data._detail_message	= type_data_m._detail_message;
		} else {
			data._detail_message	= "メッセージが未登録";
		}

		// For a character reward the icon id is replaced by the character data's id, and costume,
		// pose, job and rarity come from the reward data.
		if( condition_data_m._reward_obj_data._type == ObjectManager.OBJECT_TYPE_CHARA ) {
			data._chara_position		= condition_data_m._reward_obj_data._chara_data._job_id.ToString();
			data._icon_id				= condition_data_m._reward_obj_data._chara_data._chara_id;
			data._icon_costume			= condition_data_m._reward_obj_data._chara_costume;
			data._icon_pose				= condition_data_m._reward_obj_data._chara_pose;
			data._icon_extra_data		= condition_data_m._reward_obj_data._chara_data._rarity;
		}

		// Each row is a fresh instance of the ChallengeRow prefab, owned afterwards by the list
		// the caller adds it to.
		GameObject obj = Instantiate(Resources.Load("Prefabs/Challenge/ChallengeRow")) as GameObject;
		obj.GetComponent<ChallengeRow>().SetChallengeSceneManager( _challenge_scene_manager );
		obj.GetComponent<ChallengeRow>().SetRecordId( record_id );
		obj.GetComponent<ChallengeRow>().SetData( data );
		return obj;
	}

	//スクロールの設定
	public void ChangeScrollList( bool no_clear_flg, bool scroll_reset_flg = true )
	{
		// These are the two placeholders shown when the list is empty: the one for the other mode
		// is hidden, and the one for this mode is handed to the scroll list.
		GameObject no_clear_obj = Common.GetFindGameObj( _scroll_list.gameObject, "IfEmptyList_notCleared" );
		GameObject clear_obj = Common.GetFindGameObj( _scroll_list.gameObject, "IfEmptyList_cleared" );
		
		if ( no_clear_flg ) {
			clear_obj.SetActive( false );
		} else {
			no_clear_obj.SetActive( false );
		}
		_scroll_list.obj_list_none = no_clear_flg ? no_clear_obj : clear_obj;

		// The scroll list is emptied and rebuilt from the row lists on every call.
		_scroll_list.ClearObjectList();
		_scroll_list.ClearRendererList();
		_scroll_list.SetNum( 0 );
		// Receiving passes false here, so the view keeps its scroll position instead of jumping to
		// the top.
		if ( scroll_reset_flg ) {
			_scroll_list.SetPosY_fromRate( 0.0f );
		}

		// In not-cleared mode receivable rows come first, then not-cleared ones, and cleared rows
		// are hidden. The other mode shows only cleared rows.
		if ( no_clear_flg ) {
			ChangeScrollDrawObj( _obj_recieve );
			ChangeScrollDrawObj( _obj_not_clear );
			ChangeScrollNoDrawObj( _obj_clear );
		} else {
			ChangeScrollDrawObj( _obj_clear );
			ChangeScrollNoDrawObj( _obj_not_clear );
			ChangeScrollNoDrawObj( _obj_recieve );
		}
	}
	//描写しないリスト
	void ChangeScrollNoDrawObj( List<GameObject> no_draw_obj_list )
	{
		for ( int i=0; i<no_draw_obj_list.Count; i++ ) {
			GameObject obj = no_draw_obj_list[i];
			obj.SetActive( false );
		}
	}
	//描写するリスト
	void ChangeScrollDrawObj( List<GameObject> draw_obj_list )
	{
		for ( int i=0; i<draw_obj_list.Count; i++ ) {
			GameObject obj = draw_obj_list[i];
			obj.SetActive( true );
			_scroll_list.AddNum( draw_obj_list[i], -1.0f, -1.0f );
			// Each shown row is moved under _parent and positioned by its slot number in the
			// scroll list.
			obj.transform.parent = _parent.transform;
			_scroll_list.SetObjectParam( ref obj, _scroll_list.GetNum() );
			// The id restarts at 0 for each list, so a receivable row's id is its index in
			// _obj_recieve, as RecieveRecord expects.
			obj.GetComponent<ChallengeRow>().SetRecordId( i );
		}
	}

	//受領の処理
	public void RecieveRecord( int record_id )
	{
		// record_id must be a valid index into _obj_recieve; the row moves to the cleared list,
		// which is hidden in this mode.
		_obj_clear.Add( _obj_recieve[record_id] );
		_obj_recieve.RemoveAt( record_id );
	
		//リストの再初期化
		ChangeScrollList( true, false );

		//完了数を反映させる
		string num = GetClearNum() + "/" + GetNoClearNum();
		// The text reads the receivable count over receivable plus not cleared, so 2 receivable
		// and 3 not cleared show "2/5".
		_clear_noclear_num.SetText( num, 0, false );
	}

	//全報酬受け取りの処理
	public void RecieveAllRecord( bool draw_num_flg )
	{
		for ( int i=0; i<_obj_recieve.Count; i++ ) {
			// Each row is switched to its completed look before it moves; RecieveRecord does not
			// make this call.
			_obj_recieve[i].GetComponent<ChallengeRow>().ChangeComplete();
			_obj_clear.Add( _obj_recieve[i] );
		}
		_obj_recieve.Clear();

		//リストの再初期化
		ChangeScrollList( true, false );

		//完了数を反映させる
		if ( draw_num_flg ) {
			// With draw_num_flg false the count text is left as it was.
			string num = GetClearNum() + "/" + GetNoClearNum();
			_clear_noclear_num.SetText( num, 0, false );
		}
	}


	public int GetNoClearNum()
	{
		// Finished rows merged in by InitItemList count here too.
		return _obj_not_clear.Count + _obj_recieve.Count;
	}
	public int GetClearNum()
	{
		return _obj_recieve.Count;
	}
}
}
