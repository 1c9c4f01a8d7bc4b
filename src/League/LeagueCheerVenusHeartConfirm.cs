/*
 * Checks the held item count against the team boost cost and shows either the enough panel or the
 * lack panel. Only the enough panel wires the cheer button, which applies the boost settings on
 * the league game confirm and closes this dialog.
 */
using UnityEngine;

namespace League {
	/// <summary>
	/// リーグ応援確認
	/// </summary>
	public class LeagueCheerVenusHeartConfirm : ConfirmBase {
		[SerializeField] private LeagueGameConfirm _league_game_confirm;
		[SerializeField] private TextUnit _venus_heart_before_text_unit;
		[SerializeField] private TextUnit _venus_heart_after_text_unit;
		[SerializeField] private TextUnit _venus_heart_need_text_unit;
		[SerializeField] private GameObject _case_enough_venus_heart;
		[SerializeField] private GameObject _case_lack_venus_heart;
		[SerializeField] private ButtonAction _cheer_btn;
			
		public void SetCheerVenusHeartConfirmData() {
			
			//金星力チェック
			int venus_heart_num = Singleton<UserItemHolder>.GetInstance().GetItemNum(1.ToString());
			
			//レンタルボーナス設定.	
			int need_venus_heart_num =  int.Parse(GameLib.Def.GetConstData(GameLib.Def.USE_TOKEN_BOOST_TYPE_TEAM));
			
			// Both panels are hidden first, so reopening the dialog shows only the case that
			// applies now.
			_case_enough_venus_heart.SetActive(false);
			_case_lack_venus_heart.SetActive(false);
			
			//金星力を持っている場合
			if(venus_heart_num >= need_venus_heart_num) {
				//足りている場合
				_case_enough_venus_heart.SetActive(true);
				_venus_heart_before_text_unit.SetText(Common.GetValueCommaStr(venus_heart_num), 0, false);
				// Shows the balance after paying, for example 500 held with a cost of 100 gives
				// 400.
				_venus_heart_after_text_unit.SetText(Common.GetValueCommaStr(venus_heart_num - need_venus_heart_num), 0, false);
				_venus_heart_need_text_unit.SetText(Common.GetValueCommaStr(need_venus_heart_num), 0, false);
			
				//応援ボタンを押してきたら
				_cheer_btn.SetActionFunction(() => {
					_league_game_confirm.SetBoostLeagueGameParam();
					Off();
				});
			} else {
				//足りてない場合
				_case_lack_venus_heart.SetActive(true);
			}
		}

		public override void Off() {
			base.Off();
		}
	}
}
