using UnityEngine;

/// <summary>
/// Fits the camera to the screen: the viewport keeps the design aspect ratio
/// (Common.WINDOW_STANDARD_WIDTH x HEIGHT) and is centred with bars above and below or at the sides.
/// </summary>
public class CameraUtility : MonoBehaviour
{
	/// <summary>
	/// Screen pixels per design pixel, from the last Calc.
	/// </summary>
	public static float resolutionScale = 1.0f;

	void OnEnable()
	{
		Calc();
	}

	public void Calc()
	{
		float width_volume = Common.WINDOW_STANDARD_WIDTH;
		float height_volume = Common.WINDOW_STANDARD_HEIGHT;

		//スマーフォン上のアスペクト比 / ゲームのアスペクト比 = 画面のリサイズ比
		float ratio = (Screen.width / (float)Screen.height) / (width_volume / height_volume);

		Rect mask_rect = new Rect(0, 0, 1, 1);
		// Below 1 the screen is narrower than the design: width fits and bars go above and below.
		if (1.0f > ratio)
		{
			mask_rect.y = (1 - ratio) / 2;
			mask_rect.height = ratio;
			resolutionScale = Screen.width / width_volume;
		}
		else
		{
			ratio = 1 / ratio;
			mask_rect.x = (1 - ratio) / 2;
			mask_rect.width = ratio;
			resolutionScale = Screen.height / height_volume;
		}

		Camera cam = this.GetComponent<Camera>();
		if (cam != null)
		{
			cam.rect = mask_rect;
		}
	}
}
