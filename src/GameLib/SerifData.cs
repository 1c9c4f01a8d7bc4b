/*
 * Holds one line of character or navigator dialogue, with its expression, priority, rate, wait
 * turns, action, voice, validity window and a list of appearance conditions. A SerifData is filled
 * one of three ways: copied from a character master row, copied from a navigator master row, or
 * read from a server response dictionary through InitMetaData. The master paths read conditions as
 * "id,param" pairs joined by "|". The server path reads them from a JSON string through
 * create_val_data. In all three, each condition ends up as a dictionary with exactly the keys "id"
 * and "param". IsEffective and IsFinished then test the stored window against the current time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GameLib
{
	//----------------------------------------------------------------
	// 喋る人（人間）のデータ
	//----------------------------------------------------------------
	public class SerifData
	{
		public int _serif_id;            // セリフID
		public int _chara_id;            // キャラID
		public int _face;                // 表情番号
		public int _dere_flg;            // でれたら表情へ遷移するか
		public int _priority;            // 条件一致した時の優先度
		public int _order_no;            // 条件一致時、順番に消化するための指定(行動セリフのランダムを減らす)
		public int _rate;                // 条件一致時の出現確率
		public int _wait_time;			 // 再演出までのウエイトターン
		public int _place;				 // 演出対処場所
		public string _name;             // 喋る人の名前
		public string _serif;            // セリフ文章
		public bool _mouth_anim;         // 喋る際口をパクパクさせるか
		public int _action;              // 発言アクション指定(0:なし 1：ジャンプ 2：回転 3：ズーム 4：ドドド 5：振動)
		public int _open_flg;            // 開放済みかどうか
		public string _voice;            // ボイス情報
		/// <summary>
		/// The widest possible window is the default, so a line whose source gives no start or end
		/// time keeps these bounds.
		/// </summary>
		public DateTime _start_time = DateTime.MinValue;  // 有効期間(開始)
		public DateTime _end_time   = DateTime.MaxValue;  // 有効期間(終了)
		public string _conditions_str;                    // 出現条件JsonのStr
		/// <summary>
		/// Starts as an empty array rather than null, so a SerifData built with the parameterless
		/// constructor, or from a response without "conditions_str", reports zero conditions.
		/// </summary>
		public Dictionary<string, int>[] _conditions_ary = new Dictionary<string, int>[0];
		

		/// <summary>
		/// サーバ返却用コンストラクタ
		/// </summary>
		public SerifData(object a_data)
		{
			// A value that is not a Dictionary<string, object> makes InitMetaData return at once,
			// leaving every field at its default.
			this.InitMetaData(a_data);			
		}
		public SerifData()
		{
		}
		
		//----------------------------------------------------------------
		// Master系
		//----------------------------------------------------------------
		// キャラマスターデータからの生成
		public SerifData(CharaSerifDataM chara_serif_data_m){
			// Copies each master field one to one; only _place, _mouth_anim and the conditions
			// need conversion.
			_serif_id = chara_serif_data_m._serif_id;            // セリフID
			_chara_id = chara_serif_data_m._chara_id;            // キャラID
			_face = chara_serif_data_m._face;                // 表情番号
			_dere_flg = chara_serif_data_m._dere_flg;            // でれたら表情へ遷移するか
			_priority = chara_serif_data_m._priority;            // 条件一致した時の優先度
			_order_no = chara_serif_data_m._order_no;            // 条件一致時、順番に消化するための指定(行動セリフのランダムを減らす)
			_rate = chara_serif_data_m._rate;                // 条件一致時の出現確率
			_wait_time = chara_serif_data_m._wait_time;			 // 再演出までのウエイトターン
			_conditions_str = chara_serif_data_m._conditions;   // 出現条件JsonのStr
			// The master stores the place as text, so it must be an integer string or int.Parse
			// throws a FormatException.
			_place = int.Parse(chara_serif_data_m._place);				 // 演出対処場所
			_name = chara_serif_data_m._name;             // 喋る人の名前
			_serif = chara_serif_data_m._serif;            // セリフ文章
			// Only the value 1 turns the mouth animation on; any other number, including 2, counts
			// as off.
			_mouth_anim = (chara_serif_data_m._mouth_anim == 1); // 喋る際口をパクパクさせるか
			_action = chara_serif_data_m._action;              // 発言アクション指定(0:なし 1：ジャンプ 2：回転 3：ズーム 4：ドドド 5：振動)
			_open_flg = chara_serif_data_m._open_flg;            // 開放済みかどうか
			_voice = chara_serif_data_m._voice;            // ボイス情報
	
			// Splits the condition text into pairs; for example "3,10|5,0" gives two dictionaries,
			// {id:3, param:10} and {id:5, param:0}, in that order.
			int cond_ary_cnt = 0;
			List<string> cond_dict_ary = Common.SplitText(_conditions_str, "|");  
			_conditions_ary = new Dictionary<string, int>[cond_dict_ary.Count];
			foreach( string cond in cond_dict_ary )
			{
				// Each piece must hold at least two integers separated by a comma; anything after
				// the second value is ignored.
				List<string> tmp = Common.SplitText(cond, ",");
				_conditions_ary[cond_ary_cnt] = new Dictionary<string, int>();
				_conditions_ary[cond_ary_cnt].Add( "id", int.Parse( tmp[0] ) );
				_conditions_ary[cond_ary_cnt].Add( "param", int.Parse( tmp[1] ) );
				cond_ary_cnt++;
			}
		}
		// ナビマスターデータからの生成
		public SerifData(NaviSerifDataM navi_serif_data_m)
		{
			// Same copy as the character master constructor, plus the optional validity window,
			// which the character path does not read.
			_serif_id = navi_serif_data_m._serif_id;            // セリフID
			_chara_id = navi_serif_data_m._chara_id;            // キャラID
			_face = navi_serif_data_m._face;                // 表情番号
			_dere_flg = navi_serif_data_m._dere_flg;            // でれたら表情へ遷移するか
			_priority = navi_serif_data_m._priority;            // 条件一致した時の優先度
			_order_no = navi_serif_data_m._order_no;            // 条件一致時、順番に消化するための指定(行動セリフのランダムを減らす)
			_rate = navi_serif_data_m._rate;                // 条件一致時の出現確率
			_wait_time = navi_serif_data_m._wait_time;			 // 再演出までのウエイトターン
			_conditions_str = navi_serif_data_m._conditions;   // 出現条件JsonのStr
			_place = int.Parse(navi_serif_data_m._place);		 // 演出対処場所
			_name = navi_serif_data_m._name;             // 喋る人の名前
			_serif = navi_serif_data_m._serif;            // セリフ文章
			_mouth_anim = (navi_serif_data_m._mouth_anim == 1); // 喋る際口をパクパクさせるか
			_action = navi_serif_data_m._action;              // 発言アクション指定(0:なし 1：ジャンプ 2：回転 3：ズーム 4：ドドド 5：振動)
			_open_flg = navi_serif_data_m._open_flg;            // 開放済みかどうか
			_voice = navi_serif_data_m._voice;            // ボイス情報
			// A null start or end string keeps the default bound, so the window stays open on that
			// side.
			if( navi_serif_data_m._start_time != null )
			{
				_start_time = TimeManager.String2DateTime2( navi_serif_data_m._start_time );  // 有効期間(開始)
			}
			if( navi_serif_data_m._end_time != null )
			{
				_end_time = TimeManager.String2DateTime2( navi_serif_data_m._end_time );    // 有効期間(終了)
			}


			// Same "id,param|id,param" parsing as in the character master constructor.
			int cond_ary_cnt = 0;
			List<string> cond_dict_ary = Common.SplitText(_conditions_str, "|");  
			_conditions_ary = new Dictionary<string, int>[cond_dict_ary.Count];
			foreach( string cond in cond_dict_ary )
			{
				List<string> tmp = Common.SplitText(cond, ",");
				_conditions_ary[cond_ary_cnt] = new Dictionary<string, int>();
				_conditions_ary[cond_ary_cnt].Add( "id", int.Parse( tmp[0] ) );
				_conditions_ary[cond_ary_cnt].Add( "param", int.Parse( tmp[1] ) );
				cond_ary_cnt++;
			}
		}

		//----------------------------------------------------------------
		// サーバからのレスポンス解析用
		//----------------------------------------------------------------
		
		/// <summary>
		/// レスポンスからの情報取得
		/// </summary>
		public void InitMetaData(System.Object meta_obj)
		{
			
			// The server hands over the row as an untyped object; only a Dictionary<string,
			// object> is read.
			Dictionary<string,System.Object> ht = meta_obj as Dictionary<string,System.Object>;
			if ( ht == null )
			{
				return;
			}
						
			// Only keys present in the response overwrite a field, so calling this on an existing
			// object updates it partially. The int casts are unboxing casts, so the values must
			// already be boxed ints.
			if( ht.ContainsKey( "serif_id" ) ) _serif_id= (int)ht[ "serif_id" ];  // セリフID
			if( ht.ContainsKey( "chara_id" ) ) _chara_id= (int)ht[ "chara_id" ];  // キャラID
			if( ht.ContainsKey( "face" ) ) _face= (int)ht[ "face" ];  // 表情番号
			if( ht.ContainsKey( "dere_flg" ) ) _dere_flg= (int)ht[ "dere_flg" ];  // でれたら表情へ遷移するか
			if( ht.ContainsKey( "priority" ) ) _priority= (int)ht[ "priority" ];  // 条件一致した時の優先度
			if( ht.ContainsKey( "order_no" ) ) _order_no= (int)ht[ "order_no" ];  // 条件一致時、順番に消化するための指定(行動セリフのランダムを減らす)
			if( ht.ContainsKey( "rate" ) ) _rate= (int)ht[ "rate" ];  // 条件一致時の出現確率
			if( ht.ContainsKey( "wait_time" ) ) _wait_time= (int)ht[ "wait_time" ];  // 再演出までのウエイトターン
			// Unlike the master rows, the server sends the place as a number, so it is unboxed
			// here instead of parsed.
			if( ht.ContainsKey( "place" ) ) _place= (int)ht[ "place" ];  // 演出対処場所
			if( ht.ContainsKey( "name" ) ) _name= (string)ht[ "name" ];  // 喋る人の名前
			if( ht.ContainsKey( "serif" ) ) _serif= (string)ht[ "serif" ];  // セリフ文章
			if( ht.ContainsKey( "mouth_anim" ) ) _mouth_anim= ( (int)ht[ "mouth_anim" ]==1 ) ;  // 喋る際口をパクパクさせるか
			if( ht.ContainsKey( "action" ) ) _action= (int)ht[ "action" ];  // 発言アクション指定(0:なし 1：ジャンプ 2：回転 3：ズーム 4：ドドド 5：振動)
			if( ht.ContainsKey( "open_flg" ) ) _open_flg= (int)ht[ "open_flg" ];  // 開放済みかどうか
			// An explicit null voice clears the field; any other value is stored through ToString,
			// whatever its type.
			if( ht.ContainsKey( "voice" ) ) {
				if( ht[ "voice" ] == null )
				{
					_voice = null;
				}
				else
				{
					_voice = ht[ "voice" ].ToString();
				}
			}  // ボイス情報
			// A missing or null time keeps the default bound. This path uses String2DateTime,
			// while the navigator master uses String2DateTime2.
			if( ht.ContainsKey( "start_time" ) && ht[ "start_time" ] != null ) _start_time= TimeManager.String2DateTime( ht[ "start_time" ].ToString() );  // 有効期間(開始)
			if( ht.ContainsKey( "end_time" ) && ht[ "end_time" ] != null ) _end_time= TimeManager.String2DateTime( ht[ "end_time" ].ToString() );  // 有効期間(終了)
			// The server sends conditions as JSON, not in the "|" and "," form the master rows
			// use, so they are rebuilt by create_val_data.
			if( ht.ContainsKey( "conditions_str" ) ) {
				_conditions_str = (string)ht[ "conditions_str" ];  // 出現条件(Json Str)
				// 文字列から条件のリストを復元する
				_conditions_ary = create_val_data( _conditions_str );
			}
		}

		// 文字列から条件のリストを復元する
		private Dictionary<string, int>[] create_val_data( string json_str )
		{			
			// Expects a JSON array of objects such as [{"id":3,"param":10}], which yields one
			// dictionary {id:3, param:10}. An empty array gives a zero-length result.
			LitJson.JsonData setJsonData = LitJson.JsonMapper.ToObject( json_str ); 
			Dictionary<string,System.Object>[] setMdataList = Common.ConvertJsonDataToList(setJsonData);
			Dictionary<string, int>[] tmp_val_ary = new Dictionary<string, int>[setMdataList.Length];
			for( int meta_cnt=0; meta_cnt<setMdataList.Length; meta_cnt++ )
			{
				Dictionary<string,System.Object> meta = setMdataList[meta_cnt];
				tmp_val_ary[meta_cnt] = new Dictionary<string, int>();
				// Going through ToString and int.Parse accepts whatever boxed numeric type the
				// JSON value converts to. Each object must contain both "id" and "param", or the
				// indexer throws.
				tmp_val_ary[meta_cnt].Add( "id", int.Parse( meta[ "id" ].ToString() ) );
				tmp_val_ary[meta_cnt].Add( "param", int.Parse( meta[ "param" ].ToString() ) );
			}		
			return tmp_val_ary;
		}

		//---------------------------------------------
		// 有効期間内かどうか
		//---------------------------------------------
		public bool IsEffective()
		{
			//----------------------
			// システム時刻で判定
			//----------------------
			return TimeManager.IsPeriod( _start_time, _end_time );
		}

		//---------------------------------------------
		// データの有効期限が終了しているかどうか
		//---------------------------------------------
		public bool IsFinished()
		{
			// Finished only once the end time is strictly earlier than now; with the default
			// DateTime.MaxValue end this is never true.
			DateTime now = TimeManager.GetNowDateTime(false);
			if( _end_time < now )
			{
				return true;
			}
			return false;
		}

	}
}
