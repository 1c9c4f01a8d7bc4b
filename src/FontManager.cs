using UnityEngine;


public class FontManager {

	// サイズの倍率。何index分変動するか(まとめてできるように小数はあえてとらない)
	public float	scale_rate	= 1.0f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	
	public static	float	getScreenRate() 
	{
		return CameraUtility.resolutionScale;
	}
	
	public static	int	getFontSize(int size)
	{
		// Truncates toward zero: size 24 at scale 1.3 gives 31.
		return (int)(size * getScreenRate());
	}
}
