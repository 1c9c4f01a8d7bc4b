/*
 * Sets up the 11 starting-member icons of a league deck. Each icon is placed, its LeagueCharaUnit
 * is initialised with its character and a touch frame, and a tap action is bound. On a tap, the
 * action clears every cursor, brings the tapped icon and its cursor to the "front" layer, and
 * reports the slot index and character through a DelegateFunc. The deck overload resolves
 * characters through GameMgr and treats every slot as the current user's; SetStartingMemberAction
 * only rebinds the tap actions, and UpdateRentalMemberIcon rebinds them all and then swaps one
 * slot for a rental character. InactiveStartingMemberCursor and SetStartingMemberParam walk the
 * first 11 children of this object, so those children must be the icons in slot order.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class LeagueStartingMember : MonoBehaviour {

		/// <summary>
		/// These sorting values are passed to each icon's Init in SetStartingMember, so they must
		/// be set before that call.
		/// </summary>
		private int _sorting_order = 0;
		private string _layer_name = "Default";
		private string _sorting_name = "middle";

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		public string GetLayerName() { return _layer_name; }
		public void   SetLayerName(string a_layer_name) { _layer_name = a_layer_name; }
		public string GetSortingName() { return _sorting_name; }
		public void   SetSortingName(string a_sorting_name) { _sorting_name = a_sorting_name; }
		public int GetSortingOrder() { return _sorting_order; }
		public void SetSortingOrder(int a_sorting_order) { _sorting_order = a_sorting_order; }


		/// <summary>
		/// Called on an icon tap with the slot index (0 to 10) and that slot's character data.
		/// </summary>
		public delegate void DelegateFunc(int a_chara_idx, StdChara.CharaDataEx a_chara_data );

		//-------------------------------------------------------------
		// レンタルを除いたschara_data取得
		public void SetStartingMember(List<GameObject> a_starting_member, List<Dictionary<string, object>> a_starting_position, Deck2.DeckData a_deck_data, LeagueStartingMember.DelegateFunc a_func = null, GameObject a_parent_obj = null )
		{
			// Every slot gets the current user's id, so in this path every icon gets the TOUCH
			// frame and stays tappable.
			int[] user_id_list = new int[a_deck_data._member_list.Count];
			for( int i = 0;  i < user_id_list.Length ; i++ )
			{
				user_id_list[i] = (int)UserData.GetUserId();
			}
			// The deck needs at least 11 members, because the overload below always reads slots 0
			// to 10.
			StdChara.CharaDataEx[] member_chara_list = new StdChara.CharaDataEx[a_deck_data._member_list.Count];
			for( int i = 0;  i < member_chara_list.Length ; i++ )
			{
				member_chara_list[i] = GameMgr.GetInstance().GetCharaData(a_deck_data._member_list[i]);
			}
			SetStartingMember(a_starting_member, a_starting_position, user_id_list, member_chara_list, a_func, a_parent_obj);
		}

		public void SetStartingMember(List<GameObject> a_starting_member, List<Dictionary<string, object>> a_starting_position, int[] a_user_id_list, StdChara.CharaDataEx[] a_chara_list, LeagueStartingMember.DelegateFunc a_func = null, GameObject a_parent_obj = null )
		{
			// The loop always covers 11 slots, so both lists and both arrays must hold at least 11
			// items.
			int i = 11;//見た目は11人だよ
			{
				for( i = 0; i < 11; ++i )
				{
					// Icons are reparented and placed by pos_x/pos_y only when a parent is given;
					// those values must be boxed floats for the casts to succeed.
					if( a_parent_obj != null )
					{
						a_starting_member[i].transform.parent = a_parent_obj.transform;
						a_starting_member[i].transform.localPosition = new Vector3((float)a_starting_position[i]["pos_x"], (float)a_starting_position[i]["pos_y"], 0);
					}
					string position_str = a_starting_position[i]["pos"].ToString();
					GameObject starting = a_starting_member[i];
					LeagueCharaUnit starting_icon = starting.GetComponent<LeagueCharaUnit>();
					StdChara.CharaDataEx wk2 = a_chara_list[i];

					ObjectIcon.FRAME frame = ObjectIcon.FRAME.TOUCH;
					// A slot owned by another user gets the NOT_TOUCH frame, and further down its
					// button is disabled.
					if(a_user_id_list[i] != UserData.GetUserId()){
						frame = ObjectIcon.FRAME.NOT_TOUCH;
					}
					starting_icon.Init(wk2, _layer_name, _sorting_name, _sorting_order, ObjectIcon.SIZE.SIZE_76, frame, i, starting, position_str);

					// 1/30 - SDに合わせて +- 0でやって -1で手前にしておきます。
					Vector3 tmp_pos3 = starting_icon.transform.localPosition;
					starting_icon.transform.localPosition = new Vector3(tmp_pos3.x, tmp_pos3.y, -1f);

					// A circle collider is added on each call; SetStartingMemberAction adds none
					// and relies on the one added here.
					starting_icon.gameObject.AddComponent<CircleCollider2D>();

					// The rate text and the selection cursor start hidden; the child names must
					// match exactly for FindChild to find them.
					GameObject starting_rate = starting.transform.FindChild("Rate(得意補正%:右揃えにしてください)").gameObject;
					starting_rate.SetActive(false);
					GameObject starting_cursor = starting.transform.FindChild("icon_cursor(選択時に表示)").gameObject;
					starting_cursor.SetActive(false);

					ButtonAction btn_act = starting_icon.GetComponent<ButtonAction>();
					// The slot index and character travel in the button's user param because i is
					// declared outside the loop and shared by all closures, so reading it at tap
					// time would give 11.
					Dictionary<string, object> out_param = new Dictionary<string, object>() { { "select_chara_idx", i }, { "select_chara_data",  wk2 } };
					btn_act.SetUserParamObj( out_param );
					// On tap, every cursor is reset first, then this icon and its cursor move to
					// "front" so the name text draws above the others, and then the callback
					// receives the slot and character.
					btn_act.SetActionFunction2((ButtonAction a_btn_act) => {
							InactiveStartingMemberCursor();							

							//キャラ名表示のためにtextboxのレイヤー順序を変えておく
							starting_icon.GetIcon().SetInitSortingLayer("front");
							starting_icon.GetIcon().InitLayer();

							// The cursor is looked up again at tap time instead of reusing the
							// captured reference.
							starting_cursor = starting.transform.FindChild("icon_cursor(選択時に表示)").gameObject;
							starting_cursor.GetComponent<SpriteRenderer>().sortingLayerName = "front";

							starting_cursor.SetActive(true);

							Dictionary<string, object> param = a_btn_act.GetUserParamObj() as Dictionary<string, object>;

							int chara_idx = (int)param["select_chara_idx"];
							StdChara.CharaDataEx data = param["select_chara_data"] as StdChara.CharaDataEx;
		
							Common.Log("select_chara_idx = " + chara_idx + ", select_chara_man_id = " + data._man_id + " touched !!!!!!!");
							
							if( a_func != null )
							{
								a_func(chara_idx, data );
							}

					});

					// The button for another user's slot is disabled after its action is bound.
					if(a_user_id_list[i] != UserData.GetUserId()){
						btn_act._invalid_flg = true;
					}
				}
			}
		}

		// これは引数のデータのアクションだけ上書きする。再生成は行わない。
		public void SetStartingMemberAction(List<GameObject> a_starting_member, List<Dictionary<string, object>> a_starting_position, Deck2.DeckData a_deck_data, LeagueStartingMember.DelegateFunc a_func = null, GameObject a_parent_obj = null )
		{
			// Character data comes from the deck as in SetStartingMember, but icons are not
			// reparented, re-initialised or given colliders; only the rate, cursor and tap action
			// are reset.
			StdChara.CharaDataEx[] member_chara_list = new StdChara.CharaDataEx[a_deck_data._member_list.Count];
			for( int i = 0;  i < member_chara_list.Length ; i++ )
			{
				member_chara_list[i] = GameMgr.GetInstance().GetCharaData(a_deck_data._member_list[i]);
			}
			{
				int i = 11;//見た目は11人だよ
				for( i = 0; i < 11; ++i )
				{
					GameObject starting = a_starting_member[i];
					LeagueCharaUnit starting_icon = starting.GetComponent<LeagueCharaUnit>();
					StdChara.CharaDataEx wk2 = member_chara_list[i];

					GameObject starting_rate = starting.transform.FindChild("Rate(得意補正%:右揃えにしてください)").gameObject;
					starting_rate.SetActive(false);
					GameObject starting_cursor = starting.transform.FindChild("icon_cursor(選択時に表示)").gameObject;
					starting_cursor.SetActive(false);

					ButtonAction btn_act = starting_icon.GetComponent<ButtonAction>();
					Dictionary<string, object> out_param = new Dictionary<string, object>() { { "select_chara_idx", i }, { "select_chara_data",  wk2 } };
					btn_act.SetUserParamObj( out_param );
					btn_act.SetActionFunction2((ButtonAction a_btn_act) => {
							InactiveStartingMemberCursor();							

							//キャラ名表示のためにtextboxのレイヤー順序を変えておく
							starting_icon.GetIcon().SetInitSortingLayer("front");
							starting_icon.GetIcon().InitLayer();

							starting_cursor = starting.transform.FindChild("icon_cursor(選択時に表示)").gameObject;
							starting_cursor.GetComponent<SpriteRenderer>().sortingLayerName = "front";

							starting_cursor.SetActive(true);

							Dictionary<string, object> param = a_btn_act.GetUserParamObj() as Dictionary<string, object>;

							int chara_idx = (int)param["select_chara_idx"];
							StdChara.CharaDataEx data = param["select_chara_data"] as StdChara.CharaDataEx;
		
							Common.Log("select_chara_idx = " + chara_idx + ", select_chara_man_id = " + data._man_id + " touched !!!!!!!");
							
							if( a_func != null )
							{
								a_func(chara_idx, data );
							}

					});
				}
			}
		}

		/**
		 *	スタメンアイコンを外部からupdate、スタメン表示中に行うのみ
		 *	@param
		 *	a_starting_idx	：	更新対象
		 *	a_starting_member	：	スタメンオブジェクト（11人）
		 *	a_starting_position	：	スタメンポジションのデータ（11人分）
		 *	a_chara_data　：	更新キャラデータ
		 *	a_func	：	アイコンタッチ時の挙動（引数スタメンインデックス、キャラデータ）
		 *	
		 *	@return
		 *
		 */
		public void UpdateRentalMemberIcon(int a_starting_idx, List<GameObject> a_starting_member, List<Dictionary<string, object>> a_starting_position, StdChara.CharaDataEx a_chara_data, LeagueStartingMember.DelegateFunc a_func = null) {

			// All 11 actions are rebound from the manager's current deck first, and then the
			// target slot is overwritten; in the reverse order the deck data would replace the
			// rental character's action.
			SetStartingMemberAction(a_starting_member, a_starting_position, ((LeagueManager)CommonManager.Instance).GetDeckData(), a_func, null);

			LeagueCharaUnit starting_icon;
			starting_icon = a_starting_member[a_starting_idx].GetComponent<LeagueCharaUnit> ();

			starting_icon.UpdateIcon (a_chara_data, a_starting_position [a_starting_idx] ["pos"].ToString ());
			starting_icon.SetManId (-1);
			starting_icon.SetRentalCharaData (a_chara_data);

			ButtonAction btn_act;
			btn_act = starting_icon.GetComponent<ButtonAction> ();
			// The user param carries the rental character, so a tap on this slot reports the
			// rental character instead of the deck member.
			Dictionary<string, object> out_param = new Dictionary<string, object>() { { "select_chara_idx", a_starting_idx }, { "select_chara_data",  a_chara_data } };
			btn_act.SetUserParamObj (out_param);
			btn_act.SetActionFunction2((ButtonAction a_btn_act) => {
					InactiveStartingMemberCursor ();							

					//キャラ名表示のためにtextboxのレイヤー順序を変えておく
					starting_icon.GetIcon ().SetInitSortingLayer ("front");
					starting_icon.GetIcon ().InitLayer ();

					// Unlike the loop versions, this action finds the cursor through the list
					// entry at tap time.
					GameObject starting_cursor = a_starting_member [a_starting_idx].transform.FindChild ("icon_cursor(選択時に表示)").gameObject;
					starting_cursor.GetComponent<SpriteRenderer>().sortingLayerName = "front";

					starting_cursor.SetActive (true);

					Dictionary<string, object> param = a_btn_act.GetUserParamObj () as Dictionary<string, object>;

					int chara_idx = (int)param ["select_chara_idx"];
					StdChara.CharaDataEx data = param ["select_chara_data"] as StdChara.CharaDataEx;

					Common.Log ("select_chara_idx = " + chara_idx + ", select_chara_man_id = " + data._man_id + " touched !!!!!!!");

					if (a_func != null) {
						a_func (chara_idx, data);
					}
			});
		}


		// Starting用表示パラメータ
		public void SetStartingMemberParam(ObjectIcon.DECK_PARAM a_param)
		{
			int i = 11;//見た目は11人だよ
			{
				for( i = 0; i < 11; ++i )
				{
					// This assumes the first 11 children of this object are the starting icons, in
					// slot order.
					GameObject starting = transform.GetChild(i).gameObject;
					LeagueCharaUnit starting_icon = starting.GetComponent<LeagueCharaUnit>();

					starting_icon.SetParam(a_param);

					GameObject param_field = starting_icon.GetIcon().gameObject;
					// The parameter field's sprite and text move to the "front" layer, the text
					// with order 43, so the shown values draw above the surrounding icons.
					Common.GetFindGameObj(param_field, "Param_field").GetComponent<SpriteRenderer>().sortingLayerName = "front";
					Common.GetFindGameObj_formPath(param_field, "Param_field/_dytext_field_param").GetComponent<TextUnit>().SetSortingLayer("front", 43);

				}
			}
		}

		// League専用のスタメンカーソルを非活性にして、
		// Winするとシェーダーが初期化されてカーソルは非活動のはずなんだけど
		// キーが消えたり、たまに挙動がおかしくなるので初期化処理します。
		public void InactiveStartingMemberCursor()
		{
			// Called at the start of every tap action, so afterwards only the tapped icon sits on
			// "front" with a visible cursor.
			int i = 11;//見た目は11人だよ
			{
				for( i = 0; i < 11; ++i )
				{
					GameObject starting = transform.GetChild(i).gameObject;
					LeagueCharaUnit starting_icon = starting.GetComponent<LeagueCharaUnit>();

					ObjectIcon icon = starting_icon.GetIcon();
					// Each icon returns to the "middle" layer, which matches the default
					// _sorting_name.
					icon.SetInitSortingLayer("middle");
					icon.InitLayer();

					GameObject rate_icon = Common.GetFindGameObj_formPath(icon.gameObject, "position_field/fw");
					GameObject cos_icon = Common.GetFindGameObj_formPath(icon.gameObject, "position_field/mf");
					GameObject spe_icon = Common.GetFindGameObj_formPath(icon.gameObject, "position_field/df");
					GameObject hp_icon = Common.GetFindGameObj_formPath(icon.gameObject, "position_field/gk");

					// The four fw, mf, df and gk marks under position_field each get an offset
					// order of 1 after the layer reset.
					Common.SetOffsetOrder_All(rate_icon, 1);
					Common.SetOffsetOrder_All(cos_icon, 1);
					Common.SetOffsetOrder_All(spe_icon, 1);
					Common.SetOffsetOrder_All(hp_icon, 1);

					GameObject starting_cursor = starting.transform.FindChild("icon_cursor(選択時に表示)").gameObject;
					starting_cursor.SetActive(false);
				}
			}
		}

	}
}
