/*
 * A button that can show exactly one of five status objects and otherwise behaves as its
 * ButtonAction base, logging some input events first.
 */
using UnityEngine;
using GameLib;

namespace Team
{
	public class BtnToggleShowStatus : ButtonAction
	{
		[SerializeField]
		private GameObject _ratity = null;
		[SerializeField]
		private GameObject _power = null;
		[SerializeField]
		private GameObject _speed = null;
		[SerializeField]
		private GameObject _technic = null;
		[SerializeField]
		private GameObject _sense = null;

		private int _status_max = 5;

		public void SetShowStatus(int type)
		{
			// Array order decides what each type shows: 0 is _ratity, 1 _power, 2 _speed, 3
			// _technic, 4 _sense; a type outside 0 to 4 hides all five.
			GameObject[] _statusSettings = {
				_ratity,
				_power,
				_speed,
				_technic,
				_sense
			}; 

			for (int count = 0; count < _status_max; count++) 
			{
				if(type == count)
				{
					_statusSettings[count].SetActive(true);
				}
				else
				{
					_statusSettings[count].SetActive(false);
				}
			}
		}

		public override void  Action()
		{
			Common.Log("Action() ----------------------------------------------------");
			base.Action();
		}

		public override void  OnMouseDown()
		{
			Common.Log("OnMouseDown() ----------------------------------------------------");
			base.OnMouseDown();
		}

		public override void  OnMouseUp()
		{
			Common.Log("OnMouseUp() ----------------------------------------------------");
			base.OnMouseUp();
		}

		/// <summary>
		/// Unlike the other input overrides, drag forwards to the base without logging.
		/// </summary>
		public override void  OnMouseDrag()
		{
			base.OnMouseDrag();
		}

		// Use this for initialization
		void Awake () 
		{
			// Awake, Start and Update only forward to the base so its own setup and per-frame
			// handling keep running.
			base.Awake ();
		}
	
		// Use this for initialization
		void Start () 
		{
			base.Start ();
		}
	
		// Update is called once per frame
		void Update () 
		{
			base.Update ();
		}
	}

}
