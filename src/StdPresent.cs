/*
 * Static helpers for presents: a type enum with a settable current value, the maximum number of
 * held presents, and GetPresentObjectName. That method turns a present's type, id, count and extra
 * value into a display label. It looks up character, item, appearance or scenario data as the type
 * requires.
 */
using UnityEngine;
using System.Collections.Generic;	//CharaFormatが使いたい

public class StdPresent
{
    //プレゼント最大保持
    public const int PresentSaveMaxNum = 200;
	public enum PRESENT_TYPE
	{
		NONE             = -1,   //設定なし
	    GENERAL          = 0,    //全員対象
    	ADMINISTRATION   = 1,    //アドミニストレーターランキングへ
    }
	
	public static PRESENT_TYPE _setting_present_type = PRESENT_TYPE.GENERAL;

	#region ObjectName取得
    /// <summary>
    /// Returns an empty string for TRAINING, CHARA_BOARD_PARAM and any unlisted type.
    /// </summary>
    public static string GetPresentObjectName(int a_type, int a_id, int a_num, int a_extra) 
    {
		Dictionary<string, int> ary = null;
		GameLib.CharaMasterData chara_data = null;
		ItemManager.ItemData item = null;
		string ret = string.Empty;
		
		switch((ObjectManager.OBJ_TYPE)a_type)
		{
		case ObjectManager.OBJ_TYPE.CHARA:
			ary = StdChara.CharaFormat(a_id);
			chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(ary["chara_id"]);
			// An _extra of -1 means the master rarity is used; otherwise _extra is the rarity. A
			// positive special total for that rarity, pose and costume adds a yellow event bonus
			// tag.
			StdChara.RARITY rarity = (StdChara.RARITY)((a_extra == -1) ? chara_data._rarity : a_extra);
			int chara_value = chara_data.GetSpecialTotalParam(rarity, null, null, ary["pose"], ary["costume"]);
			ret = string.Format("{0}(Lv.1){1}" , chara_data._name, ((chara_value > 0) ? "<color='yellow'>[イベントPtUP]</color>" : string.Empty));
			break;
		case ObjectManager.OBJ_TYPE.ITEM:
			item = ItemManager.GetItemData(a_id);
			ret = string.Format("{0}×{1}" , ItemManager.GetCategoryHeadName(item._item_category) + item._item_name, a_num);
			break;
		case ObjectManager.OBJ_TYPE.G:
			// The #,0 format groups thousands, so 12345 becomes 12,345G.
			ret = string.Format("{0}{1}", a_num.ToString("#,0"), "G");
			break;
		case ObjectManager.OBJ_TYPE.TRAINING:
			break;
		case ObjectManager.OBJ_TYPE.VC:
			// Any id other than 0 adds the purchased prefix before the currency name.
			ret = string.Format("{0}{1}×{2}", (a_id == 0) ? string.Empty : "(購入分)", "ビーナスハート", a_num.ToString("#,0"));
			break;
		case ObjectManager.OBJ_TYPE.ADV:
			// Scenario ids are zero-padded to eight digits, so 42 is looked up as 00000042.
			var scenarioInfo = GameLib.GameMgr.GetInstance().GetScenarioInfo(string.Format("{0:D8}", a_id));
			ret = string.Format("{0}", scenarioInfo._title);
			break;
		case ObjectManager.OBJ_TYPE.CHARA_ITEM:
			item = ItemManager.GetItemData(a_id);
			// Here a_extra holds the packed character id and a_id names the item. The character's
			// name is wrapped in pink color markup.
			ary = StdChara.CharaFormat(a_extra);
			chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(ary["chara_id"]);
			ret = string.Format("{0}{1}×{2}", "<color=#FF9999>[" + chara_data._name + "]</color>", item._item_name, a_num);
			break;
		case ObjectManager.OBJ_TYPE.CHARA_BOARD_PARAM:
			break;
		case ObjectManager.OBJ_TYPE.CHARA_APPEARANCE:
			ary = StdChara.CharaFormat(a_id);
			chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(ary["chara_id"]);
			StdChara.AppearanceData appearance = GameLib.GameMgr.GetInstance().GetAppearanceData(ary["chara_id"], ary["pose"], ary["costume"]);
			ret = string.Format("{0}{1}", "<color=#FF9999>[" + chara_data._name + "]</color>", appearance._name);
			break;
		case ObjectManager.OBJ_TYPE.RENTAL_POINT:
			// Grouped like the G case, so 2500 becomes 2,500Pt.
			ret = string.Format("{0}{1}", a_num.ToString("#,0"), "Pt");
			break;
		}

        return ret;
    }
	#endregion ObjectName取得

}
