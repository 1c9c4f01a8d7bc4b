using UnityEngine;

public class ButtonClose : ButtonAction {
	
	[SerializeField]
	GameObject _menu;
	
	public void Awake()
	{
		base.Awake();
		SetActionFunction(PushButton);
	}
	// Use this for initialization
	public void Start () {
		base.Start();	
	}
	
	// Update is called once per frame
	public void Update () {
		base.Update();
	}
	
	/// <summary>
	/// Destroys the whole _menu object rather than deactivating it.
	/// </summary>
	public void PushButton()
	{
		ResetState();
		Destroy(_menu);
	}
}
