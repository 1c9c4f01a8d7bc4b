/*
 * Draws a horizontal bar gauge from end caps, a background part (_obj_off) and a fill part
 * (_obj_on). Awake adds TransUnit2D components to the gauge and to the fill part and starts the
 * fill at zero width. SetSize places the end caps around the gauge centre. SetParam clamps now/max
 * to the range 0 to 1 and sizes the background and fill, tweening the fill over _anim_time unless
 * that time is zero or less. Update copies the fill's TransUnit2D scale onto its transform every
 * frame, which is how the tween becomes visible. Init calls SetSize before SetParam because
 * SetParam reads _size.
 */
using UnityEngine;

public class Gauge : MonoBehaviour
{
	public float _size;
	public float _max;
	public float _now;
	
	private float _rate;
	
	public TransUnit2D _trans;
	public TransUnit2D _trans_gauge;
	
	public GameObject _obj_left;
	public GameObject _obj_right;
	public GameObject _obj_off;
	public GameObject _obj_on;
	
	private float _size_rate = 1.0f;
	private float _scale_rate = 50.0f;
	
	public float _anim_time = 0.01f;

    private void Awake()
    {
        gameObject.AddComponent<TransUnit2D>();
		_trans = gameObject.GetComponent<TransUnit2D>();
		_trans.SetPos(transform.position.x , transform.position.y);
		_trans.SetScale(Vector2.one);
		_trans.SetRotate(Vector3.zero);
		_trans.SetColor(Color.white);

		_obj_on.AddComponent<TransUnit2D>();
		_trans_gauge  = _obj_on.GetComponent<TransUnit2D>();
		_trans_gauge.SetPos(transform.position.x , transform.position.y);
		// A zero x scale keeps the fill empty until SetParam gives it a width.
		_trans_gauge.SetScale(new Vector2(0.0f , 1.0f));
		_trans_gauge.SetRotate(Vector3.zero);
		_trans_gauge.SetColor(Color.white);

	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// During a ScaleTo tween, this per-frame copy applies the scale held by _trans_gauge to
		// the fill object.
		_obj_on.transform.localScale = _trans_gauge.GetScale(_obj_on);
	}
	
	public void Init(float x , float y , float size , float now , float max)
	{
		// The position is set first because SetSize and SetParam both read it through
		// _trans.GetPos.
		_trans.SetPos(x , y);
		SetSize(size);
		SetParam(now , max);
	}
	
	public void Init(float size , float now , float max)
	{
		SetSize(size);
		SetParam(now , max);
	}
	
	public void SetSize(float size)
	{

		Vector3 left = _obj_left.transform.position;
		Vector3 right = _obj_right.transform.position;
		// Each cap sits half of size*_size_rate from the centre plus a 0.01 margin. For example, a
		// centre x of 0 and a size of 2 put the caps at -1.01 and 1.01.
		left.x = _trans.GetPos(gameObject).x - (size * _size_rate / 2.0f) - 0.01f;
		right.x = _trans.GetPos(gameObject).x + (size * _size_rate / 2.0f) + 0.01f;
		_size = size;
		
		_obj_left.transform.position = left;
		_obj_right.transform.position = right;
	}
	
	public void SetNow(float now)
	{
		SetParam(now , _max);
	}
	
	public void SetMax(float max)
	{
		SetParam(_now , max);
	}
	
	public void SetParam(float now , float max)
	{
		Vector3 left = _obj_on.transform.position;
		Vector3 right = _obj_off.transform.position;
		left.x = _trans.GetPos(gameObject).x - (_size * _size_rate / 2.0f);
		right.x = _trans.GetPos(gameObject).x + (_size * _size_rate / 2.0f);
		_max = max;
		_now = now;
		// The rate is 0 when now is 0 or less, 1 when now exceeds max, and now/max otherwise. For
		// example, now=30 and max=120 give 0.25. With max=0 and a positive now, the second branch
		// gives 1, so no division takes place.
		if (now <= 0.0f)
		{
			_rate = 0.0f;
		}
		else if (now > max)
		{
			_rate = 1.0f;
		}
		else
		{
			_rate = now / max;
		}
		
		_obj_off.transform.position = right;
		// The background width is _size*_scale_rate, so a size of 2 gives an x scale of 100.
		_obj_off.transform.localScale = new Vector3(_size * _scale_rate , _obj_off.transform.localScale.y , _obj_off.transform.localScale.z);
		
		_obj_on.transform.position = left;
		if (_anim_time <= 0.0f)
		{
			// The fill width is the background width times the rate, so a size of 2 and a rate of
			// 0.25 give 25. The y scale is taken from the fill's current transform.
			_trans_gauge.SetScale(new Vector2(_size * _scale_rate * _rate , _obj_on.transform.localScale.y));
		}
		else
		{
			_trans_gauge.ScaleTo(_obj_on, new Vector2(_size * _scale_rate * _rate , _obj_on.transform.localScale.y), _anim_time, iTween.EaseType.easeOutSine, iTween.LoopType.none);
		}

	}
	
}
