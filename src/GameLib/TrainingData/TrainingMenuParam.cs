/*
 * Holds the master parameters for one training menu, read from a local database row. Its six stat
 * values live in the _param dictionary under keys 0 to 5, and the named properties read and write
 * those keys.
 */
using System;
using System.Collections.Generic;

namespace GameLib.TrainingData
{
	public class TrainingMenuParam
	{
		public int					_menu = -1;
		public int					_type = -1;
		public string				_menu_name = "なし";
		public string				_menu_text = "なし";
		/// <summary>
		/// Key mapping: shoot 0, dribble 1, pass 2, technic 3, stamina 4, recovery 5.
		/// </summary>
		public int					_shoot { 
			get{ 
				return _param[0];
			} 
			set{ 
				_param[0] = value;
			} 
		}
		public int					_dribble {
			get { 
				return _param[1];
			} 
			set {
				_param[1] = value;
			}
		}
		public int					_pass {
			get { 
				return _param[2];
			} 
			set {
				_param[2] = value;
			}
		}
		public int					_technic {
			get { 
				return _param[3];
			}
			set {
				_param[3] = value;
			}
		}
		public int					_stamina {
			get { 
				return _param[4];
			}
			set {
				_param[4] = value;
			} 
		}
		public int					_recovery {
			get {
				return _param[5];
			}
			set {
				_param[5] = value;
			}
		}
		/// <summary>
		/// Field initializers run before the constructor body, so the stat setters always have a
		/// dictionary to write to. Both constructor branches set all six keys, so the getters find
		/// them.
		/// </summary>
		public Dictionary<int, int> _param = new Dictionary<int, int>();
		public string		 _ssp_name = string.Empty;
		public int		 		_sale_price = -1;
		public int					_sort_lv = -1;
		public int					_sort_type = -1;

		private TrainingMenuParam()
		{
		}

		public TrainingMenuParam(Dictionary<string,System.Object> a_data)
		{
			// A row with "menu" must also carry every other key except "sale_price", or the
			// indexer throws. Each numeric value must parse as an int.
			if (a_data.ContainsKey ("menu")) {
				_menu = int.Parse(a_data ["menu"].ToString());
				_type = int.Parse(a_data ["type"].ToString());
				_menu_name = a_data ["menu_name"].ToString();
				_menu_text = a_data ["menu_text"].ToString();
				_shoot = int.Parse (a_data ["shoot"].ToString());
				_dribble = int.Parse (a_data ["dribble"].ToString());
				_pass = int.Parse (a_data ["pass"].ToString());
				_technic = int.Parse (a_data ["technic"].ToString());
				_stamina = int.Parse (a_data ["stamina"].ToString());
				_recovery = int.Parse (a_data ["recovery"].ToString());
                _ssp_name = a_data["ssp_name"].ToString();
				// The sale price is optional and stays at -1 when it is absent.
				if (a_data.ContainsKey("sale_price")) {
					_sale_price = int.Parse (a_data ["sale_price"].ToString());
				}
				_sort_lv = int.Parse (a_data ["sort_lv"].ToString());
				_sort_type = int.Parse (a_data ["sort_type"].ToString());
			} else {
				// A row without "menu" only zeroes the six stats; the ids, names and sort keys
				// keep their defaults of -1 and "なし".
				_shoot = 0;
				_dribble = 0;
				_pass = 0;
				_technic = 0;
				_stamina = 0;
				_recovery = 0;
			}
		}
	}
}
