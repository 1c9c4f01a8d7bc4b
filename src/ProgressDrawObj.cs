/*
 * Base class for progress displays. It stores position, maximum and current value. EraseStart
 * attaches an EraseMaterial to this object's renderer material, and subclasses call EraseDelete
 * from their Update so the object is destroyed once the fade reaches zero.
 */
using UnityEngine;

// 描画制御
public class ProgressDrawObj : MonoBehaviour
{
	
	//####################################################
	// メンバ関数
	//####################################################
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	virtual public void Initialize(Vector2 in_pos, int in_max)
	{
		_pos = in_pos;
		_max = in_max;
		// Only x and y are set here, in local space, and the existing z is kept.
		transform.localPosition = new Vector3(_pos.x, _pos.y, transform.localPosition.z);
	}

	virtual public void SetNow(int in_now)
	{
		_now = in_now;
	}
	
	virtual public void EraseStart()
	{
		_erase_material = gameObject.AddComponent<EraseMaterial>();
		// Needs a Renderer on this object; the fade acts on its material.
		_erase_material.UpdateOn(gameObject.GetComponent<Renderer>().material);
	}
	
	protected void EraseDelete()
	{
		if(_erase_material==null){
			return;
		}
		
		// Destroys only this object; children it created are destroyed only if they were parented
		// to it.
		if(_erase_material.IsErased()){
			Destroy(gameObject);
		}
	}
	//####################################################
	// メンバ変数
	//####################################################
	protected Vector2	_pos;
	protected int	_now;
	protected int	_max;
	
	protected EraseMaterial	_erase_material;
}
