using UnityEngine;

/// <summary>
/// Button that runs the base action and then reloads the current scene with a fade.
/// </summary>
public class InitializeAdvUserData : ButtonAction {

	public override void Action(){
		
		base.Action();
		
		// Reloading the scene that is already open restarts it, so it initialises again from
		// scratch.
		FadeManager.Instance.LoadLevel(Application.loadedLevelName, 0.2f, -0.2f);
	}


	// Use this for initialization
	void Awake () {
        base.Awake();
	}
	
	// Use this for initialization
	void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () {
        base.Update();
	}
}
