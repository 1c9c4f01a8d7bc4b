/*
 * Moves a finger arrow to the horizontal centre of a rectangle, beside its bottom or top edge, and
 * shows one of two prepared objects instead of flipping a scale.
 */
using UnityEngine;

/// <summary>
/// 指矢印を移動する
/// </summary>
public class TutorialArrowFinger : MonoBehaviour {
    [SerializeField]
    GameObject _upperObject;
    [SerializeField]
    GameObject _downObject;

    /// <summary>
    /// 指定矩形の上端あるいは下端の中央に表示矢印を移動.
    /// ゲームカメラが正面向きで上下のみ移動する前提のため、Zアングルは考慮してない.
    /// </summary>
    /// <param name="rect"></param>
    public void SetupWithRect(Rect rect) {
        Vector3 arrowPos;
        // For a rect centred at y 2, the upper object shows and the arrow sits 0.2 below yMin,
        // while z keeps its current value.
        if (rect.center.y > 1f) {
            _upperObject.SetActive(true);
            _downObject.SetActive(false);
            arrowPos = new Vector3((rect.xMin + rect.xMax) / 2, rect.yMin - 0.2f, transform.position.z);
        }
        else {
            _upperObject.SetActive(false);
            _downObject.SetActive(true);
            arrowPos = new Vector3((rect.xMin + rect.xMax) / 2, rect.yMax + 0.2f, transform.position.z);
        }
        transform.position = arrowPos;
    }
}
