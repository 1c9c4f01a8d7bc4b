/*
 * Holds one league comment record filled from a dictionary, plus the action categories a comment
 * can refer to.
 */
using UnityEngine;
using System.Collections.Generic;

using static StdChara;


namespace League {
	// リーグで使用するコメントデータ
	public class LeagueCommentData {
		public int _type_id;				// コメントタイプ
		public int _chara_id;				// コメントしたキャラのID
		public int _target_chara_id;		// コメント対象のキャラID
		public string _my_comment;			// 自分のコメント
		public string _target_comment;		// 対象のコメント
		public string _demo_id;				// デモID

		// コンストラクタ
		public LeagueCommentData() {
			_type_id = -1;
			_chara_id = -1;
			_target_chara_id = -1;
			_my_comment = string.Empty;
			_target_comment = string.Empty;
			_demo_id = string.Empty;
		}


		/// <summary>
		/// Copies each key that exists without a null check: a null int value throws on unboxing,
		/// while a null string value sets the field to null in place of its empty default.
		/// </summary>
		public void SetCommentData( Dictionary<string, object> a_comment_data ) {
			if(a_comment_data.ContainsKey("type_id") == true)			{	_type_id = (int)a_comment_data["type_id"];			}
			if(a_comment_data.ContainsKey("chara_id") == true)			{	_chara_id = (int)a_comment_data["chara_id"];		}
			if(a_comment_data.ContainsKey("target_chara_id") == true)	{	_target_chara_id = (int)a_comment_data["target_chara_id"];		}
			if(a_comment_data.ContainsKey("my_comment") == true)		{	_my_comment = (string)a_comment_data["my_comment"];	}
			if(a_comment_data.ContainsKey("target_comment") == true)	{	_target_comment = (string)a_comment_data["target_comment"];	}
			if(a_comment_data.ContainsKey("demo_id") == true)			{	_demo_id = (string)a_comment_data["demo_id"];		}
		}

		public enum ACTION_TYPE {
			OTHER = -1,
			PATH,		// ロングパス
			SHOOT,		// シュート
			KEEPER,		// キーパーとの駆け引き
			DRIBLE,		// ドリブル
			CUT,		// カット

			/// <summary>
			/// Count of real actions: PATH to CUT occupy 0 to 4, so NUM is 5, with OTHER outside at
			/// -1.
			/// </summary>
			NUM,		// 数
		};
	}
} // namespace League
