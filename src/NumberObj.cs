/*
 * Shows one digit by activating its matching object in _num after hiding all of them.
 */
using UnityEngine;

public class NumberObj : MonoBehaviour {
	[SerializeField]
	private GameObject[]		_num;

	[SerializeField]
	private bool				_isUseZero		= true;
	
	public void SetNum(int num)
	{
		for(int i = 0; i < _num.Length; i++){
			_num[i].SetActive(false);
		}


		
		// Zero when zero is not used, or a number with no matching object, leaves every digit
		// hidden.
		if(!_isUseZero && num == 0){ return; }

		if(num >= _num.Length){ return; }
		
		_num[num].SetActive(true);

	}

}
