/*
 * Fills everything outside a given rectangle with four BoxCollider2D components on this object, so
 * that raycasts hit everywhere except inside the rectangle. The virtual screen spans x from -5.69
 * to 5.69 and y from -3.2 to 3.2 in collider offset space. The top and bottom strips take the full
 * width and the left and right strips the full height, so the four strips overlap at the corners.
 */
using UnityEngine;

public class OutSideCollider : MonoBehaviour {
	private const float VIRTUAL_SCREEN_H = 6.4f;	//ウィンドウ上下の2.6mmタッチ用のため、画面より1px大きく
	private const float VIRTUAL_SCREEN_W = 11.38f;	//ウィンドウ左右の2.6mmタッチ用のため、画面より1px大きく

	private UnityEngine.BoxCollider2D[] _colliders = new BoxCollider2D[4];

    /// <summary>
	/// 指定矩形外を4つのBoxColluderで少しオーバーラップさせながら埋めてレイキャスト対象となる当たり判定とする.
    /// 初回呼出し時はColliderを生成する.
    /// </summary>
    /// <param name="rect">矩形範囲</param>
    public void SetupWithRect(Rect rect) {

        // Only index 0 is checked. The first call adds all four colliders, and later calls resize
        // the same ones.
        if (_colliders[0] == null) {
            _colliders[0] = gameObject.AddComponent<BoxCollider2D>();
            _colliders[1] = gameObject.AddComponent<BoxCollider2D>();
            _colliders[2] = gameObject.AddComponent<BoxCollider2D>();
            _colliders[3] = gameObject.AddComponent<BoxCollider2D>();
        }

        // ワールド座標上の仮想的なスクリーン矩形を作って埋めていく
        // 上
        float xOffset = 0f;
        float yOffset;
        float xSize = VIRTUAL_SCREEN_W;
        // The top strip runs from rect.yMax up to 3.2. For a yMax of 1.0, ySize is 2.2 and its
        // centre yOffset is 2.1.
        float ySize = 3.2f - rect.yMax;
        yOffset = 3.2f - ySize / 2f;      // 矩形の重複部分を生成しないよう調整
        _colliders[0].size = new Vector2(xSize, ySize);
        _colliders[0].offset = new Vector2(xOffset, yOffset);
        // 下
        xOffset = 0f;
        xSize = VIRTUAL_SCREEN_W;
		ySize = rect.yMin - -3.2f;
		yOffset = -3.2f + ySize / 2f;      // 矩形の重複部分を生成しないよう調整
        _colliders[1].size = new Vector2(xSize, ySize);
        _colliders[1].offset = new Vector2(xOffset, yOffset);
        // 左
        xSize = rect.xMin - -5.69f;
		xOffset = -5.69f + xSize / 2f;	// 矩形の重複部分を生成しないよう調整
        yOffset = 0f;
        ySize = VIRTUAL_SCREEN_H;
        _colliders[2].size = new Vector2(xSize, ySize);
        _colliders[2].offset = new Vector2(xOffset, yOffset);
        // 右
        xSize = 5.69f - rect.xMax;
        xOffset = 5.69f - xSize / 2f;	// 矩形の重複部分を生成しないよう調整
        yOffset = 0f;
        ySize = VIRTUAL_SCREEN_H;
        _colliders[3].size = new Vector2(xSize, ySize);
        _colliders[3].offset = new Vector2(xOffset, yOffset);
    }
}
