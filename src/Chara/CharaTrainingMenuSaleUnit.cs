/*
 * Fills one row of a sale confirmation list with a training menu's icon, name and sale price. The
 * icon is created under _obj_icon on the first Init only and reused afterwards.
 */
using UnityEngine;

namespace Chara
{
	public class CharaTrainingMenuSaleUnit : MonoBehaviour
	{
		[SerializeField] private GameObject		_obj_icon;	
		private ObjectIcon						_icon;

		[SerializeField] private TextUnit 		_text_menu_name;
		[SerializeField] private TextUnit 		_text_buy_price;


		public void Init( GameLib.TrainingData.TrainingMenuContainer argContainer )
		{
			// The null check keeps repeated Init calls on the same row from stacking extra icon
			// objects.
			if( _icon == null )
			{
				GameObject obj = Instantiate( Resources.Load( "Prefabs/Common/Icon" ) ) as GameObject;
				obj.transform.parent = _obj_icon.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				_icon = obj.GetComponent<ObjectIcon>();
				_icon.SetLayer( "ConfirmList", "middle", 40 );
			}

			_icon.SetIconTraining( argContainer._userData._menu,ObjectIcon.SIZE.SIZE_96,ObjectIcon.FRAME.NOT_TOUCH );

			_text_menu_name.SetText( argContainer._masterData._menu_name,0,false );
			_text_buy_price.SetText( argContainer._masterData._sale_price.ToString(),0,true );
		}
	}
}
