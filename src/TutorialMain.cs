using UnityEngine;

/// <summary>
/// Runs a tutorial script (on the prefab "Prefabs/Tutorial/TutorialMain"): one overlay plane a
/// step, built in order by TutorialDataReader under this object.
/// </summary>
public class TutorialMain : MonoBehaviour
{
	private TutorialDataReader _reader = new TutorialDataReader();
	private GameObject _planeObj = null;
	private TutorialPlane _plane = null;
	private bool _isEnd = false;

	/// <summary>
	/// While set, UpdateTutorial holds the current step.
	/// </summary>
	public bool IsTutorialStop { get; set; }

	public void SetData(string json)
	{
		_reader.SetData(json);
		_isEnd = false;
		NextPlane();
	}

	/// <summary>
	/// Call every frame; returns true once the last step has ended.
	/// </summary>
	public bool UpdateTutorial()
	{
		if (_isEnd)
		{
			return true;
		}
		if (IsTutorialStop)
		{
			return false;
		}

		_plane.UpdateTutorial();
		if (_plane.IsEnd)
		{
			Destroy(_planeObj);
			NextPlane();
		}
		return _isEnd;
	}

	private void NextPlane()
	{
		_planeObj = _reader.GetNextTutorialPlane();
		if (_planeObj == null)
		{
			_plane = null;
			_isEnd = true;
			return;
		}
		_planeObj.transform.SetParent(this.transform);
		_plane = _planeObj.GetComponent<TutorialPlane>();
	}
}
