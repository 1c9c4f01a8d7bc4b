using UnityEngine;
using Adv;

/// <summary>
/// Has no behaviour; every method is empty.
/// </summary>
public class DebugScenarioContentList : MonoBehaviour
{

	public DebugScenarioContentList()
	{

	}
	// Use this for initialization
	void Awake ()
	{
			

	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
