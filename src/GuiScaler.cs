/*
 * Maps rectangles designed for a fixed resolution onto the real screen while keeping the design's
 * aspect ratio. The constructor computes one uniform _scale and an _offset that centres the design
 * area with bars on the sides or the top and bottom. _scale and _offset come from Screen size only
 * at construction time, and GetRect and GetRectHalf apply them to any rectangle.
 */
using System;
using UnityEngine;


public class GuiScaler
{

	private float _scale;
	private Vector2 _offset;

	public GuiScaler(int a_fix_width = 640, int a_fix_height = 960 , bool a_is_portrait = false)
	{
        Calc(a_fix_width, a_fix_height, a_is_portrait);
	}

    private void Calc(int a_width, int a_height, bool a_is_portrait)
    {
        //ここからもらうWIDTHとHEIGHTはセーブされているWIDTHとHEIGHT(Android:1024*576, iPhone:960*640)
        float width_volume = (a_is_portrait) ? a_height : a_width;
        // In portrait mode width and height are swapped before the aspect ratio is computed.
        float height_volume = (a_is_portrait) ? a_width : a_height;

        //ゲームのユーザー指定アスペクト比(縦横比)  
        float game_aspect_ratio = width_volume / height_volume;

        //スマーフォン上のアスペクト比(縦横比)
        float smart_phone_aspect_ratio = Screen.width / (float)Screen.height;

        //ゲームのユーザー指定アスペクト比 / スマーフォン上のアスペクト比 = 画面のリサイズ比
        float ratio = smart_phone_aspect_ratio / game_aspect_ratio;

        //マスク部分の大きさを求める 
        Rect mask_rect = new Rect(0, 0, 1, 1); 


        // A ratio below 1 means the screen is narrower than the design, so the design fits the
        // width and bars appear top and bottom. With the default 640x960 design on a 750x1334
        // screen, ratio = 0.562/0.667 ≈ 0.843, so _offset.y ≈ 0.078*1334 ≈ 104.5 and _scale =
        // 750/640 ≈ 1.172.
        if (1.0f > ratio)
        {
            //_scaleと_offsetではGetRectに渡す値を計算しているだけ。 
            mask_rect.x = 0;
            mask_rect.width = 1;
            mask_rect.y = (1 - ratio) / 2;
            mask_rect.height = ratio;
            _scale = Screen.width / width_volume;
        }
        else
        {
            // Otherwise the ratio is inverted to give the used width fraction and the height is
            // fitted. An exact aspect match lands here with an offset of zero.
            ratio = 1 / ratio;
            mask_rect.x = (1 - ratio) / 2; 
            mask_rect.width = ratio;
            mask_rect.y = 0;
            mask_rect.height = 1; 
            _scale = Screen.height / height_volume; 
        }

		//_offsetの取得
		_offset.x = mask_rect.x * Screen.width;
		_offset.y = mask_rect.y * Screen.height;
    }

	/**
	 * 設定されているアスペクト比と、
     * スマフォの大きさ等に応じて画面リサイズ後の矩形のサイズを取得。
	 * @param  a_x       変換する元座標X
	 * @param  a_y       変換する元座標Y
	 * @param  a_width   矩形の幅
	 * @param  a_height  矩形の高さ
	 * @return 画面リサイズ後の矩形
	 *
	 */
	public Rect GetRect(float a_x, float a_y, float a_width, float a_height)
	{
		// Using the example above, (100, 50, 200, 100) becomes about (117.2, 163.1, 234.4, 117.2).
		return new Rect(
			_offset.x + a_x * _scale,
			_offset.y + a_y * _scale,
			a_width * _scale,
			a_height * _scale
		);
	}
	
	public Rect GetRect(Rect a_rect)
	{
		return GetRect(
			a_rect.x,
			a_rect.y,
			a_rect.width,
			a_rect.height
		);
	}

	public Rect GetRectHalf(float x , float y , float width , float height)
	{
		// The offset is halved as well as the scaled values.
		Rect rect = new Rect( ( _offset.x + x * _scale ) / 2 ,
						       ( _offset.y + y * _scale ) / 2 ,
							   width * _scale / 2 ,
							   height * _scale / 2 );
		return rect;
	}
	
	public Rect GetRectHalf( Rect rect)
	{
		return GetRectHalf(rect.x , rect.y , rect.width , rect.height);
	}

	public float GetScaleRate()
	{
		return _scale;
	}

    public string SetNoLineBreakString(string a_str)
    {
        // CR and LF are removed outright rather than replaced, so "a\r\nb" becomes "ab".
        return a_str.Replace("\r", string.Empty).Replace("\n", string.Empty);
    }
	
}
