/*
 * Turns nested dictionaries into training state. InitMetaData reads a top-level dictionary and
 * builds a TrainingResult from "exe_result". It also builds one TrainingMenu for each entry under
 * "menu", and each TrainingMenu builds a TrainingMenuParam from its "param" dictionary. Nested
 * numbers are read through ToString and int.Parse, while top-level scalars are unboxed with direct
 * casts. The finished menus are stored in _menu_list keyed by man id, which GetTrainingMenuNum
 * scans.
 */
using System.Collections.Generic;

namespace GameLib
{
	public class TrainingData
	{
		/// <summary>
		/// Stores one menu's text and six stat values in _param under keys 0 to 5; each named stat
		/// property only reads and writes its own key.
		/// </summary>
		public class TrainingMenuParam
		{
			/// <summary>
			/// An object built here would have no keys in _param, so every stat getter would throw
			/// KeyNotFoundException; being private, it cannot be called from outside.
			/// </summary>
			private TrainingMenuParam()
			{
			}

			/// <summary>
			/// Field initializers run before this body, so _param exists when the setters add keys,
			/// and both branches set all six stats. With "menu" present, every key read below
			/// except "sale_price" must exist or the indexer throws. Without it, the ids stay -1,
			/// the names keep their defaults and all stats become 0.
			/// </summary>
			public TrainingMenuParam(Dictionary<string, object> a_data)
			{
				//	値が入っていたら
				if (a_data.ContainsKey("menu"))
				{
					_menu			= int.Parse	(a_data["menu"].ToString());
					_type			= int.Parse	(a_data["type"].ToString());
					_menu_name		= a_data["menu_name"].ToString();
					_menu_text		= a_data["menu_text"].ToString();

					_shoot			= int.Parse	(a_data["shoot"].ToString());
					_dribble		= int.Parse	(a_data["dribble"].ToString());
					_pass			= int.Parse	(a_data["pass"].ToString());
					_technic		= int.Parse	(a_data["technic"].ToString());
					_stamina		= int.Parse	(a_data["stamina"].ToString());
					_recovery		= int.Parse	(a_data["recovery"].ToString());

					_ssp_name		= a_data["ssp_name"].ToString();

					if (a_data.ContainsKey("sale_price"))
					{
						// sale_price is optional; without it _sale_price stays -1.
						_sale_price		= int.Parse	(a_data["sale_price"].ToString());
					}
				}
				else
				{
					//	メニューにパラメーターがないことは、ありえない
					_shoot			= 0;
					_dribble		= 0;
					_pass			= 0;
					_technic		= 0;
					_stamina		= 0;
					_recovery		= 0;
				}

			}

			public int _menu		= -1;
			public int _type		= -1;
			public string _menu_name = "なし";
			public string _menu_text = "なし";

			//	Map所有用
			public System.Collections.Generic.Dictionary<int, int> _param = new System.Collections.Generic.Dictionary<int, int>();

			public string _ssp_name	= "";
			public int _sale_price	= -1;

			public int _shoot
			{
				get
				{
					return _param[0];
				}
				set
				{
					_param[0] = value;
				}
			}
			public int _dribble
			{
				get
				{
					return _param[1];
				}
				set
				{
					_param[1] = value;
				}
			}
			public int _pass
			{
				get
				{
					return _param[2];
				}
				set
				{
					_param[2] = value;
				}
			}
			public int _technic
			{
				get
				{
					return _param[3];
				}
				set
				{
					_param[3] = value;
				}
			}
			public int _stamina
			{
				get
				{
					return _param[4];
				}
				set
				{
					_param[4] = value;
				}
			}
			public int _recovery
			{
				get
				{
					return _param[5];
				}
				set
				{
					_param[5] = value;
				}
			}

		}
		//	トレーニング結果
		public class TrainingResult
		{
			public TrainingResult()
			{
			}

			/// <summary>
			/// Reads a positional record keyed by the strings "0" to "8". "0" is the result, "1"
			/// the token flag and "2" the staff chara id. "3" to "8" fill _param_up keys 0 to 5, so
			/// "5" lands in key 2. An empty dictionary leaves the ints at 0 and _param_up with no
			/// keys.
			/// </summary>
			public TrainingResult(Dictionary<string, object> a_data)
			{
				//	値が入っていたら
				if (a_data.Count>0)
				{
					_result				= int.Parse	(a_data["0"].ToString());
					_token_flg			= int.Parse	(a_data["1"].ToString());
					_staff_chara_id		= int.Parse	(a_data["2"].ToString());

					_param_up[0]		= int.Parse	(a_data["3"].ToString());
					_param_up[1]		= int.Parse	(a_data["4"].ToString());
					_param_up[2]		= int.Parse	(a_data["5"].ToString());
					_param_up[3]		= int.Parse	(a_data["6"].ToString());
					_param_up[4]		= int.Parse	(a_data["7"].ToString());
					_param_up[5]		= int.Parse	(a_data["8"].ToString());
				}
			}

			//	Data
			public int _result;
			public int _token_flg;
			public int _staff_chara_id;

			//	Map所有用
			public System.Collections.Generic.Dictionary<int, int> _param_up = new System.Collections.Generic.Dictionary<int, int>();
		}


		//	トレーニングメニューのデータ Local
		public class TrainingMenu
		{
			public TrainingMenu()
			{
			}

