/*
 * Button used in the treatment list and its dialogs. Action picks a step by the int given through
 * setBtnType. Most steps set StdTreatment's shared flags and picked character; the store and
 * add-item steps instead clear treatment data and load the shop scene.
 */
using UnityEngine;
using Treatment;

public class TreatmentButtonAction : ButtonAction {

	private int _button_type;
	private StdTreatment.InjuryData _select_chara_data;

	//フリックスクロール
	[SerializeField] private int _move_list_index;
	[SerializeField] private float _move_speed;

	private MotivationManager _yarukiInfo;
	
	public override void Action()
	{
		base.Action();
		switch ((StdTreatment.BtnActionType)_button_type)
		{
		// Opens the dialog for the character given through setSelectCharaData, clears any earlier
		// failure flag and pauses the scene tutorial.
		case StdTreatment.BtnActionType.LIST_CURE:
			StdTreatment.setAppDialogViewFlg(true);
			StdTreatment.setTreatmentCharaData(_select_chara_data);
			StdTreatment.setAppExceptionDialogViewFlg(false);
			Singleton<SceneTutorialManager>.GetInstance().IsTutorialStop = true;
			break;
		case StdTreatment.BtnActionType.DIALOG_CURE:
			StdTreatment.setCureRunFlg(true);
			break;
		case StdTreatment.BtnActionType.DIALOG_BACK:
			StdTreatment.setAppDialogViewFlg(false);
			break;
		case StdTreatment.BtnActionType.DIALOG_STORE:
			StdTreatment.ClearTreatmentData();
			FadeManager.Instance.LoadLevel("shop",0.2f,-0.2f);//ショップメイン
			break;
		case StdTreatment.BtnActionType.DIALOG_YARUKI:
			Common.Log2("btn yaruki cure");
			// Requires setUseYarukiData to have been called first, or _yarukiInfo is null here.
			_yarukiInfo.OpenConfirm();
			StdTreatment.setAppDialogViewFlg(false);
			break;
		case StdTreatment.BtnActionType.ADD_ITEM:
			StdTreatment.ClearTreatmentData();
			FadeManager.Instance.LoadLevel("shop",0.2f,-0.2f);//ショップメイン
			break;
		case StdTreatment.BtnActionType.EXCE_DIALOG_BACK:
			StdTreatment.setAppExceptionDialogViewFlg(false);
			break;
		default:
			Common.Log2("manage button action fail");
			break;
		}
		// Runs after every case, including the unmatched one.
		OnMouseExit();
	}
	/// <summary>
	/// フリックスクロールリストのindex
	/// </summary>
	public void SetMoveListIndex(int a_index)
	{
		_move_list_index = a_index;
	}
	/// <summary>
	/// フリックスクロールリストのindex
	/// </summary>
	public int GetMoveListIndex()
	{
		return _move_list_index;
	}
	/// <summary>
	/// フリックスクロールリストの移動時間
	/// </summary>
	public void SetMoveSpeed(float a_speed)
	{
		_move_speed = a_speed;
	}
	/// <summary>
	/// フリックスクロールリストの移動時間
	/// </summary>
	public float GetMoveSpeed()
	{
		return _move_speed;
	}

	public void setBtnType(int a_type)
	{
		_button_type = a_type;
	}

	public void setSelectCharaData(StdTreatment.InjuryData a_chara_data)
	{
		_select_chara_data = a_chara_data;
	}

	public void setUseYarukiData(MotivationManager a_yarukiInfo)
	{
		_yarukiInfo = a_yarukiInfo;
	}
}
