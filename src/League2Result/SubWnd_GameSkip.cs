/*
 * Fills the game skip result window with the skip ticket's name, remaining count and icon. It also
 * shows the first joined reward, with a button that opens its detail window, and a
 * return-to-league button that is wired but left hidden. It attaches an empty DummyAnim receiver
 * to the motion object when one exists and turns on the footer.
 */
using GameLib;
using UnityEngine;

namespace League2Result
{
	public class SubWnd_GameSkip : SubWnd
	{
	    private Coroutine _anim_coroutine = null;
	    private RentalPointItem _rental_point_item = null;

	    public override void StartWnd()
        {
			League2ResultDataI	result_data		= _root.GetLeagueResultData();

			// アイテム情報の取得
			UserItemHolder		holder			= Singleton<UserItemHolder>.GetInstance();
			ItemManager.ItemData	item_data	= ItemManager.GetItemData((int)ItemManager.ITEM_ID.GAME_SKIP_ITEM);
			int					num_skip_ticket	= holder.GetItemNum( ((int)ItemManager.ITEM_ID.GAME_SKIP_ITEM).ToString() );
	
			// アイテムの名前、説明、画像
			Common.SetFindTextVal2( gameObject, "motion/animation_root1/ticket/text_skip_ticket", item_data._item_name );
			Common.SetFindTextVal2( gameObject, "motion/animation_root1/ticket/text_skip_ticket 2", "残り" + num_skip_ticket.ToString() );
			ObjectIcon	icon = Common.GetFindGameObj_formPath( gameObject, "motion/animation_root1/ticket/Icon" ).GetComponent<ObjectIcon>();
			icon.SetIcon(
						ObjectIcon.TYPE.ITEM,
						ObjectIcon.SIZE.SIZE_76,
						(int)ItemManager.ITEM_ID.GAME_SKIP_ITEM,
						0,
						0,
						ObjectIcon.FRAME.NOT_TOUCH );


			// ゲームスキップは無条件になったので、
			// 条件設定シーンなしにした
			if ( Common.GetFindGameObj_formPath( gameObject, "motion" ) != null )
			{
				// DummyAnim only defines an empty OnAnimationFinishEndSet, giving animation events
				// that call that name on this object a receiver.
				DummyAnim	dummy_anim = Common.Add_OR_GetComponent<DummyAnim>( Common.GetFindGameObj_formPath( gameObject, "motion" ) );
			}
		
			// 報酬獲得系の処理
			RewardNode		reward_data		= result_data.CreateRewardItemJoinAllList()[ 0 ];
			// Only the first reward of the joined list is used, so the list must hold at least one
			// entry; the wrapper is captured by the button's handler below.
			Main_League2Result.WorkRewardData	wrd	= new Main_League2Result.WorkRewardData( Main_League2Result.WorkRewardData.TYPE.JOIN, reward_data );
			GameObject		reward_root_obj	= Common.GetFindGameObj_formPath( gameObject, "motion/animation_root3/reward/reward_icon" );
			GameObject		icon_obj		= Common.GetFindGameObj_formPath( reward_root_obj, "Icon(96x96)" );
			ObjectIcon		reward_icon		= icon_obj.GetComponent<ObjectIcon>();
			int[]			slot_param		= reward_data.CreateIconIdAry();
			// slot_param[0] is the icon id, and [1] and [2] fill the pose and costume positions;
			// the same id is also used below to look up the item name, whatever the reward type.
			reward_icon.SetIcon( reward_data.GetObjIconType(), ObjectIcon.SIZE.SIZE_76, slot_param[0], slot_param[1], slot_param[2], ObjectIcon.FRAME.TOUCH );
			
			// 報酬名をセット
			ButtonAction	reward_confirm_button	= Common.Add_OR_GetComponent<ButtonAction >( reward_root_obj );
			BoxCollider2D	icon_collider			= Common.Add_OR_GetComponent<BoxCollider2D>( reward_root_obj );
			ItemManager.ItemData	item_data_reward	= ItemManager.GetItemData( slot_param[0] );
			int									item_num		= reward_data._num;
			Common.SetFindTextVal2( gameObject, "motion/animation_root3/reward/_dytext_owner_name", item_data_reward._item_name + "×" + item_num );
			
			reward_confirm_button.SetPlaySe( "se_0001" );
			reward_confirm_button.SetActionFunction(
					delegate()
					{
						_root.SetRewardWindow( wrd );
					}
				);

			// 「リーグへもどる」ボタン	
			GameObject	return_league_btn			= Common.GetFindGameObj_formPath( gameObject, "motion/btn_return_league" );
			// Hidden even though its handler is set below; nothing in this method shows it.
			return_league_btn.gameObject.SetActive(false);
			ButtonAction	return_league_button		= Common.Add_OR_GetComponent<ButtonAction>( return_league_btn );
			return_league_button.SetActionFunction(
					delegate()
					{
						_root.MoveNextScene( "league2_select" );
					}
				);
			
            _root.ActiveFooter();
        }
        // =============================================↓仮演出↓
        private class DummyAnim : MonoBehaviour
        {
            private void OnAnimationFinishEndSet()
            {
            }
		}
	}
}
