/*
 * Loads sprites by resource path and picks one by index or by name, and temporarily changes the
 * sorting layer or order of every SpriteRenderer under a GameObject so it can be put back later.
 * Paths that GameLib.GameAssetMgr reports as asset targets go through that manager, with a
 * blocking load first if the asset is not loaded yet. Other paths use Resources.LoadAll and are
 * cached per path in a static table. The sorting helpers record old values in child order under a
 * caller-chosen set name, and the matching Reset call restores them and drops the record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class SpriteManager {
	/// <summary>
	/// Holds the Sprite[] from Resources.LoadAll per path; asset-manager paths are never stored
	/// here, and no entry is ever removed.
	/// </summary>
	private static Hashtable _sprite_table = new Hashtable();
	/// <summary>
	/// An a_index outside the loaded array is caught, logged with path and index, and gives null;
	/// other exceptions are not caught and reach the caller.
	/// </summary>
	public static Sprite SetSprite(string a_path, int a_index = 0) {
		object sp = null;
		try {
			// アセットバンドル対応.
			GameLib.GameAssetMgr game_asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
			if (GameLib.GameAssetMgr.IsAssetTarget(a_path)) {
				string asset_name = GameLib.GameAssetMgr.GetResourcePath2AssetName(a_path);
				// An asset bundle that is not loaded yet is loaded now, blocking, and the error
				// log names the asset that was loaded late.
				if (!game_asset_mgr.IsLoadAsset(asset_name)) {
					// LoadAssetされていないので、今から読み込みます.
					Debug.LogError("警告:LoadAssetされていないので処理をブロックして読み込みました。:" + asset_name);
					game_asset_mgr.StartLoadAsset_Wait(null, asset_name, "sprite_mgr");   // 読み込みブロッキングで強制読み込み.
				}
				sp = game_asset_mgr.LoadAll<Sprite>(a_path);
			}
			// 通常はResources以下なので以下で読み込みます.
			else {
				// The ContainsKey check keeps Hashtable.Add from throwing on a repeated path, so
				// each path is loaded once; an empty result is cached too, and index 0 on it gives
				// null through the catch.
				if (!_sprite_table.ContainsKey(a_path)) {
					_sprite_table.Add(a_path, Resources.LoadAll<Sprite>(a_path));
				}
				sp = _sprite_table[a_path];
			}
			Sprite[] sprlist = (Sprite[])sp;
			return sprlist[a_index];
		} catch (System.IndexOutOfRangeException e) {
			Common.Log(e.Message + "[" + a_path + "," + a_index + "]");
		}
		return null;
	}

	/// <summary>
	/// Same loading as the index overload, then a linear search for the first sprite named a_name;
	/// no match returns null without a log.
	/// </summary>
	public static Sprite SetSprite(string a_path, string a_name) {
		object sp = null;
		try {
			// アセットバンドル対応.
			GameLib.GameAssetMgr game_asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
			if (GameLib.GameAssetMgr.IsAssetTarget(a_path)) {
				string asset_name = GameLib.GameAssetMgr.GetResourcePath2AssetName(a_path);
				if (!game_asset_mgr.IsLoadAsset(asset_name)) {
					// LoadAssetされていないので、今から読み込みます.
					Debug.LogError("警告:LoadAssetされていないので処理をブロックして読み込みました。:" + asset_name);
					game_asset_mgr.StartLoadAsset_Wait(null, asset_name, "sprite_mgr");   // 読み込みブロッキングで強制読み込み.
				}
				sp = game_asset_mgr.LoadAll<Sprite>(a_path);
			}
			// 通常はResources以下なので以下で読み込みます.
			else {
				if (!_sprite_table.ContainsKey(a_path)) {
					_sprite_table.Add(a_path, Resources.LoadAll<Sprite>(a_path));
				}
				sp = _sprite_table[a_path];
			}
			Sprite[] sprlist = (Sprite[])sp;
			for (int i = 0; i < sprlist.Length; i++) {
				if (sprlist[i].name == a_name) {
					return sprlist[i];
				}
			}
		} catch (System.IndexOutOfRangeException e) {
			Common.Log(e.Message + "[" + a_path + "," + a_name + "]");
		}
		return null;
	}

	/// <summary>
	/// a_path[0] is the resource path and a_path[1] the sprite name, so the array needs at least
	/// two entries.
	/// </summary>
	public static Sprite SetSprite(string[] a_path) {
		return SetSprite(a_path[0], a_path[1]);
	}

	public static Sprite SetSprite_CharaIcon(int a_chara_id, int a_pose, int a_costume) {
		string path = Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Icon, a_chara_id, a_pose, a_costume);
		string name = "icon_" + StdChara.CharaFormat(a_pose, a_costume);
		return SetSprite(path, name);
	}

	// Sorting Layerを変更する.
	private static Dictionary<string, GameObject> _sorting_layer_obj = new Dictionary<string, GameObject>();
	/// <summary>
	/// Per set name: the target object and the old sortingLayerName of each child renderer, in the
	/// order GetComponentsInChildren returned them.
	/// </summary>
	private static Dictionary<string, List<string>> _sorting_layer = new Dictionary<string, List<string>>();
	/// <summary>Sets the sorting layer.</summary>
	/// <param name="a_obj_target">A object target.</param>
	/// <param name="a_sprite">A sprite.</param>
	/// <param name="a_set_name">A set name.</param>
	public static void SetSortingLayer(GameObject a_obj_target, SpriteRenderer a_sprite, string a_set_name = null) {
		SetSortingLayer(a_obj_target, a_sprite.sortingLayerName, a_set_name);
	}
	/// <summary>Sets the sorting layer.</summary>
	/// <param name="a_obj_target">A object target.</param>
	/// <param name="a_layer_name">A layer name.</param>
	/// <param name="a_set_name">A set name.</param>
	public static void SetSortingLayer(GameObject a_obj_target, string a_layer_name, string a_set_name = null) {
		// Reusing a set name drops the earlier record without restoring it, so a later Reset
		// returns the layers as they were at this call. Without a set name nothing is recorded and
		// the change cannot be reset.
		if (a_set_name != null) {
			if (_sorting_layer_obj.ContainsKey(a_set_name)) {
				_sorting_layer_obj.Remove(a_set_name);
				_sorting_layer.Remove(a_set_name);
			}
			_sorting_layer_obj.Add(a_set_name, a_obj_target);
			_sorting_layer.Add(a_set_name, new List<string>());
		}
		SpriteRenderer[] sprite_list = a_obj_target.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprite_list) {
			if (a_set_name != null) {
				_sorting_layer[a_set_name].Add(sprite.sortingLayerName);
			}
			sprite.sortingLayerName = a_layer_name;
		}
	}
	/// <summary>Resets the sorting layer.</summary>
	/// <param name="a_set_name">A set name.</param>
	public static void ResetSortingLayer(string a_set_name) {
		if (_sorting_layer_obj.ContainsKey(a_set_name) && _sorting_layer.ContainsKey(a_set_name)) {
			GameObject obj_target = _sorting_layer_obj[a_set_name];
			List<string> sprite_layer_name_list = _sorting_layer[a_set_name];
			SpriteRenderer[] sprite_list = obj_target.transform.GetComponentsInChildren<SpriteRenderer>();
			// The restore goes by position, so it runs only if the hierarchy still yields the same
			// number of renderers; on a mismatch nothing is restored, but the record is still
			// removed.
			if (sprite_list.Length == sprite_layer_name_list.Count) {
				for (int i = 0; i < sprite_list.Length; i++) {
					sprite_list[i].sortingLayerName = sprite_layer_name_list[i];
				}
			}
			_sorting_layer_obj.Remove(a_set_name);
			_sorting_layer.Remove(a_set_name);
		}
	}

	// Sorting Orderを変更する.
	private static Dictionary<string, GameObject> _sorting_order_obj = new Dictionary<string, GameObject>();
	/// <summary>
	/// Shared by SetSortingOrder and AddSortingOrder, so either one's record is undone by
	/// ResetSortingOrder and both draw on the same set names.
	/// </summary>
	private static Dictionary<string, List<int>> _sorting_order = new Dictionary<string, List<int>>();
	/// <summary>Sets the sorting order.</summary>
	/// <param name="a_obj_target">A object target.</param>
	/// <param name="a_order">A order.</param>
	/// <param name="a_set_name">A set name.</param>
	public static void SetSortingOrder(GameObject a_obj_target, int a_order, string a_set_name = null) {
		if (a_set_name != null) {
			if (_sorting_order_obj.ContainsKey(a_set_name)) {
				_sorting_order_obj.Remove(a_set_name);
				_sorting_order.Remove(a_set_name);
			}
			_sorting_order_obj.Add(a_set_name, a_obj_target);
			_sorting_order.Add(a_set_name, new List<int>());
		}
		SpriteRenderer[] sprite_list = a_obj_target.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprite_list) {
			if (a_set_name != null) {
				_sorting_order[a_set_name].Add(sprite.sortingOrder);
			}
			// Orders are clamped at 0: a_order -3 sets every renderer to 0.
			sprite.sortingOrder = Mathf.Max(0, a_order);
		}
	}
	/// <summary>Adds the sorting order.</summary>
	/// <param name="a_obj_target">A object target.</param>
	/// <param name="a_add">A add.</param>
	/// <param name="a_set_name">A set name.</param>
	public static void AddSortingOrder(GameObject a_obj_target, int a_add, string a_set_name = null) {
		if (a_set_name != null) {
			if (_sorting_order_obj.ContainsKey(a_set_name)) {
				_sorting_order_obj.Remove(a_set_name);
				_sorting_order.Remove(a_set_name);
			}
			_sorting_order_obj.Add(a_set_name, a_obj_target);
			_sorting_order.Add(a_set_name, new List<int>());
		}
		SpriteRenderer[] sprite_list = a_obj_target.transform.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprite_list) {
			if (a_set_name != null) {
				_sorting_order[a_set_name].Add(sprite.sortingOrder);
			}
			// Each renderer shifts from its own order and is clamped at 0; orders 2 and 7 with
			// a_add -4 become 0 and 3, and Reset puts back 2 and 7.
			sprite.sortingOrder = Mathf.Max(0, sprite.sortingOrder + a_add);
		}
	}
	/// <summary>Resets the sorting order.</summary>
	/// <param name="a_set_name">A set name.</param>
	public static void ResetSortingOrder(string a_set_name) {
		if (_sorting_order_obj.ContainsKey(a_set_name) && _sorting_order.ContainsKey(a_set_name)) {
			GameObject obj_target = _sorting_order_obj[a_set_name];
			List<int> sprite_order_list = _sorting_order[a_set_name];
			SpriteRenderer[] sprite_list = obj_target.transform.GetComponentsInChildren<SpriteRenderer>();
			if (sprite_list.Length == sprite_order_list.Count) {
				for (int i = 0; i < sprite_list.Length; i++) {
					sprite_list[i].sortingOrder = sprite_order_list[i];
				}
			}
			_sorting_order_obj.Remove(a_set_name);
			_sorting_order.Remove(a_set_name);
		}
	}

	/// <summary>Gets the scale rate.</summary>
	/// <returns>The scale rate.</returns>
	/// <param name="a_object">A object.</param>
	/// <param name="a_x">The x coordinate.</param>
	/// <param name="a_y">The y coordinate.</param>
	public static float GetScaleRate(GameObject a_object, float a_x, float a_y) {
		// The smaller ratio is returned so both sides fit the a_x by a_y box: bounds 2 by 1 with a
		// 100 by 100 box gives min(100/200, 100/100) = 0.5.
		SpriteRenderer sprite = a_object.GetComponent<Renderer>() as SpriteRenderer;
		Vector3 size = sprite.bounds.size;
		return Mathf.Min(a_x / (size.x * 100), a_y / (size.y * 100));
	}
	/// <summary>Gets the pivot.</summary>
	/// <returns>The pivot.</returns>
	/// <param name="a_object">A object.</param>
	public static Vector2 GetPivotOffset(GameObject a_object) {
		SpriteRenderer sprite = a_object.GetComponent<Renderer>() as SpriteRenderer;
		Vector3 mPosition = sprite.gameObject.transform.position;
		// Works from world bounds relative to the transform position. With bounds width 2 and the
		// pivot on the left edge, mCenter.x is 1, pivotOffset.x = (1 + 1) / 2 = 1, nowPivot.x =
		// -0.5 and the result x is -1; a centred sprite gives 0.
		Vector3 mCenter = sprite.bounds.center - mPosition;
		Vector3 mSize = sprite.bounds.size;
		// ピボットのデフォルトはセンタリングを前提としている
		Vector2 pivotOffset = new Vector2(
			(mCenter.x + sprite.bounds.extents.x) / sprite.bounds.size.x,
			(mCenter.y + sprite.bounds.extents.y) / sprite.bounds.size.y);

		// そして現在のピボットを求める
		Vector2 nowPivot = new Vector2(
			0.5f - pivotOffset.x,
			0.5f - pivotOffset.y);

		// 現在の中心位置と本来の中心位置の差
		Vector2 pOffset = new Vector2(
			mSize.x * nowPivot.x,
			mSize.y * nowPivot.y);
		return pOffset;
	}
}
