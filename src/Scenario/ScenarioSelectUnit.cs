/*
 * Renders one row of the scenario list and starts its story. When the id is null, SetData turns
 * the row into a back row. Otherwise it fills the icon, title and name from that scenario's info.
 * Init wires the play button to PlayScenario, which saves the row's tab in the SceneManager before
 * loading the story scene; for tab 1 it also saves the main category.
 */
using UnityEngine;
using Adv;

namespace Scenario
{
	public class ScenarioSelectUnit : MonoBehaviour
	{
		[SerializeField]
		SpriteRenderer _sprite_icon;
		
		[SerializeField]
		TextUnit _text_name;

		[SerializeField]
		TextUnit _text_scenario_name;
		
		[SerializeField]
		ButtonAction _button_play;

		[SerializeField]
		ButtonAction _button_return;
		
		/// <summary>
		/// The tab passed in by the list owner; ScenarioSelectTab2's scenario list always passes 1.
		/// </summary>
		int _tab;
		/// <summary>
		/// Null marks the back row; any other value is the scenario id that PlayScenario loads.
		/// </summary>
		string _adv_id;

		public void Init()
		{
			// ボタンアクション.
			_button_play.SetDecisionState(ButtonAction.State.NONE);
			_button_play.SetActionFunction(delegate() {
				PlayScenario();
			});
			if (_button_return != null) {
				_button_return.SetDecisionState(ButtonAction.State.NONE);
			}
		}

		public void SetData(int a_tab, string a_adv_id, System.Action a_callback = null)
		{
			// 更新データとして保持.
			_tab = a_tab;
			_adv_id = a_adv_id;

			// Back row: the return button calls a_callback and the Content child is hidden. If no
			// return button is assigned, the row is left unchanged.
			if (_adv_id == null) {
				if (_button_return != null) {
					_button_return.SetActionFunction(delegate() {
						a_callback();
					});

					_button_return.gameObject.SetActive(true);
					GameObject obj_content = Common.GetFindGameObj_formPath(gameObject, "Content");
					if (obj_content != null) {
						obj_content.SetActive(false);
					}
				}
			} else {
				if (_button_return != null) {
					_button_return.gameObject.SetActive(false);
					
				}
				GameObject obj_content = Common.GetFindGameObj_formPath(gameObject, "Content");
				if (obj_content != null) {
					obj_content.SetActive(true);
				}

				// 各シナリオの情報を取得.
				Adv.StdAdv.ScenarioInfo scenario_info = GameLib.GameMgr.GetInstance().GetScenarioInfo(a_adv_id);
				
				// 画像設定.
				string path = Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Icon, scenario_info._chara_id, scenario_info._pose, scenario_info._costume);
				// The sprite key uses the same pose and costume that were passed to the path
				// lookup.
				string key = "icon_" + StdChara.CharaFormat(scenario_info._pose, scenario_info._costume);
				_sprite_icon.sprite = SpriteManager.SetSprite(path, key);

				_text_scenario_name.SetText(scenario_info._title);

				// CHARA scenarios show the character's master-data name, or an empty string when
				// none is found. Any other type shows the head title.
				if (scenario_info._type == StdAdv.TYPE.CHARA) {
					// キャラデータ取得.
					GameLib.CharaMasterData chara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(scenario_info._chara_id);

					_text_name.SetText(chara_data == null ? string.Empty : chara_data._name);
				} else {
					_text_name.SetText(scenario_info._head_title);
				}
			}
		}
		
		void PlayScenario()
		{
			// 情報をシーンマネージャーに保存.
			Singleton<SceneManager>.GetInstance()._scenario_tab = _tab;
			// Only tab 1 also stores the scenario's main category.
			if (_tab == 1) {
				StdAdv.ScenarioInfo scenario_info = GameLib.GameMgr.GetInstance().GetScenarioInfo(_adv_id);
				Singleton<SceneManager>.GetInstance()._scenario_category = scenario_info._category_main;
			}
			
			// ストーリーのシーン読み込み.
			Adv.StdAdv.LoadLevel(_adv_id, "scenario_select", 0.2f, -0.2f);
		}
	}
}
