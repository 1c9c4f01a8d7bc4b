/*
 * Shows the result dialog for a scenario choice: Init activates only the good or the bad panel,
 * sets both close buttons to call Off, and fills the shown panel's text. The message is taken from
 * a fixed table for the result, with each "＠" turned into a line break and "#NAME#" replaced by
 * the owner's name. The callback given to Init is passed on to SetFunctionDisable, and Init ends
 * by calling Off.
 */
namespace Adv
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// アドバンス用選択肢結果ダイアログ.
	/// </summary>
	public class ConfirmAdvChoiceResult : ConfirmBase 
	{
		// 結果.
		public enum RESULT
		{
			GOOD,
			BAD,
		}

		[SerializeField] private GameObject _obj_good = null;
		[SerializeField] private GameObject _obj_bad = null;

		[SerializeField] private ButtonAction _good_button = null;
		[SerializeField] private ButtonAction _bad_button = null;

		[SerializeField] private TextUnit _good_text = null;
		[SerializeField] private TextUnit _bad_text = null;

		// メッセージデータ.
		private Dictionary<RESULT, string> MESSAGE_DATA = new Dictionary<RESULT, string>{
			{RESULT.GOOD, "おめでとうございます！＠さすが、#NAME#さんですね。＠また一歩、前進しちゃいましたよ♪"},
			{RESULT.BAD, "#NAME#さん、残念でした…＠シナリオの選択肢はくりかえし挑戦できますので、＠今度は良い答えを選んであげてくださいね。"},
		};

		// 結果.
		private RESULT _result = RESULT.GOOD;


		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(RESULT a_result, DelegateFunc a_func)
		{
			// 押した結果を保存.
			_result = a_result;

			SetFunctionDisable(a_func);

			// 結果表示.
			_obj_good.SetActive(_result == RESULT.GOOD);
			_obj_bad.SetActive(_result == RESULT.BAD);

			// 閉じるボタンの設定.
			_good_button.SetDecisionState(ButtonAction.State.NONE);	// 選択状態.
			_good_button.SetActionFunction(()=>{ Off(); });
			_bad_button.SetDecisionState(ButtonAction.State.NONE);	// 選択状態.
			_bad_button.SetActionFunction(()=>{ Off(); });

			// テキストの改行処理.
			string message = MESSAGE_DATA[_result];
			// Example: "A＠B" becomes "A\nB"; the name is inserted after the breaks are placed.
			message = message.Replace("＠", "\n");
			message = message.Replace("#NAME#", UserData.GetOwnerName());	// ニックネーム反映.

			// テキスト変更.
			if(_result == RESULT.GOOD)
			{
				_good_text.SetText(message);
			}
			else
			{
				_bad_text.SetText(message);
			}

			Off();
		}


		#region MonoBehaviourメソッド.
		/// <summary>
		/// 初期化.
		/// </summary>
		void Awake () 
		{
			base.Awake();
		}


		/// <summary>
		/// 開始.
		/// </summary>
		void Start () 
		{
			base.Start();
		}
		

		/// <summary>
		/// 更新.
		/// </summary>
		void Update () 
		{
			base.Update();
		}
		#endregion
	}
}
