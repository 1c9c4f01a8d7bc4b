using UnityEngine;

/// <summary>
/// This component defines no behaviour; both callbacks are empty.
/// </summary>
public class ConfirmTreatmentApplicate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
