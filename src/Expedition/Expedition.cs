/*
 * Two Unity components that forward events to an ExpeditionManager: an animation callback and a
 * mouse release that ends the result animation. Init must run first, because _mgr stays null until
 * then.
 */
using UnityEngine;

namespace Expedition
{
	public class ResultAnmRoot: MonoBehaviour
	{
		private ExpeditionManager _mgr = null;

		public void Init(ExpeditionManager mgr)
		{
			_mgr = mgr;
		}

		public void AnimationCallback()
		{
			_mgr.ResultAnmCallback();
		}
	}

	public class ResultBackBehaviour: MonoBehaviour
	{
		private ExpeditionManager _mgr = null;

		public void Init(ExpeditionManager mgr)
		{
			_mgr = mgr;
		}

		public void OnMouseUp()
		{
			_mgr.SetResultAnmEnd();
		}
	}
}
