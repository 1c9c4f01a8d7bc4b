/*
 * Builds a debug screen that shows one of four test sprites at a time. Initialize runs its page-0
 * setup only once, tracked in _page_init. That setup creates a rotated, scaled sprite object for
 * each row of a fixed table and labels a text and a button for each row. UpdateChara then shows
 * only the chosen sprite and sets the flag on the matching button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugCharaCheckManager : CommonManager {
	[UnityEngine.SerializeField]
	private ScrollControl _scroll;

	[UnityEngine.SerializeField]
	private int _page;

	[UnityEngine.SerializeField]
	private GameObject _obj_chara;

	[UnityEngine.SerializeField]
	private List<ButtonAction> _button_list = new List<ButtonAction>();

	[UnityEngine.SerializeField]
	private List<TextUnit> _text_list = new List<TextUnit>();

	/// <summary>
	/// Records pages that have already been built, so a repeated Initialize call creates no
	/// duplicate sprites.
	/// </summary>
	private Dictionary<int, bool> _page_init = new Dictionary<int, bool>();

	private List<GameObject> _obj_list = new List<GameObject>();

	// 初期化処理
	public override void Init()
	{
		Initialize(_page);
	}

	// 準備等
	public override void Preparation()
	{

	}

	public void Initialize(int a_page = 0) {
		Common.Log2(_page_init.ContainsKey(a_page), 1);

		if (a_page == 0 && !_page_init.ContainsKey(a_page)) {
			// 初期化フラグを立てる
			_page_init.Add(a_page, true);

			// Each row holds a sprite name, used as the object name, label and path suffix,
			// followed by a uniform scale.
			List<List<string>> data_list = new List<List<string>>() {
				new List<string> { "00010000x1", "1.000" },
				new List<string> { "00010000x1.25", "0.800" },
				new List<string> { "00010000x1.6", "0.625" },
				new List<string> { "00010000x2", "0.500" },
			};

			// _text_list and _button_list need at least as many entries as this table (four), or
			// the indexing throws.
			for (int i = 0; i < data_list.Count; ++i) {
				string data2A = data_list[i][0];
				// Parsing with the invariant culture keeps "0.800" at 0.8 whatever the device
				// locale is.
				float data2B = float.Parse(data_list[i][1], System.Globalization.CultureInfo.InvariantCulture);

				GameObject obj = new GameObject(data2A);

				Common.SetLayer(obj, _scroll.GetSelectList());

				obj.transform.parent = _obj_chara.transform;
				// Every sprite is turned 90 degrees about z; for example, the second row gives a
				// scale of (0.8, 0.8, 1).
				obj.transform.eulerAngles = new Vector3(0, 0, 90);
				obj.transform.localScale = new Vector3(data2B, data2B, 1);

				obj.AddComponent<SpriteRenderer>();

				((SpriteRenderer)obj.GetComponent<Renderer>()).sprite = SpriteManager.SetSprite("Texture/_Test/"+data2A);

				// レイヤーIDの指定
				SpriteManager.SetSortingLayer(obj, "Scroll");
				SpriteManager.SetSortingOrder(obj, 0);

				_text_list[i].SetText(data2A);
				_button_list[i].SetDecisionState(ButtonAction.State.NONE);

				_obj_list.Add(obj);
			}

			// Each button passes its own fixed index.
			_button_list[0].SetActionFunction(() => { UpdateChara(0); });
			_button_list[1].SetActionFunction(() => { UpdateChara(1); });
			_button_list[2].SetActionFunction(() => { UpdateChara(2); });
			_button_list[3].SetActionFunction(() => { UpdateChara(3); });

			// Starts with the first sprite visible and all others hidden.
			UpdateChara(0);
		} else if (a_page == 1 && !_page_init.ContainsKey(a_page)) {
			
		}
	}

	public void UpdateChara(int a_index) {
		// The loop runs over the buttons but indexes _obj_list, so there must be no more buttons
		// than created sprites.
		for (int i = 0; i < _button_list.Count; ++i) {
			if (i == a_index) {
				_obj_list[i].SetActive(true);
				_button_list[i]._invalid_flg = true;
			} else {
				_obj_list[i].SetActive(false);
				_button_list[i]._invalid_flg = false;
			}

		}
	}
}
