/*
 * Parses one scout result: scalar fields come from a dictionary, plus two JSON strings that
 * InitMetaData expands. get_data_str becomes a list of ScoutCharaData, one per obtained entry,
 * while omake_data_str becomes int dictionaries appended to _omakeAry. Each ScoutCharaData also
 * captures the player's current character data from GameMgr when its man_id is not negative.
 */
using System.Collections.Generic;
using LitJson;
using GameLib;


namespace GameLib
{
	/// <summary>
	/// スカウト実行結果データ
	/// </summary>
	public class ScoutResultData
	{
		/// <summary>
		/// Typed view of one obtained entry; the private parameterless constructor means instances
		/// come only from a parsed dictionary.
		/// </summary>
		public class ScoutCharaData
		{
			private ScoutCharaData(){}
			public ScoutCharaData(System.Collections.Generic.Dictionary<string, object> temp)
			{
				// Keys type, id, pose, costume, num, man_id, new, atari and drop are required. A
				// missing one throws KeyNotFoundException, and non-integer text throws
				// FormatException. extra is optional and stays 0 when absent.
				this.DataType = int.Parse(temp["type"].ToString());
				this.CharaId = int.Parse(temp["id"].ToString());
				this.Pose = int.Parse(temp["pose"].ToString());
				this.Costume = int.Parse(temp["costume"].ToString());
				this.Num = int.Parse(temp["num"].ToString());
				this.ManId = int.Parse(temp["man_id"].ToString());
				// Only 1 counts as true; 0, 2 or any other integer gives false.
				this.IsNew = int.Parse(temp["new"].ToString()) == 1 ? true : false;
				this.IsArari = int.Parse(temp["atari"].ToString()) == 1 ? true : false;
				this.IsDrop = int.Parse(temp["drop"].ToString()) == 1 ? true : false;
				if(temp.ContainsKey("extra"))this.Extra = int.Parse(temp["extra"].ToString());

				//キャラクターの場合のみ値が返ってくる
				if (this.ManId >= 0)
				{
					// Looked up at parse time, so it holds whatever GameMgr has for this ManId at
					// that moment.
					this.PrevCharaData = GameMgr.GetInstance().GetCharaData(this.ManId);
				}
			}

			public int DataType { get; set; }

			public int CharaId { get; set; }

			public int Pose { get; set; }

			public int Costume { get; set; }

			public int Num { get; set; }

			public int ManId { get; set; }

			public bool IsNew { get; set; }

			public bool IsArari { get; set; }

			public bool IsDrop { get; set; }

			public int Extra { get; set; }

			public StdChara.CharaDataEx PrevCharaData { get; set; }
		}


		/** @~japanese スカウト種類ID（scout.json）*/

		public int _scout_id;

		/** @~japanese 決定枠ガチャ回数 */

		public int _determined;

		/** @~japanese 日替わり枠ガチャ回数 */

		public int _daily;

		/** @~japanese データタイプ 0=特殊、1=キャラ、2=カード、3=アイテム、4=購入限定アイテム、5=キャラ（備考書き込み済み・m_chara参照）、6=気力回復  */

		public int _type;

		/** @~japanese 対象ID其の1（「type」中行へ）*/

		public int _num;

		public string _name;

		public string _text;

		public string _get_data_str;
		
		public string _omake_data_str;

		public List<ScoutCharaData> _getList = new List<ScoutCharaData>();

        public List<Dictionary<string,int>> _omakeAry = new List<Dictionary<string,int>>();


		// コンストラクタ
		public ScoutResultData( object a_data ) {
			this.InitMetaData( a_data );
		}
		public ScoutResultData() {
		}

		public void InitMetaData(object meta_obj) {
			Dictionary<string, object> dic = meta_obj as Dictionary<string, object>;



			// A null or non-dictionary argument changes nothing.
			if (dic == null) return;

			// Scalars must be boxed ints, and name and text must be strings; any other boxed type
			// makes the cast throw.
			if (dic.ContainsKey("scout_id")) this._scout_id = (int)dic["scout_id"];

			if (dic.ContainsKey("determined")) this._determined = (int)dic["determined"];

			if (dic.ContainsKey("daily")) this._daily = (int)dic["daily"];

			if (dic.ContainsKey("type")) this._type = (int)dic["type"];

			if (dic.ContainsKey("num")) this._num = (int)dic["num"];

			if (dic.ContainsKey("name")) this._name = (string)dic["name"];

			if (dic.ContainsKey("text")) this._text = (string)dic["text"];

			if (dic.ContainsKey("get_data_str")) {
				this._get_data_str = (string)dic["get_data_str"];
				// Replaces _getList entirely with the parsed entries.
				this._getList = createCharaAry(this._get_data_str);
			}

			if(dic.ContainsKey("omake_data_str")){
				this._omake_data_str = (string)dic["omake_data_str"];
				// Appends to _omakeAry instead of replacing it, so calling InitMetaData twice on
				// one instance accumulates entries.
				this.createOmakeAry(this._omake_data_str);
			}
		}

		private List<ScoutCharaData> createCharaAry(string json_str) {
			JsonData json_data = JsonMapper.ToObject(json_str);
			// ConvertJsonDataToList turns the parsed JSON array into one dictionary per element,
			// and the list keeps that order.
			Dictionary<string, object>[] array_data = Common.ConvertJsonDataToList(json_data);

			List<ScoutCharaData> array_list = new List<ScoutCharaData>();

			for (int i = 0; i < array_data.Length; i++)
			{
				Dictionary<string, object> temp = array_data[i];
				ScoutCharaData array = new ScoutCharaData(temp);
				array_list.Add(array);
			}

			return array_list;
		}

        private Dictionary<string, int>[] createOmakeAry(string json_str)
        {
            JsonData json_data = JsonMapper.ToObject(json_str);
            Dictionary<string, object>[] array_data = Common.ConvertJsonDataToList(json_data);

            Dictionary<string,int>[] ret_str ;
            ret_str = new Dictionary<string, int>[array_data.Length];

            for (int i = 0; i < array_data.Length; i++)
            {
                Dictionary<string, object> temp = array_data[i];
                Dictionary<string, int> array_list = new Dictionary<string, int>();
                // type, id, num, man_id, new and atari are required. pose, costume and extra are
                // added only when present, so readers must check for those keys.
                array_list.Add("type",int.Parse(temp["type"].ToString()));
                array_list.Add("id", int.Parse(temp["id"].ToString()));
                array_list.Add("num", int.Parse(temp["num"].ToString()));
                array_list.Add("man_id", int.Parse(temp["man_id"].ToString()));
                array_list.Add("new", int.Parse(temp["new"].ToString()));
                array_list.Add("atari",int.Parse(temp["atari"].ToString()));
                if (temp.ContainsKey("pose")) array_list.Add("pose", int.Parse(temp["pose"].ToString()));
                if (temp.ContainsKey("costume")) array_list.Add("costume", int.Parse(temp["costume"].ToString()));
				if (temp.ContainsKey("extra")) array_list.Add("extra", int.Parse(temp["extra"].ToString()));
                this._omakeAry.Add(array_list);
            }

            return ret_str;
        }
	}
}
