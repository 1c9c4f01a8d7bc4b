/*
 * Holds the condition scene's shared static state: the item count and time per item sent by the
 * server, the selected character, and the flags for the cure animation and the confirm view.
 * ConditionManager fills it through setConditionCharaDBData after each request and reads the cure
 * flag every frame. getUseAccountItemNum turns a character's condition into the item count a cure
 * needs.
 */
using UnityEngine;
using System.Collections.Generic;

// コンディション系の管理.
public class StdCondition {

	public static StdChara.SORT _sort = StdChara.SORT.CONDITION_ASC;

	public const int DB_TYPE_START = 0;			//	通常更新
	public const int DB_TYPE_CONDITION_CURE = 1;	//	状態回復

	public const int USE_NEED_ACCOUNT_ITEM = 5; // 状態回復に必要なアイテム.
	

	static int _account_item_num = 0;				// アカウントアイテム.
	static int _use_account_item_num = 0;			// アカウントアイテム.

	static int _token_base_time = 0;				//超回復アイテム1ごとに時間を短縮させる時間.

	static int _select_chara_man_id = 0;			//選択しているキャラクターID.
	
	static bool _app_confirm_view_flg = false;		//確認ページ表示フラグ
	static bool _app_condition_cure_flg = false;	//状態回復アニメフラグ.
	
	//==============================================================
	// コンストラクタ.
	//==============================================================
	public StdCondition() {
	}

	//==============================================================
	// パラメータ初期化処理.
	//==============================================================
	//---------------アプリ静的パラメータ--------------//
	//アプリケーション依存パラメータの初期化.
	public static void initConditionCharaAppData(){
		_select_chara_man_id = -1;		//選択キャラクターID.
		_app_condition_cure_flg = false;	//状態回復アニメフラグ.
		_app_confirm_view_flg = false;	//確認画面切り替えフラグ.
	}
	//データベース依存パラメータの初期化.
	public static void initConditionCharaDBData(){
		_account_item_num = 0;			//アカウントアイテム.
		_use_account_item_num = 0;		//使用アカウントアイテム.
		_token_base_time = 0;			//超回復アイテム1ごとに時間を短縮させる時間.
	}

	//==============================================================
	// キャラクター更新処理.
	//==============================================================
	// クリアメソッド.
	public static void ClearConditionCharaData() {
		_select_chara_man_id = -1;		//選択キャラクターID.
		_app_condition_cure_flg = false;	//状態回復アニメフラグ.
		_app_confirm_view_flg = false;	//確認画面切り替えフラグ.
		
	}
	// キャラクターデータの更新.
	public static void setConditionCharaDBData(Dictionary<string, object> a_result_data, int a_type = 0) {
		setAccountItemNum((int) a_result_data["account_item_num"]);
		setTokenBaseTime( (int) a_result_data["token_base_time"] ); 
		GameLib.GameMgr.GetInstance().SetCharaData(a_result_data["cara_data_list"], true);

	}
	//==============================================================
	// アプリメソッド.
	//==============================================================
	// セット：確認ページ.
	public static void setAppConfirmViewFlg(bool a_set_flg) {
		_app_confirm_view_flg = a_set_flg;
	}
	// ゲット：確認ページ.
	public static bool getAppConfirmViewFlg() {
		return _app_confirm_view_flg;
	}
	//状態回復アニメフラグ.
	public static void setConditionCureFlg(bool a_set_flg) {
		_app_condition_cure_flg = a_set_flg;
		if(a_set_flg) {
			AudioManager.PlaySe("se_0100");
		}
	}
	public static bool getConditionCureFlg() {
		return _app_condition_cure_flg;
	}

	//キャラクター情報ID.
	public static void setSelectCharaManId(int a_man_id) {
		_select_chara_man_id = a_man_id;
	}
	public static int getSelectCharaManId() {
		return _select_chara_man_id;
	}

	//==============================================================
	// アイテムデータ処理.
	//==============================================================

	// アカウントアイテムの所持数.
	public static void setAccountItemNum(int a_account_num) {
		_account_item_num = a_account_num;
	}
	public static int getAccountItemNum() {
		return _account_item_num;
	}

	// アカウントアイテムの使用量で戻る系
	public static void setUseAccountItemNum(string a_end_time) {
		int need_num = 0;
		if(!string.IsNullOrEmpty(a_end_time)) {
			System.TimeSpan diff_time = TimeManager.DiffTime(a_end_time);					//	時間の取得.
			// Seconds are floored first, so 99.9 seconds counts as 99.
			int total_sec = Mathf.FloorToInt((float)diff_time.TotalSeconds);
			float time_rate = 0;																//	時間計算用変数.

			if(total_sec > 0) {
				time_rate = (float)total_sec / getTokenBaseTime();									//	経過時間に対する、超回復の単位時間の割合
			}
			need_num = Mathf.CeilToInt(time_rate);										//	割合の切り上げ
		}

		_use_account_item_num = need_num;

	}
	/// <summary>
	/// Turns the maximum condition time and recovery interval constants, with the character's
	/// condition, into an end time string. It then returns the count that setUseAccountItemNum
	/// stores. int.Parse throws if a constant is not an integer string.
	/// </summary>
	public static int getUseAccountItemNum(int a_condition_param, string a_condition_time) {
		int max_param = int.Parse( GameLib.Def.GetConstData( GameLib.Def.MAX_CHARA_CONDITION_TIME ) );
		int interval_min = int.Parse( GameLib.Def.GetConstData( GameLib.Def.REC_CHARA_CONDITION_INTERVAL ) );
		string end_time = Common.GetTimeLeftTimeString( a_condition_param, max_param , a_condition_time, interval_min, false );

		setUseAccountItemNum( end_time );
		return _use_account_item_num;

	}

	// 回復回数変更基準の時間.
	public static void setTokenBaseTime(int a_base_time) {
		_token_base_time = a_base_time;
	}
	public static int getTokenBaseTime() {
		return _token_base_time;
	}

}
