/*
 * Parses the player's training state from a tab-separated response: an extension value, then the
 * owned menus. Menus are keyed by _man_id, and GetTrainingMenuNum counts how many owned entries
 * use a given menu.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace GameLib.TrainingData
{
	public class TrainingUserData
	{
		public int _extend;
		public Dictionary<int, TrainingMenu> _menu_list;

		public TrainingUserData()
		{
		}

		public TrainingUserData(System.Object a_data)
		{
			InitMetaData(a_data);
		}

		public void InitMetaData(System.Object meta_obj)
		{
			string respBody = meta_obj.ToString();
			// Field 0 is skipped; field 1 is the extension value and field 2 the menu records.
			string[] respBodyArray = respBody.Split ('\t');
			// 各要素を解析
			_extend = int.Parse (respBodyArray [1]);
			string menuParamStr = respBodyArray [2];

			_menu_list = new Dictionary<int, TrainingMenu>();

			if (!string.IsNullOrEmpty (menuParamStr)) {
				// Records are "man_id,menu,time" joined by "|". For example, "5,2,100|6,2,200"
				// gives two entries of menu 2, keyed 5 and 6.
				foreach (string _setData in menuParamStr.Split('|')) {
					string[] menuParamDataArray = _setData.Split (',');

					TrainingMenu param = new TrainingMenu ();

					param._man_id = int.Parse (menuParamDataArray [0]);
					param._menu = int.Parse (menuParamDataArray [1]);
					// The third value is an integer count of seconds, turned into a DateTime by
					// TimeManager.
					param._get_time = TimeManager.ConvToDatetimeFromEvelenSec (int.Parse (menuParamDataArray [2]));
					// A repeated man_id makes Dictionary.Add throw an ArgumentException.
					_menu_list.Add (param._man_id, param);	
				}
			}
		}

		public int GetTrainingMenuNum(int a_menu)
		{
			int ret = 0;
			// Linear count over all owned entries; for the example above, menu 2 gives 2.
			foreach (TrainingMenu val in _menu_list.Values) {
				if (val._menu == a_menu) {
					ret++;
				}
			}
			return ret;
		}

		public class TrainingMenu
		{
			public int _man_id;
			public int _menu;
			public DateTime _get_time;

			public TrainingMenu()
			{
			}
			
			/// <summary>
			/// Builds one entry from a dictionary whose get_time is a date string instead of the
			/// seconds count used by InitMetaData.
			/// </summary>
			public TrainingMenu(Dictionary<string,System.Object> a_data)
			{
				this._man_id = int.Parse (a_data["man_id"].ToString());
				this._menu = int.Parse (a_data["menu"].ToString());
				this._get_time = TimeManager.String2DateTime (a_data["get_time"].ToString());
			}
		}
	}
}
