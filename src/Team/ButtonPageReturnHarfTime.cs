using UnityEngine;
using GameLib;

namespace Team
{
	public class ButtonPageReturnHarfTime : ButtonReturn
	{
		/// <summary>
		/// Only closes the right-side detail. It never navigates back and assumes the active
		/// manager is a HarfTimeEditManager.
		/// </summary>
		public override void  Action()
		{
			HarfTimeEditManager halfManager = (HarfTimeEditManager)CommonManager.Instance;
			halfManager.HideRightDetail ();
			base.ResetState();
		}

		
		// Use this for initialization
		void Awake () {
			base.Awake ();
		}
		
		// Use this for initialization
		void Start () {
			base.Start ();
		}
		
		// Update is called once per frame
		void Update () {
			base.Update ();
		}
	}
	
}
