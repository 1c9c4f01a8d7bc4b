using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One SpriteStudio animation. LoadFile_fromResourceObj puts a copy of the prefab (_obj_ssp) under
/// a root object (_obj) in an SSP view; _ssspr is the prefab's play root and _sub_ssspr_list the
/// play roots of its sub-animations, which play, pause and stop along with it.
/// </summary>
public class SSPUnit
{
	public GameObject _obj = null;
	public GameObject _obj_ssp = null;
	public Script_SpriteStudio_PartsRoot _ssspr = null;
	public List<Script_SpriteStudio_PartsRoot> _sub_ssspr_list = new List<Script_SpriteStudio_PartsRoot>();

	//!< アニメーションのユーザーデータ受け取り
	public Action<string> UserDataCallback = null;

	//!< アニメーションで鳴らすSEのグループ
	public string SeGroup { get; set; }

	private bool _is_pause = false;

	/// <summary>
	/// Makes an SSP view: an empty object under a_parent that animations are loaded into.
	/// </summary>
	public static GameObject CreateSSPViewObj(GameObject a_parent)
	{
		GameObject view = new GameObject("SSPView");
		view.transform.parent = a_parent.transform;
		view.transform.localPosition = Vector3.zero;
		view.transform.localScale = Vector3.one;
		view.layer = a_parent.layer;
		return view;
	}

	/// <summary>
	/// Replaces what this unit held with a copy of a_src. A null a_view means the game's default
	/// view (GameMgr.GetSSPViewDefaultObj). Every caller passes false for a_flg.
	/// </summary>
	public void LoadFile_fromResourceObj(UnityEngine.Object a_src, bool a_flg = false, GameObject a_view = null)
	{
		Delete();

		if (a_view == null)
		{
			a_view = GameLib.GameMgr.GetInstance().GetSSPViewDefaultObj();
		}

		_obj = new GameObject("SSPUnit");
		if (a_view != null)
		{
			_obj.transform.parent = a_view.transform;
			_obj.layer = a_view.layer;
		}
		_obj.transform.localPosition = Vector3.zero;

		_obj_ssp = UnityEngine.Object.Instantiate(a_src) as GameObject;
		_obj_ssp.transform.parent = _obj.transform;
		_obj_ssp.transform.localPosition = Vector3.zero;

		_ssspr = _obj_ssp.GetComponent<Script_SpriteStudio_PartsRoot>();
		foreach (Script_SpriteStudio_PartsRoot root in _obj_ssp.GetComponentsInChildren<Script_SpriteStudio_PartsRoot>(true))
		{
			if (root != _ssspr)
			{
				_sub_ssspr_list.Add(root);
			}
		}
	}

	public void Delete()
	{
		if (_obj != null)
		{
			UnityEngine.Object.Destroy(_obj);
		}
		_obj = null;
		_obj_ssp = null;
		_ssspr = null;
		_sub_ssspr_list.Clear();
		_is_pause = false;
	}

	public void SetActive(bool a_active)
	{
		_obj.SetActive(a_active);
	}

	public void SetPos_Z(float a_z)
	{
		Vector3 pos = _obj.transform.localPosition;
		pos.z = a_z;
		_obj.transform.localPosition = pos;
	}

	/// <summary>
	/// Puts the whole animation on the layer of a_obj.
	/// </summary>
	public void SetLayer(GameObject a_obj)
	{
		tmp_SetLayer(_obj.transform, a_obj.layer);
	}

	public void SetLayer(string a_layer_name)
	{
		tmp_SetLayer(_obj.transform, LayerMask.NameToLayer(a_layer_name));
	}

	public void SetSortingLayer(string a_layer_name, int a_order)
	{
		foreach (Renderer r in _obj.GetComponentsInChildren<Renderer>(true))
		{
			r.sortingLayerName = a_layer_name;
			r.sortingOrder = a_order;
		}
	}

	public CallbackMonoBehaviour GetCallbackMonoBehaviour()
	{
		return Common.Add_OR_GetComponent<CallbackMonoBehaviour>(_obj);
	}

	//--------------------------------------------------
	// アニメーション
	//--------------------------------------------------
	/// <summary>
	/// a_times 0 loops; a_frame_start below 0 starts at the first frame; a_speed 0 plays at the
	/// normal rate.
	/// </summary>
	public void AnimationPlay(int a_no, int a_times, int a_frame_start = -1, float a_speed = 0.0f)
	{
		_is_pause = false;
		_ssspr.AnimationPlay(a_no, a_times, a_frame_start, a_speed);
		foreach (Script_SpriteStudio_PartsRoot root in _sub_ssspr_list)
		{
			root.AnimationPlay(0, a_times, a_frame_start, a_speed);
		}
	}

	/// <summary>
	/// Plays the animation with the label a_label.
	/// </summary>
	public void AnimationPlay(string a_label, int a_times, int a_frame_start = -1, float a_speed = 0.0f)
	{
		AnimationPlay(_ssspr.AnimationGetIndex(a_label), a_times, a_frame_start, a_speed);
	}

	public void AnimationPause(bool a_pause)
	{
		_is_pause = a_pause;
		_ssspr.AnimationPause(a_pause);
		foreach (Script_SpriteStudio_PartsRoot root in _sub_ssspr_list)
		{
			root.AnimationPause(a_pause);
		}
	}

	public void AnimationStop()
	{
		_ssspr.AnimationStop();
		foreach (Script_SpriteStudio_PartsRoot root in _sub_ssspr_list)
		{
			root.AnimationStop();
		}
	}

	public bool AnimationCheckPlay()
	{
		return _ssspr.AnimationCheckPlay();
	}

	public bool AnimationCheckPause()
	{
		return _is_pause;
	}

	//--------------------------------------------------
	// テクスチャ
	//--------------------------------------------------
	/// <summary>
	/// Swaps every texture named a_name in the animation's materials for a_tex.
	/// </summary>
	public void SetTexture(string a_name, Texture a_tex)
	{
		SetTexture(_obj, a_name, a_tex);
	}

	/// <summary>
	/// SetTexture for each texture of the array, by its own name.
	/// </summary>
	public void SetTextureAll(Texture[] a_tex_ary)
	{
		foreach (Texture tex in a_tex_ary)
		{
			if (tex != null)
			{
				SetTexture(_obj, tex.name, tex);
			}
		}
	}

	/// <summary>
	/// How many of the animation's materials use a texture named a_name.
	/// </summary>
	public int GetTextureNum(string a_name)
	{
		int num = 0;
		foreach (Material m in tmp_GetMaterials(_obj))
		{
			if (m.mainTexture != null && m.mainTexture.name == a_name)
			{
				num++;
			}
		}
		return num;
	}

	public static void SetTexture(GameObject a_obj, string a_name, Texture a_tex)
	{
		foreach (Material m in tmp_GetMaterials(a_obj))
		{
			if (m.mainTexture != null && m.mainTexture.name == a_name)
			{
				m.mainTexture = a_tex;
			}
		}
	}

	private static List<Material> tmp_GetMaterials(GameObject a_obj)
	{
		List<Material> list = new List<Material>();
		if (a_obj == null)
		{
			return list;
		}
		foreach (Renderer r in a_obj.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material m in r.sharedMaterials)
			{
				if (m != null && !list.Contains(m))
				{
					list.Add(m);
				}
			}
		}
		return list;
	}

	private static void tmp_SetLayer(Transform a_trans, int a_layer)
	{
		a_trans.gameObject.layer = a_layer;
		foreach (Transform child in a_trans)
		{
			tmp_SetLayer(child, a_layer);
		}
	}
}
