/*
 * A house selection dialog. Init builds one button per house slot and unlocks the slots below the
 * user's count of the house-up bonus item. Locked slots show the clubhouse level that unlocks
 * them, taken from build data or, when that is empty, from GameMgr. Open stores the starting
 * selection and the callback, refreshes resident counts and shows the dialog. Every press goes
 * through SetHouse, which closes the dialog; the callback and label update only run when the
 * selection actually changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLib;
//============================================================================
//
//  家種類選択画面
//
//============================================================================
public class ConfirmHouse : ConfirmBase
{// 家種類選択

	[SerializeField] private ButtonAction			_button_no_home;
	[SerializeField] private List<ConfirmHouseButton>	_button_home = new List<ConfirmHouseButton>();
	private System.Action							_callback = null;				// 選択時コールバック
	private int										_select_home_id = -1;	// 選択タウン
	private TextUnit								_text_house = null;		// 選択寮を表示するテキスト

	#region プロパティ
	public int select_home_id{
		get { return _select_home_id; }
	}
	#endregion

	//
	//	初期化
	//
	public void Init(TextUnit a_text_house = null)
	{
		_text_house = a_text_house;

		int user_max = Singleton<UserItemHolder>.GetInstance().GetItemNum(((int)ITEM_BONUS_TYPE.HOME_UP).ToString());                   //IDを使って調べる

		//解放レベル
		List<Manage.ManageBuildDataM> list = Manage.ManageBuildDataM.LoadGetManageBuildDataMList_fromFile();
		List<int> add_home_lvs = new List<int>();

		if(list != null && list.Count > 0)
		{
			foreach(Manage.ManageBuildDataM dt in list)
			{
				if( dt._add_house == 0 )
				{
					continue;
				}

				add_home_lvs.Add(dt._lv);
			}
		}
		else
		{
			add_home_lvs = GameMgr.GetInstance().GetAddHouseData();					//追加レベルで調べる
		}

		//----------------------------------------------
		
		List<int> home_lvs = new List<int>();
		// Slot 0 gets unlock level 0 so home_lvs[i] lines up with button i; for example, build
		// levels [3, 7] give [0, 3, 7], and button 2 reads level 7.
		home_lvs.Add(0);
		home_lvs.AddRange(add_home_lvs);

		for(int i = 0; i < _button_home.Count; ++i){
			// Unlocked slots come first; past user_max, slots with a known level show it and the
			// rest show placeholder text.
			if( i < user_max){
				_button_home[i].Init(0, true);
			}
			else if(i < home_lvs.Count){
				_button_home[i].Init(0, false, "クラブハウスの\nレベルが"+home_lvs[i]+"で開放！");
			}
			else{
				_button_home[i].Init(0, false, "？？？？");
			}

			_button_home[i].SetDecisionState(ButtonAction.State.NONE);
			// The slot index is stored on the button so the shared handler can read which slot was
			// pressed.
			_button_home[i].SetUserParamObj(i);
			_button_home[i].SetActionFunction2((ButtonAction a_self)=>{
				int set_id = (int)a_self.GetUserParamObj();
				SetHouse(set_id);
			});
			_button_home[i]._invalid_flg = (i>= user_max);    //未解放ならグレーにする
		}

		_button_no_home.SetDecisionState(ButtonAction.State.NONE);
		_button_no_home.SetActionFunction(()=>{
			// -1 stands for no house filter, which SetHouse labels as all.
			SetHouse(-1);
		});

		Off();
	}
	//
	//	ダイアログを開く
	//	@prarm	a_init_id	初期選択ID
	//	@prarm	a_callback	選択が変わったときのコールバック
	//
	public void Open(int a_init_id, System.Action a_callback)
	{
		// 設定
		_select_home_id = a_init_id;
		_callback = a_callback;

		UpdateData();

		On();
	}

	public void UpdateData()
	{
		// 人数の更新
		for(int i = 0;i < _button_home.Count;++i){
			int num = GameMgr.GetInstance().GetHouseCharaNum(i);
			_button_home[i].SetNum(num);
		}
	}

	//
	//	家選択
	//
	public void SetHouse(int a_set_id)
	{
		int last_id = _select_home_id;
		_select_home_id = a_set_id;		//更新

		// Choosing the current house again only closes the dialog, with no callback and no label
		// change.
		if(last_id != _select_home_id)
		{
			if(_callback != null){
				_callback();
			}
			if(_text_house != null){
				if(_select_home_id == -1)	_text_house.SetText("すべて");
				else						_text_house.SetText("女子寮"+(_select_home_id+1));
			}
		}

		Off();				//close
	}

	//
	//	初期化
	//
	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}
	//
	//	更新
	//
	void Update()
	{
		base.Update();
	}
}
