/*
 * Confirmation dialog for exchanging the campaign's item for one reward. Callers run SetData with
 * the campaign row, the chosen reward and a callback, then Open to show it. SetData picks the
 * character or item panel by the reward's object type and fills the icon, texts and a fixed speech
 * line. It also shows the spend item's count before and after the exchange. Pressing the exchange
 * button hands the reward to the callback; the dialog itself changes no counts.
 */
using UnityEngine;

namespace MedalExchange{
	public class MedalExchangeDialog : ConfirmBase {

	    private GameObject               _icon_obj;              // アイコン表示用
		private TextUnit						_text_title;
		private TextUnit						_text_item_num;
		private ButtonAction					_btn_exchange;

		private CharaDrawData					_chara_draw_data;
		private ItemDrawData					_item_draw_data;

		private TextUnit						_text_serif;
		/// <summary>
		/// Called by the exchange button with the reward passed to SetData; the exchange itself is
		/// left to this callback.
		/// </summary>
		public delegate   void					ExeBuyFunc(MedalExchangeItemDataM medal_exchange_data_m);

		public MedalExchangeDialog()
		{
		}
		
		public	void	Open()
		{
			// Shows the dialog through ConfirmBase.On. Call SetData first, because Open fills no
			// fields.
			On();
		}
		
		public	void	SetData(MedalExchangeDataM medal_exchange_data_m, MedalExchangeItemDataM medal_exchange_item_data_m, ExeBuyFunc func )
		{
			FindObj();

		    //アイコン画像
		    _icon_obj.GetComponent<SpriteRenderer>().sprite = medal_exchange_item_data_m.getIconSprite();
		    //アイコンのスケール設定
		    _icon_obj.transform.localScale  = new Vector3( ObjectIcon.SIZE_RATE[ObjectIcon.SIZE.SIZE_96] , ObjectIcon.SIZE_RATE[ObjectIcon.SIZE.SIZE_96] , 1 );
			
			// キャラの名前など
			if(medal_exchange_item_data_m._item_obj_data._type == ObjectManager.OBJECT_TYPE_CHARA)
			{
				_chara_draw_data.SetActive( true );
				_item_draw_data.SetActive( false );

				_chara_draw_data._text_name.SetText( medal_exchange_item_data_m._item_obj_data._chara_data._name, 0, false );
				_chara_draw_data._text_furigana.SetText( medal_exchange_item_data_m._item_obj_data._chara_data._furigana, 0, false );

				StdChara.AppearanceData appearance_data = GameLib.GameMgr.GetInstance().GetAppearanceData( medal_exchange_item_data_m._item_obj_data._id, StdChara.CharaFormat(medal_exchange_item_data_m._item_obj_data._chara_pose,medal_exchange_item_data_m._item_obj_data._chara_costume) );
				_chara_draw_data._text_cloth.SetText( appearance_data._name, 0, false );

                _text_serif.SetText( "この子を選ぶなんて\nお目が高いわね♪", 0, false );
			}
			else
			{
				_chara_draw_data.SetActive( false );
				_item_draw_data.SetActive( true );
				
				string text_name = medal_exchange_item_data_m._item_obj_data._object_name;
				// A count of 3 shows the name followed by "×3"; a count of 1 or less shows the
				// bare name.
				if(medal_exchange_item_data_m._item_obj_data._num>1)
				{
					text_name += "×" + medal_exchange_item_data_m._item_obj_data._num;
				}
				_item_draw_data._text_name.SetText( text_name, 0, false );

				// 説明
				_item_draw_data._text_detail.SetText( medal_exchange_item_data_m._item_obj_data._item_data._item_text, 0, false );
                _text_serif.SetText( "これと交換するのね♪", 0, false );

			}

			// タイトル表示
			// 交換用のアイテム名
			ItemManager.ItemData exchange_item_data = ItemManager.GetItemData( medal_exchange_data_m._use_item_id );
			// The title names the item spent in this campaign, taken from _use_item_id, not the
			// reward.
			_text_title.SetText( exchange_item_data._item_name + "と交換", 0, false );

			// コンテンツ表示
			// 交換用のアイテム残りと消費されたあとの数(この時点のアイテム数 - 消費アイテム数)
			int before_item_num = Singleton<UserItemHolder>.GetInstance().GetItemNum( medal_exchange_data_m._use_item_id.ToString() );
			// Example: holding 1500 with a cost of 2000 gives -500. Both numbers go through
			// Common.GetValueCommaStr, and the second is wrapped in a color tag. Any negative
			// result marks the button invalid, while exactly enough items (result 0) still allows
			// the exchange.
			int after_item_num = before_item_num - medal_exchange_item_data_m._use_item_num;
			string contents_number = exchange_item_data._item_name + "(残:" + Common.GetValueCommaStr(before_item_num) + "→<color=#FEEF00FF>" + Common.GetValueCommaStr(after_item_num) + "</color>)"; 
			_text_item_num.SetText( contents_number, 0, false );

			//交換用のアイテムが足りなかったら非活性に
			_btn_exchange._invalid_flg = (after_item_num < 0) ? true : false;

			// The lambda captures this call's reward and callback; func must be non-null when the
			// button is pressed.
			_btn_exchange.SetActionFunction( ()=>{
				func( medal_exchange_item_data_m );
			});
		}
		
		
		private	void	FindObj()
		{
		    // Children are searched only while their field is null, so the paths are resolved on
		    // the first SetData and kept after that.
		    if( _icon_obj == null )
		    {
		        _icon_obj = Common.GetFindGameObj_formPath( gameObject , "content_chara/icon/Icon" );
		    }

			if( _text_title == null )
			{
				_text_title = Common.GetFindGameObj_formPath( gameObject , "title/text_title" ).GetComponent<TextUnit>();
			}
			if( _chara_draw_data == null )
			{
				GameObject obj = Common.GetFindGameObj_formPath( gameObject , "content_chara/chara_name_set" );
				_chara_draw_data = new CharaDrawData( obj );
			}
			if( _item_draw_data == null )
			{
				GameObject obj = Common.GetFindGameObj_formPath( gameObject , "content_chara/item_name_set" );
				_item_draw_data = new ItemDrawData( obj );
			}
			if( _text_item_num == null )
			{
				_text_item_num = Common.GetFindGameObj_formPath( gameObject , "title/_dytext_content" ).GetComponent<TextUnit>();
			}
			if( _btn_exchange == null )
			{
				_btn_exchange = Common.GetFindGameObj_formPath( gameObject , "btn" ).GetComponent<ButtonAction>();
			}
			if( _text_serif == null )
			{
				_text_serif = Common.GetFindGameObj_formPath( gameObject , "yoshino_set/baloon2/text_serihu1" ).GetComponent<TextUnit>();
			}
		}

