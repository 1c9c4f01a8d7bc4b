using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace League
{
	/// <summary>
	/// Confirms spending one league ticket to skip a match and shows the guaranteed join reward.
	/// </summary>
	public class LeagueGameSkipConfirm : MonoBehaviour {

		[SerializeField]
		private SpriteRenderer _ticket_icon_sprite_renderer = null;
		[SerializeField]
		private TextUnit _ticket_name_text_unit = null;
		[SerializeField]
		private TextUnit _ticket_rem_text_unit = null;
		[SerializeField]
		private TextUnit _ticket_count_text_unit = null;
		[SerializeField]
		private TextUnit _ticket_explain_text_unit = null;
		[SerializeField]
		private ObjectIcon _reward_icon = null;
		[SerializeField]
		private TextUnit _reward_name_text_unit = null;
		[SerializeField]
		private TextUnit _reward_explain_text_unit = null;

		[SerializeField]
		private GameObject _obj_case_enough_ticket = null;
		[SerializeField]
		private GameObject _obj_case_lack_ticket = null;

		public void SetGameSkipConfirmData(DivisionData a_division_data)
		{
			ItemManager.ItemData item_data = ItemManager.GetItemData(ItemManager.ItemId.SP_LEAGUE_TICKET);
			int num = Singleton<UserItemHolder>.GetInstance ().GetItemNum (((int)ItemManager.ItemId.SP_LEAGUE_TICKET).ToString ());
			Dictionary<string, List<GameLib.ObjectData2>> reward_list = a_division_data._reward_list;
			GameObject obj_reward = Common.GetFindGameObj (gameObject, "reward");
			// The reward block starts hidden and is shown only if a guaranteed reward is found, so
			// an absent or null "reward_join" leaves it hidden.
			obj_reward.SetActive (false);
			_ticket_icon_sprite_renderer.sprite = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, (int)ItemManager.ItemId.SP_LEAGUE_TICKET), 0);
			_ticket_name_text_unit.SetText(item_data._item_name, 0, false );
			_ticket_count_text_unit.SetText("残り" + Common.GetValueCommaStr(num), 0, false );
			_ticket_explain_text_unit.SetText(item_data._item_name + "を1枚使用して試合スキップすることが出来ます。", TextUnit.TEXT_POSITION.CENTER, false );
			// 報酬詰め
			if(reward_list.ContainsKey("reward_join") && reward_list["reward_join"] != null)
			{
				// At most the first two "reward_join" entries are examined; a second guaranteed entry
				// replaces the first one's icon and texts.
				for(int i=0;i<reward_list["reward_join"].Count && i<2;++i)
				{
					GameLib.ObjectData2 reward = reward_list["reward_join"][i];
					// Only rewards with probability 10000 are shown, icon, name and explanation alike.
					if(reward._probability == 10000)
					{
						obj_reward.SetActive (true);

						switch(reward._type)
						{
						case 1: // キャラ
							_reward_icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_76, reward._id, reward._chara_pose, reward._chara_costume, ObjectIcon.FRAME.NOT_TOUCH );
							int rarity = -1; 
							if (reward._extra != -1)
							{ 
								rarity = reward._extra;
							}
							if (rarity != -1)
							{
								_reward_icon.SetRarity(rarity, 1);
							}
							break;
						case 2: // アイテム
							_reward_icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_76, reward._id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH );
							break;
						case 3: // G
							_reward_icon.SetIcon(ObjectIcon.TYPE.G, ObjectIcon.SIZE.SIZE_76, -1, 0, 0, ObjectIcon.FRAME.NOT_TOUCH );
							break;
						}
						_reward_name_text_unit.SetText(reward._item_data._item_name + "×" + reward._num, 0, false );
						_reward_explain_text_unit.SetText(reward._item_data._item_text, 0, false );
					}
				}
			}

			// Both cases are reset first so exactly one of them is active after each call.
			_obj_case_enough_ticket.SetActive (false);
			_obj_case_lack_ticket.SetActive (false);
			if (num >= 1) {
				_obj_case_enough_ticket.SetActive (true);
				ButtonAction btn_game_skip = Common.GetFindGameObj (_obj_case_enough_ticket, "btn_gameskip").GetComponent<ButtonAction> ();
				// The ids are captured when the screen is set up, so a later call replaces the
				// action with the new division's ids.
				btn_game_skip.SetActionFunction(delegate() { StartCoroutine(UpdateLeagueGameSkip(a_division_data._league_id, a_division_data._division_id)); });
			} 
			else {
				_obj_case_lack_ticket.SetActive (true);
				Common.SetFindTextVal (_obj_case_lack_ticket, "text", item_data._item_name + "が足りません", 0);
			}
		}

		IEnumerator UpdateLeagueGameSkip (int a_league_id, int a_division_id)
		{
			// The button is disabled before the request so repeated taps cannot start a second
			// skip; nothing re-enables it in this method.
			ButtonAction btn_game_skip = Common.GetFindGameObj (_obj_case_enough_ticket, "btn_gameskip").GetComponent<ButtonAction>();
			btn_game_skip._invalid_flg = true;
			HttpLoader scene_loader = new HttpLoader ();
			Dictionary<string, object> query1 = new Dictionary<string, object>();
			query1["league_id"] 	= a_league_id;
			query1["division_id"]	= a_division_id;
			scene_loader.Startup();
			scene_loader.AddRequest("php1", Common.GetWebServerURL("web/league/exe_result_league_game_skip.php"), query1 );
			scene_loader.StartRequest();
			// Polls once per frame until every queued request has completed; there is no timeout
			// here.
			while( !scene_loader.IsCmpAll() ) 
			{
				yield return 0;
			}
			Dictionary<string,object> result1 = scene_loader.GetResponceData("php1");

			// Both holders are filled from the same response before the matching data is read
			// below, since the scene choice depends on what this call stored.
			StdLeague.SetLeagueGameSkipDBList (result1);
			StdLeagueResult.SetLeagueResultDBData (result1);

			// ゲームスタート演出再生
			LeagueMatchingData league_matching_data = StdLeague.GetLeagueMatchingData();
			// The story scene plays only when the GAME_START entry exists, is non-empty and is not
			// "-1"; any other value loads "league_result" directly.
			if(league_matching_data._adv_id.ContainsKey(StdLeague.ADV_TYPE.GAME_START) && !string.IsNullOrEmpty(league_matching_data._adv_id[StdLeague.ADV_TYPE.GAME_START])
			   && league_matching_data._adv_id[StdLeague.ADV_TYPE.GAME_START] != "-1")
			{
				Adv.StdAdv.LoadLevel(league_matching_data._adv_id[StdLeague.ADV_TYPE.GAME_START], "league_result", 0.2f, -0.2f);
			}
			else
			{
				SingletonMonoBehaviour2<FadeManager>.instance.LoadLevel("league_result", 0.2f, -0.2f);
			}
		}
	}
}
