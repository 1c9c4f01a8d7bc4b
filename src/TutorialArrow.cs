/*
 * Places an arrow at the horizontal centre of a rectangle, just below or above it, and flips its
 * direction object vertically to match.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
    [SerializeField]
    GameObject _directionObject;

    /// <summary>
    /// 指定矩形の上端あるいは下端の中央に表示矢印を移動.
    /// ゲームカメラが正面向きで上下のみ移動する前提のため、Zアングルは考慮してない.
    /// </summary>
    /// <param name="rect"></param>
    public void SetupWithRect(Rect rect) {
        
        Vector3 dirScale = _directionObject.transform.localScale; 
        Vector3 arrowPos;
        // A rect centred above y 1 gets the arrow 0.2 below its bottom edge, unflipped. Any other
        // rect gets it 0.2 above its top edge with a y scale of -1.
        if (rect.center.y > 1f) {
            dirScale.y = 1f;
            arrowPos = new Vector3((rect.xMin + rect.xMax) / 2, rect.yMin - 0.2f, transform.position.z);
        }
        else {
            dirScale.y = -1f;
            arrowPos = new Vector3((rect.xMin + rect.xMax) / 2, rect.yMax + 0.2f, transform.position.z);
        }
        _directionObject.transform.localScale = dirScale;
        transform.position = arrowPos;
    }
}
