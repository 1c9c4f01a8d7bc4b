using UnityEngine;

/// <summary>
/// Touch effect on the prefab "Prefabs/Common/Touch". Each press replays the effect (the first
/// child) at the pressed point.
/// </summary>
public class TouchManager : MonoBehaviour
{
	private GameObject _effect = null;

	public void Init()
	{
		if (this.transform.childCount > 0)
		{
			_effect = this.transform.GetChild(0).gameObject;
			_effect.SetActive(false);
		}
	}

	public void Touch()
	{
		if (_effect == null || Camera.main == null)
		{
			return;
		}
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		pos.z = _effect.transform.position.z;
		_effect.transform.position = pos;

		// Turning it off and on restarts its animation.
		_effect.SetActive(false);
		_effect.SetActive(true);
	}
}
