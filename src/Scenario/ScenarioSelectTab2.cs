/*
 * Drives a two-level scenario picker. Init builds a scrolling list of category rows and a
 * scrolling list of scenario rows, then SetMode switches which panel is visible. Picking a
 * category row calls SetMode with that category id. SetMode refills the scenario list with that
 * category's scenario ids plus a trailing null entry that renders as a back row. The back row and
 * the fixed back button in the scenario window both return to category mode. Init must run first,
 * because SetMode depends on the row templates and callbacks that Init registers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scenario
{
	public class ScenarioSelectTab2 : MonoBehaviour
	{
		public enum MODE
		{
			CATEGORY,
			SCENARIO,
		}

		[SerializeField]
		GameObject _category_obj;

		[SerializeField]
		ScrollControlList _category_list;

		[SerializeField]
		ScrollControlListCamera _category_list_camera;

		[SerializeField]
		GameObject _scenario_obj;
		
		[SerializeField]
		ScrollControlList _scenario_list;

		[SerializeField]
		ScrollControlListCamera _scenario_list_camera;

		[SerializeField]
		TextUnit _text_scenario_name;

		[SerializeField]
		TabCheck _tab_check;

		/// <summary>
		/// The panel currently shown; only SetMode writes it.
		/// </summary>
		MODE _mode;

		public void Init()
		{
			// カテゴリー作成.
			Dictionary<int, string> category_list = ((ScenarioSelectManager)CommonManager.Instance).GetMainScenarioCategory(true);
			// Resets the row count to zero before the category ids are added below.
			_category_list.SetNum(0);
			_category_list_camera.SetTarget(_category_list);
			
			// ScrollControlList 用オブジェクト作成.
			GameObject temp = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Common/ScenarioMainUnit2_Delay")) as GameObject;
			_category_list.SetUseBaseObject(true);
			_category_list.SetReverseOffset(1);	// ２次元的に召喚獣のリストを出すならオフセットの向きを逆向きにする
			// The first delegate caches the row's ScenarioSelectMainUnit in its object param on
			// first use and hooks it to the list camera. The second delegate casts the row value
			// back to the category id added below and binds a tap that opens that category.
			_category_list.CreateBaseObject(temp, 8, delegate(ScrollControlListObject a_self, System.Object a_temp) {
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam(a_self.gameObject.GetComponent<ScenarioSelectMainUnit>());
				}

				ScenarioSelectMainUnit obj = (ScenarioSelectMainUnit)a_self.GetObjectParam();
				
				// イベント設定.
				obj.Init(_category_list_camera);
			}, delegate(ScrollControlListObject a_self, System.Object a_temp) {
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam(a_self.gameObject.GetComponent<ScenarioSelectMainUnit>());
				}

				ScenarioSelectMainUnit obj = (ScenarioSelectMainUnit)a_self.GetObjectParam();
				int data = (int)a_temp;

				// カテゴリー.
				obj.SetData(data, false,
				            delegate() {
					SetMode(MODE.SCENARIO, data);
				});
			});
			UnityEngine.Object.Destroy(temp);

			// Rows follow the key order of the dictionary from GetMainScenarioCategory. Each row's
			// value is the category id that the second delegate reads back.
			foreach (int category_id in category_list.Keys) {
				_category_list.AddNumObject(category_id);
			}
			
			// 更新.
			_category_list.UpdateBaseObject(true, true);
			ScrollControlListBar bar1 = _category_list.GetBar();
			if (bar1 != null) {
				bar1.SetScale();
			}


			
			// メインシナリオ作成.
			List<Adv.StdAdv.ScenarioInfo> scenario_list = ((ScenarioSelectManager)CommonManager.Instance).GetMainScenario(false);
			// A fixed back button in the scenario window, separate from the null back row that
			// SetMode appends to the list.
			GameObject obj_tab = Common.GetFindGameObj_formPath(gameObject, "Scenario/Window/Interface/ScenarioMainUnit2_Delay");
			if (obj_tab != null) {
				// 戻るボタン.
				ButtonAction btn = Common.Add_OR_GetComponent<ButtonAction>(obj_tab);
				btn._scale_flg = true;
				btn.SetScaleLv(0);
				btn.SetPlaySe("se_0001");
				btn.SetDecisionState(ButtonAction.State.NONE);
				btn.SetActionFunction(delegate() {
					SetMode(MODE.CATEGORY);
				});
			}
			
			_scenario_list.SetNum(0);
			_scenario_list_camera.SetTarget(_scenario_list);
			
			// ScrollControlList 用オブジェクト作成.
			temp = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Common/ScenarioMainUnit_Detailed_Delay")) as GameObject;
			_scenario_list.SetUseBaseObject(true);
			_scenario_list.SetReverseOffset(1);	// ２次元的に召喚獣のリストを出すならオフセットの向きを逆向きにする
			_scenario_list.CreateBaseObject(temp, 8, delegate(ScrollControlListObject a_self, System.Object a_temp) {
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam(a_self.gameObject.GetComponent<ScenarioSelectUnit>());
				}
				
				ScenarioSelectUnit obj = (ScenarioSelectUnit)a_self.GetObjectParam();
				string adv_id = (string)a_temp;
				
				// イベント設定.
				obj.Init();
			}, delegate(ScrollControlListObject a_self, System.Object a_temp) {
				if (a_self.GetObjectParam() == null) {
					a_self.SetObjectParam(a_self.gameObject.GetComponent<ScenarioSelectUnit>());
				}
				
				ScenarioSelectUnit obj = (ScenarioSelectUnit)a_self.GetObjectParam();
				string adv_id = (string)a_temp;


				// Tab value 1 makes PlayScenario also store the scenario's main category in the
				// SceneManager. The callback is only used by the back row, whose adv_id is null.
				obj.SetData(1, adv_id, delegate() {
					SetMode(MODE.CATEGORY);
				});
			});
			UnityEngine.Object.Destroy(temp);

			// Runs before SetMode fills the scenario list, so it reads the count of the main
			// scenario list fetched above.
			_tab_check.SetNum(scenario_list.Count);

			// Starts on the category panel; the scenario list gets rows only once a category is
			// picked.
			SetMode(MODE.CATEGORY);
		}

		/// <summary>
		/// a_category is only read in SCENARIO mode; CATEGORY mode leaves it at the default -1.
		/// </summary>
		public void SetMode(MODE a_mode, int a_category = -1)
		{
			_mode = a_mode;

			if (_mode == MODE.CATEGORY) {
				_category_obj.SetActive(true);
				_scenario_obj.SetActive(false);
			} else if (_mode == MODE.SCENARIO) {
				_category_obj.SetActive(false);
				_scenario_obj.SetActive(true);


				// カテゴリー名.
				string category_name = GameLib.GameMgr.GetInstance().GetScenarioCategory(a_category, -1);
				_text_scenario_name.SetText(category_name == null ? string.Empty : category_name);


				// メインシナリオ作成.
				List<Adv.StdAdv.ScenarioInfo> scenario_list = ((ScenarioSelectManager)CommonManager.Instance).GetMainScenario(a_category, -1, false);
				// Rebuilt on every entry into SCENARIO mode, so picking another category replaces
				// the old rows. A category with 3 scenarios ends up with 4 rows.
				_scenario_list.SetNum(0);
				foreach (Adv.StdAdv.ScenarioInfo info in scenario_list) {
					_scenario_list.AddNumObject(info._adv_id);
				}
				// 戻るボタン用.
				_scenario_list.AddNumObject(null);
				_scenario_list.UpdateBaseObject(true, true);
				ScrollControlListBar bar2 = _scenario_list.GetBar();
				if (bar2 != null) {
					bar2.SetScale();
				}
			}
		}
	}
}
