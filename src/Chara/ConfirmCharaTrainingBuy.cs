/*
 * Shows the training menus chosen for sale with their total price, and sells them on the server.
 * Init binds the buy button and must run before Open. Open rebuilds the list from pooled unit
 * objects and records the menu ids. A buy press runs a coroutine that posts those ids, drops them
 * from the shared training data, notifies the parent, then plays the sale effect and closes the
 * dialog when its animation finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static StdChara;
using GameLib;
using GameLib.TrainingData;

namespace Chara{
//=============================================================================
public class ConfirmCharaTrainingBuy : ConfirmBase {
	[SerializeField] ScrollControlListCamera	_scroll_list_camera;	// リストカメラ
	
	[SerializeField] TextUnit		_text_total_price;	// もらえるトークン数
	[SerializeField] ButtonAction	_button_buy;	// 売却のボタン
	[SerializeField] GameObject		_obj_effect;	// 売却エフェクト
	[SerializeField] AnimationCallback _anim_callback;

	/// <summary>
	/// Pool of unit objects that Open grows and never destroys. Entries beyond the current list are
	/// hidden.
	/// </summary>
	private List<GameObject> _create_list = new  List<GameObject>();
	private CharaTraining _parent;

	/// <summary>
	/// Menu ids of the list last opened. ExeBuyCoroutine sends exactly these.
	/// </summary>
	private List<int> _buy_menu_list = new List<int>();

	private bool _isLoading = false;

	private HttpLoader					_http_loader = new HttpLoader();

	//---------------------------------------------------------------------------------
	/*!
	修行売却
	*/
	//---------------------------------------------------------------------------------
	public void Init(CharaTraining a_parent)
	{
		_parent = a_parent;

		_button_buy.SetDecisionState(ButtonAction.State.NONE);
		_button_buy.SetActionFunction(delegate()
		{
			ExeBuy();
		});

		_scroll_list.SetNum(0);
		_scroll_list_camera.SetTarget(_scroll_list);

		Stop();
		
		Off();
	}

	//---------------------------------------------------------------------------------
	/*!
	修行売却
	*/
	//---------------------------------------------------------------------------------
	public void Open(List<TrainingMenuContainer> argContrainerList)
	{
		int total_price = 0;

		_buy_menu_list.Clear();
		_scroll_list.SetNum(0);

		for (int i = 0; i < argContrainerList.Count; i++)
		{
			TrainingMenuContainer container = argContrainerList[i];

			// ユニットを作成
			if (i >= _create_list.Count)
			{
				// Units are instantiated only when the pool is short. A second Open with 3 menus
				// after one with 5 reuses the first 3 and hides the other 2.
				GameObject obj_unit = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Chara/CharaTrainingMenuSaleUnit"));
				_create_list.Add(obj_unit);
			}

			GameObject obj = _create_list[i];
			obj.SetActive(true);
			// Each unit is placed using the list's current count before it is added.
			_scroll_list.SetObjectParam(ref obj, _scroll_list.GetNum());

			CharaTrainingMenuSaleUnit unit = obj.GetComponent<CharaTrainingMenuSaleUnit>();
			unit.Init(container);

			_scroll_list.AddNum(unit.gameObject, -1, -1);

			//　合計価格
			total_price += container._masterData._sale_price;

			_buy_menu_list.Add(container._userData._man_id);
		}
		for (int i = argContrainerList.Count; i < _create_list.Count; i++)
		{
			_create_list[i].SetActive(false);
		}

		ScrollControlListBar bar = _scroll_list.GetBar();
		if (bar != null)
		{
			bar.SetScale();
		}
		// Shows the sum of each menu's master sale price, so prices 100 and 250 give 350.
		_text_total_price.SetText(total_price.ToString(), 0, true);

		// Reset here so a fresh list can be sold. It is set again when the sale starts.
		_isLoading = false;

		Stop();

		On();
	}

	//---------------------------------------------------------------------------------
	/*!
	修行売却:演出
	*/
	//---------------------------------------------------------------------------------
	public void Play(System.Action a_finish_callback = null)
	{
		// The finish callback is registered before the effect is shown.
		_anim_callback.SetCallbackAnimationFinish(a_finish_callback);
		_obj_effect.SetActive(true);
		AudioManager.PlaySe("se_0107");
	}

	//---------------------------------------------------------------------------------
	/*!
	修行売却:演出停止
	*/
	//---------------------------------------------------------------------------------
	public void Stop()
	{
		_obj_effect.SetActive(false);
	}

	//---------------------------------------------------------------------------------
	/*!
	修行売却実行
	*/
	//---------------------------------------------------------------------------------
	public void ExeBuy()
	{
		// Ignores presses once this list's sale is sent, until the next Open.
		if (_isLoading == false)
		{
			// インジケータ出す
			GameMgr.GetInstance().StartIndicatorPanel(0.5f);
			StartCoroutine(ExeBuyCoroutine());
		}
	}

	//---------------------------------------------------------------------------------
	/*!
	修行売却実行
	*/
	//---------------------------------------------------------------------------------
	private IEnumerator ExeBuyCoroutine()
	{
		_isLoading = true;

		// The ids are joined with ',' into the single training field.
		string buy_menu = Common.JoinText(_buy_menu_list, ",");
		
		// アイテム削除
		_http_loader.Startup();
		_http_loader.AddRequest("exe_chara_training_buy",
							   Common.GetWebServerURL("web/chara/exe_chara_training_buy.php"),
							   new Dictionary<string, object>() {{"training"		, buy_menu}});
		_http_loader.StartRequest();
		while (_http_loader.IsCmpAll() == false)
		{
			yield return 0;
		}

		// Once the request completes, each sold id is removed from the shared training data before
		// the parent's OnItemUseCallback runs.
		TrainingUserData training_data = Singleton<UserDataManager>.GetInstance()._training;
		foreach (int man_id in _buy_menu_list)
		{
			training_data._menu_list.Remove(man_id);
		}

		_parent.OnItemUseCallback();

		GameMgr.GetInstance().EndIndicatorPanel();

		// The dialog closes only after the sale effect finishes; _isLoading stays set until the next
		// Open, so the list sold is not sent again.
		Play(delegate()
		{
			Off();
		});
	}
	
}

}
