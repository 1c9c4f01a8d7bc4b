/*
 * Shows a number on two digit displays: 27 gives 7 on _num1 and 2 on _num10.
 */
using UnityEngine;

public class LoginFutureDate : MonoBehaviour {

	[SerializeField]
	private NumberObj		_num1;
	
	[SerializeField]
	private NumberObj		_num10;
	

	void Start () {
	
	}
	
	public void SetNum(int num)
	{
		int num_1 = num % 10;
		_num1.SetNum(num_1);
		int num_10 = num / 10;
		_num10.SetNum(num_10);
	}
}
