using UnityEngine;

/// <summary>
/// One step of a tutorial overlay. TutorialMain calls UpdateTutorial every frame and moves on to
/// the next step once IsEnd is set.
/// </summary>
public class TutorialPlane : MonoBehaviour
{
	public bool IsEnd { get; set; }

	public virtual void UpdateTutorial()
	{
	}
}
