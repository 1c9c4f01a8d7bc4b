/*
 * Maps flick gestures to scout slides in the opposite direction, doing nothing when no parent
 * manager is set.
 */
using UnityEngine;

namespace Gacha
{
	public class GachaFlick : Flick
	{
		[SerializeField] private GachaManager _parent = null;
		
		public void FlickRight()
		{
			if(_parent != null)
			{
				_parent.SlideScout(GachaManager.DIR.LEFT);
			}
		}
		
		public void FlickLeft()
		{
			if(_parent != null)
			{
				_parent.SlideScout(GachaManager.DIR.RIGHT);
			}
		}
	}
}
