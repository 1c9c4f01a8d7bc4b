using UnityEngine;

public class TimeUpdate : MonoBehaviour {
    [SerializeField]
    private TextUnit _text_time;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Writes the current time to the text every frame.
		_text_time.SetText (TimeManager.GetNowTime ("yyyy-MM-dd HH:mm:ss"));
	}
}
