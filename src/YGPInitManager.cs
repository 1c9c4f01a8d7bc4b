using UnityEngine;
using GameLib;

/*
 YGP初期化
 */
public class YGPInitManager : MonoBehaviour {

	/// <summary>
	/// Awake, Start and Update are empty, so attaching this component has no effect.
	/// </summary>
	void Awake () 
	{
		
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
