/*
 * Popup that shows a skill's details next to a tapped emblem. Open places _obj_parent at the
 * emblem, shows only the detail panel picked by screen quadrant, fills it and calls On; Init
 * clears _is_pause and hides it with Off.
 */
using UnityEngine;
using GameLib;

public class SkillRarityEmblemConfirm : ConfirmBase
{
	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private GameObject _obj_parent;

	[SerializeField]
	private SkillRarityEmblemDetail[] _detail_list;

	private SkillRarityEmblem _target_emblem;
	private SkillData _target_data;

	public void Init()
	{
		_is_pause = false;
		Off();
	}

	public void Open(SkillRarityEmblem a_taget_emblem, SkillData a_target_data)
	{
		var point = _camera.WorldToViewportPoint(a_taget_emblem.transform.position);
		var point2 = _camera.ViewportToWorldPoint(point);
		// The round trip through _camera returns the emblem's own position; only z is forced to 0.
		_obj_parent.transform.position = new Vector3(point2.x, point2.y, 0);

		var detail_num = GetDetail(a_taget_emblem.gameObject);
		for (int i = 0; i < _detail_list.Length; i++)
		{
			_detail_list[i].gameObject.SetActive(i == detail_num);
		}


		bool appearance_skill = false;
		// appearance_skill is always false here.
		_detail_list[detail_num].SetData(a_target_data, appearance_skill);

		On();
	}

	/// <summary>
	/// (一番詳細ウィンドウが上手くはまる見え方をするものを取得)
	/// 詳細ウィンドウは基準位置から見て[右上][右下][左上][左下]を参照している
	/// キーが描かれている部分以外に描くと見辛い為
	/// </summary>
	private int GetDetail(GameObject a_target_obj)
	{
		// The quadrant uses Camera.main, not _camera.
		var point = Camera.main.WorldToViewportPoint(a_target_obj.transform.position);
		// For example viewport (0.3, 0.8) gives 0 and (0.7, 0.2) gives 3, each an index into
		// _detail_list.
		if(point.x <= 0.5f)
		{
			if(point.y < 0.5f)
			{
				return 2;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			if(point.y < 0.5f)
			{
				return 3;
			}
			else
			{
				return 1;
			}
		}
	}

	void Awake()
	{
		base.Awake();
	}
	
	void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();
	}
}
