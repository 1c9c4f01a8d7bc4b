/*
 * Draws a number as a row of digit sprites, each an instantiated prefab parented under this
 * object. Initialize sets the alignment, position and digit count. SetNumbers rebuilds every digit
 * and then lays out only the shown ones. EraseStart attaches an erase effect, and Update destroys
 * the digits and this object once that effect reports it has finished.
 */
using UnityEngine;

public class ProgressNumber : MonoBehaviour {
	public enum ePutType
	{
		CENTER,
		RIGHT,
		LEFT
	}

	/// <summary>
	/// Horizontal spacing between digits, in local units.
	/// </summary>
	private const float WIDTH = 0.21f;

	private Vector2 _pos;

	private int _keta;

	/// <summary>
	/// Number of digits shown: always the lowest digit, plus each higher digit up to the last
	/// non-zero part of the number.
	/// </summary>
	private int _enable_keta = 0;
	
	private GameObject[] _numbers;

	private ePutType _put_type;
	protected EraseMaterial _erase_material;

	void Start () 
	{
	}

	void Update () 
	{
		EraseDelete();
	}

	public void Initialize(ePutType in_put_type, Vector2 in_pos, int in_keta, int in_num = 0)
	{
		_put_type = in_put_type;

		_pos = in_pos;
		this.transform.localPosition = new Vector3(_pos.x, _pos.y, this.transform.localPosition.z);
		
		_keta = in_keta;
		_numbers = new GameObject[_keta];

		for(int i = 0; i < _keta; i++)
		{
			SetNumbers(in_num);
		}
	}

	public void SetNumbers(int in_num)
	{
		_enable_keta = 1;

		// Digits are filled from the lowest. Example with _keta 3 and the value 42: slot 0 gets 2,
		// slot 1 gets 4, slot 2 gets a hidden 0, and _enable_keta ends at 2. A value of 0 still
		// shows a single 0.
		int num = in_num % 10;
		SetNum(0, num);
		_numbers[0].SetActive(true);
		_numbers[0].transform.parent = this.gameObject.transform;
		
		in_num /= 10;
		for(int i = 1; i < _keta; i++)
		{
			// Leading zeros stay hidden. Digits beyond _keta are dropped, so 1234 with _keta 3
			// shows 234.
			if(in_num > 0)
			{
				num = in_num % 10;
				SetNum(i, num);
				in_num /= 10;
				_numbers[i].SetActive(true);
				_enable_keta ++;
			}
			else
			{
				SetNum(i, 0);
				_numbers[i].SetActive(false);
			}
			_numbers[i].transform.parent = this.gameObject.transform;
		}

		switch(_put_type)
		{
		case ePutType.CENTER:
			PutForCenter();
			break;
		case ePutType.RIGHT:
			PutForRight();
			break;
		case ePutType.LEFT:
			PutForLeft();
			break;
		default:
			break;
		}
	}

	private void SetNum(int in_keta, int in_num)
	{
		// The old digit object is destroyed before a new prefab is created, so repeated SetNumbers
		// calls do not pile up objects.
		GameObject.Destroy(_numbers[in_keta]);

		if(in_num == 0)_numbers[in_keta]  = GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_0")) as GameObject;
		else if(in_num == 1)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_1"));
		else if(in_num == 2)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_2"));
		else if(in_num == 3)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_3"));
		else if(in_num == 4)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_4"));
		else if(in_num == 5)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_5"));
		else if(in_num == 6)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_6"));
		else if(in_num == 7)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_7"));
		else if(in_num == 8)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_8"));
		else if(in_num == 9)_numbers[in_keta] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Downloading/Num_9"));

		_numbers[in_keta].GetComponent<Renderer> ().sortingOrder = 1;
	}
	private void PutForRight()
	{
		for(int i = 0; i < _enable_keta; i++)
		{
			// Slot 0 sits at x 0 and higher digits step left, so the number's right edge stays
			// fixed.
			float pos_x =  -i * WIDTH;

			_numbers[i].transform.localPosition = new Vector3(pos_x, 0.0f, 0.0f);
		}
	}
	private void PutForLeft()
	{
		
		for(int i = 0; i < _enable_keta; i++)
		{
			// Example with two digits: slot 0 is at 0.42 and slot 1 at 0.21, so the row starts one
			// step right of the origin.
			float pos_x = (_enable_keta - i) * WIDTH;

			_numbers[i].transform.localPosition = new Vector3(pos_x, 0.0f, 0.0f);
		}
	}
	private void PutForCenter()
	{
		
		for(int i = 0; i < _enable_keta; i++)
		{
			// Example with two digits: slot 0 is at 0.21 and slot 1 at 0.
			float pos_x = (_enable_keta * 0.5f - i) * WIDTH;

			_numbers[i].transform.localPosition = new Vector3(pos_x, 0.0f, 0.0f);
		}
	}

	public void EraseStart() {
		_erase_material = this.gameObject.AddComponent<EraseMaterial>();
		_erase_material.UpdateOn(this.gameObject.GetComponent<Renderer> ().material);
	}
	
	
	protected void EraseDelete() {
		if(_erase_material == null) {
			return;
		}
		// Once the erase finishes, the digit objects and then this object are destroyed.
		if(_erase_material.IsErased()) {
			for(int i = 1; i < _keta; i++)
			{
				GameObject.Destroy(_numbers[i].gameObject);
			}
			GameObject.Destroy(this.gameObject);
		}
	}
}
