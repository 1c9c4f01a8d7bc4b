/*
 * Holds the SNS invite window: Init hides it, then either calls GetData, which does nothing, or
 * activates this object and opens the window through OpenConfirm.
 */
using UnityEngine;

public class SnsManager : MonoBehaviour
{
	[SerializeField] private SnsDetailWindow _confirmSnsDetail;

	public SnsManager()
	{
	}
	
	public void Init( MonoBehaviour a_mono_behaviour, bool a_load )
	{
		_confirmSnsDetail.Off();

		if( a_load )
		{
			GetData();
		}
		else
		{
			gameObject.SetActive( true );
			OpenConfirm( a_mono_behaviour );
		}
	}
	
	public void GetData()
	{
	}

	public void OpenConfirm( MonoBehaviour a_mono_behaviour )
	{
		_confirmSnsDetail.Init( a_mono_behaviour );
		_confirmSnsDetail.On();
	}
}
