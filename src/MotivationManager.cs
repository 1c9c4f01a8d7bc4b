/*
 * Drives the stamina (action point) panel and its refill dialog, which spends a virtual currency
 * to restore points. Init reads the current values from UserData, wires the three buttons and can
 * start a one-second "motivation" timer that calls UpdateMotivation; OnDestroy stops that timer
 * only when Init started it. UpdateMotivation redraws the counter, recomputes the full refill cost
 * and refreshes the dialog while it is open. Confirming runs a coroutine that posts "exe_cure" to
 * the web server, waits for the reply, then reloads the held currency and closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MotivationManager : MonoBehaviour
{
	[SerializeField]
	private TextUnit _text_now;
	[SerializeField]
	private TextUnit _text_max;
	[SerializeField]
	private TextUnit _text_time;
	[SerializeField]
	private GameObject _obj_cure_comp;
	[SerializeField]
	private GameObject _obj_cure_yet;
	[SerializeField]
	private ButtonAction _button;
	[SerializeField]
	private GameObject _obj_confirm;
	[SerializeField]
	private ConfirmBase _confirm;
	[SerializeField]
	private GameObject _obj_full;
	[SerializeField]
	private GameObject _obj_half;
	[SerializeField]
	private GameObject _obj_none;
	[SerializeField]
	private ButtonAction _button_ok;
	[SerializeField]
	private ButtonAction _button_half;

    private HttpLoader _http_loader = new HttpLoader();

    private System.Action _costom_cure_action;

	/// <summary>
	/// Currency the player holds; it stays 0 until SetAccountItemData runs after a refill request.
	/// </summary>
	int pos_account_item;
	/// <summary>
	/// Currency this refill would spend, capped by what is held in UpdateConfirm.
	/// </summary>
	int use_account_item;
	/// <summary>
	/// Price of refilling every missing point: (max - now) * COST_ACT_CURE.
	/// </summary>
	int cost_account_item;

    private bool _is_auto_update;

	public void Init( bool is_auto_update = true )
	{
		pos_account_item = 0;
		use_account_item = 0;
		cost_account_item = 0;

		// 行動力の取得
		SetMotivation( UserData.GetMotivationNow(), UserData.GetMotivationMax(), UserData.GetMotivationTime() );

		// 行動力回復ボタン
		_button.SetDecisionState( ButtonAction.State.NONE );
		_button.SetPlaySe( "se_0001" );
		_button.SetActionFunction(() =>
		{
			OpenConfirm();
		} );

		// OKボタン
		_button_ok.SetDecisionState( ButtonAction.State.NONE );
		_button_ok.SetPlaySe( "se_0001" );
		_button_ok.SetActionFunction(() =>
		{
            ExeCure();
		} );

		// 半分ボタン(Fullの場合使わない)
		_button_half.SetDecisionState( ButtonAction.State.NONE );
		// Both the OK and the half button send the same request, so the amount restored is decided
		// by the server.
		_button_half.SetActionFunction(() =>
		{
            ExeCure();
		} );

        if ( is_auto_update )
        {
		    // Runs UpdateMotivation every 1 unit of the TimeCounter timer.
		    TimeCounter.StartTimer( "motivation", 1, UpdateMotivation );
        }
        _is_auto_update = is_auto_update;

		CloseConfirm();
	}

	public void SetMotivation(int a_now, int a_max, string a_time)
	{
		_text_now.SetText( a_now.ToString() );
		_text_max.SetText( "/" + a_max.ToString() );

		if( a_time == null )
		{
			// A null time means stamina is full, so the refill button is disabled and the
			// "complete" object is shown.
			_button._invalid_flg = true;
			_obj_cure_comp.SetActive( true );
			_obj_cure_yet.SetActive( false );
			CloseConfirm();
		}
		else
		{
			_button._invalid_flg = false;
			_obj_cure_comp.SetActive( false );
			_obj_cure_yet.SetActive( true );

			TimeSpan diff = TimeManager.DiffTime(a_time);                                       //次の行動力プラスまでの間隔
			// Seconds for the remaining points after the next one, plus 1. With max 10, now 7 and
			// an interval of 300 this is 2 * 300 + 1 = 601.
			int next_action_p = (a_max-a_now-1) * int.Parse(GameLib.Def.GetConstData(GameLib.Def.REC_ACT_TIME_INTERVAL)) + 1;
			diff = diff.Add(new TimeSpan(0, 0, next_action_p));                 //回復するまでに必要な時間
			// hh:mm:ss
			string sTime = string.Format("{0:D}:{1:D2}:{2:D2}", diff.Days * 24 + diff.Hours, diff.Minutes, diff.Seconds);
			_text_time.SetText( sTime );
		}
	}

	public void UpdateMotivation()
	{
		// 行動力回復処理
		UserData.UpdateMotivation();

		SetMotivation( UserData.GetMotivationNow(), UserData.GetMotivationMax(), UserData.GetMotivationTime() );

		// The operands are ints, so CeilToInt only converts the product. With max 10, now 7 and
		// COST_ACT_CURE 5 the cost is 15.
		cost_account_item = Mathf.CeilToInt( (UserData.GetMotivationMax() - UserData.GetMotivationNow()) * int.Parse(GameLib.Def.GetConstData(GameLib.Def.COST_ACT_CURE)) );

		// アイテム使用画面が出ていたら
		if( _obj_confirm.activeSelf ) UpdateConfirm();
	}


    // 回復処理を別途行いたい時用
    public void SetCostomCureAction( System.Action act )
    {
        _costom_cure_action = act;
    }

	// アイテム使用OPEN
	public void OpenConfirm()
	{
		// Fills the dialog texts and chooses the none/half/full panel before the dialog is shown.
		UpdateConfirm();

		// アイテム使用Open
		_obj_confirm.SetActive( true );
		_obj_confirm.transform.transform.position = Vector3.zero;
		_confirm.On ();
		_confirm.SetFunctionCloseButton( CloseConfirm );
	}

	// コンファームを閉じる
	public void CloseConfirm()
	{
		if( _confirm.IsActive() )
		{
			_confirm.Off();
			_obj_confirm.SetActive( false );
		}
	}

	public void ExeCure()
	{
		StartCoroutine( ExeCureCoroutine() );
	}

	private IEnumerator ExeCureCoroutine()
	{
		_http_loader.Startup();
		_http_loader.AddRequest( "exe_cure", Common.GetWebServerURL("web/common/exe_cure.php"), new Dictionary<string, object>(), HttpRequest2.SIMPLE_MODE.NONE, true );
		_http_loader.StartRequest ();

		while( _http_loader.IsCmpAll() == false ) yield return 0;

		// アカウントアイテム設定
		SetAccountItemData( GameLib.GameMgr.GetInstance().GetVirtualCurrancySum() );

		AudioManager.PlaySe( "se_0100" );

        // Lets a caller add its own step after the refill, set through SetCostomCureAction.
        if ( _costom_cure_action != null ) _costom_cure_action();

		CloseConfirm();
	}

	public void UpdateConfirm()
	{
		if( cost_account_item == 0 ) CloseConfirm();

		use_account_item = cost_account_item;
		int after_action_p = UserData.GetMotivationNow();
		int after_action_p_max = UserData.GetMotivationMax();
        int temp_action_p_max = UserData.GetMotivationMax();

		// アイテムが足りなかったら
		if( cost_account_item > pos_account_item )
		{
			// 何個回復できるか
			use_account_item = pos_account_item - pos_account_item % int.Parse(GameLib.Def.GetConstData(GameLib.Def.COST_ACT_CURE));

			// 行動力マックスの計算
			after_action_p_max = after_action_p + Mathf.CeilToInt( use_account_item / (float)int.Parse(GameLib.Def.GetConstData(GameLib.Def.COST_ACT_CURE)) );
		}

		//--------------------------------------
		// 行動力回復
		//--------------------------------------
		GameObject obj_actionP = Common.GetFindGameObj(_obj_confirm, "actionP");
		// 現在行動力
		Common.SetFindTextVal(obj_actionP, "_dytext_actionP_before", after_action_p.ToString());
		// 回復後行動力
		Common.SetFindTextVal(obj_actionP, "_dytext_actionP_after", after_action_p_max.ToString());
        // 最大行動力
        Common.SetFindTextVal(obj_actionP, "_dytext_actionP_Max", "/" + temp_action_p_max.ToString());

		//--------------------------------------
		// メモリーエナジー
		//--------------------------------------
		GameObject obj_heart = Common.GetFindGameObj(_obj_confirm, "heart_confirm");
		// 現在メモリーエナジー
		Common.SetFindTextVal(obj_heart, "_dytext_heart_before", pos_account_item.ToString("#,0"));
		// 回復後メモリーエナジー
		Common.SetFindTextVal(obj_heart, "_dytext_heart_after", (pos_account_item - use_account_item).ToString("#,0"));

		// 行動力が回復するアイテムがない
		if (pos_account_item <= int.Parse(GameLib.Def.GetConstData(GameLib.Def.COST_ACT_CURE)))
		{
			_obj_none.SetActive( true );
			_obj_half.SetActive( false );
			_obj_full.SetActive( false );
		}
		//必要量になくて、回復量が半分のもののみ
		else if(cost_account_item > pos_account_item)
		{
			_obj_none.SetActive( false );
			_obj_half.SetActive( true );
			_obj_full.SetActive( false );
		}
		else
		{
			_obj_none.SetActive( false );
			_obj_half.SetActive( false );
			_obj_full.SetActive( true );
		}
	}

	// アカウントアイテムの値をセット
	public void SetAccountItemData( int a_pos_num, int a_use_num = -1 )
	{
		UserData.UpdateMotivation();

		UpdateMotivation();
		// Same cost formula as UpdateMotivation, evaluated after the stamina update.
		int cost_item = Mathf.CeilToInt( (UserData.GetMotivationMax() - UserData.GetMotivationNow()) * int.Parse(GameLib.Def.GetConstData(GameLib.Def.COST_ACT_CURE)) );

		// Held currency is stored only after the redraw above, so the open dialog keeps the old
		// amount until it is next refreshed.
		pos_account_item = a_pos_num;
		use_account_item = cost_item;
		cost_account_item = cost_item;
	}

    public void OnDestroy()
    {
        if ( _is_auto_update )
        {
            TimeCounter.StopTimer( "motivation" );
        }
    }
}
