using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolling effect on a UI Text (see Marquee2): Init gives the Text the line to scroll.
/// </summary>
public class Marquee2TextEffect : MonoBehaviour
{
	public void Init(string text)
	{
		GetComponent<Text>().text = text;
	}
}
