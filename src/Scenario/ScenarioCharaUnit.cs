/*
 * Sets up one character scenario entry: an icon, the character's name, the scenario title and a
 * play button. The icon is created on the first Init and reused when Init runs again. The button
 * sets the scenario tab to 0 and then loads the scenario with the scene name scenario_select.
 */
using UnityEngine;
using Adv;
using GameLib;

namespace Scenario
{
	public class ScenarioCharaUnit : MonoBehaviour
	{
		// アイコン
		[SerializeField]
		private GameObject _obj_icon;
		private ObjectIcon _icon;

		// キャラ名
		[SerializeField]
		private TextUnit _text_chara_name;

		// シナリオ名
		[SerializeField]
		private TextUnit _text_scenario_name;

		// ソロプレイボタン
		[SerializeField]
		private ButtonAction _button_chara;

		// 初期化
		public void Init(StdAdv.ScenarioInfo a_info)
		{
			// This may be null, in which case the name text is left empty.
			var chara_info = Singleton<GameMgr>.GetInstance().GetCharaData_fromCharaId(a_info._chara_id);

			// アイコン設定
			if (_icon == null)
			{
				// 無ければ生成
				var icon_object = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				icon_object.transform.parent = _obj_icon.transform;
				// Centers the icon on its anchor after parenting.
				icon_object.transform.localPosition = Vector3.zero;
				_icon = icon_object.GetComponent<ObjectIcon>();
				_icon.SetLayer("List", "middle");
			}
			_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, a_info._chara_id);

			// キャラ名
			_text_chara_name.SetText(chara_info == null ? string.Empty : chara_info._name);

			// シナリオ名
			_text_scenario_name.SetText(a_info._title);

			// ソロプレイボタン
			_button_chara.SetActionFunction(() =>
			{
				StdAdv._scenario_tab = 0;
				StdAdv.LoadLevel(a_info._adv_id, "scenario_select", 0.2f, -0.2f);
			});

		}	// Init()

	}	// class ScenarioCharaUnit

}	// namespace Scenario
