/*
 * Draws a debug panel every GUI frame for building and sending a present request. The type
 * buttons, category buttons, scroll lists, rarity buttons and count box each write one of the
 * _query_* fields. On the next frame OnGUI reads those fields to build the summary text and the
 * request payload. The category chosen decides which main list and which sub list are drawn. The
 * two sub lists share one scroll position. A separate button posts an empty request to a fixed
 * delete script.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

// デバッグ用プレゼント送信クラス
public class DebugPresent : DebugInputBase
{
	/// <summary>
	/// Set only by the 一般 and 運営 buttons. The summary and the send button appear only while it
	/// equals one of those two constants.
	/// </summary>
	private int _query_present_type;


	
	/// <summary>
	/// Created in Start and used for every rect and font size in OnGUI. Positions are given at the
	/// standard window size and font sizes are multiplied by its scale rate.
	/// </summary>
	private GuiScaler _gui_scaler;
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 400;

	/// <summary>
	/// Endpoint path for the send request, passed through Common.GetWebServerURL.
	/// </summary>
	[SerializeField]
	private string _url = string.Empty;


	// クエリのobject_type
	private int _query_object_type = GameDefine.PRESENT_OBJECT_TYPE_ITEM;
	// クエリのobject_id
	private string _query_object_id = "1";
	// クエリのobject_num
	private int _query_object_num = 1;
	// クエリのobject_extra
	private int _query_object_extra = -1;		// ここはキャラのレア度、またはキャラID



	/// <summary>
	/// Step for the main list's arrow buttons. It is recomputed each frame as one seventh of the
	/// viewport height: a 350 viewport gives 50, which is exactly one 50-high row. The initial 10
	/// holds only until a list is drawn.
	/// </summary>
	private float scrol_spped = 10;
	/// <summary>
	/// Step for the costume list's arrows, set to one fifth of its 250 viewport, which is again one
	/// 50-high row. The chara-item sub list uses a fixed 10 per frame instead.
	/// </summary>
	private float scrol_spped_sub = 10;
	//スクロールする位置を入れる変数
	private Vector2 scrollViewVector_main = Vector2.zero;
	/// <summary>
	/// Shared by the costume list and the chara-item list, so the position carries over when
	/// switching between them.
	/// </summary>
	private Vector2 scrollViewVector_sub = Vector2.zero;







	private void Start()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
	}

	private void OnGUI()
	{
		GUIStyle gs = new GUIStyle();
		// The 40-point base size scales with the screen. The smaller 24 and 32 sizes used later
		// follow the same rule.
		gs.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
		gs.normal.textColor = Color.white;


		// The panel origin comes from the base class. internal_y is shifted later, but most
		// widgets below add offsets to _y directly.
		int internal_x = _x;
		int internal_y = _y;


		// ラベル
		Rect rect = _gui_scaler.GetRect(internal_x, internal_y + 2, _labelLabelWidth, 90);
		GUI.Label(rect, _labelText, gs);




		// ボタン情報
		string button_info = null;
		// The whole summary and send block is skipped for any other present type.
		if(_query_present_type == GameDefine.PRESENT_TYPE_NORMAL || _query_present_type == GameDefine.PRESENT_TYPE_RECOVERY)
		{
			// アイテムのとき
			if(_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_ITEM)
			{
				// アイテム
				ItemManager.ItemData data = ItemManager.GetItemData(int.Parse(_query_object_id));
				// When no item matches the id, for example the "-1" set by a category button,
				// button_info stays null and the send button stays hidden.
				if(data != null)
				{
					// Gives, for example, "name × 3" for item id with count 3.
					button_info = data._item_name + " × " + _query_object_num;
				}
			}

			// キャラのとき
			else if(_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_CHARA)
			{
				// For characters the extra field holds the rarity. A leftover -1, or a character
				// id carried over from chara-item mode that is not a rarity, is replaced with 2.
				if(_query_object_extra == -1 || !StdChara.RARITY_NAME.ContainsKey((StdChara.RARITY)_query_object_extra))
				{
					_query_object_extra = 2;
				}

				
				// Splits the numeric object id into the "chara_id", "pose" and "costume" entries
				// read below. The id comes either from the master list (a bare key) or from the
				// costume list (chara id joined with an appearance key).
				Dictionary<string, int> class_dic = StdChara.CharaFormat(int.Parse(_query_object_id));
				GameLib.CharaMasterData master_data_tmp = GameLib.GameMgr.GetInstance().GetCharaMasterData(class_dic["chara_id"]);
				if(master_data_tmp != null)
				{
					// The two-argument overload builds the pose/costume key under which the
					// appearance data is stored.
					string pose_costume = StdChara.CharaFormat(class_dic["pose"], class_dic["costume"]);
					StdChara.AppearanceData appearance_data_tmp = GameLib.GameMgr.GetInstance().GetAppearanceData(class_dic["chara_id"], pose_costume);
					if(appearance_data_tmp != null)
					{
						// 人の名前
						button_info = master_data_tmp._name + "(" + appearance_data_tmp._name + ")" + "\r\n【" + StdChara.RARITY_NAME[(StdChara.RARITY)_query_object_extra] + "】";
					}


					// レア度ボタン
					StdChara.RARITY[] rarity_list = new StdChara.RARITY[]{
						StdChara.RARITY.ROOKIE,
						StdChara.RARITY.ELITE,
						StdChara.RARITY.GENIUS,
						StdChara.RARITY.FANTASISTA,
						StdChara.RARITY.LEGEND,
						StdChara.RARITY.VENUS,
						StdChara.RARITY.S_VENUS
					};
					// The && short-circuits, so rarities above the MAX_CHARA_RARITY constant get
					// no button at all. Their slots, at _y + 140 + i × 50, are simply left empty.
					for(int i = 0; i < rarity_list.Length; i++)
					{
						if((int)rarity_list[i] <= int.Parse(Def.GetConstData(Def.MAX_CHARA_RARITY))
							&& GUI.Button(_gui_scaler.GetRect(internal_x + 95, (_y + 140)+ i * 50,  120, 40), StdChara.RARITY_NAME[rarity_list[i]]))
						{
							// Clicking stores the enum value, which the label shows on the next
							// frame.
							_query_object_extra = (int)rarity_list[i];
						}
					}
				}
			}

			// キャラアイテムのとき
			else if(_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_CHARA_ITEM)
			{
				ItemManager.ItemData chara_item_data_tmp = ItemManager.GetItemData(int.Parse(_query_object_id));
				// In this mode the extra field is the owning character's id. It is set by the
				// chara list overload that takes CharaDataEx. Both lookups must succeed before
				// anything is shown.
				StdChara.CharaDataEx chara_data_tmp = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(_query_object_extra);
				if(chara_item_data_tmp != null && chara_data_tmp != null)
				{
					button_info = "[" + chara_data_tmp._name + "]" + chara_item_data_tmp._item_name + " × " + _query_object_num;
				}
			}




			if(button_info != null)
			{
				// ボタンのstyle
				GUIStyle button_style = new GUIStyle(gs);
				button_style.alignment = TextAnchor.UpperLeft;
				button_style.fontSize = (int)(24 * _gui_scaler.GetScaleRate());
				gs.normal.textColor = Color.white;

				Rect label_rect = _gui_scaler.GetRect(internal_x + 660, (internal_y + 350),  200, 20);
				// Because of the outer check, anything that is not NORMAL here is RECOVERY.
				string present_type = _query_present_type == GameDefine.PRESENT_TYPE_NORMAL ? "[一般]" : "[運営]";
				GUI.Label(label_rect, present_type + "\r\n" + button_info, button_style);


				int button_width = 120;
				Rect button = _gui_scaler.GetRect(internal_x + 1000, (internal_y + 420), button_width, 75);
				if(GUI.Button(button, "プレゼント送信"))
				{
					HttpLoader http_loader = new HttpLoader();	// ここで定義しないと連打すると死ぬ
					// The payload mirrors the current query fields and adds a fixed message tag.
					// Nothing here reads the response.
					Dictionary<string, object> dic = new Dictionary<string, object>();
					dic["present_type"] = _query_present_type;
					dic["object_type"] = _query_object_type;
					dic["object_id"] = _query_object_id;
					dic["object_num"] = _query_object_num;
					dic["object_extra"] = _query_object_extra;
					dic["message"] = "[デバッグコマンド]";
					
					http_loader.Startup();
					// The request goes to _url under the debug request name.
					http_loader.AddRequest(GameDefine.HTTP_REQUEST_NAME_DEBUG, Common.GetWebServerURL(_url), dic, HttpRequest2.SIMPLE_MODE.NONE, true);
					http_loader.StartRequest();
				}
			}
		}




		// 通常ボタン
		if(GUI.Button(_gui_scaler.GetRect(internal_x + 30, (internal_y + 70),  120, 60), "一般"))
		{
			_query_present_type = GameDefine.PRESENT_TYPE_NORMAL;
		}


		// 運営ボタン
		if(GUI.Button(_gui_scaler.GetRect(internal_x + 30 + 130, (internal_y + 70), 120, 60), "運営"))
		{
			_query_present_type = GameDefine.PRESENT_TYPE_RECOVERY;
		}






		// After this shift only the count box reads internal_y, so it lands at _y + 160. The
		// category buttons and lists keep using _y.
		internal_y += 90;
		

		// アイテムボタン
		if(GUI.Button(_gui_scaler.GetRect(internal_x + 400, (_y), 120, 60), "アイテム"))
		{
			_query_object_type = GameDefine.PRESENT_OBJECT_TYPE_ITEM;
			_query_object_id = "-1";
		}


		// キャラボタン
		if(GUI.Button(_gui_scaler.GetRect(internal_x + 400 + 130, (_y), 120, 60), "キャラクタ"))
		{
			_query_object_type = GameDefine.PRESENT_OBJECT_TYPE_CHARA;
			_query_object_id = "-1";
			_query_object_num = 1;
		}

		// キャラアイテムボタン
		if(GUI.Button(_gui_scaler.GetRect(internal_x + 400 + 260, (_y), 120, 60), "キャラアイテム"))
		{
			_query_object_type = GameDefine.PRESENT_OBJECT_TYPE_CHARA_ITEM;
			_query_object_id = "-1";
		}


		// リストボックス
		Rect action_rect = _gui_scaler.GetRect(0,0,0,0);
		Rect action_rect2 = _gui_scaler.GetRect(0,0,0,0);
		float view_height = 0;
		if(_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_ITEM)
		{
			// Copying lets entries be removed without changing the dictionary that
			// GetItemDataArray returns. The removals are collected first because a Dictionary
			// cannot be changed while its keys are being enumerated.
			Dictionary<int, ItemManager.ItemData> tmp_dic = new Dictionary<int, ItemManager.ItemData>(ItemManager.GetItemDataArray());
			List<int> del_list = new List<int>();
			foreach(int i in tmp_dic.Keys)
			{
				// Character-type items and rental points are kept out of the main list. They
				// appear instead in the chara-item sub list.
				if (tmp_dic[i]._item_category == ItemManager.CATEGORY.CHARA_TYPE || i == (int)ItemManager.ITEM_ID.RENTAL_POINT)
				{
					// キャラのデータならば除外
					del_list.Add(i);
				}
			}
			
			// 除外キャラデータ削除
			foreach (int i in del_list)
			{
				tmp_dic.Remove(i);
			}
			
			action_rect = _gui_scaler.GetRect(internal_x + 350, _y + 70, 320, 350);
			// The content height is 50 per entry of the unfiltered item table.
			action_rect2 = _gui_scaler.GetRect(internal_x + 350, _y + 70, 220, ItemManager.GetItemDataArray().Count * 50);
			view_height = ItemManager.GetItemDataArray().Count * 50;
			scrol_spped = (action_rect.height / 7);
			
			// Passing true makes the list use the main scroll position. Rows start at the
			// viewport's own origin.
			CreateLeagueScrollViewItem(true, tmp_dic, action_rect, action_rect2, internal_x + 350, _y + 70, 250, 50);
		}
		else if(_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_CHARA)
		{
			action_rect = _gui_scaler.GetRect(internal_x + 350, _y + 70, 320, 350);
			action_rect2 = _gui_scaler.GetRect(internal_x + 350, _y + 70, 220, GameLib.GameMgr.GetInstance().GetCharaMasterDataArray().Count * 50);

			view_height = GameLib.GameMgr.GetInstance().GetCharaMasterDataArray().Count * 50;
			scrol_spped = (action_rect.height / 7);

			// In character mode this overload takes master data, and a click sets the object id to
			// the character key.
			CreateLeagueScrollViewChara(true, GameLib.GameMgr.GetInstance().GetCharaMasterDataArray(), action_rect, action_rect2, internal_x + 350, _y + 70, 250, 50);
		}
		else if(_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_CHARA_ITEM)
		{
			action_rect = _gui_scaler.GetRect(internal_x + 350, _y + 70, 320, 350);
			action_rect2 = _gui_scaler.GetRect(internal_x + 350, _y + 70, 220, GameLib.GameMgr.GetInstance().GetCharaDataArray().Count * 50);

			view_height = GameLib.GameMgr.GetInstance().GetCharaMasterDataArray().Count * 50;
			scrol_spped = (action_rect.height / 7);

			// In chara-item mode this overload takes CharaDataEx, and a click sets the extra field
			// to the character id rather than the object id.
			CreateLeagueScrollViewChara(true, GameLib.GameMgr.GetInstance().GetCharaDataArray(), action_rect, action_rect2, internal_x + 350, _y + 70, 250, 50);
		}


		// ▲ and ▼ move one step, △ and ▽ move seven steps (one full viewport). Only the upward
		// moves clamp at zero here.
		if(GUI.Button(_gui_scaler.GetRect(internal_x + 410, (_y + 70 + 375),  70, 60), "▲"))
		{
			scrollViewVector_main.y -= scrol_spped;

			if (scrollViewVector_main.y < 0)
				scrollViewVector_main.y = 0;

		}

		if(GUI.Button(_gui_scaler.GetRect(internal_x + 410 + 95, (_y + 70 + 375),  70, 60), "▼"))
		{
			scrollViewVector_main.y += scrol_spped;
		}

		if (GUI.Button(_gui_scaler.GetRect(internal_x + 410 - 95, (_y + 70 + 375), 70, 60), "△"))
		{
			// With a step of 50 this moves 350, one whole viewport.
			scrollViewVector_main.y -= scrol_spped * 7;
			if (scrollViewVector_main.y < 0)
			{
				scrollViewVector_main.y = 0;
			}
		}
		if (GUI.Button(_gui_scaler.GetRect(internal_x + 410 + 190, (_y + 70 + 375), 70, 60), "▽"))
		{
			scrollViewVector_main.y += scrol_spped * 7;
		}



		// 着せ替えの見直し
		if (_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_CHARA)
		{
			Dictionary<string, int> class_dic = StdChara.CharaFormat(int.Parse(_query_object_id));

			// 着せ替えデータが無ければこの処理はスルー
			Dictionary<string, StdChara.AppearanceData> appearance_list = GameLib.GameMgr.GetInstance().GetAppearanceDataArray(class_dic["chara_id"]);
			if (appearance_list != null)
			{
				Rect action_rect_sub = _gui_scaler.GetRect(0, 0, 0, 0);
				Rect action_rect2_sub = _gui_scaler.GetRect(0, 0, 0, 0);
				float view_height_sub = 0;

				action_rect_sub = _gui_scaler.GetRect(internal_x + 350 + 350, _y + 70, 320, 250);
				action_rect2_sub = _gui_scaler.GetRect(internal_x + 350 + 350, _y + 70, 220, appearance_list.Count * 50);

				view_height_sub = appearance_list.Count * 50;
				scrol_spped_sub = (action_rect_sub.height / 5);

				// Passing false makes this list use the shared sub scroll position.
				CreateClothScrollViewChara(false, appearance_list, action_rect_sub, action_rect2_sub, internal_x + 350 + 350, _y + 70, 250, 50);

				if (GUI.Button(_gui_scaler.GetRect(internal_x + 750, (_y + 340), 70, 60), "▲"))
				{
					scrollViewVector_sub.y -= scrol_spped_sub;

					if (scrollViewVector_sub.y < 0)
						scrollViewVector_sub.y = 0;

				}


				if (GUI.Button(_gui_scaler.GetRect(internal_x + 750 + 120, (_y + 340), 70, 60), "▼"))
				{
					scrollViewVector_sub.y += scrol_spped_sub;
					// The clamp is at the content height, which is 50 per appearance entry.
					if (scrollViewVector_sub.y > view_height_sub)
						scrollViewVector_sub.y = view_height_sub;
				}
			}
		}
		else if (_query_object_type == GameDefine.PRESENT_OBJECT_TYPE_CHARA_ITEM)
		{
			Rect action_rect_sub = _gui_scaler.GetRect(0, 0, 0, 0);
			Rect action_rect2_sub = _gui_scaler.GetRect(0, 0, 0, 0);
			float view_height_sub = 0;
			
			// These are the character-type items excluded from the main list. The rental-point
			// item is appended after them.
			Dictionary<int, ItemManager.ItemData> item_data_tmp = ItemManager.GetData_fromCategory(ItemManager.CATEGORY.CHARA_TYPE, -1, true);
			item_data_tmp.Add((int)ItemManager.ITEM_ID.RENTAL_POINT, ItemManager.GetItemData((int)ItemManager.ITEM_ID.RENTAL_POINT));	// レンタル用も追加
			
			action_rect_sub = _gui_scaler.GetRect(internal_x + 700, _y + 70, 300, 250);
			action_rect2_sub = _gui_scaler.GetRect(internal_x + 700, _y + 70, 150, item_data_tmp.Count * 50);
			
			view_height_sub = item_data_tmp.Count * 50;

			CreateLeagueScrollViewItem(false, item_data_tmp, action_rect_sub, action_rect2_sub, internal_x + 700, _y + 70, 250, 50);

			// RepeatButton returns true on every frame it is held, so holding the button scrolls
			// 10 per frame rather than once per click.
			if (GUI.RepeatButton(_gui_scaler.GetRect(internal_x + 700 + 320, (_y + 70), 100, 100), "▲"))
			{
				scrollViewVector_sub.y -= 10f;//スクロールスピード
				
				if (scrollViewVector_sub.y < 0)
					scrollViewVector_sub.y = 0;
				
			}
			
			
			if (GUI.RepeatButton(_gui_scaler.GetRect(internal_x + 700 + 320, (_y + 70 + 150), 100, 100), "▼"))
			{
				scrollViewVector_sub.y += 10f;//スクロールスピード
				if (scrollViewVector_sub.y > view_height_sub)
					scrollViewVector_sub.y = view_height_sub;
			}
		}












			// 個数ボックス
			if (_query_object_type != GameDefine.PRESENT_OBJECT_TYPE_CHARA)
			{
				// The count box is drawn for items and chara items only. Characters always send a
				// count of 1.
				Rect text_rect = _gui_scaler.GetRect(internal_x + 50, (internal_y + 70), 200, 60);
				gs = GUI.skin.textField;
				gs.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
				gs.normal.textColor = Color.white;
				gs.alignment = TextAnchor.LowerRight;
				string query_object_num = ObretiaGUIText.TextField(text_rect, _query_object_num.ToString(), 10, gs);
				// On failure TryParse leaves the count at 0, so it is reset to 1. Empty text,
				// non-digits or a value beyond int range all end up as 1, and the field is drawn
				// again with that value.
				if (!int.TryParse(query_object_num, out _query_object_num))
				{
					_query_object_num = 1;
					ObretiaGUIText.TextField(text_rect, _query_object_num.ToString(), 10, gs);
				}
			}




			// プレゼント削除ボタン
			if (GUI.Button(_gui_scaler.GetRect(internal_x + 20, (_y + 70 + 375), 280, 60), "プレゼント削除（キャラのみ）"))
			{
				Common.Log2("push button!!!!", 1);
				HttpLoader http_loader = new HttpLoader();	// ここで定義しないと連打すると死ぬ
				Dictionary<string, object> dic = new Dictionary<string, object>();

				// The request is posted to a fixed debug script with an empty payload, independent
				// of the selected query fields.
				http_loader.Startup();
				http_loader.AddRequest(GameDefine.HTTP_REQUEST_NAME_DEBUG, Common.GetWebServerURL("web/test/debug_present_delete.php"), dic, HttpRequest2.SIMPLE_MODE.NONE, true);
				http_loader.StartRequest();
			}


	}


	/// <summary>
	/// Draws a scrollable column of item buttons. a_main chooses which scroll position is read and
	/// written back. Each row sits a_height below the previous one, and a click stores the row's
	/// key as the object id.
	/// </summary>
	public void CreateLeagueScrollViewItem(bool a_main, Dictionary<int, ItemManager.ItemData> a_data_list, Rect a_position, Rect a_view_rect, int a_start_x, int a_start_y, int a_width, int a_height)
	{
		var defaultSkin = GUI.skin;
		// The vertical scrollbar style is a copy narrowed to 20, so the skin's own style is left
		// as is.
		var style = new GUIStyle(defaultSkin.verticalScrollbar);
		var style2 = defaultSkin.horizontalScrollbar;
		style.fixedWidth = 20;
		
		if (a_main)
		{
			//スクロールする領域、スクロールバーのスタイル、上下のボタンのスタイルを作って変数に入れる
			//スクロールする領域 →　
			//スクロールされる領域（スクロールするviewぐらいの長さ、スクロールバーのスタイル、上下のボタンのスタイル→今回は必要がないので定義していない）
			//　　　　　　　　　　　　領域・変数　　　　　　　　　画像の大きさ　　　　　　クリックするスクロールバー
			scrollViewVector_main = GUI.BeginScrollView (a_position, scrollViewVector_main, a_view_rect, style2, style);
			
		}
		else
		{
			scrollViewVector_sub = GUI.BeginScrollView (a_position, scrollViewVector_sub, a_view_rect, style2, style);
		}
		
		int num = 0;
		foreach(int key in a_data_list.Keys)
		{
			// The third row (num 2) with a height of 50 starts 100 below a_start_y.
			Rect button = _gui_scaler.GetRect(a_start_x + 10, a_start_y + num * a_height, a_width, a_height);
			if(GUI.Button(button, a_data_list[key]._item_name))
			{
				_query_object_id = key.ToString();
			}

			num++;
		}
		
		GUI.EndScrollView();
		
		
		//スクロールされる領域（以上）
	}
	
	
	/// <summary>
	/// Character variant over master data, keyed by character id. Only PLAYER-type keys get a row,
	/// and num counts only the drawn rows, so no gaps appear.
	/// </summary>
	public void CreateLeagueScrollViewChara(bool a_main, Dictionary<int, GameLib.CharaMasterData> a_data_list, Rect a_position, Rect a_view_rect, int a_start_x, int a_start_y, int a_width, int a_height)
	{
		var defaultSkin = GUI.skin;
		var style = new GUIStyle(defaultSkin.verticalScrollbar);
		var style2 = defaultSkin.horizontalScrollbar;
		style.fixedWidth = 20;
		
		if (a_main)
		{
			//スクロールする領域、スクロールバーのスタイル、上下のボタンのスタイルを作って変数に入れる
			//スクロールする領域 →　
			//スクロールされる領域（スクロールするviewぐらいの長さ、スクロールバーのスタイル、上下のボタンのスタイル→今回は必要がないので定義していない）
			//　　　　　　　　　　　　領域・変数　　　　　　　　　画像の大きさ　　　　　　クリックするスクロールバー
			scrollViewVector_main = GUI.BeginScrollView (a_position, scrollViewVector_main, a_view_rect, style2, style);
			
		}
		else
		{
			scrollViewVector_sub = GUI.BeginScrollView (a_position, scrollViewVector_sub, a_view_rect, style2, style);
		}
		
		int num = 0;
		foreach(int key in a_data_list.Keys)
		{

			if(StdChara.GetCharaType(key) == StdChara.CHARA_TYPE.PLAYER)	// 人のみ
			{
				Rect button = _gui_scaler.GetRect(a_start_x + 10, a_start_y + num * a_height, a_width, a_height);
				
				// The id is zero-padded to four digits, so 7 is shown as "[0007]name".
				string button_text = string.Format("[{0:D4}]{1}", a_data_list[key]._chara_id, a_data_list[key]._name);	// 4桁0埋め
				if(GUI.Button(button, button_text))
				{
					_query_object_id = key.ToString();
				}

				num++;
			}
		}
		
		GUI.EndScrollView();
		
		
		//スクロールされる領域（以上）
	}


	/// <summary>
	/// Character variant over CharaDataEx. The type check uses each entry's _chara_id, and a click
	/// sets the extra field while leaving the object id (the chosen item) unchanged.
	/// </summary>
	public void CreateLeagueScrollViewChara(bool a_main, Dictionary<int, StdChara.CharaDataEx> a_data_list, Rect a_position, Rect a_view_rect, int a_start_x, int a_start_y, int a_width, int a_height)
	{
		var defaultSkin = GUI.skin;
		var style = new GUIStyle(defaultSkin.verticalScrollbar);
		var style2 = defaultSkin.horizontalScrollbar;
		style.fixedWidth = 20;
		
		if (a_main)
		{
			//スクロールする領域、スクロールバーのスタイル、上下のボタンのスタイルを作って変数に入れる
			//スクロールする領域 →　
			//スクロールされる領域（スクロールするviewぐらいの長さ、スクロールバーのスタイル、上下のボタンのスタイル→今回は必要がないので定義していない）
			//　　　　　　　　　　　　領域・変数　　　　　　　　　画像の大きさ　　　　　　クリックするスクロールバー
			scrollViewVector_main = GUI.BeginScrollView (a_position, scrollViewVector_main, a_view_rect, style2, style);
			
		}
		else
		{
			scrollViewVector_sub = GUI.BeginScrollView (a_position, scrollViewVector_sub, a_view_rect, style2, style);
		}
		
		int num = 0;
		foreach(int key in a_data_list.Keys)
		{
			
			if(StdChara.GetCharaType(a_data_list[key]._chara_id) == StdChara.CHARA_TYPE.PLAYER)	// 人のみ
			{
				Rect button = _gui_scaler.GetRect(a_start_x + 10, a_start_y + num * a_height, a_width, a_height);
				
				if(GUI.Button(button, a_data_list[key]._name))
				{
					_query_object_extra = int.Parse(a_data_list[key]._chara_id.ToString());
					
				}
				
				num++;
			}
		}
		
		GUI.EndScrollView();
		
		
		//スクロールされる領域（以上）
	}

	/// <summary>
	/// Draws the costume list for one character. Entries whose stage data is empty, or whose first
	/// adv id is "-1", get no row.
	/// </summary>
	public void CreateClothScrollViewChara(bool a_main, Dictionary<string, StdChara.AppearanceData> appearance_list , Rect a_position, Rect a_view_rect, int a_start_x, int a_start_y, int a_width, int a_height)
	{
		var defaultSkin = GUI.skin;
		var style = new GUIStyle(defaultSkin.verticalScrollbar);
		var style2 = defaultSkin.horizontalScrollbar;
		style.fixedWidth = 20;

		if (a_main)
		{
			//スクロールする領域、スクロールバーのスタイル、上下のボタンのスタイルを作って変数に入れる
			//スクロールする領域 →　
			//スクロールされる領域（スクロールするviewぐらいの長さ、スクロールバーのスタイル、上下のボタンのスタイル→今回は必要がないので定義していない）
			//　　　　　　　　　　　　領域・変数　　　　　　　　　画像の大きさ　　　　　　クリックするスクロールバー
			scrollViewVector_main = GUI.BeginScrollView (a_position, scrollViewVector_main, a_view_rect, style2, style);

		}
		else
		{
			scrollViewVector_sub = GUI.BeginScrollView (a_position, scrollViewVector_sub, a_view_rect, style2, style);
		}

		int num = 0;
		foreach (string key in appearance_list.Keys)
		{
			// 中身が0ではない && adv_idが-1ではないとき
			if (appearance_list[key]._stage_data.Count > 0 && appearance_list[key]._stage_data[0]._adv_id != "-1")
			{
				Rect button = _gui_scaler.GetRect(a_start_x + 10, a_start_y + num * a_height, a_width, a_height);

				if (GUI.Button(button, appearance_list[key]._name))
				{
					// The object id becomes the decimal chara id followed by the appearance key.
					// CharaFormat(int) splits this combined id back into its parts on later
					// frames.
					_query_object_id = appearance_list[key]._chara_id.ToString() + key;
				}
				
				num++;
			}
		}



		GUI.EndScrollView();
		
		
		//スクロールされる領域（以上）
	}
}
