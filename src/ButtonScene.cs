using UnityEngine;

/// <summary>
/// Button that loads the scene named in _scene.
/// </summary>
public class ButtonScene : ButtonAction
{
	public string _scene = string.Empty;

	public override void Action()
	{
		base.Action();

		FadeManager.Instance.LoadLevel(_scene);
	}
}
