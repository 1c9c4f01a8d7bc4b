/*
 * Pairs two buttons. Pushing this one swaps its _show art for _hide and stops its own pushes. It
 * then calls EnablePush(true) on the partner found on _other_btn, which brings back that button's
 * _show art and lets it be pushed.
 */
using GameLib;
using UnityEngine;

namespace Ranking
{
	public class RankingChangeTeamBtlBtn : MonoBehaviour
	{
		[SerializeField]
		private bool			_prev_flg;
		[SerializeField] 
		private GameObject 		_hide;
		[SerializeField] 
		private GameObject 		_show;
		[SerializeField] 
		private GameObject 		_other_btn;

		private ButtonAction	_button;
		private bool			_able_push_flg = true;


		private void Awake()
		{
			// The action sits on _show, so EnablePush(false) hides it.
			_button = _show.AddComponent<ButtonAction>();
			_button._scale_flg = false;
			_button.SetActionFunction(()=>{
				// Ignores pushes while disabled; _able_push_flg starts true.
				if(_able_push_flg == false)
				{
					return;
				}
				_button.OnMouseDown();
				PushButton();
			});

		}

		private void PushButton()
		{
			EnablePush(false);

			_other_btn.GetComponent<RankingChangeTeamBtlBtn>().EnablePush(true);
		}

		public void EnablePush(bool enable_flg = true)
		{
			if(enable_flg == true)
			{
				_hide.SetActive(false);
				_show.SetActive(true);
				_able_push_flg = true;
			}
			else
			{
				_hide.SetActive(true);
				_show.SetActive(false);
				_able_push_flg = false;
			}
		}

	}
}
