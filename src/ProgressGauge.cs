/*
 * Draws a bar whose x position and width grow with the progress ratio between a start x and an end
 * x. It has its own fade-out, in which EraseMaterial lowers the renderer alpha and Update destroys
 * the bar once the alpha reaches zero.
 */
using UnityEngine;

public class ProgressGauge : MonoBehaviour
{
	static private float SCALE_RATE = 100.0f;

	//####################################################
	// メンバ関数
	//####################################################
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		EraseDelete();
		
	}
	
	public void Initialize(Vector2 in_start_pos, 
								float in_end_x,
								int in_max)
	{
		// 大きさはｃｂから設定してぷりーずぷりーず
		
		transform.localPosition = new Vector3(in_start_pos.x, in_start_pos.y, transform.localPosition.z);
		_start_x = in_start_pos.x;
		_end_x = in_end_x;
		
		_max = in_max;
		_now = 0;
		
	}
	
	public void SetNow(int in_now)
	{
		_now = in_now;
		
		// With _max equal to 0, this division would give a non-finite value, so the next check
		// replaces the ratio with 1 and the bar shows full.
		float _rate = _now / (float)_max;
		
		if(_max==0){
			_rate = 1.0f;
		}
		
		// Example with start -5.127, end 0, max 10 and now 5: the ratio is 0.5, so x = -5.127 +
		// 5.127 × 0.5 = -2.5635.
		float _pos = (_start_x + (_end_x - _start_x) * _rate) * 1.0f;
		transform.localPosition = new Vector3(_pos, transform.localPosition.y, transform.localPosition.z);
		
		// Same example: scale x = 5.127 × 0.5 × -0.67 × 100 ≈ -171.75, so the width grows with the
		// ratio.
		float _scale = ((_end_x - _start_x) * _rate * -0.67f);
		transform.localScale = new Vector3( _scale * SCALE_RATE, transform.localScale.y, transform.localScale.z );
		
	}
	
	public void EraseStart()
	{
		// 消去する
		_erase_material = gameObject.AddComponent<EraseMaterial>();
		_erase_material.UpdateOn(gameObject.GetComponent<Renderer>().material);
	}
	
	private void EraseDelete()
	{
		if(_erase_material==null){
			return;
		}
		
		if(_erase_material.IsErased()){
			Destroy(gameObject);
		}
		
	}
	
	//####################################################
	// メンバ変数
	//####################################################
	
	// 現在の値
	private int	_now;
	private int	_max;

	// 数字のＸ座標（ローカル）開始位置（ゲージの大きさを座標から計算する為）
	private float	_start_x;
	private float	_end_x;

	protected EraseMaterial	_erase_material;
}
