/*
 * Gauge form of the progress display. It creates a Bar child with a ProgressGauge running from x
 * -5.127 to 0, forwards progress and fade calls to it, and destroys itself once its own fade ends.
 */
using UnityEngine;

public class ProgressDrawGauge : ProgressDrawObj {
	
	private GameObject _gauge_object = null;
	private ProgressGauge _gauge = null;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		EraseDelete();
		
	}
	
	override public void Initialize (Vector2 in_pos, int in_max) {

		base.Initialize(in_pos, in_max);
		
		_gauge_object = Instantiate(Resources.Load("Prefabs/MiniGame/Bar")) as GameObject;
		_gauge_object.transform.parent = gameObject.transform;
		_gauge = _gauge_object.AddComponent<ProgressGauge>();
		// The gauge gets the same maximum as this display, so SetNow values map onto the same
		// range.
		_gauge.Initialize(new Vector2(-5.127f, -0.02f), 0.0f, _max);
	}
	
	override public void SetNow(int in_now)
	{
		base.SetNow(in_now);
		
		_gauge.SetNow (_now);
	}
	
	override public void EraseStart()
	{
		base.EraseStart();
		_gauge.EraseStart();
		
	}
}
