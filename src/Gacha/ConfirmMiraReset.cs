/*
 * Hosts two confirmation dialogs for a MIRA box, one to reset it and one to step it up. Create
 * instantiates the prefab, optionally parents it and records whether it destroys itself. Open then
 * activates the dialog that matches the action, wires its OK button to the manager and starts a
 * coroutine that waits for that dialog to become inactive. Closing, either through the close
 * button or by the dialog turning inactive, runs EndFunc, which stops the coroutine and destroys
 * the object when auto-destroy is on.
 */
using UnityEngine;
using System.Collections;
//*********************************************************
//ConfirmMiraResetクラス	
//内容：
//　ミラー召喚リセットの確認ダイアログ
//メモ：
//*********************************************************
namespace Gacha
{
	public class ConfirmMiraReset : MonoBehaviour 
	{
		public enum ACTION_TYPE
		{
			RESET,
			STEP_UP,
		}

		/// <summary>
		/// Holds the ConfirmBase of whichever dialog Open activated; Close and MainCoroutine act on
		/// it, so Open must run before either of them.
		/// </summary>
		private ConfirmBase	_dialog;
		private Coroutine	_coroutine;
		private bool		_is_auto_destroy;
		private bool		_is_end = true;
		
		public static ConfirmMiraReset Create(GameObject parent_obj = null, bool is_auto_destroy = true)
		{
			GameObject obj = Instantiate(Resources.Load("Prefabs/Gacha/ConfirmMiraReset")) as GameObject;
			
			ConfirmMiraReset script = obj.GetComponent<ConfirmMiraReset>();

			if(parent_obj != null)
			{
				obj.transform.parent = parent_obj.transform;
			}

			script._is_auto_destroy = is_auto_destroy;
	
			return script;
		}

		private IEnumerator MainCoroutine()
		{
			
			while(_dialog.gameObject.activeSelf)
			{
				yield return null;
			}
			
			EndFunc();
			
			yield return null;
		}
		
		private void EndFunc()
		{
			// EndFunc can run twice, from the close button and from the coroutine; clearing
			// _coroutine makes the second call skip StopCoroutine.
			if( _coroutine != null){
				StopCoroutine(_coroutine);
				_coroutine = null;
			}
			
			if(_is_auto_destroy)
			{
				Destroy(gameObject);
			}
		}
		
		public void Open(GachaManager manager, GachaUnit gacha_unit, GachaData gacha_data, ACTION_TYPE action_type)
		{
			GameObject dialog_reset_obj = Common.GetFindGameObj_formPath(base.gameObject,"Dialog/Dialog_miraFountain_reset");
			GameObject dialog_step_up_obj = Common.GetFindGameObj_formPath(base.gameObject,"Dialog/Dialog_miraFountain_step_up");

			if(action_type == ACTION_TYPE.RESET)
			{
				_dialog = dialog_reset_obj.GetComponent<ConfirmBase>();

				dialog_reset_obj.SetActive(true);
				dialog_step_up_obj.SetActive(false);
				
				ButtonAction btn_ok = Common.GetFindGameObj_formPath(dialog_reset_obj, "content/btn_ok").GetComponent<ButtonAction>();
				// Cleared on each Open and set again once the reset request has been passed to the
				// manager.
				btn_ok._invalid_flg = false;
				btn_ok.SetActionFunction(delegate(){

					manager.ResetMira(gacha_unit, gacha_data);
					
					btn_ok._invalid_flg = true;
				});

				TextUnit text = Common.GetFindGameObj_formPath(dialog_reset_obj, "content/_dytext_resetRemain").GetComponent<TextUnit>();
				// Shows the remaining reset count enlarged in yellow, e.g. a _box_reset_num of 3
				// puts a large yellow 3 in the text.
				text.SetText("あと<size=42><color=yellow>" + gacha_data._box_reset_num + "</color></size>回",0,false);
			}else if(action_type == ACTION_TYPE.STEP_UP)
			{
				_dialog = dialog_step_up_obj.GetComponent<ConfirmBase>();

				dialog_reset_obj.SetActive(false);
				dialog_step_up_obj.SetActive(true);
				
				ButtonAction btn_ok = Common.GetFindGameObj_formPath(dialog_step_up_obj, "content/btn_ok").GetComponent<ButtonAction>();
				btn_ok._invalid_flg = false;
				btn_ok.SetActionFunction(delegate(){
					
					manager.StepUpMira(gacha_unit, gacha_data);
					
					btn_ok._invalid_flg = true;
				});
				
			}

			_dialog.SetFunctionCloseButton(EndFunc);
			
			_coroutine = StartCoroutine(MainCoroutine());
		}
		
		public void Close()
		{
			_dialog.Off();
		}
	}
}
