/*
 * Fades a material out by lowering its alpha by 0.5 on each frame after UpdateOn. Owners poll
 * IsErased and destroy themselves once the alpha reaches 0.
 */
using UnityEngine;

public class EraseMaterial : MonoBehaviour
{

	private bool _update_flg = false;
	private Material _material;
	private float _alpha = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(_update_flg == false){
			return;
		}
		
		// Alpha starts at 1, so the fade goes 1 → 0.5 → 0 and ends on the second frame after
		// UpdateOn.
		_alpha -= 0.5f;
		if(_alpha<0.0f){
			_alpha = 0.0f;		
		}
		
		_material.color = new Color(_material.color.r, _material.color.g, _material.color.b, _alpha);
		
	}
	
	public void UpdateOn(Material in_material)
	{
		_update_flg = true;
		_material = in_material;
	}
	
	public bool IsErased()
	{
		if(_material == null){
			return false;
		}
	
		return (_material.color.a == 0.0f);
	}
}
