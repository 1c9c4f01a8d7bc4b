/*
 * Fills the game record screen. InitItemList hides the scroll bar and asks the record object to
 * load its data over HTTP. Init then passes the record to the user, league, item and skill
 * sections and rescales the bar.
 */
using UnityEngine;
using Data;

namespace GameRecord
{
	public class GameRecordInfoList : MonoBehaviour
	{
		[SerializeField]
		private ScrollControlList			_scroll_list; // スクロールリスト

		[SerializeField]
		private GameObject					_parent; // 親オブジェクト
		[SerializeField]
		private GameRecordUserInfo			_record_user; // ユーザー情報
		[SerializeField]
		private GameRecordLeagueInfo		_record_league; // リーグ情報
		[SerializeField]
		private GameRecordSkillInfo			_record_skill; // スキル情報
		[SerializeField]
		private GameRecordItemInfo 			_record_item; // アイテム情報

		private string						_ctrl_key; // コントロールキー

		/// <summary>
		/// アイテムリスト初期化
		/// </summary>
		public void InitItemList (HttpLoader a_http_loader, StdRecord std_record)
		{	
			// The bar is hidden while the record loads and has no content yet; a list without a
			// bar skips this.
			ScrollControlListBar list_bar = _scroll_list.GetBar();
			if( list_bar != null )
			{
				list_bar.SetBarActive( false );
			}

			// 記録を取得
			std_record.LoadRecordData(this, a_http_loader, 
			                          () => {
			});
		}

		// 初期化
		public void Init(StdRecord std_record)
		{
			// ユーザー情報を設定
			_record_user.SetUserData(std_record);
			// リーグ情報を設定
			_record_league.SetLeagueData(std_record);
			// アイテム情報を設定
			_record_item.SetItemData(std_record);
			// スキル情報を設定
			_record_skill.SetSkillData(std_record);
			// スケールの調整
			ScrollControlListBar list_bar = _scroll_list.GetBar();
			// The scale is set only after all four sections are filled, so it reflects the final
			// content.
			if( list_bar != null )
			{
				list_bar.SetScale();
			}
		}
	}
}
