/*
 * One house slot button. Init shows either the released or the locked object, sets the optional
 * unlock text and fills the resident count. SetNum writes the count as "(num/max)", parsing max
 * from the HOUSE_MAX constant on each call.
 */
using UnityEngine;
using GameLib;

//============================================================================
//
//  家種類選択画面
//
//============================================================================
public class ConfirmHouseButton : ButtonAction
{// 家種類選択

	[SerializeField] private GameObject		_obj_released = null;
	[SerializeField] private GameObject		_obj_lock = null;
	[SerializeField] private TextUnit		_text_release = null;
	[SerializeField] private TextUnit		_text_num = null;

	//
	//	初期化
	//
	public void Init(int a_num, bool a_released = true, string a_release_text = "")
	{
		_obj_released.SetActive(a_released);
		_obj_lock.SetActive(!a_released);
		if(_text_release != null){
			_text_release.SetText(a_release_text);
		}
		SetNum(a_num);
	}

	//
	//	人数の更新
	//
	public void SetNum(int a_num)
	{
		// int.Parse throws if the constant is not an integer.
		int max_num = int.Parse(Def.GetConstData(Def.HOUSE_MAX));
		if(_text_num != null){
			_text_num.SetText("("+a_num+"/"+max_num+")");
		}
	}

	void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		base.Start();
	}
	//
	//	更新
	//
	void Update()
	{
		base.Update();
	}
}
