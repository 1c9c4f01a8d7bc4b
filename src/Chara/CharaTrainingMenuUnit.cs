/*
 * One row of the training list in CharaTraining. Init runs once per pooled row: it creates the
 * icon and wires four buttons. Each button flips the row's own display and then reports (menu,
 * isUseMode, isSelected) to the callback. SetTrainingMenu binds the data and callback each time
 * the row is reused, and UpdateData shows the tab's widgets and four parameter gains.
 * CharaTraining then decides the final state through SetTraining or SetBuy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Chara
{
	public class CharaTrainingMenuUnit : MonoBehaviour
	{
		//　ウィジェットのオブジェクト変数定義ーーーーーーー

		[SerializeField] private GameObject		_obj_icon;	
		private ObjectIcon						_icon;

		[SerializeField] private TextUnit 		_text_menu_name;
		[SerializeField] private TextUnit 		_text_menu_text;
		[SerializeField] private GameObject[]	_obj_param;
		[SerializeField] private GameObject[]	_obj_param_zero;
		[SerializeField] private TextUnit[]		_text_param_up;




		[SerializeField] private GameObject		_obj_training;
		[SerializeField] private ButtonAction	_button_training_on;
		[SerializeField] private ButtonAction	_button_training_off;
		[SerializeField] private GameObject		_obj_training_max;
		[SerializeField] private GameObject		_obj_training_none;

		[SerializeField] private GameObject		_obj_buy;
		[SerializeField] private ButtonAction	_button_buy_off;
		[SerializeField] private ButtonAction	_button_buy_on;
		[SerializeField] private TextUnit 		_text_buy_price;

		//　ウィジェットのオブジェクト変数定義ここまでーーーーーーー


		//　***********ウィジェットのデータ変数定義ここから**********************

		GameLib.TrainingData.TrainingMenuContainer

						_menu_data;

		/// <summary>
		/// Each state makes exactly one of the four training widgets visible in SetTraining; NONE
		/// shows the "cannot train" object.
		/// </summary>
		public enum BUTTON_STATE
		{
			NONE = -1,
			OFF  = 0,
			ON	 = 1,
			MAX = 2,
		};

		private BUTTON_STATE	_training_state;

		private	bool		_buy_flg;

		//　***********ウィジェットのデータ変数定義ここまで**********************



		//　************関数コールバック変数定義ここから*********************
		public delegate void	OnSelectItemCallback( GameLib.TrainingData.TrainingMenuContainer menu,bool isUseMode,bool isSelected );

		/// <summary>
		/// Set per binding by SetTrainingMenu and cleared by Init; button presses call it without a
		/// null check.
		/// </summary>
		private OnSelectItemCallback _callback;

		//　************関数コールバック変数定義ここまで*********************


		public GameLib.TrainingData.TrainingMenuContainer GetMenuData()
		{
			return _menu_data;
		}




				//	ウィジェットの初期化
		public void Init()
		{
			// Clears the previous binding so a reused row carries no old menu.
			_menu_data = null;
			_callback = null;
			if( _icon == null )
			{
				GameObject obj = Instantiate( Resources.Load( "Prefabs/Common/Icon" ) ) as GameObject;
				obj.transform.parent = _obj_icon.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				_icon = obj.GetComponent<ObjectIcon>();
				_icon.SetLayer( "List", "middle", 30 );
			}

			// The OFF button means "not selected": pressing it shows ON and reports a use-mode
			// selection. The owner's callback then redraws all rows, which may override this
			// state.
			_button_training_off.SetActionFunction( () => 
				{
					SetTraining( BUTTON_STATE.ON );
					_callback( _menu_data,true,true);
				});

			_button_training_on.SetActionFunction( () => 
				{
					SetTraining( BUTTON_STATE.OFF );
					_callback( _menu_data,true,false);
				});
			// The buy buttons mirror the training pair but report isUseMode false.
			_button_buy_off.SetActionFunction( () => 
				{
					SetBuy( true );
					_callback( _menu_data,false,true);
				});

			_button_buy_on.SetActionFunction( () => 
				{
					SetBuy( false );
					_callback( _menu_data,false,false);
				});
		}


		//特練メニューデータを元ウィジェット更新
		public void SetTrainingMenu( GameLib.TrainingData.TrainingMenuContainer a_menu_data ,CharaTraining.TAB a_tab, OnSelectItemCallback callbackFunc)
		{
			_menu_data = a_menu_data;
			_callback = callbackFunc;

			// A menu id of -1 leaves the row's text and icon untouched.
			if( a_menu_data._userData._menu != -1)
			{
				_icon.SetIconTraining( a_menu_data._userData._menu ,ObjectIcon.SIZE.SIZE_96 ,ObjectIcon.FRAME.NOT_TOUCH );

				_text_menu_name.SetText( a_menu_data._masterData._menu_name ,0,false);
				_text_menu_text.SetText( a_menu_data._masterData._menu_text ,0,false);
				_text_buy_price.SetText( a_menu_data._masterData._sale_price.ToString(),0,true );

				UpdateData(a_tab);
			}
		}

		public void UpdateData(CharaTraining.TAB a_tab)
		{
			//売却or使用のウィジェットを選ぶ
			_obj_training.SetActive( a_tab==CharaTraining.TAB.TRAINING );
			_obj_buy.SetActive( a_tab==CharaTraining.TAB.BUY );

			int	icon_param_pos;
			// Reads master parameters 0 to 3 into display slots 0 to 3. Example: _param[0]=3 and
			// _param[1]=0 shows "+3" in slot 0 and the zero object in slot 1.
			int[]   iconParam = {0,1,2,3};

			for( int i = 0 ; i < iconParam.Length; ++i  )
			{
				icon_param_pos = iconParam[i];

				GameLib.TrainingData.TrainingMenuParam param = _menu_data._masterData;

				if( param._param[ icon_param_pos ] > 0 )
				{
					_obj_param[ i ].SetActive( true );
					_obj_param_zero[ i ].SetActive( false );

					_text_param_up[ i ].SetText( "+" + param._param[ icon_param_pos ],0,false );
				}
				else
				{
					_obj_param[ i ].SetActive( false );
					_obj_param_zero[ i ].SetActive( true );
				}
			}
		}

		/// <summary>
		/// Checks the character at StdChara._man_id. It returns true as soon as one of parameters 0
		/// to 3 has a positive gain while IsBaseParamLimit reports that parameter is not at its
		/// limit. The master data is looked up again by menu id on each loop pass.
		/// </summary>
		public bool IsTraining()
		{
			StdChara.CharaDataEx charaData = GameLib.GameMgr.GetInstance().GetCharaData( StdChara._man_id );

			int[]   iconParam = {0,1,2,3};

			//パラメーターに一つでも上限未満で且つ0より大きいパラメータ変化があった場合trainingをON
			for( int i = 0 ; i < iconParam.Length; ++i  )
			{
				int icon_param_pos = iconParam[i];

				GameLib.TrainingData.TrainingMenuParam param = Singleton<GameLib.TrainingMenuParamHolder>.GetInstance().GetData( _menu_data._userData._menu );
				if( param._param[ icon_param_pos ] > 0 )
				{
					if( !charaData.IsBaseParamLimit( icon_param_pos,0 ) )
					{
						return true;
					}
				}
			}

			return false;
		}

		public BUTTON_STATE GetTraining()
		{
			return _training_state;
		}
		public void SetTraining( BUTTON_STATE a_state )
		{
			_training_state = a_state;
			_button_training_on.gameObject.SetActive( _training_state == BUTTON_STATE.ON );
			_button_training_off.gameObject.SetActive( _training_state == BUTTON_STATE.OFF );
			_obj_training_max.gameObject.SetActive( _training_state == BUTTON_STATE.MAX );
			_obj_training_none.gameObject.SetActive( _training_state == BUTTON_STATE.NONE );
		}

		public bool GetBuy()
		{
			return _buy_flg;
		}
		/// <summary>
		/// Exactly one of the two buy buttons is visible: on when selected, off otherwise.
		/// </summary>
		public void SetBuy( bool a_buy )
		{
			_buy_flg = a_buy;
			_button_buy_off.gameObject.SetActive( !_buy_flg );
			_button_buy_on.gameObject.SetActive( _buy_flg );
		}
	}
}
