using UnityEngine;

/// <summary>
/// Ranking MonoBehaviour with no behaviour of its own yet.
/// </summary>
public class RankingBeforeMonth : MonoBehaviour {

    public RankingBeforeMonth()
    {

    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