		/// <summary>
		/// Wraps the character panel. Its three text fields are found by name under the given
		/// object, and SetActive shows or hides the whole panel.
		/// </summary>
		private class CharaDrawData{
			private GameObject _obj;

			public TextUnit _text_name;
			public TextUnit _text_furigana;

			public TextUnit _text_cloth;

			public CharaDrawData(GameObject obj)
			{
				_obj = obj;

				_text_name = Common.GetFindGameObj( obj, "_dytext_name" ).GetComponent<TextUnit>();
				_text_furigana = Common.GetFindGameObj( obj, "_dytext_furigana" ).GetComponent<TextUnit>();

				_text_cloth = Common.GetFindGameObj( obj, "_dytext_cloth" ).GetComponent<TextUnit>();
			}

			public	void	SetActive(bool active)
			{
				_obj.SetActive(active);
			}
		}
		
		/// <summary>
		/// Same pattern as CharaDrawData, for the item panel's name and description texts.
		/// </summary>
		private class ItemDrawData{
			private GameObject _obj;

			public TextUnit _text_name;
			public TextUnit _text_detail;

			public ItemDrawData(GameObject obj)
			{
				_obj = obj;

				_text_name = Common.GetFindGameObj( obj, "_dytext_name" ).GetComponent<TextUnit>();
				_text_detail = Common.GetFindGameObj( obj, "_dytext_detail" ).GetComponent<TextUnit>();
			}
			
			public	void	SetActive(bool active)
			{
				_obj.SetActive(active);
			}
		}
	}
}
