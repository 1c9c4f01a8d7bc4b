/*
 * Draws a non-negative integer as a row of digit objects, one instantiated prefab per digit,
 * parented under this object. Initialize sets the alignment, base position and number of digit
 * slots, allocates the slot array and calls SetNumbers. SetNumbers splits the number from the
 * lowest digit upward, replaces each slot's object, hides the unused high slots and lays out the
 * visible ones by the chosen alignment. Each call destroys and re-instantiates every slot.
 */
using UnityEngine;

public class ChallengeIconNumber : MonoBehaviour
{
	public enum ePutType
	{
		CENTER	= 0,            // 中央。
		RIGHT,                  // 右詰。
		LEFT,                   // 左詰。
	}
	/// <summary>
	/// Horizontal spacing between neighbouring digits, in local units.
	/// </summary>
	private const float WIDTH = 0.21f;

	private Vector2 _pos;
	private int _keta;
	/// <summary>
	/// Number of visible digits from the last SetNumbers call; the layout methods position only
	/// slots below this count.
	/// </summary>
	private int _enable_keta;
	private GameObject[] _numbers;
	private ePutType _put_type;
	// Use this for initialization
	void Awake ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Initialize(ePutType in_put_type ,Vector2 in_pos, int in_keta, int in_num=0)
	{
		_put_type = in_put_type;
		_pos = in_pos;
		_keta = in_keta;
		_numbers = new GameObject[_keta];
		for(int ii=0; ii<_keta; ii++)
		{
			SetNumbers(in_num);
		}
	}

	public void SetNumbers(int in_num)
	{
		// Slot 0 always holds the ones digit and is always shown, so 0 renders as a single "0".
		_enable_keta = 1;
		//先頭
		int keta = in_num%10;
		SetNum(0, keta);
		_numbers[0].SetActive(true);
		_numbers[0].transform.parent = gameObject.transform;

		in_num = in_num/10;
		// Higher slots take further digits while any value remains; the rest get a hidden 0. For
		// 407 with 4 slots, slots 0–2 show 7, 0 and 4, slot 3 is hidden, and _enable_keta is 3.
		// Digits beyond the slot count are dropped, so 12345 in 3 slots shows 345.
		for(int ii=1; ii<_keta; ii++)
		{
			if(in_num>0)
			{
				keta = in_num%10;
				SetNum(ii, keta);
				in_num = in_num/10;
				_numbers[ii].SetActive(true);
				_enable_keta++;
			}
			else
			{
				SetNum(ii, 0);
				_numbers[ii].SetActive(false);
			}
			_numbers[ii].transform.parent = gameObject.transform;
		}

		switch (_put_type)
		{
		case ePutType.CENTER :
			PutForCenter();
			break;
		case ePutType.RIGHT :
			PutForRight();
			break;
		case ePutType.LEFT :
			PutForLeft();
			break;
		default :
			break;
		}
	}

	private void SetNum(int in_keta, int in_num)
	{
		// The slot's previous object is destroyed first. Only values 0 to 9 load a new prefab.
		Destroy(_numbers[in_keta]);
		if(in_num==0)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_0"))as GameObject;
		}
		else if(in_num==1)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_1"))as GameObject;
		}
		else if(in_num==2)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_2"))as GameObject;
		}
		else if(in_num==3)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_3"))as GameObject;
		}
		else if(in_num==4)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_4"))as GameObject;
		}
		else if(in_num==5)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_5"))as GameObject;
		}
		else if(in_num==6)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_6"))as GameObject;
		}
		else if(in_num==7)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_7"))as GameObject;
		}
		else if(in_num==8)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_8"))as GameObject;
		}
		else if(in_num==9)
		{
			_numbers[in_keta] = Instantiate(Resources.Load("Prefabs/Challenge/Number/Num_9"))as GameObject;
		}
	}

	/// <summary>
	/// The ones digit sits at _pos.x and each higher digit one WIDTH further left, so the number
	/// ends at _pos.x. With 3 digits the positions are 0, -0.21 and -0.42 relative to _pos.x.
	/// </summary>
	private void PutForRight()
	{
		for(int ii=0; ii<_enable_keta; ii++)
		{
			float x = (-ii)*WIDTH + _pos.x;
			
			_numbers[ii].transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		}
	}
	/// <summary>
	/// x = (count − slot)·WIDTH, so the highest digit starts one WIDTH right of _pos.x. With 3
	/// digits, ones sit at +0.63, tens at +0.42 and hundreds at +0.21.
	/// </summary>
	private void PutForLeft()
	{
		for(int ii=0; ii<_enable_keta; ii++)
		{
			float x = (_enable_keta -ii )*WIDTH + _pos.x;
			
			_numbers[ii].transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		}
	}
	/// <summary>
	/// x = (count/2 − slot)·WIDTH. With 3 digits the offsets are +0.315, +0.105 and −0.105.
	/// </summary>
	private void PutForCenter()
	{
		for(int ii=0; ii<_enable_keta; ii++)
		{
			float x = ( _enable_keta*0.5f -ii )*WIDTH + _pos.x;
			
			_numbers[ii].transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		}
	}
}
