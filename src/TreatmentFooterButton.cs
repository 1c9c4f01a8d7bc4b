/*
 * Footer button that leaves the treatment screen: BACK goes to ownerroom and any other type goes
 * to menu, with treatment data cleared before the scene load.
 */
using UnityEngine;

public class TreatmentFooterButton : ButtonAction {

	[SerializeField]private float _move_speed;
	[SerializeField]private int _button_type;
	/// <summary>
	/// 実行関数
	/// </summary>
	public override void Action ()
	{
		base.Action();
		string scene = "ownerroom";
		// _button_type comes from the serialized field or from SetButtonType.
		if(_button_type != (int)Treatment.StdTreatment.FooterButtonType.BACK)
		{
			scene = "menu";
		}
		Treatment.StdTreatment.ClearTreatmentData();
		FadeManager.Instance.LoadLevel(scene,0.2f,-0.2f);
		OnMouseExit();
	}
	/// <summary>
	/// 遷移アニメーションにかかる時間
	/// </summary>
	/// <param name="a_speed">秒指定</param>
	public void SetMoveSpeed(float a_speed)
	{
		_move_speed = a_speed;
	}
	/// <summary>
	/// 遷移アニメーションにかかる時間
	/// </summary>
	/// <returns>秒</returns>
	public float GetMoveSpeed()
	{
		return _move_speed;
	}
	/// <param name="a_type">Treatment.StdTreatment.FooterButtonType</param>
	public void SetButtonType(int a_type)
	{
		_button_type = a_type;
	}
	/// <summary>
	/// ボタンタイプを取得(Treatment.StdTreatment.FooterButtonType)
	/// </summary>
	public int GetButtonType()
	{
		return _button_type;
	}
}
