using UnityEngine;

/// <summary>
/// Back button. A return action, when set, runs instead of moving; otherwise the button loads the
/// return scene, or goes back through the scene history when none is set.
/// </summary>
public class ButtonReturn : ButtonAction
{
	[SerializeField]
	protected string _return_scene = null;

	protected ButtonAction.DelegateFunc _return_action = null;

	public override void Action()
	{
		base.Action();

		if (_return_action != null)
		{
			_return_action();
		}
		else if (string.IsNullOrEmpty(_return_scene))
		{
			FadeManager.Instance.GoBack();
		}
		else
		{
			FadeManager.Instance.LoadLevel(_return_scene);
		}
	}

	public void SetReturnScene(string a_scene)
	{
		_return_scene = a_scene;
	}

	public string GetReturnScene()
	{
		return _return_scene;
	}

	/// <summary>
	/// Drops the return action too, so the button moves to a_scene (or back, for null) again.
	/// </summary>
	public void ResetReturnScene(string a_scene = null)
	{
		_return_scene = a_scene;
		_return_action = null;
	}

	public void SetReturnActionFunction(ButtonAction.DelegateFunc a_func)
	{
		_return_action = a_func;
	}

	public void SetReturnDecisionState(ButtonAction.State a_state)
	{
		SetDecisionState(a_state);
	}
}
