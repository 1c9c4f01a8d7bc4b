/*
 * Calls Partytrack.start with fixed arguments once when the component starts; Update does nothing.
 */
using UnityEngine;

public class launch : MonoBehaviour
{
	void Start ()
	{
		Partytrack.start (1, "sample");
	}

	void Update ()
	{

	}
}
