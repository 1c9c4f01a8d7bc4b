/*
 * Parses a tab-separated training result response into a result code, a token flag, a staff
 * character id and two comma-separated integer lists.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace GameLib.TrainingData
{
	public class TrainingResult
	{
		public int _result = 0;
		public int _token_flg = 0;
		public int _staff_chara_id = 0;
		public List<int> _exe_chara_param;
		public List<int> _param_up;

		public TrainingResult()
		{
		}

		public TrainingResult(System.Object a_data)
		{
			InitMetaData(a_data);
		}
		
		public void InitMetaData(System.Object meta_obj)
		{
			// Field 0 is skipped; fields 1 to 5 are read, so the response must have at least six
			// tab-separated fields.
			string respBody = meta_obj.ToString();
			string[] respBodyArray = respBody.Split ('\t');
			// 各要素を解析
			_result = int.Parse (respBodyArray [1]);
			_token_flg = int.Parse(respBodyArray[2]);
			_staff_chara_id = int.Parse(respBodyArray[3]);

			// For example, "10,12,8" becomes [10,12,8]. The field must be non-empty, since an
			// empty piece fails int.Parse.
			string[] beforeExeCharaParamArray = respBodyArray [4].Split(',');
			_exe_chara_param = new List<int>();

			for(int i = 0; i < beforeExeCharaParamArray.Length; i++)
			{
				_exe_chara_param.Add(int.Parse(beforeExeCharaParamArray[i]));
			}

			string[] paramUpArray = respBodyArray [5].Split(',');
			_param_up = new List<int>();
			for(int i = 0; i < paramUpArray.Length; i++)
			{
				_param_up.Add(int.Parse(paramUpArray[i]));
			}
		}
	}
}
