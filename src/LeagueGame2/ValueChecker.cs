/*
 * Keeps a complemented copy of watched int and float values, so a later check can tell whether a
 * live field still matches its last recorded value. Owners call SetValue on each change and
 * UpdateCheck with the current value. A mismatch flags the key and appends to the error message,
 * and IsValueError reports whether any key is flagged.
 */
using System;
using System.Collections.Generic;

namespace LeagueGame2
{
	/// <summary>
	/// ハッキング対策のチェッカー.
	/// </summary>
	public class ValueChecker
	{
		private string _error_msg;
		/// <summary>
		/// バリュー管理.
		/// </summary>
		private Dictionary<string, DATA> _val_map = new Dictionary<string, DATA>();

		/// <summary>
		/// チェック用データ.
		/// </summary>
		public class DATA
		{// public
			public Type _value_type;
			public Object _value;
			public bool _is_error;
			
			public DATA()
			{
				_is_error = false;
			}

			/// <summary>
			/// 現在の値を反転させて保存.
			/// </summary>
			public void SetValue(Object val)
			{
				// Only Int32 and float are stored, and other types leave the entry unchanged. An
				// int 5 is kept as -6, and a float's bits are complemented as an Int32.
				if(val.GetType() == typeof(Int32))
				{
					_value = ~(Int32)val;
					_value_type = typeof(Int32);
				}
				else if(val.GetType() == typeof(float))
				{
					int int_val = BitConverter.ToInt32(BitConverter.GetBytes((float)val), 0);
					_value = ~int_val;
					_value_type = typeof(float);
				}
			}

			/// <summary>
			/// 値を取得(反転を戻して).
			/// </summary>
			public Object GetValue()
			{
				if(_value_type == typeof(Int32))
				{
					return ~(Int32)_value;
				}
				else if(_value_type == typeof(float))
				{
					Int32 int_val = ~(Int32)_value;
					float val = BitConverter.ToSingle(BitConverter.GetBytes(int_val), 0);
					return val;
				}
				// An entry with no stored type reads as a boxed int 0.
				return 0;
			}
		}

		/// <summary>
		/// 値を設定.
		/// </summary>
		public void SetValue(string key, Object val)
		{
			DATA data;
			if(_val_map.ContainsKey(key))
			{
				data = _val_map[key];
			}
			else
			{
				data = new DATA();
				_val_map.Add(key, data);
			}
			data.SetValue(val);
		}

		/// <summary>
		/// 値の誤差判定.
		/// </summary>
		public bool IsValueError()
		{
			foreach(KeyValuePair<string, DATA> item in _val_map)
			{
				if (item.Value._is_error) return true;
			}
			return false;
		}

		/// <summary>
		/// 比較チェック.
		/// </summary>
		public void UpdateCheck(string key, Object val)
		{
			if(!_val_map.ContainsKey(key))
			{
				return;
			}
			DATA data = _val_map[key];
			// A flagged key is not checked again, so each key adds at most one message.
			if(data._is_error) return;

			Object data_val = data.GetValue();
            // Equals on boxed values also compares types, so a float passed for an int key counts
            // as a mismatch.
            if (data_val.Equals(val) == false)
            {
                data._is_error = true;
				_error_msg += string.Format("[{0}:{1}!={2}]", key, data_val, val);
			}
		}

		public string GetErrorMsg()
		{
			return _error_msg;
		}
	}
}
