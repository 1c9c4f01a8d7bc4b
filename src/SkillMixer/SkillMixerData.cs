using System;

namespace SkillMixer {
	public  class MixerSkillData {

		public int _num;
		public SkillData _skill_data = new SkillData();

	}

	/// <summary>
	///  スキル錬成画面にサーバ通信で取得したパラメータ用クラス
	/// </summary>
	public class GetResponseData {

		// ドリームキャスト使用開放に必要なハート数
		public int _use_heart_num;			

		// 無料で錬成合成を行使用した回数
		public int _free_num;	

		// 成功基準値(-1から+1の値)
		public int _success_rate_base;	

		// 値を取得した日時
		private DateTime _setDataDate;

		/// <summary>
		/// The time is truncated to the hour, so 14:37:52 is stored as 14:00:00.
		/// </summary>
		public GetResponseData(){
			_use_heart_num = 0;
			_free_num = 0;
			_success_rate_base = 0;

			// 日付セット
			_setDataDate = TimeManager.GetNowDateTime(false);
			// 秒を0秒にするために減算
			_setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
			// 分を0分にするために減算
			_setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);

		}
		/// <summary>
		/// Initializes a new instance of the <see cref="SkillMixer.GetResponseData"/> class.
		/// </summary>
		/// <param name="meta_obj">当データmetaに設定された配列.</param>
		public GetResponseData(object meta_obj) {

			
			string metaStr = meta_obj.ToString();			// 取得するmetaの型がobjectのため文字列に変換			
			// The meta is tab-separated, with fields 1 to 3 holding the free count, the heart
			// count and the base rate. Field 0 is not read.
			string[] m_temp = metaStr.Split('\t');				// 取得するmetaの値をタブで分ける

			// 値の取得
			_free_num = int.Parse(m_temp[1]);
			_use_heart_num = int.Parse(m_temp[2]);
			_success_rate_base = int.Parse(m_temp[3]);

			// 日付セット
			_setDataDate = TimeManager.GetNowDateTime(false);
			// 秒を0秒にするために減算
			_setDataDate = _setDataDate.AddSeconds(-_setDataDate.Second);
			// 分を0分にするために減算
			_setDataDate = _setDataDate.AddMinutes(-_setDataDate.Minute);

		}

		/// <summary>
		/// 日付比較:同じ時間(HH:00:00)かどうか
		/// </summary>
		/// <returns><c>true</c> if this instance is valid; otherwise, <c>false</c>.</returns>
		public bool IsValid(){

			// 日付が違っていたら、データ取得しなおし
			DateTime now_date_time = TimeManager.GetNowDateTime(false);
			TimeSpan elapsed = now_date_time - _setDataDate;
			double displacement = elapsed.TotalHours;
			// Valid only while less than an hour has passed since the hour mark. For example, a
			// value set at 14:00 expires at 15:00.
			if( (int)displacement != 0 ) return false;

			return true;

		}
		
	}

}
