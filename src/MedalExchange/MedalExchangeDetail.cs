/*
 * Shows a character reward's details in a panel: the character model, the name and furigana, the
 * costume's name, and the skill tied to that costume. Open looks up child objects through FindObj,
 * fills them, and activates the panel; the close button hides it again. Open expects a character
 * reward, since it reads _chara_data, pose and costume from the object data.
 */
using UnityEngine;

namespace MedalExchange {
	public class MedalExchangeDetail : MonoBehaviour {
		// キャラ
		private NaviChara _navi;
		private ButtonAction _btn_close;
		
		// TextUnit
		private TextUnit _text_name;
		private TextUnit _text_furigana;

		private TextUnit _text_cloth;

		// スキル
		private TextUnit _text_skill;
		private TextUnit _text_skill_point;
		private SkillRarityEmblem	_skill_rarity_emblem;
		
		
		public MedalExchangeDetail()
		{
		}
		
		public	void	Open( MedalExchangeItemDataM medal_exchange_data_m )
		{
			FindObj();
			
			_navi.SetChara( medal_exchange_data_m._item_obj_data._id, medal_exchange_data_m._item_obj_data._chara_pose, medal_exchange_data_m._item_obj_data._chara_costume, StdChara.FACE.BASIC, false, false );
			
			_text_name.SetText( medal_exchange_data_m._item_obj_data._chara_data._name, 0, false );
			_text_furigana.SetText( medal_exchange_data_m._item_obj_data._chara_data._furigana, 0, false );

			// The appearance entry is found by character id plus the key StdChara.CharaFormat
			// builds from pose and costume. Its _skill_id then selects the skill shown below, so
			// the skill follows the costume, not just the character.
			StdChara.AppearanceData appearance_data = GameLib.GameMgr.GetInstance().GetAppearanceData( medal_exchange_data_m._item_obj_data._id, StdChara.CharaFormat(medal_exchange_data_m._item_obj_data._chara_pose,medal_exchange_data_m._item_obj_data._chara_costume) );
			_text_cloth.SetText( appearance_data._name, 0, false );
			
			SkillData skill_data = GameLib.GameMgr.GetInstance().GetSkillData( appearance_data._skill_id );
			_text_skill.SetText( skill_data._skill_name, 0, false );
			_text_skill_point.SetText( skill_data.ActiveData.GetCostStr(), 0, false );
			_skill_rarity_emblem.SetType( skill_data, true, SkillRarityEmblem.ICON_TYPE.SMALL );
			
			// 表示
			gameObject.SetActive(true);
		}
		
		private void FindObj()
		{
			// Each field is searched only while it is null. The lookups and the close handler
			// registration therefore happen on the first Open and are reused afterwards.
			if( _navi == null )
			{
				_navi = Common.GetFindGameObj_formPath( gameObject, "NaviChara" ).GetComponent<NaviChara>();
			}

			if( _btn_close == null )
			{
				_btn_close = Common.GetFindGameObj_formPath( gameObject, "Close" ).GetComponent<ButtonAction>();
				// Closing only hides the panel; the cached references and the last shown texts
				// stay for the next Open.
				_btn_close.SetActionFunction
				(
					()=>{
						gameObject.SetActive(false);
						return;
					});
			}

			if( _text_name == null )
			{
				_text_name = Common.GetFindGameObj_formPath( gameObject, "chara_name_set/_dytext_name" ).GetComponent<TextUnit>();
			}
			if( _text_furigana == null )
			{
				_text_furigana = Common.GetFindGameObj_formPath( gameObject, "chara_name_set/_dytext_furigana" ).GetComponent<TextUnit>();
			}
			if( _text_cloth == null )
			{
				_text_cloth = Common.GetFindGameObj_formPath( gameObject, "chara_name_set/_dytext_cloth" ).GetComponent<TextUnit>();
			}
			if( _text_skill == null )
			{
				_text_skill = Common.GetFindGameObj_formPath( gameObject, "SkillOne/_dytext_skill_name" ).GetComponent<TextUnit>();
			}
			if( _text_skill_point == null )
			{
				_text_skill_point = Common.GetFindGameObj_formPath( gameObject, "SkillOne/_dytext_skill_cost" ).GetComponent<TextUnit>();
			}
			if( _skill_rarity_emblem == null )
			{
				_skill_rarity_emblem = Common.GetFindGameObj_formPath( gameObject, "SkillOne/skill_rarity_emblem" ).GetComponent<SkillRarityEmblem>();
			}
		}
	}
}
