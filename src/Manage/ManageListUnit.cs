/*
 * Fills one staff row of a manage list from a character's data. SetCharaDetail first returns every
 * state object to the normal look, then writes the name, reading, level, next experience and the
 * three stat values, and swaps the next experience display for the max level marker once the level
 * reaches the cap. When the active manager is a ManageManager it fills in the work status through
 * that manager, and finally sets up the icon found under the Icon child.
 */
using UnityEngine;
using Manage;
using System.Collections.Generic;


namespace Manage
{
	public class ManageListUnit : MonoBehaviour {
		
		//それぞれの状態の時に表示されるもの
		[SerializeField]
		public GameObject _normal_obj;
		
		[SerializeField]
		public GameObject _select_obj;
		
		[SerializeField]
		public GameObject _select_circle_obj;
		
		[SerializeField]
		public GameObject _no_select_list_obj;
		
		[SerializeField]
		public GameObject _no_select_staff_obj;
		
		[SerializeField]
		public GameObject _no_select_injury_obj;
		
		[SerializeField]
		public GameObject _no_select_team_obj;
		
		[SerializeField]
		public GameObject _no_select_expedition_obj;
		
		[SerializeField]
		public GameObject _next_obj;

				//次のレベルまで必要な経験値
		[SerializeField]
		public TextUnit _next_exp_text;
		
		//LVマックスの時に出る
		[SerializeField]
		public GameObject _lv_max_obj;
		
		[SerializeField]
		public ButtonAction _detail_btn;
		
		//名前 
		[SerializeField]
		public TextUnit _chara_name_text;
		
		//フリガナ
		[SerializeField]
		public TextUnit _furigana_text;
		
		//レベル
		[SerializeField]
		public TextUnit _level_text;
		
		//経営指標
		[SerializeField]
		public TextUnit _status_company_text;
		
		//練習
		[SerializeField]
		public TextUnit _status_stadium_text;
		
		//メンタル
		[SerializeField]
		public TextUnit _status_clubhouse_text;
		
		//アイコン
		[SerializeField]
		public ObjectIcon _icon_obj;
		
		//勤務状態
		[SerializeField]
		public GameObject _in_company_obj;
		
		[SerializeField]
		public GameObject _in_stadium_obj;
		
		[SerializeField]
		public GameObject _in_clubhouse_obj;
		
		//勤務状態の詳細

		[SerializeField]
		public TextUnit _manage_status_title_text;
		
		[SerializeField]
		public TextUnit _manage_status_num_text;
		
		//データをセット
		public void SetCharaDetail(StdChara.CharaDataEx chara_data){
			// Looked up from GameMgr on each call rather than through CommonManager.Instance.
			CommonManager commonMgr = GameLib.GameMgr.GetInstance().GetActiveCommonMgr();
			_normal_obj.SetActive(true);
			_select_obj.SetActive(false);
			_select_circle_obj.SetActive(false);
			_no_select_expedition_obj.SetActive(false);
			_no_select_injury_obj.SetActive(false);
			_no_select_list_obj.SetActive(false);
			_no_select_staff_obj.SetActive(false);
			_no_select_team_obj.SetActive(false);
			_next_obj.SetActive(true);
			_next_exp_text.gameObject.SetActive(true);
			_lv_max_obj.SetActive(false);
			_detail_btn.SetActive(true);

			
			_chara_name_text.SetText(chara_data._name, 0);
			_furigana_text.SetText(chara_data._furigana, 0);
			_level_text.SetText(chara_data._lv.ToString(), 0);

			{
				// The next experience text is always written first and then hidden when _max_lv is
				// less than or equal to _lv; level 50 with a max of 50 shows only the max marker.
				_next_exp_text.SetText (StdChara.GetNextExp (chara_data).ToString (), 0);
				if(chara_data._max_lv <= chara_data._lv){
					_next_obj.SetActive (false);
					_next_exp_text.gameObject.SetActive(false);
					_lv_max_obj.SetActive (true);
				}
			}
			_status_company_text.SetText(chara_data._company.ToString(), 0);
			_status_stadium_text.SetText(chara_data._stadium.ToString(), 0);
			_status_clubhouse_text.SetText(chara_data._clubhouse.ToString(), 0);

			//		勤務状態,管理情報
			if(commonMgr.GetType() == typeof(Manage.ManageManager)){
				((Manage.ManageManager)commonMgr).fnc_SelectStaffNode_Param(this.gameObject, chara_data);
			}
			

			//	アイコンの作成
			GameObject anIconObj = Common.GetFindGameObj_formPath(gameObject, "Icon");
			ObjectIcon anIconCon = anIconObj.GetComponent<ObjectIcon>();
			anIconCon.SetIcon( chara_data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.TOUCH, true);
			anIconCon.SetLayer("List", "middle", 10);
			
			return;
		}
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
