/*
 * Stores values as strings and reads them back as typed values. ImportString splits a
 * tab-separated line into entries. GetValInc reads them in order using an internal cursor, and
 * GetVal parses one entry by the runtime type of a sample object. Add appends values, with enums
 * stored as their integer, and Clear resets both the list and the cursor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResStrParser
{
	private char _separator = '\t';
	private int _val_index;
	private List<string> _val_list = new List<string>();
	
	public void Add<T>(System.Object val)
	{
		string add_str = string.Empty;
		Type type = val.GetType();

		if(type.IsEnum)
		{
			add_str = ((int)val).ToString();
		}
		else
		{
			add_str = val.ToString();
		}

		this._val_list.Add(add_str);
	}
	
	public string CreateString()
	{
		return string.Empty;
	}
	
	public void Clear()
	{
		_val_list.Clear();
		_val_index = 0;
	}

	public void ImportString(string vales_str)
	{
		// The cursor is left where it was, so call Clear before importing to start reading from
		// entry 0.
		_val_list = new List<string>(vales_str.Split(_separator));
	}

	public T GetValInc<T>(T obj)
	{
		T res = this.GetVal<T>(obj, this._val_index);
		this._val_index++;
		return res;
	}
	
	public T GetVal<T>(T obj, int index)
	{

		// The target type comes from obj's runtime value, so obj must not be null; for example,
		// passing 0 parses the entry as an int.
		Type type = obj.GetType();
		string str = _val_list[index];
		System.Object res = null;
		if(type == typeof(int))
		{
			res = int.Parse(str);
		}
		else if(type == typeof(long))
		{
			res = long.Parse(str);
		}
		else if(type == typeof(float))
		{
			res = float.Parse(str);
		}
		else if(type.IsEnum)
		{
			// Enums are read back from their integer text, matching how Add writes them.
			int str_i = int.Parse(str);
			res = Enum.ToObject(type,str_i);
		}
		else if(type == typeof(DateTime))
		{
			res = TimeManager.String2DateTime2(str);
		}
		else
		{
			res = str;
		}
		

		return (T)res;
	}
}
