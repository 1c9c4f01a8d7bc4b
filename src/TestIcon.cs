using UnityEngine;

public class TestIcon : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		// Looks up a root-level object named Cursor0; if that object is missing, Find returns null
		// and the GetComponent call throws.
		Cursor cursor = GameObject.Find("/Cursor0").GetComponent<Cursor>();
		if(cursor) {
			cursor.MoveTo(new Vector2(this.transform.position.x,this.transform.position.y), 0.0f,iTween.EaseType.easeOutSine);
		}
	}
}
