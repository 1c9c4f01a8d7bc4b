using UnityEngine;

/// <summary>
/// Icon showing exactly one of two child objects, on or off.
/// </summary>
public class ScoutPositionIcon : MonoBehaviour {

	[SerializeField]
	private GameObject	_obj_on;
	[SerializeField]
	private GameObject	_obj_off;

	// ====================================
	public void SetSwitch( bool a_flg )
	{
		_obj_on.SetActive( a_flg );
		_obj_off.SetActive( !a_flg );
	}

	// ====================================
	public void SetSpriteLayer( string a_sorting_layer_name , int a_sortiong_order )
	{
		// Applies the layer and order to this object through SpriteManager, passing null for the
		// third argument.
		SpriteManager.SetSortingLayer( this.gameObject , a_sorting_layer_name , null );
		SpriteManager.SetSortingOrder( this.gameObject , a_sortiong_order , null ); 
	}

	// Use this for initialization
	void Awake () {
	
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
