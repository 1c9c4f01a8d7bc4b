/*
 * Number form of the progress display: two ProgressNumber objects show the current count and the
 * total. The current count is right-aligned 0.25 left of the given position, and the total is
 * left-aligned at it. Progress and fade calls go to both.
 */
using UnityEngine;

public class ProgressDrawNum : ProgressDrawObj {
	
	ProgressNumber _number_now;
	GameObject _number_object_now;
	
	ProgressNumber _number_max;
	GameObject _number_object_max;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		EraseDelete();
		
	}
	
	override public void Initialize (Vector2 in_pos, int in_max) 
	{
		base.Initialize(in_pos, in_max);

		_number_object_now = Instantiate(Resources.Load("Prefabs/Downloading/ProgressDrawChild")) as GameObject;
		_number_now = _number_object_now.AddComponent<ProgressNumber>();
		
		// The current-count number starts at 0; only it is updated by SetNow.
		_number_now.Initialize(ProgressNumber.ePutType.RIGHT, new Vector2( in_pos.x - 0.25f, in_pos.y), 8, 0);
		
		_number_object_max = Instantiate(Resources.Load("Prefabs/Downloading/ProgressDrawChild")) as GameObject;
		_number_max = _number_object_max.AddComponent<ProgressNumber>();
		
		// The total is set once here from _max and never changes afterward.
		_number_max.Initialize(ProgressNumber.ePutType.LEFT, new Vector2(in_pos.x, in_pos.y), 8, _max);
		
	}

	override public void SetNow(int in_now)
	{
		base.SetNow(in_now);
		
		_number_now.SetNumbers(_now);
	}
	
	override public void EraseStart()
	{
		base.EraseStart();
		_number_now.EraseStart();
		_number_max.EraseStart();
	}
}
