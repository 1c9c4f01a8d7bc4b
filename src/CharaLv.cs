/*
 * Shows a level as a label sprite next to an ImageNumber. The order and layer-name setters forward
 * to both so they draw together, SetLv also copies the GameObject's layer onto the number, and
 * ShowLv and HideLv toggle the whole object.
 */
using LitJson;
using UnityEngine;

public class CharaLv : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer  _img_lv;
    [SerializeField]
    private ImageNumber _img_number;

	public void SetLv(int a_lv)
	{
		_img_number.SetNumber(a_lv);
		_img_number.SetLayer(gameObject.layer);
	}

	public void SetOrder(int a_order)
	{
		_img_lv.sortingOrder = a_order;
		_img_number.SetOrder(a_order);
	}

    public void SetLayerName(string a_layer)
    {
        _img_lv.sortingLayerName = a_layer;
        _img_number.SetLayerName(a_layer);
    }

	public void SetPos(Vector3 a_pos)
	{
		gameObject.transform.localPosition = a_pos;
	}

	public void ShowLv()
	{
		gameObject.SetActive(true);
	}
	public void HideLv()
	{
		gameObject.SetActive(false);
	}
	
}
