/*
 * Sets up one main-story scenario entry: an icon, the category heading, the title, a New badge and
 * a play button. As with the character entry, the icon is created once and reused on later Init
 * calls. The button sets the scenario tab to 1 and then loads the scenario with the scene name
 * scenario_select.
 */
using UnityEngine;
using GameLib;
using Adv;

namespace Scenario
{
	public class ScenarioMainUnit : MonoBehaviour
	{
		// アイコン
		[SerializeField]
		private GameObject _obj_icon;
		private ObjectIcon _icon;

		// シナリオカテゴリ
		[SerializeField]
		private TextUnit _text_scenario_category;

		// シナリオ名
		[SerializeField]
		private TextUnit _text_scenario_name;

		// プレイボタン
		[SerializeField]
		private ButtonAction _button_play;

		// New
		[SerializeField]
		private GameObject _obj_new;

		// 初期化
		public void Init(StdAdv.ScenarioInfo a_info, bool a_new)
		{
			// アイコン設定
			if (_icon == null)
			{
				// 無ければ生成
				var icon_object = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				icon_object.transform.parent = _obj_icon.transform;
				icon_object.transform.localPosition = Vector3.zero;
				_icon = icon_object.GetComponent<ObjectIcon>();
				_icon.SetLayer("List", "middle");
			}
			_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, a_info._chara_id);

			// シナリオ名
			_text_scenario_category.SetText(a_info._head_title);
			_text_scenario_name.SetText(a_info._title);

			// プレイボタン
			_button_play.SetActionFunction(() =>
			{
				// Uses tab 1 here, where ScenarioCharaUnit uses 0, and the value is set before
				// LoadLevel runs.
				StdAdv._scenario_tab = 1;
				StdAdv.LoadLevel(a_info._adv_id, "scenario_select", 0.2f, -0.2f);
			});

			// New
			_obj_new.SetActive(a_new);

		}	// Init()

	}	// class ScenarioMainUnit

}	// namespace Scenario
