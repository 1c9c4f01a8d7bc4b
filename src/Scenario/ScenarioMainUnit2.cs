/*
 * A scenario list entry that works in one of two modes: a collapsible category header built around
 * StoreContent, or a single scenario row with an icon and a play button. Whichever Create method
 * ran last sets _is_store_content and switches which child object is shown. In header mode, the
 * open and close callbacks swap the open and closed markers and both call the optional a_func.
 * GetStoreContentLength adds up the header's length and the lengths of the units nested inside it.
 */
using UnityEngine;

namespace Scenario {
	public class ScenarioMainUnit2 : MonoBehaviour
	{
		[SerializeField]
		private StoreContent _store_content;
		[SerializeField]
		private GameObject _scenario;

		[SerializeField]
		private TextUnit _text_category_name;
		[SerializeField]
		private GameObject _obj_store_open;
		[SerializeField]
		private GameObject _obj_store_close;
		[SerializeField]
		private ScenarioMainUnitButton _store_button;

		[SerializeField]
		private GameObject _obj_icon;
		private ObjectIcon _icon;
		[SerializeField]
		private TextUnit _text_scenario_category;
		[SerializeField]
		private TextUnit _text_scenario_name;
		[SerializeField]
		private ButtonAction _button_play;
		[SerializeField]
		private GameObject _obj_new;

		private bool _is_store_content;


		public StoreContent GetStoreContent()
		{
			// Returns null for scenario rows, so they add nothing to GetStoreContentLength.
			return _is_store_content ? _store_content : null;
		}
		/// <summary>
		/// Adds the header's own length to the result of each nested unit. For example, a header of
		/// length 100 holding two scenario rows returns 100 + 0 + 0 = 100. Every nested content's
		/// _usr_obj must be a ScenarioMainUnit2, or the cast throws.
		/// </summary>
		public float GetStoreContentLength()
		{
			float result = 0;
			StoreContent content = GetStoreContent();
			if (content != null) {
				result += content.GetLength ();
				foreach (StoreContent.Content obj in content.GetContentList()) {
					result += ((ScenarioMainUnit2)obj._usr_obj).GetStoreContentLength();
				}
			}
			return result;
		}

		public void CreateStoreContent(ScrollControlListCamera a_camera, string a_name, float a_size, float a_interval, System.Action a_func = null)
		{
			_is_store_content = true;

			_store_content.gameObject.SetActive(true);
			_scenario.SetActive(false);

			_store_button.Init(a_camera);
			_store_content.Init(a_size, a_interval, StoreContent.STATE.CLOSE);
			_store_content.SetCallbackOpen(() => {
				_obj_store_open.SetActive(true);
				_obj_store_close.SetActive(false);
				if (a_func != null) {
					a_func();
				}
			});
			_store_content.SetCallbackClose(() => {
				_obj_store_open.SetActive(false);
				_obj_store_close.SetActive(true);
				if (a_func != null) {
					a_func();
				}
			});

			_text_category_name.SetText(a_name);
		}
		public void CreateScenario(ScrollControlListCamera a_camera, Adv.StdAdv.ScenarioInfo a_info, bool a_new)
		{
			_is_store_content = false;

			_store_content.gameObject.SetActive(false);
			_scenario.SetActive(true);

			// The icon is created only once and reused whenever the unit is bound to another
			// scenario.
			if (_icon == null) {
				GameObject icon = GameObject.Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
				icon.transform.parent = _obj_icon.transform;
				icon.transform.localPosition = Vector3.zero;
				_icon = icon.GetComponent<ObjectIcon>();
				_icon.SetLayer("List", "middle", 0);
			}
			// Pose and costume are always 0 here.
			_icon.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, a_info._chara_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH);
			_text_scenario_category.SetText(a_info._head_title);
			_text_scenario_name.SetText(a_info._title);
			// Each call replaces the action, so the button plays the scenario bound most recently.
			_button_play.SetActionFunction(() => {
				Adv.StdAdv._scenario_tab = 1;	//シナリオ再生終了後に任意のページを表示
				Adv.StdAdv.LoadLevel(a_info._adv_id, "scenario_select", 0.2f, -0.2f);
			});
			_obj_new.SetActive(a_new);
		}
	}
}
