/*
 * Holds one sprite sheet loaded from Resources and derives, for the selected sprite, a RectUnit
 * splitting its pixel width and height on either side of the pivot. SetSprite loads and caches the
 * sheet, SetSpriteIndex picks the sprite and rebuilds the rect, and GetHalf hands it out,
 * optionally mirrored.
 */
using UnityEngine;
using System.Collections;
public class SpriteUnit {
	void Start() {

	}
	void Update() {

	}
	Hashtable _sprite_table;
	Sprite[] _sprite_list;
	int _sprite_index;
	RectUnit _half;
	public SpriteUnit() {
		_sprite_table = new Hashtable();
		_half = new RectUnit();
	}
	/// <summary>
	/// Sheets are cached per instance by path; an index past the array throws in SetSpriteIndex.
	/// </summary>
	public Sprite SetSprite(string path, int index = 0) {
		if (!_sprite_table.ContainsKey(path)) {
			_sprite_table.Add(path, Resources.LoadAll<Sprite>(path));
		}
		_sprite_list = (Sprite[])_sprite_table[path];
		SetSpriteIndex(index);
		return _sprite_list[_sprite_index];
	}
	public void SetSpriteIndex(int index) {
		float width = _sprite_list[index].rect.width;
		float height = _sprite_list[index].rect.height;
		// 中心座標は中心から左下までの距離、スプライトの座標は中心から左下までの距離なので、
		// スプライトの座標から中心座標を計算する
		Vector2 center = new Vector2(_sprite_list[index].bounds.center.x, _sprite_list[index].bounds.center.y);

		_sprite_index = index;

		_half = new RectUnit(width, height, center);
	}

	/// <summary>
	/// Without flip_flg the stored instance itself is returned, so changes to it alter _half.
	/// </summary>
	public RectUnit GetHalf(bool flip_flg = false) {
		// With flip_flg a new RectUnit is returned with left and right swapped; the stored _half
		// stays as it is.
		RectUnit res = _half;
		if (flip_flg) {
			res = new RectUnit(_half.width, _half.height, _half.center);
			res.left = _half.right;
			res.right = _half.left;
		}
		return res;
	}
}

public class RectUnit {
	public Vector2 center { get; set; }
	public float top { get; set; }
	public float bottom { get; set; }
	public float left { get; set; }
	public float right { get; set; }
	public float width { get; set; }
	public float height { get; set; }
	public RectUnit(float width, float height, Vector2 center) {
		// With width 64, centre x 0 gives pivot_x -32, rate_x 0.5, left 32 and right 32; centre x
		// 0.32 gives pivot_x 0, so left 0 and right 64.
		float pivot_x = (int)(center.x * 100 - width / 2);
		float rate_x = pivot_x == 0 ? 0.0f : -(pivot_x / width);
		float pivot_y = (int)(center.y * 100 - height / 2);
		float rate_y = pivot_y == 0 ? 0.0f : -(pivot_y / height);
		this.top = height * rate_y;
		this.bottom = height - this.top;
		this.left = width * rate_x;
		this.right = width - this.left;
		this.center = center;
		this.width = width;
		this.height = height;
	}
	public RectUnit() {

	}
}
