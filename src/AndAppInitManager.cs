using UnityEngine;

/// <summary>
/// This component has no behaviour; its Unity callbacks are all empty.
/// </summary>
public class AndAppInitManager : MonoBehaviour
{
	// Use this for initialization
	void Awake(){
	}
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
}
