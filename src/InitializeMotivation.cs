using UnityEngine;

/// <summary>
/// Button that runs the base action and then reloads the current scene with a fade.
/// </summary>
public class InitializeMotivation : ButtonAction {
	public override void Action(){
		
		base.Action();
		
		// Restarting the current scene makes its start-up code run again.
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