			/// <summary>
			/// Every key read here is required. "param" goes through an as cast, so a value that is
			/// not a Dictionary&lt;string, object&gt; reaches TrainingMenuParam as null.
			/// </summary>
			public TrainingMenu(Dictionary<string, object> a_data)
			{
				_user_id		= int.Parse			(a_data["user_id"].ToString());
				_man_id			= int.Parse			(a_data["man_id"].ToString());
				_menu			= int.Parse			(a_data["menu"].ToString());
				_get_time		= a_data["get_time"].ToString();
				_param			= new TrainingMenuParam(a_data["param"] as Dictionary<string, object>);
				_buy_price		= int.Parse			(a_data["buy_price"].ToString());
			}

			public int _user_id;
			public int _man_id;
			public int _menu;
			public string _get_time;
			public TrainingMenuParam _param;
			public int _buy_price;
		};

		public int _user_id;
		public List<int> _exe_chara;
		public int _exe_chara_id;
		public List<int> _exe_chara_param;
		public List<int> _exe_menu;
		public TrainingResult _exe_result;
		public string _exe_time;
		public int _exe_count;
		public int _extend;
		public int _next_extend;
		public int _next_extend_token;
		public Dictionary<int, TrainingMenu> _menu_list;
		public List<int> _menu;
		public int _menu_reset;
		public string _menu_time;
		public bool _menu_none;

		/// <summary>
		/// Counts the entries in _menu_list whose _menu equals a_menu. For entries with menus 5, 5
		/// and 7, asking for 5 returns 2 and asking for 9 returns 0. _menu_list is only assigned
		/// once InitMetaData has seen a "menu" key.
		/// </summary>
		public int GetTrainingMenuNum(int a_menu)
		{
			int l_num = 0;

			foreach (TrainingData.TrainingMenu l_trainingMenu in _menu_list.Values)
			{
				if (l_trainingMenu._menu == a_menu)
				{
					++l_num;
				}
			}

			return l_num;
		}



		public TrainingData()
		{
		}

		public TrainingData(object a_data)
		{
			InitMetaData(a_data);
		}

		/// <summary>
		/// Only keys that are present are written, so a second call overwrites those fields and
		/// keeps the rest; a non-dictionary argument changes nothing. Scalars use direct casts, so
		/// those values must already be a boxed int or a string.
		/// </summary>
		public void InitMetaData(object meta_obj)
		{
			Dictionary<string, object> l_meta_obj = meta_obj as Dictionary<string, object>;

			if (l_meta_obj == null)
			{
				return;
			}

			//	値をいれる動作だけにする
			//	デフォルト処理はさせない
			if (l_meta_obj.ContainsKey("user_id"))
			{
				_user_id = (int)l_meta_obj["user_id"];
			}

			if (l_meta_obj.ContainsKey("exe_chara"))
			{
				// The nested dictionary's values become the list in its enumeration order, and its
				// keys are dropped.
				_exe_chara = new List<object>(((Dictionary<string, object>)l_meta_obj["exe_chara"]).Values)
					.ConvertAll<int>(new System.Converter<object, int>(x => int.Parse(x.ToString())));
			}

			if (l_meta_obj.ContainsKey("exe_chara_id"))
			{
				_exe_chara_id = (int)l_meta_obj["exe_chara_id"];
			}

			if (l_meta_obj.ContainsKey("exe_chara_param"))
			{
				_exe_chara_param = new List<object>(((Dictionary<string, object>)l_meta_obj["exe_chara_param"]).Values)
					.ConvertAll<int>(new System.Converter<object, int>(x => int.Parse(x.ToString())));
			}

			if (l_meta_obj.ContainsKey("exe_menu"))
			{
				_exe_menu = new List<object>(((Dictionary<string, object>)l_meta_obj["exe_menu"]).Values)
					.ConvertAll<int>(new System.Converter<object, int>(x => int.Parse(x.ToString())));
			}

			if (l_meta_obj.ContainsKey("exe_result"))
			{
				_exe_result = new TrainingResult(l_meta_obj["exe_result"] as Dictionary<string, object>);
			}

			if (l_meta_obj.ContainsKey("exe_time"))
			{
				_exe_time = (string) l_meta_obj["exe_time"];
			}

			if (l_meta_obj.ContainsKey("exe_count"))
			{
				_exe_count = (int) l_meta_obj["exe_count"];
			}

			if (l_meta_obj.ContainsKey("extend"))
			{
				_extend = (int) l_meta_obj["extend"];
			}

			if (l_meta_obj.ContainsKey("next_extend"))
			{
				_next_extend = (int) l_meta_obj["next_extend"];
			}

			if (l_meta_obj.ContainsKey("next_extend_token"))
			{
				_next_extend_token = (int) l_meta_obj["next_extend_token"];
			}

			if (l_meta_obj.ContainsKey("menu"))
			{
				// A new dictionary replaces any earlier _menu_list, so menus from a previous call
				// are discarded.
				_menu_list = new Dictionary<int, TrainingMenu>();
				Dictionary<string, object> l_man = l_meta_obj["menu"] as Dictionary<string, object>;

				foreach (object l_dic in l_man.Values)
				{
					TrainingMenu l_trainingData   = new TrainingMenu(l_dic as Dictionary<string, object>);
					// Entries are keyed by _man_id, so two entries with the same man id make Add
					// throw ArgumentException.
					_menu_list.Add(l_trainingData._man_id, l_trainingData);
				}
			}
		}
	}
}
