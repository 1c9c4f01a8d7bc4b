using UnityEngine;
using GameLib;

/// <summary>
/// Holds progress fields but has no behaviour of its own.
/// </summary>
public class DownLoadProgressManager : MonoBehaviour {
    private GameObject _progrress_object = null;
    
    private Progress _progrress = null;
    
	void Awake(){}

	// Update is called once per frame
	void Update () {
	
	}
}
