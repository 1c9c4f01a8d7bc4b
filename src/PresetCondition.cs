/*
 * Shows one condition icon out of a set. The icon is chosen by a condition taken from character
 * data, from a raw int or from the enum itself, and both of the other SetCondition overloads end
 * in the enum version.
 */
using UnityEngine;
using System.Collections.Generic;


public class PresetCondition : MonoBehaviour
{
	// Inspector登録
	[SerializeField]
	private GameObject[]			_obj_condition;



	/// <summary>
	/// GameObjectを再検索してセット
	/// </summary>
	public void SetupFindConditionObj()
	{
		// Inspector上で入れていないcondition_locked等をアセットバンドル化していても大丈夫な処理に変更
		List<GameObject> obj_condition_list = new List<GameObject>();
		// The search runs from icon_condition6 down to 1, so the array is in reverse name order:
		// with all six present, index 0 is icon_condition6, and each missing name shifts the later
		// entries down by one.
		for( int i=6; i>0; i-- )	// icon_condition6が存在しない問題があるので、ぬるぽ回避のため6から順にやってnullが来たら飛ばすことにした
		{
			GameObject find_obj = Common.GetFindGameObj_formPath( gameObject, "icon_condition" + i );
			if( find_obj == null ){ continue; }
			obj_condition_list.Add( find_obj );
		}

		_obj_condition = obj_condition_list.ToArray();
	}


	/// <summary>
	/// 表示コンディション設定
	/// </summary>
	public void SetCondition( StdChara.CharaDataEx a_chara_data )
	{
		StdChara.CONDITION condition = StdChara.GetCondition( a_chara_data.GetCondition() );
		SetCondition( condition );
	}


	/// <summary>
	/// 表示コンディション設定
	/// </summary>
	public void SetCondition( int a_condition )
	{
		StdChara.CONDITION condition = StdChara.GetCondition( a_condition );
		SetCondition( condition );
	}


	/// <summary>
	/// 表示コンディション設定
	/// </summary>
	public void SetCondition( StdChara.CONDITION a_condition )
	{
		// オブジェクト表示
		for( int i=0; i<_obj_condition.Length; i++ )
		{
			// The icon whose array index equals the enum value is shown; a value past the end of
			// the array hides them all.
			_obj_condition[i].SetActive( (i==(int)a_condition) );
		}
	}
}
