using System;
using UnityEngine;

/// <summary>
/// Button that clears its own state and then opens the linked confirm dialog, if one is set.
/// </summary>
public class DebugDialog : ButtonAction
{
	[SerializeField] private ConfirmBase _confirm = null;

	public override void Action()
	{
		base.Action();

		// The state is reset before the dialog opens so the button does not stay in a pressed
		// state behind it.
		SetState(ButtonAction.State.NONE, true);
		if (_confirm != null) _confirm.On();
	}

	protected new void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected new void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	protected new void Update()
	{
		base.Update();
	}


}
