/*
 * Drives a horizontal gauge from a percentage. SetPer stores the value capped at 100 and hands it
 * to the bar renderer with 100 as the maximum. ChallengeRow calls it while drawing progress.
 */
using UnityEngine;

public class ChallengeProgress : MonoBehaviour
{
	private const float SCALE_RATE = 100.0f;
	private const float PART_POS_HOSEI = 0.01f;

	private int _per;

	[SerializeField] private GameObject					_bar_right_part;
	[SerializeField] private SpriteUtil.BarSpriteRenderer	_bar_gauge;
	[SerializeField] private GameObject					_bar_left_part;
	[SerializeField] private float						_start_x;
	[SerializeField] private float						_end_x;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void SetPer(int in_per)
	{
		_per = in_per;
		if(_per>100){_per=100;}
		
		// The renderer receives the argument as passed, not the capped _per.
		_bar_gauge.SetParam( in_per, 100, SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL );
	}
}
