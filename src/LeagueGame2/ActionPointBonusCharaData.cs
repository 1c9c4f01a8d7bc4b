/*
 * Parses one comma-separated record into a character id, pose and costume.
 */
using UnityEngine;

namespace LeagueGame2
{
	//--------------------------------
	// アクションポイントボーナスキャラデータ.
	//--------------------------------
	public class ActionPointBonusCharaData
	{
		public int _chara_id = 0;						// キャラID.
		public int _pose = 0;							// ポーズ.
		public int _costume = 0;						// コスチューム.

		//--------------------
		// [初期化].
		//--------------------
		public ActionPointBonusCharaData() {}

		//--------------------
		// [文字列データセット].
		//--------------------
		// " 1296,13,40003,1 " のデータをいれる形式.
		public void SetData_fromString(string value_str)
		{
			ResStrParser str_data = new ResStrParser();
			str_data.ImportString(value_str);

			// The first value is read into a local and dropped; only the three values after it are
			// kept.
			int cnt = 0;
			cnt = str_data.GetValInc<int>(cnt);
			// The remaining values are read in order, so the record must list id, pose, then
			// costume.
			_chara_id = str_data.GetValInc<int>(_chara_id);
			_pose = str_data.GetValInc<int>(_pose);
			_costume = str_data.GetValInc<int>(_costume);
		}
	}
}
