/*
 * Drives a skill emblem that shows either one rarity object from _obj_rarity or a type icon built
 * at runtime. InitRarity maps a rarity value through rarity2index to the one child to show.
 * SetType builds the type icons once through InitType, one sprite per entry in type2name, then
 * shows only the icon for the given category and skill type, hides every rarity object and toggles
 * a notice mark. InitLayer pushes the layer and sorting settings onto these sprites, and SetButton
 * makes the emblem tappable so it opens one shared detail popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillRarityEmblem : MonoBehaviour
{

	[SerializeField]
	private int _init_base_sorting_order;

	public enum ICON_TYPE
	{
		SMALL,	// 小
		MIDDLE,	// 中
	}
	
	/// <summary>
	/// Static, so every emblem shares one popup, created on the first tap.
	/// </summary>
	protected static	SkillRarityEmblemConfirm	_confirm		= null;
						
	/// <summary>
	/// Maps a rarity value to an index into _obj_rarity; values not listed, such as 0, 1 or 8, give
	/// -1, so InitRarity hides every rarity object.
	/// </summary>
	private static readonly Dictionary<int, int> rarity2index
	= new Dictionary<int, int>() {
		{ -2, 0 },
		{ -1, 1 },
		{  2, 2 },
		{  3, 3 },
		{  4, 4 },
		{  5, 5 },
		{  6, 6 },
		{  7, 7 },
	};
	/// <summary>
	/// Keyed by category, then skill type, with -1 for the non-active categories; each name pair is
	/// indexed by ICON_TYPE, so SMALL picks the first name and MIDDLE the second.
	/// </summary>
	private static readonly Dictionary<SkillData.CATEGORY, Dictionary<int, string[]>> type2name
	= new Dictionary<SkillData.CATEGORY, Dictionary<int, string[]>>() {
		{
			SkillData.CATEGORY.ACTIVE, new Dictionary<int, string[]>() {
				{ 0, new string[]{ "icon_0000707", "00000707" } },
				{ 1, new string[]{ "icon_0000710", "00000710" } },
				{ 2, new string[]{ "icon_0000701", "00000701" } },
				{ 3, new string[]{ "icon_0000704", "00000704" } },
				{ 4, new string[]{ "icon_0000712", "00000712" } },
				{ 5, new string[]{ "icon_0000711", "00000711" } },
				{ 6, new string[]{ "icon_0000708", "00000708" } },
				{ 7, new string[]{ "icon_0000709", "00000709" } },
				{ 8, new string[]{ "icon_0000715", "00000715" } },
				{ 9, new string[]{ "icon_0000717", "00000717" } },
			}
		},
		{
			SkillData.CATEGORY.SUB_PASSIVE, new Dictionary<int, string[]>() {
				{ -1, new string[]{ "icon_0000718", "00000718" } },
			}
		},
		{
			SkillData.CATEGORY.PASSIVE, new Dictionary<int, string[]>() {
				{ -1, new string[]{ "icon_0000713", "00000713" } },
			}
		},
	};

	public void SetLayer(string a_init_layer, string a_init_sorting_layer, int a_init_base_sorting_order)
	{
		_init_layer = a_init_layer;
		_init_sortiong_layer = a_init_sorting_layer;
		_init_base_sorting_order = a_init_base_sorting_order;
		// The new settings are applied at once, not on a later frame.
		InitLayer();
	}

	[Button("InitLayer", "レイヤー設定")]
	public int LayerButton;
	[SerializeField]
	private string _init_layer = "Default";
	[SerializeField]
	private string _init_sortiong_layer = "middle";
	public void InitLayer()
	{
		// An unknown layer name leaves everything unchanged.
		if (LayerMask.NameToLayer(_init_layer) == -1)
			return;
		// Only these four sorting layer names are accepted; any other stops the method.
		if (_init_sortiong_layer != "Default"
		&&	_init_sortiong_layer != "front"
		&&	_init_sortiong_layer != "middle"
		&&	_init_sortiong_layer != "background")
			return;

		// GetComponentsInChildren skips inactive objects by default, so each object is switched on
		// briefly and its earlier state is restored afterwards.
		var prev_rarity_dic = new Dictionary<GameObject, bool>();
		foreach (var o in _obj_rarity)
		{
			prev_rarity_dic.Add(o, o.activeSelf);
			o.SetActive(true);
		}
		if (_obj_type != null)
		{
			foreach (var o in _obj_type)
			{
				prev_rarity_dic.Add(o, o.activeSelf);
				o.SetActive(true);
			}
		}
		
		Common.SetLayer(gameObject, _init_layer, "Water");
		foreach (var o in _obj_rarity)
		{
			var list = o.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach (var c in list)
			{
				c.sortingLayerName = _init_sortiong_layer;
				// Order by child name: "img" at the base, "gage" one above, anything else two
				// above; base 10 gives 10, 11 and 12.
				if (c.gameObject.name == "img")
				{
					c.sortingOrder = _init_base_sorting_order;
				}
				else if (c.gameObject.name == "gage")
				{
					c.sortingOrder = _init_base_sorting_order + 1;
				}
				else
				{
					c.sortingOrder = _init_base_sorting_order + 2;
				}
			}
			o.SetActive(prev_rarity_dic[o]);
		}
		if (_obj_type != null)
		{
			foreach (var o in _obj_type)
			{
				var list = o.transform.GetComponentsInChildren<SpriteRenderer>();
				foreach (var c in list)
				{
					c.sortingLayerName = _init_sortiong_layer;
					// Type icons all sit at the base order.
					c.sortingOrder = _init_base_sorting_order;
				}
				o.SetActive(prev_rarity_dic[o]);
			}
		}
	}

	public enum TYPE
	{
		NONE,
		NORMAL,
		SHOOT,
		DRIBBLE,
		PASS,
		TECHNIC,
		TECHNIC_SUPPORT
	}

	// Rootオブジェクト
	[SerializeField]
	private		GameObject[]							_obj_rarity;

	[ButtonAttribute("InitRarity", "レアリティ設定")]
	public int RarityButton;
	[SerializeField]
	private int _init_rarity = -2;
	public void InitRarity()
	{
		// For example _init_rarity 4 shows _obj_rarity[4], and -2 shows _obj_rarity[0].
		int index = rarity2index.ContainsKey(_init_rarity) ? rarity2index[_init_rarity] : -1;
		for (int i = 0; i < _obj_rarity.Length; i++)
		{
			_obj_rarity[i].SetActive(i == index);
		}
	}

	private		int										_type;
	// Rootオブジェクト
	private		GameObject								_obj_type_parent = null;
	private		List<GameObject>						_obj_type;
	private		GameObject								_obj_notice;
	public void InitType(ICON_TYPE a_type = ICON_TYPE.SMALL)
	{
		// Icons are built only once, so the ICON_TYPE of the first call fixes every icon's name.
		if (_obj_type_parent == null)
		{
			// The new sprites copy the sorting layer and order of "rarity_r/img" so they draw at
			// the same depth.
			SpriteRenderer img = Common.GetFindGameObj_formPath(gameObject, "rarity_r/img").GetComponent<SpriteRenderer>();
			
			_obj_type_parent = new GameObject("type");
			_obj_type_parent.layer = gameObject.layer;
			_obj_type_parent.transform.parent = gameObject.transform;
			_obj_type_parent.transform.localPosition = Vector3.zero;
			_obj_type_parent.transform.localScale = Vector3.one;
			
			_obj_type = new List<GameObject>();
			foreach (var k1 in type2name.Keys)
			{
				foreach (var k2 in type2name[k1].Keys)
				{
					string name = type2name[k1][k2][(int)a_type];
					var obj = new GameObject(name);
					obj.layer = _obj_type_parent.layer;
					obj.transform.parent = _obj_type_parent.transform;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localScale = Vector3.one;
					
					var renderer = obj.AddComponent<SpriteRenderer>();
					renderer.sprite = SpriteManager.SetSprite(Resource.GetPathSkillType(name));
					renderer.sortingLayerID = img.sortingLayerID;
					renderer.sortingLayerName = img.sortingLayerName;
					renderer.sortingOrder = img.sortingOrder;
					
					obj.SetActive(false);
					_obj_type.Add(obj);
				}
			}
			
			_obj_notice = new GameObject("notice");
			_obj_notice.layer = _obj_type_parent.gameObject.layer;
			_obj_notice.transform.parent = _obj_type_parent.gameObject.transform;
			// The notice mark sits offset from the icon and draws one order above it.
			_obj_notice.transform.localPosition = new Vector3(0.15f, -0.15f);
			_obj_notice.transform.localScale = Vector3.one;
			
			var renderer2 = _obj_notice.AddComponent<SpriteRenderer>();
			renderer2.sprite = SpriteManager.SetSprite(Resource.GetPathSkillType("mark_notice"));
			renderer2.sortingLayerID = img.sortingLayerID;
			renderer2.sortingLayerName = img.sortingLayerName;
			renderer2.sortingOrder = img.sortingOrder + 1;
		}
	}

	public void SetType(SkillData a_skill_data, bool a_button = true, ICON_TYPE a_type = ICON_TYPE.SMALL)
	{
		// Non-active categories use -1, matching the only key type2name holds for them.
		int skill_type = (a_skill_data._skill_category == SkillData.CATEGORY.ACTIVE) ? a_skill_data.ActiveData._skill_type : -1;

		// The notice mark shows when an active skill's requirements are not met.
		bool is_requirement = a_skill_data.IsActive ? a_skill_data.ActiveData.IsRequirement() : true;
		SetType(a_skill_data._skill_category, skill_type, !is_requirement, a_type);
		if (a_button)
		{
			SetButton(a_skill_data);
		}
	}

	public void SetType(SkillData.CATEGORY a_skill_category, int a_skill_type, bool a_notice = false, ICON_TYPE a_type = ICON_TYPE.SMALL)
	{
		InitType(a_type);

		int skill_type = (a_skill_category == SkillData.CATEGORY.ACTIVE) ? a_skill_type : -1;

		// The lookup throws if the category or skill type has no entry in type2name.
		string name = type2name[a_skill_category][skill_type][(int)a_type];
		foreach (var o in _obj_type)
		{
			o.SetActive(o.name == name);
		}
		foreach (var o in _obj_rarity)
		{
			o.SetActive(false);
		}
		if (_obj_notice != null)
		{
			_obj_notice.SetActive(a_notice);
		}
	}

	// ボタン
	private ButtonAction _button;
	private BoxCollider2D _collider;
	private static ButtonAction.DelegateFunc2 ali;
	private void SetButton(SkillData a_skill_data)
	{
		// Button and collider are added once; later calls only rebind the action to the new skill.
		if (_button == null)
		{
			_button = gameObject.AddComponent<ButtonAction>();
			_collider = gameObject.AddComponent<BoxCollider2D>();
			_button._buttonActionType = ButtonAction.ButtonActionType.BUTTON;
			_button.SetScaleLv(0);
			_button.SetDecisionState(ButtonAction.State.NONE);
			_collider.size = new Vector2(0.6f, 0.6f);
			_collider.offset = Vector2.zero;
		}
		_button._color_flg = true;
		_button._invalid_flg = false;
		// The action captures a_skill_data, so each call replaces what the popup shows on the next
		// tap.
		_button.SetActionFunction2((ButtonAction a_self) =>
		{
			if (_confirm == null)
			{
				var prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Common/skill_rarity_emblem_detail")) as GameObject;
				prefab.transform.position = Vector3.zero;
				_confirm = prefab.GetComponent<SkillRarityEmblemConfirm>();
				_confirm.Init();
			}
			_confirm.Open(this, a_skill_data);
		});
	}
	private void UnsetButton()
	{
		if (_button != null)
		{
			_button._color_flg = false;
			_button._invalid_flg = true;
			// Disables the button and swaps in an empty action so taps do nothing.
			_button.SetActionFunction2((ButtonAction a_self) =>
			{
			});
		}
	}

	public void Update()
	{
	}
}
